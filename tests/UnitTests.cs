/*
 * Tests the units SCVMgr creates: a Zealot assembled from an OB describing model, weapons, wing
 * and ride, later loads that drop or merge parts, a missing mount bone, path movement, a jump and
 * the burn effect. Each test starts a load or a move and then runs frames until the asynchronous
 * work settles.
 */
using System;
using MMO.SC;
using MMO.SC.Flag;
using UnityEngine;
using Xunit;

namespace TelnoLio.Tests
{
    public class UnitTests : TestScene
    {
        // ids in Settings/StrForCS.txt
        const int Model = 1101, Mat = 1102, Anim = 1103, Weapon = 1104, Wing = 1105, Ride = 1106, Hair = 1107, BaseBone = 1108, BurnShader = 1109;

        // The start's UMain brings the Duck module up: the loader and SCVMgr, updated each frame.
        public UnitTests()
        {
            // The first test compares the model's current Animator state with StandID, so it must
            // hold the hash of the full state path before any unit loads.
            StateFlagUtil.StandID = Animator.StringToHash("Base Layer.Stand");
        }

        // wing and two weapons without a material
        static Zealot LoadZealot(Action done)
        {
            Zealot z = (Zealot)SCVMgr.Instance.GenSCV(SCDefine.ZealotType);
            OB ob = SCVMgr.Instance.GenOB();
            ob.modelPath = Model; ob.matPath = Mat; ob.animPath = Anim;
            ob.oneWeaponPath = ob.twoWeaponPath = ob.threeWeaponPath = Weapon; ob.oneWeaponMatPath = Mat;
            ob.wingPath = Wing; ob.wingAnimPath = Anim;
            ob.ridePath = Ride; ob.rideMatPath = Mat; ob.rideAnimPath = Anim;
            ob.callback = done;
            z.ReadyToWork(ob);
            return z;
        }

        [Fact]
        public void ZealotLoadsFromAnObAndCombines()
        {
            int done = 0;
            Zealot z = LoadZealot(() => done++);
            Host.Frames(30);

            Assert.Equal(1, done);
            Assert.Equal(1.8f, z.height, 3);
            Assert.Equal(0.4f, z.radius, 3);
            Assert.Equal(1, z.GetMount("back").childCount);
            Assert.Equal(1, z.GetMount("threeWeapon").childCount);
            Assert.NotNull(z.GetMount("back").GetComponentInChildren<Animator>().runtimeAnimatorController);
            // The body mount's parent is the model root, which carries the Animator and is the
            // object moved when riding.
            Transform model = z.GetMount("body").parent;
            Assert.Equal(StateFlagUtil.StandID, model.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash);
            Transform back = z.GetMount("rideBack");
            Assert.False(back.gameObject.activeInHierarchy);

            // Riding reparents the model under rideBack and recomputes the height: 1.8 * 0.6 + 1.2
            // = 2.28.
            z.Ride(true);
            Assert.Same(back, model.parent);
            Assert.Equal(1.8f * 0.6f + 1.2f, z.height, 3);

            // on a base skeleton the body and hair merge into one mesh; the next combine destroys the old one
            var merged = new Mesh[2];
            for (int i = 0; i < 2; i++)
            {
                OB ob = SCVMgr.Instance.GenOB();
                ob.modelPath = Model; ob.hairPath = Hair; ob.modelBaseBonePath = BaseBone;
                z.ReadyToWork(ob);
                Host.Frames(30);
                merged[i] = z.GetMount("body").GetComponent<SkinnedMeshRenderer>().sharedMesh;
            }
            // UnityEngine.Object overloads ==, so a destroyed mesh equals null while its C#
            // reference remains. ReferenceEquals shows the first mesh was really set, and == null
            // shows the second combine destroyed it.
            Assert.False(ReferenceEquals(null, merged[0]));
            Assert.True(merged[0] == null && merged[1] != null);
        }

