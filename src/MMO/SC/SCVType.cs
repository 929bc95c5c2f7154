namespace MMO.SC
{
    /// <summary>
    /// Unit types; Cube is SCDefine.SCVType, the plain SCV.
    /// </summary>
    public enum SCVType
    {
        Cube = 0,
    }
}
