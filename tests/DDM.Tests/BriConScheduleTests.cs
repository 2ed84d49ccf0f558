using System.Collections.Concurrent;
using DDMextension.BriConScheduleHandler;
using DorreTia.Monitor;
using DorreTia.Utility;
using Xunit;

namespace DDM.Tests
{
    /// <summary>
    /// The schedule's brightness ramp (AdjustWorker, as BriConScheduleGroup starts it) on a monitor
    /// of the engine's list whose brightness is cached: its first tick reads the monitor and writes
    /// the first step. Contrast is read over DDC/CI and the profile times through the hidden
    /// format, so neither is tested here.
    /// </summary>
    [Collection(nameof(ProgramDataHandler))]
    public class BriConScheduleTests : IDisposable
    {
        private readonly MonitorInfo[] _savedMonitors = ClassMonitorControllerBase.GetInstance().MonitorInfos;
        private readonly BlockingCollection<ushort> _applied = new BlockingCollection<ushort>();
        private readonly BlockingCollection<bool> _disposed = new BlockingCollection<bool>();

        public void Dispose()
        {
            ClassMonitorControllerBase.GetInstance().MonitorInfos = _savedMonitors;
        }

        private AdjustWorker StartRamp(string model, int brightness, int max, ushort target, byte duration, ModelSeries series)
        {
            var monitor = new MonitorInfo { name = model };
            monitor.vcpValues.SetVCPValue(VcpTypes.Brightness, brightness, max);
            ClassMonitorControllerBase.GetInstance().MonitorInfos = new[] { monitor };
            var worker = new AdjustWorker(new BriConProfile { Brightness = target, Duration = duration }, model, "",
                TimeSpan.FromMilliseconds(200), TargetType.Brightness, series);
            worker.RaiseApplyToMonitor += (value, type, includeValue, contrast, checkLastSet) => _applied.Add(value);
            worker.RaiseDisposeBrightnessSchTimer += runNext => _disposed.Add(runNext);
            return worker;
        }

        private static T Next<T>(BlockingCollection<T> values)
        {
            Assert.True(values.TryTake(out T value, TimeSpan.FromSeconds(10)), "nothing came");
            return value;
        }

        [Fact]
        public void NonUPRamp_StepsBy5_AndAManualChangeStopsItWithoutMovingOn()
        {
            AdjustWorker worker = StartRamp("S2721D", 30, 100, 52, 10, ModelSeries.NonUP);

            Assert.Equal(35, Next(_applied));
            Assert.True(worker.CheckIfRunning());

            // AdjustedByManual: the group stops the ramp and arms the other profile itself.
            worker.ChangeSchImmediately(false);
            Assert.False(Next(_disposed));
            Assert.False(worker.CheckIfRunning() || worker.GetCurrentSchIsDone());
            Assert.Empty(_applied);
        }

        [Fact]
        public void UPRamp_StepsByAPart_OfTheLuminanceRange_Downward()
        {
            // floor((250 - 45) / 20) = 10 nits a step.
            StartRamp("UP2720Q", 200, 250, 150, 10, ModelSeries.UPmax250);

            Assert.Equal(190, Next(_applied));
        }

        [Fact]
        public void UPRamp_JustOverOneStep_OverTwoHours_StillSteps()
        {
            // 11 nits at 10 a step: two steps, spaced over the whole duration at most.
            StartRamp("UP2720Q", 200, 250, 211, 120, ModelSeries.UPmax250);

            Assert.Equal(210, Next(_applied));
        }

        [Fact]
        public void LastStep_LandsOnTheTarget_ThenTheNextProfileFollows()
        {
            // One step of 5 would overshoot 32; the last step writes the target itself.
            StartRamp("S2721D", 30, 100, 32, 10, ModelSeries.NonUP);

            Assert.Equal(32, Next(_applied));
            Assert.True(Next(_disposed));
        }

        [Fact]
        public void AlreadyAtTheTarget_EndsOnce_WithoutApplying()
        {
            StartRamp("S2721D", 50, 100, 50, 10, ModelSeries.NonUP);

            Assert.True(Next(_disposed));
            Assert.False(_disposed.TryTake(out _, TimeSpan.FromSeconds(1)));  // the next profile is armed once
            Assert.Empty(_applied);
        }
    }
}
