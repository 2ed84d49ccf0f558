using DorreTia.Utility;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// The second of the Easy Memory profile pages (the first commit names it, EAProfile1 and
    /// EAProfile3 navigate to it, and has no file of it): each zone of the profile's layout gets
    /// a program or a document (AppDocLsit, by zone index), then EAProfile3 sets when the profile
    /// is applied.
    /// </summary>
    public sealed partial class EAProfile2 : Page
    {
        private readonly ClassEAProfileInfo EAProfileInfo;

        public EAProfile2(ClassEAProfileInfo info)
        {
            InitializeComponent();
            EAProfileInfo = info;
            ShowZones();
        }

        /// <summary>The zones of the layout: a preset's, or a custom layout's (IDs past the presets).</summary>
        private int ZoneCount()
        {
            return EAProfileInfo.EaLayoutID > EAInfo.PresetCount
                ? DDMUserSettings.getCustLayouts().Find(l => l.ID == EAProfileInfo.EaLayoutID)?.Rects.Count ?? 0
                : ClassEAData.GetWindowCount(EAProfileInfo.EaLayoutID);
        }

        private void ShowZones()
        {
            icZones.ItemsSource = Enumerable.Range(0, ZoneCount())
                .Select(i => new { Index = i, Number = i + 1, EAProfileInfo.AppDocLsit.Find(a => a.index == i)?.Name }).ToList();
        }

        /// <summary>A program (.exe) is started for the zone; another file is opened with the program Windows opens it with.</summary>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            int index = (int)((Button)sender).Tag;
            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog(Window.GetWindow(this)) != true)
                return;
            string path = dialog.FileName;
            bool program = string.Equals(Path.GetExtension(path), ".exe", StringComparison.OrdinalIgnoreCase);
            EasyArrangeAppInfo app = new EasyArrangeAppInfo
            {
                index = index,
                Name = Path.GetFileName(path),
                exePath = program ? path : "",
                processName = program ? Path.GetFileNameWithoutExtension(path) : "",
                file = program ? "" : path,
            };
            EAProfileInfo.AppDocLsit.RemoveAll(a => a.index == index);
            EAProfileInfo.AppDocLsit.Add(app);
            EAProfileInfo.AppDocLsit.Sort((a, b) => a.index.CompareTo(b.index));
            ShowZones();
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            int index = (int)((Button)sender).Tag;
            EAProfileInfo.AppDocLsit.RemoveAll(a => a.index == index);
            ShowZones();
        }

        private void btnGO2EaProfile1_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new EAProfile1(EAProfileInfo));
        }

        private void btnGO2EaProfile3_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new EAProfile3(EAProfileInfo));
        }
    }
}
