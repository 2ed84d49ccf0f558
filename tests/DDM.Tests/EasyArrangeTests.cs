using System.Globalization;
using DDMExtension.Snaplayout;
using DDMextension.EasyArrange.EasyMemoryProfileHandler;
using DorreTia.Monitor;
using DorreTia.Utility;
using Xunit;

namespace DDM.Tests
{
    [Collection(nameof(ProgramDataHandler))]
    public class EasyArrangeTests
    {
        private static double[] Edges(string zone)
        {
            return Array.ConvertAll(zone.Split(','), v => double.Parse(v, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ScheduledProfile_RunsNextAtItsTimeOfDay_TodayOrElseTomorrow()
        {
            TimeSpan now = DateTime.Now.TimeOfDay;
            TimeSpan later = TimeSpan.FromTicks((now + TimeSpan.FromHours(1)).Ticks % TimeSpan.TicksPerDay);
            TimeSpan earlier = TimeSpan.FromTicks((now - TimeSpan.FromHours(1) + TimeSpan.FromDays(1)).Ticks % TimeSpan.TicksPerDay);

            Assert.InRange(EasyMemoryProfileHandler.GetScheduleTime(later), TimeSpan.FromMinutes(59), TimeSpan.FromHours(1));
            Assert.InRange(EasyMemoryProfileHandler.GetScheduleTime(earlier), TimeSpan.FromMinutes(23 * 60 - 1), TimeSpan.FromHours(23));
        }

        [Fact]
        public async Task ScheduledProfile_FindsItsMonitorInTheListOfALaterScan()
        {
            ClassMonitorControllerBase engine = ClassMonitorControllerBase.GetInstance();
            MonitorInfo[] saved = engine.MonitorInfos;
            engine.MonitorInfos = new[] { new MonitorInfo { name = "P2422H", ServiceTag = "BBB2222" }, new MonitorInfo { name = "U2723QE", ServiceTag = "AAA1111" } };
            TaskCompletionSource<int> applied = new TaskCompletionSource<int>();
            EasyMemoryProfileWorker worker = new EasyMemoryProfileWorker(new ClassEAProfileInfo(), new MonitorInfo { name = "U2723QE", ServiceTag = "AAA1111" }, TimeSpan.FromMilliseconds(300));
            worker.ApplyProfileToMonitor += (profile, index) => applied.TrySetResult(index);
            try
            {
                Assert.Equal(1, await applied.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            }
            finally
            {
                worker.DisposeTimer();
                engine.MonitorInfos = saved;
            }
        }

        [Fact]
        public void Presets_SplitTheWorkAreaIntoTheZonesTheLayoutPagesCount()
        {
            // The layout pages group layouts 1-4 as 2 windows, 5-13 as 3, 14-19 as 4, 20-28 as 5,
            // 29-38 as 6 and 39-49 as 7.
            int[] groupSizes = { 4, 9, 6, 9, 10, 11 };
            int layout = 0;
            for (int group = 0; group < groupSizes.Length; group++)
            {
                for (int i = 0; i < groupSizes[group]; i++, layout++)
                {
                    Dictionary<string, string> landscape = EADataDictionary.EADataDic_H[layout.ToString()].EAData;
                    Dictionary<string, string> portrait = EADataDictionary.EADataDic_V[layout.ToString()].EAData;
                    Assert.Equal(group + 2, landscape.Count);
                    Assert.Equal(landscape.Count, portrait.Count);
                    double area = 0;
                    for (int zone = 0; zone < landscape.Count; zone++)
                    {
                        double[] h = Edges(landscape[zone.ToString()]);
                        double[] v = Edges(portrait[zone.ToString()]);
                        Assert.All(h, e => Assert.InRange(e, 0, 1));
                        Assert.True(h[2] > h[0] && h[3] > h[1], $"layout {layout + 1} zone {zone}");
                        Assert.Equal(new[] { h[1], h[0], h[3], h[2] }, v);
                        area += (h[2] - h[0]) * (h[3] - h[1]);
                    }
                    Assert.Equal(1.0, area, 3);
                }
            }
            Assert.False(EADataDictionary.EADataDic_H.ContainsKey(layout.ToString()));
        }

        [Fact]
        public void SnapTiles_AreTheZonesOfPresets1To4_OnePickerEach()
        {
            List<EAType> tiles = SnapLayoutHandler.GetSnapTypes();

            Assert.Equal(new[] { 0, 1, 2, 3 }, tiles.Select(t => t.index).Distinct());
            foreach (IGrouping<int, EAType> picker in tiles.GroupBy(t => t.index))
            {
                List<double[]> zones = EADataDictionary.EADataDic_H[picker.Key.ToString()].EAData.Values.Select(Edges).ToList();
                Assert.Equal(zones, picker.Select(t => new[] { t.left, t.top, t.right, t.bottom }));
            }
        }
    }
}
