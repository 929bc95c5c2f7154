// Stand-in for XLua: a C# handle on a Lua value, held by a registry reference. Not XLua.
using System;
using K = KeraLua;

namespace XLua
{
    public abstract partial class LuaBase : IDisposable
    {
        protected int luaReference;
        protected LuaEnv luaEnv;
        bool disposed;

        protected LuaBase(int reference, LuaEnv luaenv)
        {
            luaReference = reference;
            luaEnv = luaenv;
        }

        ~LuaBase() { Dispose(false); }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // From the finalizer the reference is only queued; LuaEnv.Tick releases it.
        public virtual void Dispose(bool disposeManagedResources)
        {
            if (disposed) return;
            disposed = true;
            luaEnv.ReleaseReference(luaReference, disposeManagedResources);
        }

        internal void Push(IntPtr L) => K.Lua.FromIntPtr(L).RawGetInteger(K.LuaRegistry.Index, luaReference);
    }
}
