/*
 * Runs a Lua string for a Lua-side caller and returns its results together with any Unity log
 * messages written during the run. Messages are collected only while the code executes, and the
 * buffer is cleared after each call.
 */
using System;
using UnityEngine;
using XLua;
using Zero.TelnoLio.Base;

namespace MMO
{
    [LuaCallCSharp(XLua.GenFlag.No)]
    public class LuaModuleLogRecord
    {
        LuaEnv _luaEnv = null;
        string _recordStr = string.Empty;
        public LuaModuleLogRecord( LuaEnv l )
        {
            _luaEnv = l;
        }

        public string DoString( string luaCode )
        {
            Application.logMessageReceived += RecordLogMessage;

            //把lua代码运行后打印的log记录下来
            string ret = string.Empty;
            ZLogger.SetWriteState(false);
            try{
                string result = String.Empty;
                object[] r = _luaEnv.DoString(luaCode , "chunk" );
                if( r != null )
                {
                    foreach( var cr in r )
                    {
                        result += " " + cr + " ";
                    }
                }
                // Example: 'return 1, 2' gives a result of ' 1  2 ' and a ret of '( 1  2 )'; an
                // exception replaces ret with its text.
                ret += "(" + result + ")";
            }catch( Exception excep )
            {
                ret = excep.ToString();
            }
            ZLogger.SetWriteState(true);
            
            Application.logMessageReceived -= RecordLogMessage;

            // The captured logs come first, then a newline, then the result.
            ret = _recordStr + "\n" + ret;
            _recordStr = string.Empty;
            return ret;
        }

        void RecordLogMessage(string message, string stackTrace, LogType type)
        {
            _recordStr += " [" + type + "]: " + message;
        }
    }
}
