// Stand-in for XLua's reflection binding: members of types without a generated wrap, and delegates over Lua functions. Not XLua.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using XLua.LuaDLL;
using K = KeraLua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    internal static class Binder
    {
        static readonly Dictionary<(Type, string, bool), object> members = new Dictionary<(Type, string, bool), object>();
        static MethodInfo[] extensionMethods;

        static K.Lua S(IntPtr L) => K.Lua.FromIntPtr(L);

        // A type without a wrap gets empty wrap tables: every member is then looked up here.
        internal static void Register(IntPtr L, ObjectTranslator tr, Type type)
        {
            Utils.BeginObjectRegister(type, L, tr, 0, 0, 0, 0);
            Utils.EndObjectRegister(type, L, tr, null, null, null, null, null);
            Utils.BeginClassRegister(type, L, l => Construct(tr, type, l), 0, 0, 0);
            Utils.EndClassRegister(type, L, tr);
        }

        // Field, property, method group (MethodBase[]) or nested type; extension methods of [LuaCallCSharp]/[ReflectionUse] classes join instance groups.
        static object Member(Type type, string name, bool isStatic)
        {
            if (members.TryGetValue((type, name, isStatic), out var m)) return m;
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
            // No event is ever returned: GetMember can find an EventInfo, but only a field, a
            // property, a nested type or non-generic methods are kept, so an event name reads as
            // nil and cannot be set. XLua's reflection instead wraps events, so Lua can add and
            // remove handlers with obj:Event('+', f) and obj:Event('-', f).
            var found = type.GetMember(name, flags);
            m = found.OfType<FieldInfo>().FirstOrDefault()
                ?? (object)found.OfType<PropertyInfo>().FirstOrDefault(p => p.GetIndexParameters().Length == 0)
                ?? (isStatic ? type.GetNestedType(name) : null);
            if (m == null)
            {
                IEnumerable<MethodBase> group = found.OfType<MethodInfo>().Where(x => !x.IsGenericMethodDefinition);
                if (!isStatic) group = group.Concat(Extensions().Where(x => x.Name == name && x.GetParameters()[0].ParameterType.IsAssignableFrom(type)));
                var array = group.ToArray();
                if (array.Length > 0) m = array;
            }
            return members[(type, name, isStatic)] = m;
        }

        static MethodInfo[] Extensions() => extensionMethods ??= TypesOf(AppDomain.CurrentDomain.GetAssemblies())
            .Where(t => t.IsAbstract && t.IsSealed && (t.IsDefined(typeof(LuaCallCSharpAttribute), false) || t.IsDefined(typeof(ReflectionUseAttribute), false)))
            .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
            .Where(x => x.IsDefined(typeof(ExtensionAttribute), false) && !x.IsGenericMethodDefinition).ToArray();

        // The types of the assemblies, also of one that fails to load some of them.
        internal static IEnumerable<Type> TypesOf(IEnumerable<Assembly> assemblies) =>
            assemblies.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } });

        // obj[key]: returns the value, and true when Lua may cache it in the type's method table.
        internal static int ObjIndex(IntPtr L)
        {
            var tr = ObjectTranslatorPool.Instance.Find(L);
            object o = tr.GetCSObj(L, 1);
            if (o == null) return LuaAPI.luaL_error(L, "invalid C# object");
            if (S(L).IsInteger(2) && o is IList list) { tr.PushAny(L, list[(int)S(L).ToInteger(2)]); return 1; }
            switch (S(L).Type(2) == K.LuaType.String ? Member(o.GetType(), LuaAPI.lua_tostring(L, 2), false) : null)
            {
                case FieldInfo f: tr.PushAny(L, f.GetValue(o)); return 1;
                case PropertyInfo p: tr.PushAny(L, p.GetValue(o)); return 1;
                case MethodBase[] g: tr.PushFunction(L, l => Invoke(tr, l, g, 1)); S(L).PushBoolean(true); return 2;
                default: return 0;
            }
        }

        internal static int ObjNewIndex(IntPtr L)
        {
            var tr = ObjectTranslatorPool.Instance.Find(L);
            object o = tr.GetCSObj(L, 1);
            if (o == null) return LuaAPI.luaL_error(L, "invalid C# object");
            if (S(L).IsInteger(2) && o is IList list)
            {
                var et = list.GetType().IsArray ? list.GetType().GetElementType() : typeof(object);
                list[(int)S(L).ToInteger(2)] = tr.GetObject(L, 3, et);
                return 0;
            }
            string name = LuaAPI.lua_tostring(L, 2);
            switch (name == null ? null : Member(o.GetType(), name, false))
            {
                case FieldInfo f: f.SetValue(o, tr.GetObject(L, 3, f.FieldType)); return 0;
                case PropertyInfo p when p.CanWrite: p.SetValue(o, tr.GetObject(L, 3, p.PropertyType)); return 0;
                default: return LuaAPI.luaL_error(L, "cannot set " + name + ", no such field");
            }
        }

        // Class table index: (cls, key) -> value, and true when Lua may keep it in the class table.
        internal static int ClsIndex(IntPtr L)
        {
            var tr = ObjectTranslatorPool.Instance.Find(L);
            var type = ClassType(tr, L);
            if (type == null || S(L).Type(2) != K.LuaType.String) return 0;
            switch (Member(type, LuaAPI.lua_tostring(L, 2), true))
            {
                case FieldInfo f: tr.PushAny(L, f.GetValue(null)); S(L).PushBoolean(f.IsLiteral); return 2;
                case PropertyInfo p: tr.PushAny(L, p.GetValue(null)); return 1;
                case MethodBase[] g: tr.PushFunction(L, l => Invoke(tr, l, g, 1)); S(L).PushBoolean(true); return 2;
                case Type nested: tr.EnsureType(L, nested); S(L).PushCopy(2); S(L).RawGet(1); return 1;
                default: return 0;
            }
        }

        internal static int ClsNewIndex(IntPtr L)
        {
            var tr = ObjectTranslatorPool.Instance.Find(L);
            var type = ClassType(tr, L);
            string name = LuaAPI.lua_tostring(L, 2);
            switch (type == null || name == null ? null : Member(type, name, true))
            {
                case FieldInfo f when !f.IsLiteral && !f.IsInitOnly: f.SetValue(null, tr.GetObject(L, 3, f.FieldType)); return 0;
                case PropertyInfo p when p.CanWrite: p.SetValue(null, tr.GetObject(L, 3, p.PropertyType)); return 0;
                default: return LuaAPI.luaL_error(L, "no static field " + name);
            }
        }

        static Type ClassType(ObjectTranslator tr, IntPtr L)
        {
            var s = S(L);
            LuaAPI.lua_pushstring(L, "UnderlyingSystemType");
            s.RawGet(1);
            var type = tr.GetCSObj(L, -1) as Type;
            s.Pop(1);
            return type;
        }

        static int Construct(ObjectTranslator tr, Type type, IntPtr L)
        {
            if (type.IsValueType && S(L).GetTop() == 1) { tr.PushAny(L, Activator.CreateInstance(type)); return 1; }
            var ctors = type.IsAbstract ? new ConstructorInfo[0] : type.GetConstructors();
            return ctors.Length == 0 ? LuaAPI.luaL_error(L, type.FullName + " does not have a constructor!") : Invoke(tr, L, ctors, 2);
        }

        // Picks the overload that best fits the Lua arguments from index first on (instance methods take self there).
        static int Invoke(ObjectTranslator tr, IntPtr L, MethodBase[] group, int first)
        {
            var s = S(L);
            int top = s.GetTop(), bestScore = -1;
            MethodBase best = null;
            foreach (var m in group)
            {
                bool self = !m.IsStatic && !m.IsConstructor;
                int score = Match(tr, L, m.GetParameters(), self ? first + 1 : first, top, null);
                if (self && !m.DeclaringType.IsInstanceOfType(tr.GetCSObj(L, first))) score = -1;
                if (score > bestScore) { best = m; bestScore = score; }
            }
            if (best == null) return LuaAPI.luaL_error(L, "invalid arguments to " + group[0].DeclaringType?.FullName + "." + group[0].Name);
            var ps = best.GetParameters();
            var args = new object[ps.Length];
            bool instance = !best.IsStatic && !best.IsConstructor;
            Match(tr, L, ps, instance ? first + 1 : first, top, args);
            object result = best is ConstructorInfo c ? c.Invoke(args) : best.Invoke(instance ? tr.GetCSObj(L, first) : null, args);
            int n = 0;
            s.CheckStack(ps.Length + 2);
            if (best.IsConstructor || ((MethodInfo)best).ReturnType != typeof(void)) { tr.PushAny(L, result); n++; }
            for (int i = 0; i < ps.Length; i++) if (ps[i].ParameterType.IsByRef) { tr.PushAny(L, args[i]); n++; }
            return n;
        }

        // Scores how well the Lua arguments fit the parameters (-1: they do not); fills args when given.
        static int Match(ObjectTranslator tr, IntPtr L, ParameterInfo[] ps, int i, int top, object[] args)
        {
            int total = 0;
            for (int j = 0; j < ps.Length; j++)
            {
                var p = ps[j];
                var type = p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType;
                if (p.IsOut && p.ParameterType.IsByRef) continue;
                if (j == ps.Length - 1 && p.IsDefined(typeof(ParamArrayAttribute), false))
                {
                    var et = type.GetElementType();
                    var rest = args == null ? null : Array.CreateInstance(et, Math.Max(0, top - i + 1));
                    for (int k = 0; i <= top; i++, k++)
                    {
                        int sc = Score(tr, L, i, et);
                        if (sc < 0) return -1;
                        total += sc;
                        rest?.SetValue(tr.GetObject(L, i, et), k);
                    }
                    if (args != null) args[j] = rest;
                    continue;
                }
                if (i > top)
                {
                    if (!p.IsOptional) return -1;
                    if (args != null) args[j] = p.HasDefaultValue ? p.DefaultValue : null;
                    continue;
                }
                int score = Score(tr, L, i, type);
                if (score < 0) return -1;
                total += score;
                if (args != null) args[j] = tr.GetObject(L, i, type);
                i++;
            }
            return i > top ? total : -1;
        }

        static int Score(ObjectTranslator tr, IntPtr L, int i, Type p)
        {
            var s = S(L);
            bool obj = p == typeof(object);
            switch (s.Type(i))
            {
                case K.LuaType.Nil: return !p.IsValueType || Nullable.GetUnderlyingType(p) != null ? 1 : -1;
                case K.LuaType.Boolean: return p == typeof(bool) ? 3 : obj ? 1 : -1;
                case K.LuaType.Number:
                    var n = Nullable.GetUnderlyingType(p) ?? p;
                    bool integer = s.IsInteger(i);
                    if (n == typeof(int) || n == typeof(long)) return integer ? 4 : 1;
                    if (n == typeof(double) || n == typeof(float)) return integer ? 3 : 4;
                    if (n == typeof(decimal) || n.IsEnum) return 2;
                    if (n.IsPrimitive && n != typeof(bool) && n != typeof(char) && n != typeof(IntPtr) && n != typeof(UIntPtr)) return integer ? 2 : 1;
                    return obj ? 1 : -1;
                case K.LuaType.String: return p == typeof(string) ? 3 : p == typeof(byte[]) ? 2 : obj ? 1 : -1;
                case K.LuaType.Table: return p == typeof(LuaTable) ? 3 : p.IsArray ? 2 : obj ? 1 : -1;
                case K.LuaType.Function: return p == typeof(LuaFunction) ? 3 : typeof(Delegate).IsAssignableFrom(p) ? 2 : obj ? 1 : -1;
                case K.LuaType.UserData:
                    var o = tr.GetCSObj(L, i);
                    if (o == null || !p.IsInstanceOfType(o)) return -1;
                    if (obj) return 1;
                    if (p.IsInterface) return 5;
                    int d = 0;
                    for (var b = o.GetType(); b != null && b != p; b = b.BaseType) d++;
                    return Math.Max(6, 20 - d);
                default: return -1;
            }
        }

        // A delegate of any type over a Lua function: arguments go to LuaFunction.Call, the first result converts to the return type.
        internal static Delegate CreateDelegate(Type type, LuaFunction f)
        {
            var invoke = type.GetMethod("Invoke");
            var ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression call = Expression.Call(Expression.Constant(f), typeof(LuaFunction).GetMethod(nameof(LuaFunction.CallForDelegate), BindingFlags.NonPublic | BindingFlags.Instance),
                Expression.Constant(invoke.ReturnType), Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
            if (invoke.ReturnType != typeof(void)) call = Expression.Convert(call, invoke.ReturnType);
            return Expression.Lambda(type, call, ps).Compile();
        }
    }
}
