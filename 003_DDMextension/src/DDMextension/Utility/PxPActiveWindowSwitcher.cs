/*
 * Changes which window of a picture-by-picture or picture-in-picture split is active, based on
 * where a point lies relative to the current window. It reads the monitor's input-select VCP value
 * and current split, and stops if the split is in AA mode. It then looks the value up in
 * InputSelectStructure.PIPPBPMode. Two-window layouts swap USB instead, while three- and
 * four-window layouts use a per-mode table to pick the neighbouring split. A chosen split is
 * turned into a VCP_PXP_ACTIVE_WINDOW value and written with CLI.SetVCP. NoSplit marks "no target"
 * throughout.
 */
using DDMextension.Utility.Cli;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;
using System.Reflection;

namespace DDMextension.Utility
{
    class PxPActiveWindowSwitcher
    {
        /// <summary>
        /// A sentinel of int.MinValue cast to the enum. The helpers start from it and
        /// SwitchActiveWindow compares against it, so "no matching window" needs no extra flag.
        /// </summary>
        private const InputSelectStructure.PxPSplit NoSplit = (InputSelectStructure.PxPSplit)int.MinValue;

        /// <summary>
        /// Created lazily on the first call to GetInstance() and reused for every later call.
        /// </summary>
        private static PxPActiveWindowSwitcher instance;

        /// <summary>
        /// Creates the single instance on first use; there is no lock, so two threads calling at
        /// once could each construct one.
        /// </summary>
        public static PxPActiveWindowSwitcher GetInstance()
        {
            if (instance == null)
            {
                instance = new PxPActiveWindowSwitcher();
            }
            return instance;
        }

