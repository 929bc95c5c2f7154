namespace MMO.SC
{
    /// <summary>
    /// Unit types; the values match the SCDefine type constants.
    /// </summary>
    public enum SCVType
    {
        Cube = 0,
        Zealot = 1,
        Larva = 2,
    }
}
