using System;

namespace MMO.SC
{
    /// <summary>
    /// A load order for SCV.ReadyToWork: resource ids (StrForCS indices, 0 = none) of
    /// every part, the cached size, and the callback run once the unit is combined. Pooled by
    /// SCVMgr; filled from Lua.
    /// </summary>
    public class OB
    {
        public Action callback;
        public float height;
        public float radius;

        public int modelPath;
        public int matPath;
        public int animPath;
        public int modelBaseBonePath;
        public int modelBaseBoneMatPath;
        public int hairPath;
        public int hairMatPath;
        public int oneWeaponPath;
        public int oneWeaponMatPath;
        public int twoWeaponPath;
        public int twoWeaponMatPath;
        public int threeWeaponPath;
        public int threeWeaponMatPath;
        public int wingPath;
        public int wingMatPath;
        public int wingAnimPath;
        public int ridePath;
        public int rideMatPath;
        public int rideAnimPath;

        /// <summary>
        /// Clears every field for the next use.
        /// </summary>
        public void Reset()
        {
            callback = null;
            height = radius = 0f;
            modelPath = matPath = animPath = modelBaseBonePath = modelBaseBoneMatPath = 0;
            hairPath = hairMatPath = 0;
            oneWeaponPath = oneWeaponMatPath = twoWeaponPath = twoWeaponMatPath = threeWeaponPath = threeWeaponMatPath = 0;
            wingPath = wingMatPath = wingAnimPath = 0;
            ridePath = rideMatPath = rideAnimPath = 0;
        }
    }
}
