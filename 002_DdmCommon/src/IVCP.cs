using System;
using System.Linq;
using DdmCommon.VCP;

using static DdmCommon.VCP.Enums;
using static DorreTia.Utility.InputSelectStructure;

namespace DdmCommon
{
    /// <summary>
    /// Device access for one monitor through VCP codes; implementations may check the capability
    /// before each read or write.
    /// </summary>
    public interface IVCP
    {
        /// <summary>
        /// Monitor capability
        /// </summary>
        Capability Capability { get; }

        /// <summary>
        /// Get VCP code value from Monitor
        /// </summary>
        (bool success, int value) GetValue(byte code);

        /// <summary>
        /// Set VCP code value to Monitor
        /// </summary>
        bool SetValue(byte code, int value);

        /// <summary>
        /// Returns NONE when the read fails or the value is undefined.
        /// </summary>
        InputSelectName GetCommandInputSource();

        InputSelectName GetMainSource();

        bool SetMainSource(InputSelectName main);

        /// <returns>
        /// Monitor PxP mode
        /// </returns>
        PxPModeNames GetPipPbpMode();

        bool SetPipPbpMode(PxPModeNames mode);

        /// <returns>
        /// Main, source1, source2, source3 source
        /// </returns>
        (InputSelectName main, InputSelectName source1, InputSelectName source2, InputSelectName source3) GetSources();

        bool SetSources(InputSelectName main, InputSelectName source_1, InputSelectName source_2, InputSelectName source_3);

        /// <summary>
        /// Swaps the sources at two positions 0..3; returns false when they are equal or out of
        /// range.
        /// </summary>
        bool SwapPosition(int x, int y);

        /// <summary>
        /// Occurs when error happend in VCP or capability specification 
        /// </summary>
        event EventHandler<Exception> ErrorOccurred;
    }
}
