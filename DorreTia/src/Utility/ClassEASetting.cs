namespace DorreTia.Utility
{
    /// <summary>
    /// Easy Arrange's settings: the gap in pixels kept inside each zone's border.
    /// </summary>
    public static class ClassEASetting
    {
        public static int mX_gap = 0;
        public static int mY_gap = 0;
    }
}
