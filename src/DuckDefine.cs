/*
 * Global tuning values read by DuckItem and DuckLoadDict: resource-type codes, the cap on loads
 * running at once, distance and timer settings, and the tables that set how often loaded resources
 * are recycled.
 */
using UnityEngine;

public static class DuckDefine
{
    public const int ResType_Normal = 1;
    public const int ResType_UI = 2;
    public const int ResType_NoCache = 3;
    public const int matCache = 5;
    public const int emptyCount = 20;
    public const int loopCount = 5;
    public const int loadNum = 2;
    
    public static string BodyName = "body";
    public static int cacheCount = 0;
    public static int cacheMaxLimit = 100;
    /// <summary>
    /// Number of loads in progress across every DuckLoadDict together; DuckLoadDict starts a new
    /// load only while this is below loadNum.
    /// </summary>
    public static int loadCount = 0;
    public static float loadDis = 20;
    public static float unLoadTime = 1.0f;
    public static int effectLayer = 2;
    public static bool minLoad = true;

    public static int Rc_Len = 1;       //len must < DuckRes:recycleArr
    /// <summary>
    /// Read in pairs with Rc_CountArr, from index 0 up to Rc_Len: the first threshold that
    /// cacheCount reaches picks the matching count, and -1 matches every cacheCount from 0 up.
    /// </summary>
    public static int[] Rc_NumArr = new int[] { -1 };
    public static int[] Rc_CountArr = new int[] { 1 };
}
