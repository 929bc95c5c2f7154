// Stand-in for the native lua-cjson module: managed encode/decode over LitJson. Not lua-cjson.
using System;
using System.Globalization;
using LitJson;
using K = KeraLua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    internal static class Cjson
    {
        // Pushes the module table. The safe variant returns nil, message where the other raises an error.
        internal static int Open(IntPtr L, bool safe)
        {
            var translator = ObjectTranslatorPool.Instance.Find(L);
            translator.PushFunction(L, l => Encode(l, safe));
            translator.PushFunction(L, l => Decode(l, safe));
            LuaAPI.S(L).PushLightUserData(IntPtr.Zero);
            return translator.CallHelper(L, "cjson", 3, 1);
        }

        static int Fail(IntPtr L, bool safe, string message)
        {
            if (!safe) return LuaAPI.luaL_error(L, message);
            LuaAPI.S(L).PushNil();
            LuaAPI.lua_pushstring(L, message);
            return 2;
        }

        static int Encode(IntPtr L, bool safe)
        {
            var writer = new JsonWriter { Validate = false };
            try
            {
                Write(LuaAPI.S(L), 1, writer, 0);
            }
            catch (Exception e)
            {
                LuaAPI.S(L).SetTop(1);
                return Fail(L, safe, e.Message);
            }
            LuaAPI.lua_pushstring(L, writer.ToString());
            return 1;
        }

        static void Write(K.Lua s, int index, JsonWriter w, int depth)
        {
            if (depth > 1000) throw new Exception("Cannot serialise, excessive nesting (1001)");
            switch (s.Type(index))
            {
                case K.LuaType.Nil: w.Write((string)null); return;
                case K.LuaType.Boolean: w.Write(s.ToBoolean(index)); return;
                case K.LuaType.Number:
                    if (s.IsInteger(index)) { w.Write(s.ToInteger(index)); return; }
                    double d = s.ToNumber(index);
                    if (double.IsNaN(d) || double.IsInfinity(d)) throw new Exception("Cannot serialise number: must not be NaN or Inf");
                    w.Write(d);
                    return;
                case K.LuaType.String: w.Write(LuaAPI.lua_tostring(s.Handle, index)); return;
                case K.LuaType.LightUserData when s.ToUserData(index) == IntPtr.Zero: w.Write((string)null); return;
                case K.LuaType.Table: break;
                default: throw new Exception("Cannot serialise " + s.TypeName(s.Type(index)) + ": type not supported");
            }
            s.CheckStack(4);
            long count = 0, max = 0;
            bool array = true;
            s.PushNil();
            while (s.Next(index))
            {
                count++;
                if (array && s.IsInteger(-2) && s.ToInteger(-2) > 0) max = Math.Max(max, s.ToInteger(-2)); else array = false;
                s.Pop(1);
            }
            if (array && count > 0 && max == count)
            {
                w.WriteArrayStart();
                for (long i = 1; i <= count; i++)
                {
                    s.RawGetInteger(index, i);
                    Write(s, s.GetTop(), w, depth + 1);
                    s.Pop(1);
                }
                w.WriteArrayEnd();
                return;
            }
            w.WriteObjectStart();
            s.PushNil();
            while (s.Next(index))
            {
                var keyType = s.Type(-2);
                if (keyType == K.LuaType.String) w.WritePropertyName(LuaAPI.lua_tostring(s.Handle, -2));
                else if (keyType == K.LuaType.Number) w.WritePropertyName(s.IsInteger(-2) ? s.ToInteger(-2).ToString(CultureInfo.InvariantCulture) : s.ToNumber(-2).ToString("R", CultureInfo.InvariantCulture));
                else throw new Exception("Cannot serialise table: table key must be a number or string");
                Write(s, s.GetTop(), w, depth + 1);
                s.Pop(1);
            }
            w.WriteObjectEnd();
        }

        static int Decode(IntPtr L, bool safe)
        {
            var s = LuaAPI.S(L);
            string text = s.Type(1) == K.LuaType.String ? LuaAPI.lua_tostring(L, 1) : null;
            if (text == null) return Fail(L, safe, "bad argument #1 to 'decode' (string expected)");
            int top = s.GetTop();
            try
            {
                var reader = new JsonReader(text);
                if (!reader.Read()) throw new Exception("Expected value but found T_END");
                Read(s, reader, 0);
            }
            catch (Exception e)
            {
                s.SetTop(top);
                return Fail(L, safe, e.Message);
            }
            return 1;
        }

        // Pushes the value that starts at the reader's current token; JSON null is cjson.null (a NULL light userdata).
        static void Read(K.Lua s, JsonReader r, int depth)
        {
            if (depth > 1000 || !s.CheckStack(3)) throw new Exception("Found too many nested data structures");
            switch (r.Token)
            {
                case JsonToken.ObjectStart:
                    s.NewTable();
                    while (r.Read() && r.Token == JsonToken.PropertyName)
                    {
                        LuaAPI.lua_pushstring(s.Handle, (string)r.Value);
                        r.Read();
                        Read(s, r, depth + 1);
                        s.RawSet(-3);
                    }
                    if (r.Token != JsonToken.ObjectEnd) throw new Exception("Expected object key string but found " + r.Token);
                    return;
                case JsonToken.ArrayStart:
                    s.NewTable();
                    for (long i = 1; r.Read() && r.Token != JsonToken.ArrayEnd; i++)
                    {
                        Read(s, r, depth + 1);
                        s.RawSetInteger(-2, i);
                    }
                    if (r.Token != JsonToken.ArrayEnd) throw new Exception("Expected comma or array end but found " + r.Token);
                    return;
                case JsonToken.Int: s.PushInteger((int)r.Value); return;
                case JsonToken.Long: s.PushInteger((long)r.Value); return;
                case JsonToken.Double: s.PushNumber((double)r.Value); return;
                case JsonToken.String: LuaAPI.lua_pushstring(s.Handle, (string)r.Value); return;
                case JsonToken.Boolean: s.PushBoolean((bool)r.Value); return;
                case JsonToken.Null: s.PushLightUserData(IntPtr.Zero); return;
                default: throw new Exception("Expected value but found " + r.Token);
            }
        }
    }
}
