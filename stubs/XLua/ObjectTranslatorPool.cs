// Stand-in for XLua: finds the translator of a Lua state, also from inside a coroutine thread. Not XLua.
using System;
using System.Collections.Generic;
using K = KeraLua;

namespace XLua
{
    public partial class ObjectTranslatorPool
    {
        public static ObjectTranslatorPool Instance { get; } = new ObjectTranslatorPool();

        readonly Dictionary<IntPtr, ObjectTranslator> byMainState = new Dictionary<IntPtr, ObjectTranslator>();

        public ObjectTranslator Find(IntPtr L)
        {
            if (byMainState.TryGetValue(L, out var t)) return t;
            // A coroutine has its own state pointer; its translator is the one of its main thread.
            byMainState.TryGetValue(K.Lua.FromIntPtr(L).MainThread.Handle, out t);
            return t;
        }

        internal void Add(IntPtr L, ObjectTranslator translator) => byMainState[L] = translator;
        internal void Remove(IntPtr L) => byMainState.Remove(L);
    }
}
