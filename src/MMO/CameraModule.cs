/*
 * Module that attaches a GameCameraManager to the main camera on Init, runs its AwakeProc once,
 * and calls GCMUpdate every frame.
 */
using Zero.TelnoLio.Base;
using Zero.TelnoLio.Game;

namespace MMO
{
    public class CameraModule : CAppModule
    {
        GameCameraManager instance = null;
        public override void Init( )
        {
            var go = UnityEngine.Camera.main.gameObject;
            instance = go.AddComponent<GameCameraManager>();
            instance.AwakeProc();
        }

        public override void Update( )
        {
            instance.GCMUpdate();
        }
    }
}
