// Stand-in for XLua's ObjectTranslator: C# objects as Lua userdata, Lua values to C#, the C# function trampoline. Not XLua.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using XLua.LuaDLL;
using K = KeraLua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    public partial class ObjectTranslator
    {
        internal static bool ErrorRaised;
        // One native callback for every C# function; the function's index is its upvalue. Static: never collected.
        static readonly K.LuaFunction trampoline = Trampoline;

        internal readonly LuaEnv luaEnv;
        readonly List<lua_CSFunction> functions = new List<lua_CSFunction>();
        readonly Dictionary<int, object> objects = new Dictionary<int, object>();
        readonly Dictionary<object, int> objectIds = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        readonly Dictionary<Type, Action<IntPtr>> wrapLoaders = new Dictionary<Type, Action<IntPtr>>();
        readonly HashSet<Type> loadedTypes = new HashSet<Type>();
        readonly Dictionary<Type, int> metaRefs = new Dictionary<Type, int>();
        readonly HashSet<IntPtr> metaTables = new HashSet<IntPtr>();
        // A Lua function made into delegates has one LuaFunction while it lives (registry[function] = its reference).
        readonly Dictionary<int, WeakReference<LuaFunction>> bridges = new Dictionary<int, WeakReference<LuaFunction>>();
        int nextId, helperRef, cacheRef;

        internal ObjectTranslator(LuaEnv env) { luaEnv = env; }

        static K.Lua S(IntPtr L) => K.Lua.FromIntPtr(L);

        // Loads the Lua half of the binding (its script returns the helper table) and hands it the C# functions.
        internal void Init(IntPtr L, string script, Dictionary<string, lua_CSFunction> csFunctions)
        {
            var s = S(L);
            if (s.LoadString(script, "xlua_core") != K.LuaStatus.OK || s.PCall(0, 1, 0) != K.LuaStatus.OK)
                throw new LuaException(LuaAPI.lua_tostring(L, -1));
            helperRef = s.Ref(K.LuaRegistry.Index);
            foreach (var kv in csFunctions)
            {
                PushHelperTable(L);
                LuaAPI.lua_pushstring(L, kv.Key);
                PushFunction(L, kv.Value);
                s.RawSet(-3);
                s.Pop(1);
            }
            CallHelper(L, "setup", 0, 1);
            cacheRef = s.Ref(K.LuaRegistry.Index);
        }

        static int Trampoline(IntPtr L)
        {
            var s = S(L);
            var fn = ObjectTranslatorPool.Instance.Find(L).functions[(int)s.ToInteger(K.Lua.UpValueIndex(1))];
            int n;
            ErrorRaised = false;
            try
            {
                n = fn(L);
            }
            catch (Exception e)
            {
                var inner = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                LuaAPI.luaL_error(L, "c# exception:" + inner);
                n = 1;
            }
            s.CheckStack(2);
            if (ErrorRaised)
            {
                ErrorRaised = false;
                s.PushBoolean(false);
                s.Insert(-2);
                return 2;
            }
            s.PushBoolean(true);
            s.Insert(-n - 1);
            return n + 1;
        }

        // Pushes a Lua function that calls fn and raises in Lua the error fn reports.
        internal void PushFunction(IntPtr L, lua_CSFunction fn)
        {
            var s = S(L);
            functions.Add(fn);
            s.CheckStack(4);
            PushHelper(L, "wrap");
            s.PushInteger(functions.Count - 1);
            s.PushCClosure(trampoline, 1);
            s.PCall(1, 1, 0);
        }

        void PushHelperTable(IntPtr L) => S(L).RawGetInteger(K.LuaRegistry.Index, helperRef);

        internal void PushHelper(IntPtr L, string name)
        {
            var s = S(L);
            PushHelperTable(L);
            LuaAPI.lua_pushstring(L, name);
            s.RawGet(-2);
            s.Remove(-2);
        }

        // Calls a helper of the Lua half with the nargs values on top of the stack.
        internal int CallHelper(IntPtr L, string name, int nargs, int nresults)
        {
            var s = S(L);
            PushHelper(L, name);
            s.Insert(-nargs - 1);
            if (s.PCall(nargs, nresults, 0) != K.LuaStatus.OK)
            {
                string message = LuaAPI.lua_tostring(L, -1);
                s.Pop(1);
                throw new LuaException(message);
            }
            return nresults;
        }

        // Calls the function below nargs arguments (above index top) and returns its results.
        internal object[] PCall(IntPtr L, int top, int nargs)
        {
            var s = S(L);
            PushHelper(L, "traceback");
            s.Insert(top + 1);
            var status = s.PCall(nargs, -1, top + 1);
            if (status != K.LuaStatus.OK)
            {
                string message = LuaAPI.lua_tostring(L, -1) ?? status.ToString();
                s.SetTop(top);
                throw new LuaException(message);
            }
            int count = s.GetTop() - top - 1;
            object[] results = count == 0 ? null : new object[count];
            for (int i = 0; i < count; i++) results[i] = GetObject(L, top + 2 + i, typeof(object));
            s.SetTop(top);
            return results;
        }

        internal object[] Call(LuaBase function, object[] args)
        {
            IntPtr L = luaEnv.L;
            if (L == IntPtr.Zero) throw new ObjectDisposedException(nameof(LuaEnv));
            var s = S(L);
            int top = s.GetTop();
            s.CheckStack(args.Length + 4);
            function.Push(L);
            foreach (var a in args) PushAny(L, a);
            return PCall(L, top, args.Length);
        }

        public void DelayWrapLoader(Type type, Action<IntPtr> loader) => wrapLoaders[type] = loader;

        // Registers a type once: its generated wrap when there is one, else the reflection binding.
        internal void EnsureType(IntPtr L, Type type)
        {
            if (!loadedTypes.Add(type)) return;
            if (type.IsNested) EnsureType(L, type.DeclaringType);
            if (wrapLoaders.TryGetValue(type, out var loader)) loader(L); else Binder.Register(L, this, type);
        }

        internal void AddMeta(Type type, IntPtr table, int reference)
        {
            metaRefs[type] = reference;
            metaTables.Add(table);
        }

        public void Push(IntPtr L, object o) => PushAny(L, o);

        public void PushAny(IntPtr L, object o)
        {
            var s = S(L);
            switch (o)
            {
                case null: s.PushNil(); return;
                case bool b: s.PushBoolean(b); return;
                case string str: LuaAPI.lua_pushstring(L, str); return;
                case byte[] bytes: s.PushBuffer(bytes); return;
                case LuaBase lb: lb.Push(L); return;
                case Enum e: s.PushInteger(Convert.ToInt64(e)); return;
                case float or double or decimal: s.PushNumber(Convert.ToDouble(o)); return;
                case IConvertible when o.GetType().IsPrimitive: s.PushInteger(Convert.ToInt64(o)); return;
            }
            // Same object, same userdata, while Lua holds it (the cache has weak values).
            s.CheckStack(4);
            s.RawGetInteger(K.LuaRegistry.Index, cacheRef);
            if (objectIds.TryGetValue(o, out int id))
            {
                if (s.RawGetInteger(-1, id) == K.LuaType.UserData) { s.Remove(-2); return; }
                s.Pop(1);
            }
            var type = o.GetType();
            EnsureType(L, type);
            id = ++nextId;
            objects[id] = o;
            if (!type.IsValueType) objectIds[o] = id;
            Marshal.WriteInt32(s.NewUserData(4), id);
            s.RawGetInteger(K.LuaRegistry.Index, metaRefs[type]);
            s.SetMetaTable(-2);
            s.PushCopy(-1);
            s.RawSetInteger(-3, id);
            s.Remove(-2);
        }

        // The C# object of a userdata this translator made, else null.
        internal object GetCSObj(IntPtr L, int index)
        {
            var s = S(L);
            if (s.Type(index) != K.LuaType.UserData || !s.GetMetaTable(index)) return null;
            bool ours = metaTables.Contains(s.ToPointer(-1));
            s.Pop(1);
            return ours && objects.TryGetValue(Marshal.ReadInt32(s.ToUserData(index)), out var o) ? o : null;
        }

        public object FastGetCSObj(IntPtr L, int index) => GetCSObj(L, index);

        internal void ReleaseObject(IntPtr L, int index)
        {
            var s = S(L);
            int id = Marshal.ReadInt32(s.ToUserData(index));
            if (objects.Remove(id, out var o) && !o.GetType().IsValueType && objectIds.TryGetValue(o, out int current) && current == id)
                objectIds.Remove(o);
        }

        public object GetObject(IntPtr L, int index, Type type)
        {
            var s = S(L);
            var nullable = Nullable.GetUnderlyingType(type);
            switch (s.Type(index))
            {
                case K.LuaType.Boolean: return s.ToBoolean(index);
                case K.LuaType.Number:
                    object n = s.IsInteger(index) ? s.ToInteger(index) : s.ToNumber(index);
                    return type == typeof(object) ? n : ConvertTo(n, nullable ?? type);
                case K.LuaType.String:
                    return type == typeof(byte[]) ? s.ToBuffer(index, false) : LuaAPI.lua_tostring(L, index);
                case K.LuaType.Table:
                    if (!type.IsArray) return new LuaTable(Ref(L, index), luaEnv);
                    // a sequence table to an array
                    int abs = s.AbsIndex(index);
                    var array = Array.CreateInstance(type.GetElementType(), (int)s.RawLen(abs));
                    for (int i = 0; i < array.Length; i++)
                    {
                        s.RawGetInteger(abs, i + 1);
                        array.SetValue(GetObject(L, -1, type.GetElementType()), i);
                        s.Pop(1);
                    }
                    return array;
                case K.LuaType.Function:
                    if (typeof(Delegate).IsAssignableFrom(type)) return DelegateOf(L, index, type);
                    return new LuaFunction(Ref(L, index), luaEnv);
                case K.LuaType.UserData: return GetCSObj(L, index);
                default: return type.IsValueType && nullable == null ? Activator.CreateInstance(type) : null;
            }
        }

        // The same delegate for the same Lua function and delegate type, as XLua's delegate bridges give.
        Delegate DelegateOf(IntPtr L, int index, Type type)
        {
            var s = S(L);
            LuaFunction f = null;
            s.PushCopy(index);
            if (s.RawGet(K.LuaRegistry.Index) == K.LuaType.Number) bridges[(int)s.ToInteger(-1)].TryGetTarget(out f);
            s.Pop(1);
            if (f == null)
            {
                int reference = Ref(L, index);
                s.PushCopy(index);
                s.PushInteger(reference);
                s.RawSet(K.LuaRegistry.Index);
                bridges[reference] = new WeakReference<LuaFunction>(f = new LuaFunction(reference, luaEnv));
            }
            if (!f.delegates.TryGetValue(type, out var d)) f.delegates[type] = d = Binder.CreateDelegate(type, f);
            return d;
        }

        // Before a reference is released: forget the bridge it held.
        internal void ReleaseBridge(IntPtr L, int reference)
        {
            if (!bridges.Remove(reference)) return;
            var s = S(L);
            s.RawGetInteger(K.LuaRegistry.Index, reference);
            s.PushCopy(-1);
            if (s.RawGet(K.LuaRegistry.Index) == K.LuaType.Number && s.ToInteger(-1) == reference)
            {
                s.Pop(1);
                s.PushNil();
                s.RawSet(K.LuaRegistry.Index);
            }
            else s.Pop(2);
        }

        static int Ref(IntPtr L, int index)
        {
            var s = S(L);
            s.PushCopy(index);
            return s.Ref(K.LuaRegistry.Index);
        }

        internal static object ConvertTo(object v, Type type)
        {
            if (type == typeof(void)) return null;
            if (v == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(v)) return v;
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(v));
            return v is IConvertible && typeof(IConvertible).IsAssignableFrom(type) ? Convert.ChangeType(v, type) : v;
        }
    }
}
