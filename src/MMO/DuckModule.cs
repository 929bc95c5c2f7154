/*
 * Module that initializes the EasyDuck, DuckLoadMgr, SCVMgr and NickMgr managers, updates each of
 * them every frame, and destroys three of them.
 */
using ClientNet;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.Game;
using Zero.TelnoLio.Utils;

namespace MMO
{
    public class DuckModule : CAppModule
    {
        EasyDuck easy_instance = null;
	    DuckLoadMgr load_instance = null;
	    NickUI.NickMgr nick_instance = null;

	    public override void Init( )
        {
		    easy_instance = EasyDuck.Instance;
		
		    // DuckLoadMgr and NickMgr are initialized before their Instance is cached.
		    DuckLoadMgr.Init();
		    SC.SCVMgr.Init();
		    load_instance = DuckLoadMgr.Instance;
		
		    NickUI.NickMgr.Init();
		    nick_instance = NickUI.NickMgr.Instance;
	    }

        public override void Update( )
        {
		    easy_instance.Update();
		    // The managers get the delta from TimeHelper, which BaseModule advances each frame.
		    load_instance.Update(TimeHelper.curDeltaTime);
		    SC.SCVMgr.Instance.Update(TimeHelper.curDeltaTime);
		    nick_instance.Update(TimeHelper.curDeltaTime);
	    }
		    
        public override void Destroy( )
        {
		    // Teardown runs in the reverse of the Init order for these three managers.
		    NickUI.NickMgr.Instance.Destroy();
        	SC.SCVMgr.Instance.Destroy();
		    DuckLoadMgr.Instance.Destroy();
        }
    }
}
