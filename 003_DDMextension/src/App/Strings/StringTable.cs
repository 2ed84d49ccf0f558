namespace App.Strings
{
    /// <summary>
    /// The engine's hidden string table under the name its Easy Arrange, schedule and form code
    /// uses: the same table as sz.wf.
    /// </summary>
    internal class StringTable : sz.wf
    {
    }
}
