namespace DorreTia.Utility
{
    /// <summary>
    /// The inputs the input source page sizes the icon of, by their input select values
    /// (InputSelectStructure.InputSelectName). The MCCS names two VGA and two DVI inputs: the
    /// others (VGA3-VGA6, DVI3, DVI4) no line of the first commit numbers; they take values past
    /// the named inputs, which no monitor lists.
    /// </summary>
    public enum InputSelectInput
    {
        VGA = InputSelectStructure.InputSelectName.VGA1,
        VGA2 = InputSelectStructure.InputSelectName.VGA2,
        VGA3 = 0x31,
        VGA4 = 0x32,
        VGA5 = 0x33,
        VGA6 = 0x34,
        DVI = InputSelectStructure.InputSelectName.DVI1,
        DVI2 = InputSelectStructure.InputSelectName.DVI2,
        DVI3 = 0x35,
        DVI4 = 0x36,
        MiniDP = InputSelectStructure.InputSelectName.mDP1,
        MiniDP2 = InputSelectStructure.InputSelectName.mDP2,
        MiniDP3 = InputSelectStructure.InputSelectName.mDP3,
        USBC = InputSelectStructure.InputSelectName.USBC1,
        USBC2 = InputSelectStructure.InputSelectName.USBC2,
        USBC3 = InputSelectStructure.InputSelectName.USBC3,
    }
}
