namespace DDM2._0_UX
{
    /// <summary>The answer a dialog of the program returns (ShowMsgDialog): none, OK, yes or no.</summary>
    public enum MyResult
    {
        Nothing,
        OK,
        Yes,
        No,
    }
}
