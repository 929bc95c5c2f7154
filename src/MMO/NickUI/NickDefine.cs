/*
 * Holds static tuning data for floating combat numbers and overhead pads, filled once by the
 * static constructor: the pad pool size, per-type pad factories, sprite names and the per-level
 * phase tables that NickOne steps through. NickMgr and NickOne read these by pad type or level, so
 * those indexes must stay within the array lengths set here.
 */
using UnityEngine;

namespace MMO.NickUI
{
    public static class NickDefine
    {
        /// <summary>
        /// Pad type count; NickMgr sizes its pad pools by it.
        /// </summary>
        public const int resNum = 2;
        public static float[] time;
        public static Vector3[] speed;
        public static int length;
        public static float commonScale;
        public static float superScale;
        public static int[] resPath;
        /// <summary>
        /// Builds a new pad of the given type when the pool for that type is empty.
        /// </summary>
        public delegate BaseNickPad GenAction(int type);
        public static GenAction[] genAction;


        public static string bgAtlas;
        public static string bgName;
        public static string bloodAtlas;
        public static string bloodName;
        public static string prepareAtlas;
        public static string prepareName;
        public static NickStep[] step;

        public static Vector3 WorldToScreen(Vector3 worldPos, Camera camera)
        {
            return camera.WorldToScreenPoint(worldPos);
        }

        /// <summary>
        /// Keeps the depth from WorldToScreen as the distance from the UI camera.
        /// </summary>
        public static Vector3 ScreenToCanvas(Vector3 screenPos, Camera camera)
        {
            return camera.ScreenToWorldPoint(screenPos);
        }
        static NickDefine()
        {
            time = new float[] { 0.4f, 1, 0.3f };
            speed = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.up * 300 };
            length = 3;
            commonScale = 2;
            superScale = 2.25f;
            // StrForCS ids of the two pad prefabs, by pad type.
            resPath = new int[] { 8001, 8002 };
            genAction = new GenAction[] { NickPad.Gen, NickPad1.Gen };


            bgAtlas = "Global_Common";
            bgName = "common_jindutiao_di_xiao";
            bloodAtlas = "Global_Common";
            bloodName = "main_task_pro";
            prepareAtlas = "Icon_PreSprite";
            prepareName = "PreSprite_default";
            // Indexed by level in NickOne.Fly, so valid levels are 0 to 3.
            step = new NickStep[]
            {
            new NickStep()
            {
            // Each scale row is a, b, c of a*t*t + b*t + c, with t the time left in the phase:
            // here it gives 0.85 at t = 0.35, about 1.27 near t = 0.156 and 1 at t = 0. A speed of
            // Vector3.one means the per-number fly direction.
            step = 5,
            time = new float[]{0.35f,0.3f,0.15f,0.3f,0.3f},
            speed = new Vector3[]{Vector3.zero,Vector3.zero,Vector3.one,Vector3.zero,Vector3.up},
            scale = new float[,]{ {-11.190476f,3.4880953f,1 },{0,0,1 },{0,0,1 },{0,0,1 }, { 0, 0, 1 } },
            fadeTime = 0.5f,
            },
             new NickStep()
            {
            step = 3,
            time = new float[]{0.35f,0.3f,0.15f},
            speed = new Vector3[]{Vector3.zero,Vector3.zero,Vector3.one},
            scale = new float[,]{ {-18.095238f,5.6190476f,1.1f },{0,0,1.1f },{0,0,1.1f }},
            fadeTime = 0.5f,
            },
             new NickStep()
            {
            step = 3,
            time = new float[]{0.3f,0.3f,0.3f},
            speed = new Vector3[]{Vector3.zero,Vector3.zero,Vector3.up},
            scale = new float[,]{ {-6.6666665f,1.6666666f,1 },{0,0,1.1f },{0,0,1.1f }},
            fadeTime = 0.5f,
            },
             new NickStep()
            {
            step = 3,
            time = new float[]{0.3f,0.3f,0.3f},
            speed = new Vector3[]{Vector3.zero,Vector3.zero,Vector3.one},
            scale = new float[,]{ {-6.6666665f,1.6666666f,1 },{0,0,1.1f },{0,0,1.1f }},
            fadeTime = 0.5f,
            },
            };
        }
    }
}
