/*
 * Drives the camera manager singleton through its states and timed moves, stepping frames with
 * Host and checking where its transform ends up. The constructor takes the instance and makes a
 * role transform that facts set as caster. The calls field counts completion callbacks. The facts
 * cover lagged following in 上帝模式, arrival of Translate and GlobalRotateByVector3, shake recovery,
 * holding position into 肩扛模式, and RotateSelf continuity. One fact checks that an earlier
 * MoveCamera does not cut short a combined action.
 */
using UnityEngine;
using Xunit;
using Zero.TelnoLio.Game;

namespace TelnoLio.Tests
{
    public class CameraTests : TestScene
    {
        readonly GameCameraManager gcm;
        readonly Transform role;
        int calls;

        // UMain's camera module made the manager and ticks it
        public CameraTests()
        {
            gcm = GameCameraManager.Instance;
            role = new GameObject("Role").transform;
        }

        Vector3 Pos => gcm.transform.position;

        /// <summary>
        /// Compares vectors within eps, 1e-3 by default, and puts both values in the failure
        /// message.
        /// </summary>
        static void Near(Vector3 want, Vector3 got, float eps = 1e-3f)
        {
            Assert.True(Vector3.Distance(want, got) < eps, want + " != " + got);
        }

        [Fact]
        public void GodStateFollowsAWalkingCasterToItsOffset()
        {
            gcm.SetCaster(role);
            gcm.SetParam(new Vector3(0, 1, -1), 10, 45, 0, 0, 35);
            gcm.SetCameraState(CameraState.上帝模式);
            // The steady-state offset is the direction (0,1,-1) scaled to distance 10, about (0,
            // 7.07, -7.07).
            Vector3 offset = new Vector3(0, 1, -1).normalized * 10;
            // 3 units a second for a second: followed with a lag of about DelayTime (0.5 s)
            for (int i = 0; i < 30; i++)
            {
                role.position += new Vector3(0.1f, 0, 0);
                Host.Frame();
                Assert.True(Vector3.Distance(role.position + offset, Pos) < 2f, "frame " + i + ": " + Pos);
            }
            // The camera is still more than half a unit behind when the walk stops, so the follow
            // is smoothed rather than snapped. Sixteen idle frames then let it settle on the
            // offset.
            Assert.True(Vector3.Distance(role.position + offset, Pos) > 0.5f);
            Host.Frames(16);
            Near(role.position + offset, Pos);
            Assert.Equal(45f, gcm.transform.eulerAngles.x, 2);
        }

        [Fact]
        public void TranslateEndsAtItsTargetAndCallsBack()
        {
            var to = new Vector3(3, 4, 5);
            // After 15 frames the camera is still over a unit away. After 35 frames it has arrived
            // and the callback has fired exactly once.
            gcm.Translate(to, 1f, 1f, () => calls++);
            Host.Frames(15);
            Assert.True(Vector3.Distance(to, Pos) > 1f);
            Host.Frames(20);
            Near(to, Pos);
            Assert.Equal(1, calls);

            // an orbit out along the line from its centre ends there too
            gcm.transform.position = new Vector3(2, 2, 1);
            // The start (2,2,1) and the end (4,4,2) lie on one line through the origin centre,
            // with the end at twice the distance.
            gcm.GlobalRotateByVector3(new Vector3(4, 4, 2), Vector3.zero, 0.5f, 1f, () => calls++);
            Host.Frames(20);
            Near(new Vector3(4, 4, 2), Pos);
            Assert.Equal(2, calls);
        }

        [Fact]
        public void ShakeReturnsTheCameraToItsPlace()
        {
            gcm.transform.position = new Vector3(1, 2, 3);
            Vector3 home = Pos;
            gcm.StartShake(GameCameraManager.VShake * 5, 0, 0.5f);
            float most = 0;
            for (int i = 0; i < 30; i++)
            {
                Host.Frame();
                most = Mathf.Max(most, Vector3.Distance(home, Pos));
            }
            Assert.True(most > 0.1f);
            Near(home, Pos);
        }

        [Fact]
        public void KeepSwitchIntoShoulderHoldsThePosition()
        {
            var target = new GameObject("Target").transform;
            target.position = new Vector3(10, 0, 0);
            target.rotation = Quaternion.Euler(0, 90, 0);
            role.rotation = Quaternion.Euler(0, 30, 0);
            gcm.SetCaster(role, true);
            gcm.SetTarget(target, true);
            gcm.SetParam(new Vector3(0, 1, -1), 10, 30, 0, 0, 35);
            gcm.SetCameraState(CameraState.上帝模式);
            Host.Frame();
            Vector3 before = Pos;
            // With true as the second argument, the state switch leaves the camera where it was,
            // which Near checks three frames later.
            gcm.SetCameraState(CameraState.肩扛模式, true);
            Host.Frames(3);
            Near(before, Pos);
        }

        [Fact]
        public void RotateSelfFromShoulderStartsWhereTheCameraIs()
        {
            role.rotation = Quaternion.Euler(0, 90, 0);
            gcm.SetCaster(role, true);
            gcm.SetParam(new Vector3(0, 1, -1), 10, 30, 90, 0, 35);
            gcm.SetCameraState(CameraState.肩扛模式);
            Host.Frame();
            Vector3 before = Pos;
            gcm.RotateSelf(new Vector3(0, 1, -1), 30, 0, 0, 35, 10, 1f);
            Host.Frame();
            // The tolerance is 1 unit: RotateSelf may begin moving, but it must not jump away from
            // the shoulder position.
            Near(before, Pos, 1f);
        }

        [Fact]
        public void CombinedActionIsNotReplacedByARunningMoveCamera()
        {
            gcm.SetCaster(role, true);
            // This MoveCamera is still running five frames later when Translate_RotateSelf starts.
            // The combined action must still reach its target and call back once.
            gcm.MoveCamera(0, Vector3.zero, 10, 0, 0, 0, 0, 0.5f, 2f, 0.5f);
            Host.Frames(5);
            var to = new Vector3(20, 5, 0);
            gcm.Translate_RotateSelf(new Vector3(0, 1, -1), to, 30, 0, 0, 35, 10, 0.5f, 1f, () => calls++);
            Host.Frames(30);
            Near(to, Pos);
            Assert.Equal(1, calls);
        }
    }
}
