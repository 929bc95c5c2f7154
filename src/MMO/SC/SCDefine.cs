namespace MMO.SC
{
    /// <summary>
    /// Unit type constants, and the Animator parameter and bone names shared with Lua. Lua may set
    /// the names before units load.
    /// </summary>
    public static class SCDefine
    {
        public const byte SCVNum = 3;
        public const byte SCVType = 0;
        public const byte ZealotType = 1;
        public const byte LarvaType = 2;

        // Animator parameter names.
        public static string TriggerStr = "Trigger";
        public static string SpeedStr = "Speed";
        public static string RideStr = "Ride";

        // Bone names; Zealot tries the *_2 name when the first is not found.
        public static string oneWeapon = "oneWeapon";
        public static string twoWeapon = "twoWeapon";
        public static string threeWeapon = "threeWeapon";
        public static string ride = "ride";
        public static string back = "back";
        public static string rideBack = "rideBack";
        public static string rideBack_2 = "rideBack_2";
        public static string oneWeapon_2 = "oneWeapon_2";
        public static string twoWeapon_2 = "twoWeapon_2";
        public static string threeWeapon_2 = "threeWeapon_2";
        public static string back_2 = "back_2";

        public static int AnimFPS = 30;
    }
}
