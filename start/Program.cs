// The start: builds the scene, runs frames and reads console lines as the device's input.
using System;
using System.IO;
using System.Threading;
using UnityEngine;

namespace TelnoLio.Start
{
    public static class Program
    {
        // --update: the driver lets the client check the update server (DriverConfig.isCheckUpdate);
        // --desktop: a desktop player (the GM keys) instead of the Android device
        public static int Main(string[] args)
        {
            if (Array.IndexOf(args, "--desktop") >= 0)
            {
                Application.platform = RuntimePlatform.LinuxPlayer;
                Application.isMobilePlatform = false;
            }
            Zero.Plugins.Common.DriverConfig.isCheckUpdate = Array.IndexOf(args, "--update") >= 0;
            GameScene.Build(Path.Combine(Application.dataPath, "..", ".run", "persistent"));
            var console = new GameConsole(Console.Out);
            var lines = new System.Collections.Concurrent.BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
                lines.Add("quit");
            }) { IsBackground = true };
            reader.Start();
            Console.WriteLine("TelnoLio client started; type 'help' for the commands.");
            while (!Application.isQuitting)
            {
                Host.Frame();
                while (lines.TryTake(out string line))
                {
                    try
                    {
                        console.Run(line);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("error: " + e.Message);
                    }
                }
                Thread.Sleep((int)(Time.frameStep * 1000));
            }
            // OnApplicationQuit, then every object goes
            Host.Quit();
            return 0;
        }
    }
}