        /// <summary>
        /// pointLocation says which edge or corner of the current window the point is on. The
        /// method ends by writing a new active window, logging a failed write, or logging that no
        /// split matched.
        /// </summary>
        internal void SwitchActiveWindow(MonitorInfo monitorInfo, DDMextension.Utility.PointLocationInRect pointLocation)
        {
            if (monitorInfo == null)
            {
                Logger.LogLine(LogLevel.Info, string.Format(SimpleMonitoring.CurrentWindowMonitorInfoIsNull, nameof(PxPActiveWindowSwitcher), MethodBase.GetCurrentMethod().Name));
                return;
            }

            // The current input-select value is both logged and used as the key into PIPPBPMode,
            // which supplies the window count and layout mode.
            int num = monitorInfo.GetVCPValue(VcpTypes.VCP_SELECT_INPUT).Now;
            InputSelectStructure.PxPSplit currentPxPSplit = MISCLibrary.GetCurrentPxPSplit(monitorInfo);
            InputSelectStructure.PxPSplit result = NoSplit;
            Logger.LogLine(LogLevel.Info, string.Format(SimpleMonitoring.CurrentWindowObjInfo, new object[]
            {
                typeof(PxPActiveWindowSwitcher).Name,
                MethodBase.GetCurrentMethod().Name,
                num,
                currentPxPSplit,
                pointLocation
            }));

            // An AA-mode split returns before anything else, so neither a USB swap nor an
            // active-window write happens.
            if (MonitorCapabilities.IsCurrentSplitInAAMode(monitorInfo, currentPxPSplit))
            {
                Logger.LogLine(LogLevel.Info, string.Format(SimpleMonitoring.CurrentWindowSourceIsInAAMode, typeof(PxPActiveWindowSwitcher).Name, MethodBase.GetCurrentMethod().Name));
                return;
            }

            // When the input value is not a key in PIPPBPMode, result stays NoSplit and the method
            // ends at the no-match log.
            if (InputSelectStructure.PIPPBPMode.TryGetValue(num, out PIPPBPStructure pippbpStructure))
            {
                switch (pippbpStructure.windowCount)
                {
                    // A single window has no neighbour to move to, so result stays NoSplit.
                    case 1:
                        break;
                    case 2:
                        int mode2 = pippbpStructure.mode;
                        // In two-window layouts other than modes 33 and 34, USB is swapped instead
                        // of choosing a split. result stays NoSplit, so the no-match message is
                        // still logged after the swap.
                        if (mode2 != 33 && mode2 != 34)
                        {
                            CliCmdHandler.SwapUSB(monitorInfo);
                        }
                        break;
                    case 3:
                        // Each three-window mode from 49 to 53 has its own table; any other mode
                        // leaves NoSplit.
                        switch (pippbpStructure.mode)
                        {
                            case 49:
                                result = GetTriSplitLeftMain(currentPxPSplit, pointLocation);
                                break;
                            case 50:
                                result = GetTriSplitRightMain(currentPxPSplit, pointLocation);
                                break;
                            case 51:
                                result = GetTriSplitTopMain(currentPxPSplit, pointLocation);
                                break;
                            case 52:
                                result = GetTriSplitColumns(currentPxPSplit, pointLocation);
                                break;
                            case 53:
                                result = GetTriSplitBottomMain(currentPxPSplit, pointLocation);
                                break;
                        }
                        break;
                    case 4:
                        // Modes 65 and 66 are the only four-window layouts handled; other modes
                        // leave NoSplit.
                        switch (pippbpStructure.mode)
                        {
                            case 65:
                                result = GetQuadSplitGrid(currentPxPSplit, pointLocation);
                                break;
                            case 66:
                                result = GetQuadSplitColumns(currentPxPSplit, pointLocation);
                                break;
                        }
                        break;
                }
            }

            Logger.LogLine(LogLevel.Info, string.Format(SimpleMonitoring.ChangeSplitWindowParam, typeof(PxPActiveWindowSwitcher).Name, MethodBase.GetCurrentMethod().Name, result));
            // int.MinValue again means "nothing to write". It survives only when result is NoSplit
            // or is a split other than _1 to _4.
            int value = int.MinValue;
            if (result != NoSplit)
            {
                // Each split maps to a fixed value from 65281 to 65284. For example,
                // GetQuadSplitGrid(_1, BottomLeft) gives _4, which is written as 65284.
                switch (result)
                {
                    case InputSelectStructure.PxPSplit._1:
                        value = 65281;
                        break;
                    case InputSelectStructure.PxPSplit._2:
                        value = 65282;
                        break;
                    case InputSelectStructure.PxPSplit._3:
                        value = 65283;
                        break;
                    case InputSelectStructure.PxPSplit._4:
                        value = 65284;
                        break;
                }
            }

            if (value != int.MinValue)
            {
                // A false return from SetVCP is only logged; there is no retry and the split state
                // is not re-read.
                if (!DorreTia.CLI.SetVCP(monitorInfo, VcpTypes.VCP_PXP_ACTIVE_WINDOW, value))
                {
                    Logger.LogLine(LogLevel.Info, string.Format(SimpleMonitoring.ChangeSplitWindowIsFaild, typeof(PxPActiveWindowSwitcher).Name, MethodBase.GetCurrentMethod().Name, value.ToString()));
                }
            }
            else
            {
                // This log marks every path that wrote nothing: a missing key, a single window, a
                // two-window swap, an unhandled mode, or a helper returning NoSplit.
                Logger.LogLine(LogLevel.Info, string.Format(SimpleMonitoring.ChangeSplitWindowNoMatchSplit, typeof(PxPActiveWindowSwitcher).Name, MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Mode 49 table. It behaves as if _1 fills the left side, with _2 above _3 on the right.
        /// For example, from _1 a point at RightBottom gives _3, and from _3 any left edge or
        /// corner gives _1. Pairs not listed return NoSplit, including from _1 a point on the left,
        /// top or bottom edge.
        /// </summary>
        private static InputSelectStructure.PxPSplit GetTriSplitLeftMain(InputSelectStructure.PxPSplit currentSplit, DDMextension.Utility.PointLocationInRect point)
        {
            InputSelectStructure.PxPSplit result = NoSplit;
            // A currentSplit of _4, or any value outside _1 to _3, falls through and returns
            // NoSplit.
            switch (currentSplit)
            {
                case InputSelectStructure.PxPSplit._1:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.RightTop:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                        case DDMextension.Utility.PointLocationInRect.RightBottom:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._3;
                            break;
                    }
                    break;
                case InputSelectStructure.PxPSplit._2:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.LeftBottom:
                        case DDMextension.Utility.PointLocationInRect.LeftTop:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._1;
                            break;
                        case DDMextension.Utility.PointLocationInRect.BottomRight:
                        case DDMextension.Utility.PointLocationInRect.BottomLeft:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._3;
                            break;
                    }
                    break;
                case InputSelectStructure.PxPSplit._3:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.TopLeft:
                        case DDMextension.Utility.PointLocationInRect.TopRight:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                        case DDMextension.Utility.PointLocationInRect.LeftBottom:
                        case DDMextension.Utility.PointLocationInRect.LeftTop:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._1;
                            break;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Mode 50 table, mirroring the left-main layout: _1 is treated as the right side, with _3
        /// above _2 on the left. For example, from _1 a point at LeftTop gives _3 and at LeftBottom
        /// gives _2. From either small window, any right edge or corner returns _1.
        /// </summary>
        private static InputSelectStructure.PxPSplit GetTriSplitRightMain(InputSelectStructure.PxPSplit currentSplit, DDMextension.Utility.PointLocationInRect point)
        {
            InputSelectStructure.PxPSplit result = NoSplit;
            switch (currentSplit)
            {
                case InputSelectStructure.PxPSplit._1:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.LeftTop:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                            result = InputSelectStructure.PxPSplit._3;
                            break;
                        case DDMextension.Utility.PointLocationInRect.LeftBottom:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                    }
                    break;
                case InputSelectStructure.PxPSplit._2:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.RightTop:
                        case DDMextension.Utility.PointLocationInRect.RightBottom:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._1; 
                            break;
                        case DDMextension.Utility.PointLocationInRect.TopLeft:
                        case DDMextension.Utility.PointLocationInRect.TopRight:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                            result = InputSelectStructure.PxPSplit._3;
                            break;
                    }
                    break;
                case InputSelectStructure.PxPSplit._3:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.RightTop:
                        case DDMextension.Utility.PointLocationInRect.RightBottom:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._1; 
                            break;
                        case DDMextension.Utility.PointLocationInRect.BottomRight:
                        case DDMextension.Utility.PointLocationInRect.BottomLeft:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Mode 51 table: _1 is treated as the top, with _3 below on the left and _2 below on the
        /// right. For example, from _1 a point at BottomRight gives _2. From _2, the left edge or
        /// LeftBottomCorner gives _3 and the top gives _1. From _3, the right edge gives _2.
        /// </summary>
        private static InputSelectStructure.PxPSplit GetTriSplitTopMain(InputSelectStructure.PxPSplit currentSplit, DDMextension.Utility.PointLocationInRect point)
        {
            InputSelectStructure.PxPSplit result = NoSplit;

            switch (currentSplit)
            {
                case InputSelectStructure.PxPSplit._1:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.BottomLeft:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._3;
                            break;
                        case DDMextension.Utility.PointLocationInRect.BottomRight:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                    }
                    break;

                case InputSelectStructure.PxPSplit._2:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.LeftBottom:
                        case DDMextension.Utility.PointLocationInRect.LeftTop:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._3; 
                            break;
                        case DDMextension.Utility.PointLocationInRect.TopLeft:
                        case DDMextension.Utility.PointLocationInRect.TopRight:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                            result = InputSelectStructure.PxPSplit._1; 
                            break;
                    }
                    break;

                case InputSelectStructure.PxPSplit._3:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.TopLeft:
                        case DDMextension.Utility.PointLocationInRect.TopRight:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                            result = InputSelectStructure.PxPSplit._1;
                            break;
                        case DDMextension.Utility.PointLocationInRect.RightTop:
                        case DDMextension.Utility.PointLocationInRect.RightBottom:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Mode 52 table: three side-by-side columns ordered _1, _2, _3 from left to right. Any
        /// right edge or corner moves one column right and any left edge or corner moves one left.
        /// For example, _2 at RightTopCorner gives _3. Top and bottom points, and moving past the
        /// outer columns (for example _1 at LeftTop), return NoSplit.
        /// </summary>
        private static InputSelectStructure.PxPSplit GetTriSplitColumns(InputSelectStructure.PxPSplit currentSplit, DDMextension.Utility.PointLocationInRect point)
        {
            InputSelectStructure.PxPSplit result = NoSplit;
            switch (currentSplit)
            {
                case InputSelectStructure.PxPSplit._1:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.RightTop:
                        case DDMextension.Utility.PointLocationInRect.RightBottom:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                    }
                    break;
                case InputSelectStructure.PxPSplit._2:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.RightTop:
                        case DDMextension.Utility.PointLocationInRect.RightBottom:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._3;
                            break;
                        case DDMextension.Utility.PointLocationInRect.LeftBottom:
                        case DDMextension.Utility.PointLocationInRect.LeftTop:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._1;
                            break;
                    }
                    break;
                case InputSelectStructure.PxPSplit._3:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.LeftBottom:
                        case DDMextension.Utility.PointLocationInRect.LeftTop:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Mode 53 table, the vertical mirror of top-main: _1 is treated as the bottom, with _2
        /// above on the left and _3 above on the right. For example, from _1 a point at TopRight
        /// gives _3. From _2 or _3, the bottom edge and bottom corners return _1.
        /// </summary>
        private static InputSelectStructure.PxPSplit GetTriSplitBottomMain(InputSelectStructure.PxPSplit currentSplit, DDMextension.Utility.PointLocationInRect point)
        {
            InputSelectStructure.PxPSplit result = NoSplit;
            switch (currentSplit)
            {
                case InputSelectStructure.PxPSplit._1:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.TopLeft:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                        case DDMextension.Utility.PointLocationInRect.TopRight:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                            result = InputSelectStructure.PxPSplit._3;
                            break;
                    }
                    break;
                case InputSelectStructure.PxPSplit._2:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.RightTop:
                        case DDMextension.Utility.PointLocationInRect.RightBottom:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                            result = InputSelectStructure.PxPSplit._3;
                            break;
                        case DDMextension.Utility.PointLocationInRect.BottomRight:
                        case DDMextension.Utility.PointLocationInRect.BottomLeft:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._1;
                            break;
                    }
                    break;
                case InputSelectStructure.PxPSplit._3:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.LeftBottom:
                        case DDMextension.Utility.PointLocationInRect.LeftTop:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                        case DDMextension.Utility.PointLocationInRect.BottomRight:
                        case DDMextension.Utility.PointLocationInRect.BottomLeft:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._1;
                            break;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Mode 65 table: a 2x2 grid with _1 at top-left, _2 at top-right, _3 at bottom-right and
        /// _4 at bottom-left. An edge moves to the adjacent window, and the corner on the far side
        /// moves diagonally. For example, _1 at RightBottomCorner gives _3, while _1 at
        /// RightTopCorner gives _2 because that corner touches the window to the right.
        /// </summary>
        private static InputSelectStructure.PxPSplit GetQuadSplitGrid(InputSelectStructure.PxPSplit currentSplit, DDMextension.Utility.PointLocationInRect point)
        {
            InputSelectStructure.PxPSplit result = NoSplit;
            switch (currentSplit)
            {
                case InputSelectStructure.PxPSplit._1:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.RightTop:
                        case DDMextension.Utility.PointLocationInRect.RightBottom:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._3;
                            break;
                        case DDMextension.Utility.PointLocationInRect.BottomRight:
                        case DDMextension.Utility.PointLocationInRect.BottomLeft:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._4;
                            break;
                    }
                    break;

                case InputSelectStructure.PxPSplit._2:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.LeftBottom:
                        case DDMextension.Utility.PointLocationInRect.LeftTop:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                            result = InputSelectStructure.PxPSplit._1;
                            break;
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._4;
                            break;
                        case DDMextension.Utility.PointLocationInRect.BottomRight:
                        case DDMextension.Utility.PointLocationInRect.BottomLeft:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._3;
                            break;
                    }
                    break;

                case InputSelectStructure.PxPSplit._3:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.TopLeft:
                        case DDMextension.Utility.PointLocationInRect.TopRight:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                            result = InputSelectStructure.PxPSplit._1;
                            break;
                        case DDMextension.Utility.PointLocationInRect.LeftBottom:
                        case DDMextension.Utility.PointLocationInRect.LeftTop:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._4;
                            break;
                    }
                    break;

                case InputSelectStructure.PxPSplit._4:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.TopLeft:
                        case DDMextension.Utility.PointLocationInRect.TopRight:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                            result = InputSelectStructure.PxPSplit._1;
                            break;
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                        case DDMextension.Utility.PointLocationInRect.RightTop:
                        case DDMextension.Utility.PointLocationInRect.RightBottom:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._3;
                            break;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Mode 66 table: four columns ordered _1 to _4 from left to right. Any right edge or
        /// corner moves one column right and any left edge or corner moves one left. For example,
        /// _3 at RightBottom gives _4 and _3 at LeftTop gives _2. Moving left from _1, moving right
        /// from _4, and all top or bottom points return NoSplit.
        /// </summary>
        private static InputSelectStructure.PxPSplit GetQuadSplitColumns(InputSelectStructure.PxPSplit currentSplit, DDMextension.Utility.PointLocationInRect point)
        {
            InputSelectStructure.PxPSplit result = NoSplit;
            switch (currentSplit)
            {
                case InputSelectStructure.PxPSplit._1:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.RightTop:
                        case DDMextension.Utility.PointLocationInRect.RightBottom:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                    }
                    break;
                case InputSelectStructure.PxPSplit._2:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.RightTop:
                        case DDMextension.Utility.PointLocationInRect.RightBottom:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._3;
                            break;
                        case DDMextension.Utility.PointLocationInRect.LeftBottom:
                        case DDMextension.Utility.PointLocationInRect.LeftTop:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._1;
                            break;
                    }
                    break;
                case InputSelectStructure.PxPSplit._3:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.RightTop:
                        case DDMextension.Utility.PointLocationInRect.RightBottom:
                        case DDMextension.Utility.PointLocationInRect.RightTopCorner:
                        case DDMextension.Utility.PointLocationInRect.RightBottomCorner:
                            result = InputSelectStructure.PxPSplit._4;
                            break;
                        case DDMextension.Utility.PointLocationInRect.LeftBottom:
                        case DDMextension.Utility.PointLocationInRect.LeftTop:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._2;
                            break;
                    }
                    break;
                case InputSelectStructure.PxPSplit._4:
                    switch (point)
                    {
                        case DDMextension.Utility.PointLocationInRect.LeftBottom:
                        case DDMextension.Utility.PointLocationInRect.LeftTop:
                        case DDMextension.Utility.PointLocationInRect.LeftTopCorner:
                        case DDMextension.Utility.PointLocationInRect.LeftBottomCorner:
                            result = InputSelectStructure.PxPSplit._3;
                            break;
                    }
                    break;
            }
            return result;
        }
    }
}
