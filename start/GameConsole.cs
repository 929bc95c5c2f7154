// The start's console: each line is the device's input (keys, touches, focus, ...) or a look at the screen.
using System;
using System.IO;
using UnityEngine;

namespace TelnoLio.Start
{
    public class GameConsole
    {
        readonly TextWriter _out;

        public GameConsole(TextWriter output)
        {
            _out = output;
        }

        public void Run(string line)
        {
            line = line.Trim();
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "": break;
                case "help":
                    _out.WriteLine("key <KeyCode> | touch <count> | focus on|off | pause on|off | frames <n> | quit");
                    _out.WriteLine("native <callback> [data] | answer ok|cancel");
                    _out.WriteLine("click <label> | type <text> | screen");
                    break;
                case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                case "touch": Input.touchCount = int.Parse(arg); break;
                case "focus": Host.Focus(arg == "on"); break;
                case "pause": Host.Pause(arg == "on"); break;
                case "frames": Host.Frames(int.Parse(arg)); break;
                case "quit": Host.Quit(); break;
                case "native":
                    int nsp = arg.IndexOf(' ');
                    AndroidDevice.SendMessage(nsp < 0 ? arg : arg.Substring(0, nsp), nsp < 0 ? "" : arg.Substring(nsp + 1));
                    break;
                case "answer": AndroidDevice.Answer(arg != "cancel"); break;
                case "click": GUI.Click(arg); break;
                case "type": GUI.Type(arg); break;
                case "screen":
                    // the IMGUI controls of the last frame, then the texts of the active UI
                    foreach (string l in GUI.Screen()) _out.WriteLine(l);
                    foreach (var t in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
                        if (t.isActiveAndEnabled) _out.WriteLine("Text " + t.name + ": " + t.text);
                    foreach (var t in UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>())
                        if (t.isActiveAndEnabled) _out.WriteLine("TMP " + t.name + ": " + t.text);
                    break;
                default: _out.WriteLine("unknown command: " + cmd + " (type 'help')"); break;
            }
        }
    }
}
