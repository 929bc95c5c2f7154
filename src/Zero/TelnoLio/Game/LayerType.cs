/*
 * Helpers for Unity layers, plus a table of layer names with their indices. Each _L field is
 * filled once, when the class is first used, by looking its name up with LayerMask.NameToLayer.
 * GetMask turns any number of names into a bit mask with one bit per layer index.
 */
using UnityEngine;

namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// 层掩码
    /// </summary>
    public class LayerType
    {
        public static int GetMask(params string[] layerNames)
        {
            // No names, or a null array, give the empty mask 0.
            if (layerNames == null || layerNames.Length == 0)
                return 0;
            // Bit n marks layer n: GetMask("Default", "UI") with Unity's built-in indices 0 and 5
            // gives 1 | 32 = 33. An unknown name gets -1 from NameToLayer, and C# uses only the
            // low five bits of the shift count, so that name sets bit 31.
            int mask = (1 << LayerMask.NameToLayer(layerNames[0]));
            for (int index = 1; index < layerNames.Length; ++index)
                mask |= (1 << LayerMask.NameToLayer(layerNames[index]));
            return mask;
        }
        public static int GetLayer(string layerName)
        {
            return LayerMask.NameToLayer(layerName);
        }
        public static string GetLayerName(int layer)
        {
            return LayerMask.LayerToName(layer);
        }

        /// <summary>
        /// The _L values are computed once from these strings. The strings are public and writable,
        /// so assigning a new name later leaves its _L value unchanged.
        /// </summary>
        public static string Layer_Default = "Default";
        /// <summary>
        /// Static initializers run from top to bottom, so each name must be declared above the _L
        /// field that reads it; otherwise GetLayer would receive null.
        /// </summary>
        public static int Layer_Default_L = GetLayer(Layer_Default);
        public static string Layer_TransparentFX = "TransparentFX";
        public static int Layer_TransparentFX_L = GetLayer(Layer_TransparentFX);
        public static string Layer_Ignore_Raycast = "Ignore Raycast";
        public static int Layer_Ignore_Raycast_L = GetLayer(Layer_Ignore_Raycast);
        public static string Layer_Water = "Water";
        public static int Layer_Water_L = GetLayer(Layer_Water);
        public static string Layer_UI = "UI";
        public static int Layer_UI_L = GetLayer(Layer_UI);
        public static string Layer_Map = "Map";
        public static int Layer_Map_L = GetLayer(Layer_Map);
        public static string Layer_AdditiveScene = "AdditiveScene";
        public static int Layer_AdditiveScene_L = GetLayer(Layer_AdditiveScene);
        public static string Layer_UIModel = "UIModel";
        public static int Layer_UIModel_L = GetLayer(Layer_UIModel);
        public static string Layer_Role = "Role";
        public static int Layer_Role_L = GetLayer(Layer_Role);
        public static string Layer_Walkable = "Walkable";
        public static int Layer_Walkable_L = GetLayer(Layer_Walkable);
        public static string Layer_FastWalk = "FastWalk";
        public static int Layer_FastWalk_L = GetLayer(Layer_FastWalk);
        public static string Layer_Not_Walkable = "Not Walkable";
        public static int Layer_Not_Walkable_L = GetLayer(Layer_Not_Walkable);
        public static string Layer_Flyable = "Flyable";
        public static int Layer_Flyable_L = GetLayer(Layer_Flyable);
        public static string Layer_Ex1 = "Ex1";
        public static int Layer_Ex1_L = GetLayer(Layer_Ex1);
        public static string Layer_Ex2 = "Ex2";
        public static int Layer_Ex2_L = GetLayer(Layer_Ex2);
        public static string Layer_NoCamera = "NoCamera";
        public static int Layer_NoCamera_L = GetLayer(Layer_NoCamera);
        public static string Layer_T4M = "T4M";
        public static int Layer_T4M_L = GetLayer(Layer_T4M);

        public static string Layer_CullLv1 = "CullLv1";
        public static string Layer_CullLv2 = "CullLv2";
        public static string Layer_CullLv3 = "CullLv3";
        public static string Layer_CullLv4 = "CullLv4";
        public static string Layer_CullLv5 = "CullLv5";
        public static string Layer_CullLv6 = "CullLv6";

        /// <summary>
        /// These come after all six CullLv names, which keeps that order rule. A name missing from
        /// the project's layer settings leaves -1 here.
        /// </summary>
        public static int Layer_CullLv1_L = GetLayer(Layer_CullLv1);
        public static int Layer_CullLv2_L = GetLayer(Layer_CullLv2);
        public static int Layer_CullLv3_L = GetLayer(Layer_CullLv3);
        public static int Layer_CullLv4_L = GetLayer(Layer_CullLv4);
        public static int Layer_CullLv5_L = GetLayer(Layer_CullLv5);
        public static int Layer_CullLv6_L = GetLayer(Layer_CullLv6);
    }
}
