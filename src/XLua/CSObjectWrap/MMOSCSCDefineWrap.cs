/*
 * Exposes the static members of MMO.SC.SCDefine to Lua scripts through xLua. __Register is called
 * with a Lua state and fills that state's class table for the type. Four constants are copied in
 * as plain values, and fifteen static fields get a getter and setter callback each. The instance
 * side is registered empty, and calling the type as a constructor raises a Lua error. Each getter
 * pushes the field's current value and returns 1. Each setter reads the new value from stack slot
 * 1, assigns it, and returns 0. Any C# exception inside a callback becomes a Lua error instead of
 * crossing the native boundary.
 */
namespace XLua.CSObjectWrap
{
    using System;
    using XLua;

    public class MMOSCSCDefineWrap
    {
        /// <summary>
        /// Builds the Lua-side view of SCDefine for state L. It must run once for each Lua state
        /// that needs the type, because every table and callback it creates belongs to that state
        /// only.
        /// </summary>
        public static void __Register(System.IntPtr L)
        {
            // Looks up the translator tied to this Lua state. Constant values are pushed through
            // it, and the register and end calls pass it on.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(global::MMO.SC.SCDefine);
            // The instance part is opened with zero counts and closed at once. This is because
            // SCDefine is only reached through its static members, and Lua never holds an object
            // of it.
            Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
            // Passing null for every instance table leaves objects of this type with no methods,
            // fields or indexers visible from Lua.
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);
            // __CreateInstance is given as the creator, so calling the class table from Lua runs
            // it. The last two counts match the fifteen getters and fifteen setters registered
            // below, so they should change together when a field is added or removed.
            Utils.BeginClassRegister(type, L, __CreateInstance, 5, 15, 15);
            // The constants are written into the class table as plain values, so Lua reads these
            // values directly rather than through a getter. Assigning to one from Lua changes
            // only the Lua-side copy, not SCDefine.
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "SCVNum", global::MMO.SC.SCDefine.SCVNum);
            // Each RegisterObject call reads the constant's value at the moment __Register runs. A
            // later change on the C# side is not seen by Lua for these four names.
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "SCVType", global::MMO.SC.SCDefine.SCVType);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ZealotType", global::MMO.SC.SCDefine.ZealotType);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "LarvaType", global::MMO.SC.SCDefine.LarvaType);
            // From here on, fields are reached through getter callbacks instead of stored values.
            // Each Lua read of SCDefine.TriggerStr calls _g_get_TriggerStr and sees the field's
            // current C# value.
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "TriggerStr", _g_get_TriggerStr);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "SpeedStr", _g_get_SpeedStr);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "RideStr", _g_get_RideStr);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "oneWeapon", _g_get_oneWeapon);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "twoWeapon", _g_get_twoWeapon);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "threeWeapon", _g_get_threeWeapon);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "ride", _g_get_ride);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "back", _g_get_back);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "rideBack", _g_get_rideBack);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "rideBack_2", _g_get_rideBack_2);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "oneWeapon_2", _g_get_oneWeapon_2);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "twoWeapon_2", _g_get_twoWeapon_2);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "threeWeapon_2", _g_get_threeWeapon_2);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "back_2", _g_get_back_2);
            // AnimFPS is the only field registered here that is moved as an integer. The other
            // fourteen getters and setters move strings.
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "AnimFPS", _g_get_AnimFPS);
            // Setters are registered under the same names as the getters. A name needs an entry in
            // both tables before Lua can both read it and assign to it.
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "TriggerStr", _s_set_TriggerStr);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "SpeedStr", _s_set_SpeedStr);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "RideStr", _s_set_RideStr);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "oneWeapon", _s_set_oneWeapon);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "twoWeapon", _s_set_twoWeapon);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "threeWeapon", _s_set_threeWeapon);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "ride", _s_set_ride);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "back", _s_set_back);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "rideBack", _s_set_rideBack);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "rideBack_2", _s_set_rideBack_2);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "oneWeapon_2", _s_set_oneWeapon_2);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "twoWeapon_2", _s_set_twoWeapon_2);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "threeWeapon_2", _s_set_threeWeapon_2);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "back_2", _s_set_back_2);
            // A Lua assignment such as SCDefine.AnimFPS = 30 is routed to _s_set_AnimFPS. The 30
            // arrives at stack slot 1, and afterwards the C# field holds 30.
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "AnimFPS", _s_set_AnimFPS);
            // Closes the class registration. It comes after all the RegisterObject and
            // RegisterFunc calls, so those entries are in place when the class setup is finished.
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Marks the method as a native Lua callback so it can be passed to the Lua runtime as a
        /// function pointer. Ahead-of-time Mono builds need this, and every callback in this class
        /// carries it.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int __CreateInstance(System.IntPtr L)
        {
            // luaL_error raises a Lua error that carries this message, so a script calling
            // SCDefine() fails at that call. The int return only satisfies the callback signature.
            return LuaDLL.Lua.luaL_error(L, "MMO.SC.SCDefine does not have a constructor!");
        }

        /// <summary>
        /// Getter callback for TriggerStr. Every getter below follows the same shape: push one
        /// value, return 1, or turn an exception into a Lua error.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_TriggerStr(System.IntPtr L)
        {
            try
            {
                // Reads the static field on every call, so a value set from C# or from Lua through
                // the setter is seen right away.
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.TriggerStr);
            }
            catch (System.Exception exception)
            {
                // The whole exception text, including its type, message and stack trace, is
                // appended to the prefix. Catching here keeps a managed exception from unwinding
                // through native Lua frames.
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            // Returning 1 tells Lua that one value, the pushed string, is the result of the field
            // read.
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_SpeedStr(System.IntPtr L)
        {
            try
            {
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.SpeedStr);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_RideStr(System.IntPtr L)
        {
            try
            {
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.RideStr);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        /// <summary>
        /// oneWeapon, twoWeapon and threeWeapon, and their _2 variants further down, are separate
        /// static fields, each with its own getter. No value is shared or derived between them
        /// here.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_oneWeapon(System.IntPtr L)
        {
            try
            {
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.oneWeapon);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_twoWeapon(System.IntPtr L)
        {
            try
            {
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.twoWeapon);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_threeWeapon(System.IntPtr L)
        {
            try
            {
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.threeWeapon);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        /// <summary>
        /// Same pattern as the other string getters. The name passed to lua_pushstring must match
        /// the field read, because the registered name only selects which callback runs.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_ride(System.IntPtr L)
        {
            try
            {
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.ride);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_back(System.IntPtr L)
        {
            try
            {
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.back);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_rideBack(System.IntPtr L)
        {
            try
            {
                // rideBack and rideBack_2 are read from two distinct fields. Changing one through
                // its setter leaves the other as it was.
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.rideBack);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_rideBack_2(System.IntPtr L)
        {
            try
            {
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.rideBack_2);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_oneWeapon_2(System.IntPtr L)
        {
            try
            {
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.oneWeapon_2);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_twoWeapon_2(System.IntPtr L)
        {
            try
            {
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.twoWeapon_2);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_threeWeapon_2(System.IntPtr L)
        {
            try
            {
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.threeWeapon_2);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_back_2(System.IntPtr L)
        {
            try
            {
                LuaDLL.Lua.lua_pushstring(L, global::MMO.SC.SCDefine.back_2);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        /// <summary>
        /// Integer getter for AnimFPS. It differs from the string getters only in the push call it
        /// uses.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_AnimFPS(System.IntPtr L)
        {
            try
            {
                // xlua_pushinteger pushes the field as a Lua integer, so Lua arithmetic on it
                // starts from a whole number.
                LuaDLL.Lua.xlua_pushinteger(L, global::MMO.SC.SCDefine.AnimFPS);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        /// <summary>
        /// Setter callback for TriggerStr. The value being assigned is the only argument the
        /// callback reads, and it is taken from stack slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_TriggerStr(System.IntPtr L)
        {
            try
            {
                // The string is converted from the Lua stack and stored straight into the static
                // field. The new value is seen by C# code and by later Lua reads through
                // _g_get_TriggerStr.
                global::MMO.SC.SCDefine.TriggerStr = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            // Returning 0 tells Lua that an assignment produces no result values.
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_SpeedStr(System.IntPtr L)
        {
            try
            {
                global::MMO.SC.SCDefine.SpeedStr = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_RideStr(System.IntPtr L)
        {
            try
            {
                global::MMO.SC.SCDefine.RideStr = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_oneWeapon(System.IntPtr L)
        {
            try
            {
                // Writes through to SCDefine.oneWeapon. Lua code that reads the field afterwards
                // gets this string through the matching getter, not a cached copy.
                global::MMO.SC.SCDefine.oneWeapon = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_twoWeapon(System.IntPtr L)
        {
            try
            {
                global::MMO.SC.SCDefine.twoWeapon = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_threeWeapon(System.IntPtr L)
        {
            try
            {
                global::MMO.SC.SCDefine.threeWeapon = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_ride(System.IntPtr L)
        {
            try
            {
                // Assigns the new ride string. Like every setter here, it works on the one static
                // field, so the change is shared by all Lua code using this state and by C#
                // callers.
                global::MMO.SC.SCDefine.ride = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_back(System.IntPtr L)
        {
            try
            {
                global::MMO.SC.SCDefine.back = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_rideBack(System.IntPtr L)
        {
            try
            {
                global::MMO.SC.SCDefine.rideBack = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_rideBack_2(System.IntPtr L)
        {
            try
            {
                // Only rideBack_2 is written here. Its partner rideBack keeps its earlier value.
                global::MMO.SC.SCDefine.rideBack_2 = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_oneWeapon_2(System.IntPtr L)
        {
            try
            {
                global::MMO.SC.SCDefine.oneWeapon_2 = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_twoWeapon_2(System.IntPtr L)
        {
            try
            {
                global::MMO.SC.SCDefine.twoWeapon_2 = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_threeWeapon_2(System.IntPtr L)
        {
            try
            {
                global::MMO.SC.SCDefine.threeWeapon_2 = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_back_2(System.IntPtr L)
        {
            try
            {
                // back_2 is set on its own. The back field handled by _s_set_back is left
                // unchanged.
                global::MMO.SC.SCDefine.back_2 = LuaDLL.Lua.lua_tostring(L, 1);
            }
            catch (System.Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        /// <summary>
        /// Integer setter for AnimFPS, the counterpart of _g_get_AnimFPS.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_AnimFPS(System.IntPtr L)
        {
            try
            {
                // xlua_tointeger converts stack slot 1 to an integer before the assignment. For
                // example, after SCDefine.AnimFPS = 24 in Lua, the field reads 24 from both Lua
                // and C#.
                global::MMO.SC.SCDefine.AnimFPS = LuaDLL.Lua.xlua_tointeger(L, 1);
            }
            catch (System.Exception exception)
            {
                // As in every callback here, a failure during the conversion or the assignment is
                // reported to the calling script as a Lua error.
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            // No values are returned to Lua, so the assignment statement that led here has no
            // result.
            return 0;
        }
    }
}