        [Fact]
        public void PartSetToNothingLeavesTheUnit()
        {
            Zealot z = LoadZealot(null);
            Host.Frames(30);
            // The second OB names only model, material and animation, so the wing, weapons and
            // ride from the first load must all go.
            OB ob = SCVMgr.Instance.GenOB();
            ob.modelPath = Model; ob.matPath = Mat; ob.animPath = Anim;
            z.ReadyToWork(ob);
            Host.Frames(30);

            Assert.Equal(0, z.GetMount("back").childCount);
            Assert.Equal(0, z.GetMount("oneWeapon").childCount);
            Assert.Null(z.GetMount("rideBack"));
        }

        [Fact]
        public void MissingBoneLeavesOnlyThatPartOff()
        {
            string bone = SCDefine.threeWeapon, bone2 = SCDefine.threeWeapon_2;
            // The mount names are static fields, shared with other tests, so they are restored in
            // finally. Pointing both at a bone that doesn't exist makes only the third weapon
            // fail.
            SCDefine.threeWeapon = SCDefine.threeWeapon_2 = "none";
            try
            {
                Zealot z = LoadZealot(null);
                Host.Frames(30);
                Assert.Equal(1.8f, z.height, 3);
                Assert.Equal(1, z.GetMount("oneWeapon").childCount);
                // bone still holds the real mount name, so this checks that the actual mount stays
                // empty while the rest of the unit loaded.
                Assert.Equal(0, z.GetMount(bone).childCount);
            }
            finally
            {
                SCDefine.threeWeapon = bone;
                SCDefine.threeWeapon_2 = bone2;
            }
        }

        [Fact]
        public void MoveAlongAPathEndsAtItsTarget()
        {
            Zealot z = (Zealot)SCVMgr.Instance.GenSCV(SCDefine.ZealotType);
            bool arrived = false;
            z.MoveList(new[] { new Vector3(3, 0, 0), new Vector3(3, 0, 4) }, () => arrived = true);
            Host.Frames(20);
            Assert.True(z.moving);
            Host.Frames(30);

            Assert.True(arrived);
            Assert.False(z.moving);
            // The last leg runs along +z, so the facing must end as Vector3.forward.
            Assert.Equal(new Vector3(3, 0, 4), z.pos);
            Assert.True((z.dir - Vector3.forward).magnitude < 1e-4f);
        }

        [Fact]
        public void JumpLandsOnItsTarget()
        {
            SCV scv = SCVMgr.Instance.GenSCV(SCDefine.SCVType);
            Transform target = new GameObject("target").transform;
            target.position = new Vector3(4, 0, 2);
            bool landed = false;
            JumpFlag jump = SCVMgr.Instance.GenJumpFlag(scv);
            // up 1 s from speed 4 with -2 (peak 3), down with 6: 1 s
            jump.StartToJump(4f, -2f, 1f, 6f, target, () => landed = true);
            Host.Frames(30);
            Assert.Equal(3f, scv.pos.y, 2);
            Host.Frames(32);

            Assert.True(landed);
            Assert.True((scv.pos - target.position).magnitude < 1e-3f);
            jump.Del();
        }

        [Fact]
        public void BurnDrivesCutoutToOne()
        {
            Zealot z = LoadZealot(null);
            Host.Frames(30);
            Renderer body = z.GetMount("body").GetComponent<Renderer>();
            Material shared = body.sharedMaterial;

            z.SetBurn(BurnShader, 0.5f, 0f);
            Host.Frames(2);
            Material burn = body.sharedMaterial;
            Assert.NotSame(shared, burn);
            // burn is kept so its cutout can still be read after the effect ends. By then BurnPro
            // must have removed itself from the model root.
            Host.Frames(20);

            Assert.Equal(1f, burn.GetFloat(BurnPro.cutout));
            Assert.Null(body.transform.parent.GetComponent<BurnPro>());
        }
    }
}
