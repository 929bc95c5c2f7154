// The start's console: each line is the device's input (keys, touches, focus, ...) or a look at the screen.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;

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
            // Splits at the first space into command and argument, both trimmed: '  frames  10 '
            // gives 'frames' and '10'. Commands are case-sensitive.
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
                    _out.WriteLine("drag <object path> <dx> <dy> | tap <object path> [x y] | lua <code>");
                    break;
                // Key names are matched ignoring case; an unknown name, or a non-number for touch
                // or frames, throws here, and Run catches nothing.
                case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                case "touch": Input.touchCount = int.Parse(arg); break;
                case "focus": Host.Focus(arg == "on"); break;
                case "pause": Host.Pause(arg == "on"); break;
                case "frames": Host.Frames(int.Parse(arg)); break;
                case "quit": Application.Quit(); break;
                case "native":
                    int nsp = arg.IndexOf(' ');
                    // The first word names the method called on the registered callback object and
                    // the rest, spaces included, is its data: 'native onPay 1 2' calls onPay with
                    // '1 2'.
                    AndroidDevice.SendMessage(nsp < 0 ? arg : arg.Substring(0, nsp), nsp < 0 ? "" : arg.Substring(nsp + 1));
                    break;
                // Anything but 'cancel' counts as ok, including no word at all.
                case "answer": AndroidDevice.Answer(arg != "cancel"); break;
                case "click": GUI.Click(Label(arg)); break;
                case "type": GUI.Type(arg); break;
                case "screen":
                    // the IMGUI controls of the last frame, then the texts of the active UI
                    foreach (string l in GUI.Screen()) _out.WriteLine(l);
                    foreach (var t in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
                        if (t.isActiveAndEnabled) _out.WriteLine("Text " + t.name + ": " + t.text);
                    foreach (var t in UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>())
                        if (t.isActiveAndEnabled) _out.WriteLine("TMP " + t.name + ": " + t.text);
                    break;
                case "drag": Drag(arg.Split(' ')); break;
                case "tap":
                    string[] tap = arg.Split(' ');
                    // The object path is the first word, so it cannot contain spaces; without both
                    // coordinates the click is at the screen origin.
                    var pos = tap.Length > 2 ? new Vector2(float.Parse(tap[1]), float.Parse(tap[2])) : Vector2.zero;
                    // Execute sends only the click to that object, with no press or release before
                    // it and no bubbling to parents.
                    ExecuteEvents.Execute(Find(tap[0]), new PointerEventData(EventSystem.current) { position = pos, pressPosition = pos }, ExecuteEvents.pointerClickHandler);
                    break;
                case "lua":
                    // through the game's own Lua console
                    var global = MMO.LuaModule.CurEnvGlobal();
                    // The code goes to DoString of the CS_logRecord object in the current Lua
                    // globals, and its result is printed.
                    _out.WriteLine(global == null ? "Lua is not running" : global.Get<MMO.LuaModuleLogRecord>("CS_logRecord").DoString(arg));
                    break;
                default: _out.WriteLine("unknown command: " + cmd + " (type 'help')"); break;
            }
        }

        // the line is trimmed: a label drawn in the last frame that ends in spaces is found without them (an exact one first)
        static string Label(string text)
        {
            string screen = string.Join("\n", GUI.Screen());
            if (screen.Contains("[" + text + "]")) return text;
            // Example: the screen shows '[Start  ]' and arg is 'Start': there is no exact label,
            // so the regex captures the two spaces and 'Start  ' is returned; with no match the
            // text comes back unchanged.
            return text + Regex.Match(screen, @"\[" + Regex.Escape(text) + @"( +)\]").Groups[1].Value;
        }

        GameObject Find(string path)
        {
            var go = GameObject.Find(path);
            // GameObject.Find only finds active objects, hence the wording.
            if (go == null) throw new ArgumentException("no active object " + path);
            return go;
        }

        // a drag in five steps, a frame each
        void Drag(string[] args)
        {
            GameObject go = Find(args[0]);
            // Example: 'drag Panel 100 -50' moves by (20, -10) five times, from the origin to
            // (100, -50).
            var step = new Vector2(float.Parse(args[1]) / 5, float.Parse(args[2]) / 5);
            var data = new PointerEventData(EventSystem.current) { position = Vector2.zero, pressPosition = Vector2.zero };
            ExecuteEvents.Execute(go, data, ExecuteEvents.beginDragHandler);
            for (int i = 0; i < 5; i++)
            {
                data.delta = step;
                data.position += step;
                ExecuteEvents.Execute(go, data, ExecuteEvents.dragHandler);
                Host.Frame();
            }
            // The end event carries the final position and the last step as delta.
            ExecuteEvents.Execute(go, data, ExecuteEvents.endDragHandler);
        }
    }
}
