/*
 * Shows installed applications as a checkable list so the user can pick which apps get a saved
 * color/HDR preset on the current monitor. Page_Loaded starts a background thread that runs
 * ExcludeApp, LoadAppListFile and UpdateSelectApp in that order, and each step depends on the
 * previous one. The UI-bound parts are marshalled to the dispatcher. Check box clicks edit the
 * static nowAppDataList and persist each change through MonitorAppDataHandler straight away.
 * Page_Unloaded writes the whole list back and publishes it. Sorting and search reorder or filter
 * the suggestions list and rebind the ListBox to a fresh collection each time.
 */
using DDM2._0_UX.DorreTia.Utility;
using DDMExtension;
using DDMExtension.DDMHandler;
using DorreTia;
using DorreTia.UISetting;
using DorreTia.Utility;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using DorreTia.Monitor;
using Button = System.Windows.Controls.Button;
using ComboBox = System.Windows.Controls.ComboBox;
using Image = System.Windows.Controls.Image;




namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// ApplicationList.xaml 的互動邏輯
    /// </summary>
    public partial class ApplicationList : Page
    {


        /// <summary>
        /// Every non-excluded installed app, built by LoadAppListFile. Searches always filter from
        /// this full list.
        /// </summary>
        public List<AutomodeAppInfo> AutomodeAppInfos;

        public delegate void onDelegateHandler(string sTask);
        /// <summary>
        /// Static event, so every page instance raises the same subscribers. The OK and Cancel
        /// handlers raise it with "Close", and it must have a subscriber before either button is
        /// pressed.
        /// </summary>
        public static event onDelegateHandler onDelegate;

        public string textBox2 = null;

        private string MonitorKey = "";
        private string ModelName = "";
        private string servicetag = "";
        public ObservableCollection<AutomodeAppInfo> AppItems1 => appItems1;

        public List<AutomodeAppInfo> tempList;
        public List<AppInfo> OriAppDataList = new List<AppInfo>();

        private Dictionary<string, InstalledAppInfo> AppInstallsDic;
        private Dictionary<string, InstalledAppInfo> AppInstallsDicForColor;
        /// <summary>
        /// After loading, this is the same list object as AutomodeAppInfos, so sorting it reorders
        /// AutomodeAppInfos too. A search replaces it with a new filtered list.
        /// </summary>
        private List<AutomodeAppInfo> suggestions = new List<AutomodeAppInfo>();
        /// <summary>
        /// Each flag chooses the direction of the next sort click and flips after every click.
        /// </summary>
        private bool ByNameAscending = true, ByDateAscending = true;
        private string sCurColorCode = "";
        /// <summary>
        /// Static and shared across instances. It holds the current monitor's preset whose AppInfos
        /// the check boxes edit.
        /// </summary>
        public static ColorPreset nowAppDataList = new ColorPreset();
        private bool isTypeSearch = false;
        /// <summary>
        /// Bound first so rows appear one by one while UpdateSelectApp is still adding them.
        /// </summary>
        private ObservableCollection<AutomodeAppInfo> appItems1 = new ObservableCollection<AutomodeAppInfo>();


        public ApplicationList(string ModelName, string key)
        {
            this.ModelName = ModelName;
            this.textBox2 = key;

            InitializeComponent();
            if (key != null)
            {
                MonitorKey = key;
                // Takes the text after the last '.', so "A.B.XYZ" gives "XYZ". With no dot,
                // LastIndexOf returns -1 and the whole key is used.
                servicetag = MonitorKey.Substring(MonitorKey.LastIndexOf(".", StringComparison.Ordinal) + 1);
                nowAppDataList = MonitorAppDataHandler.GetInstance().GetCurAppDataList();
                // Snapshot of the preset's apps at open time, which Cancel restores.
                OriAppDataList.AddRange(nowAppDataList.AppInfos);
            }
            AutomodeAppInfos = new List<AutomodeAppInfo>();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            lsAPP.ItemsSource = appItems1;
            // The loading steps run off the UI thread. Any control access inside them goes through
            // the dispatcher.
            Thread sampleThread = new Thread(() =>
            {
                AppInstallsDic = AppListDictionary.GetInstance().AppInstallsList_ForColor;

                ExcludeApp();
                LoadAppListFile();
                UpdateSelectApp();
            });
            sampleThread.Start();


            MISC.SetSuggestionBoxCustom(controlsSearchBox);
            MISC.SetSuggestionBoxPopClick(controlsSearchBox, false);
            // SystemIdle priority defers hiding the form until the dispatcher has no other pending
            // work.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() =>
            {
                FormHandler.GetInstance().FullUIForm.Hide();
            }));
        }
        /// <summary>
        /// Removes the control.exe entry and every entry whose lower-cased key contains the Xbox
        /// Gaming Overlay package path. It runs before LoadAppListFile so those apps are never
        /// listed.
        /// </summary>
        private void ExcludeApp()
        {
            AppInstallsDic.Remove("C:\\Windows\\system32\\control.exe".ToLower());
            foreach (KeyValuePair<string, InstalledAppInfo> KeyValue in AppInstallsDic)
            {
                if (KeyValue.Key.ToLower().Contains("C:\\Program Files\\WindowsApps\\Microsoft.XboxGamingOverlay".ToLower()))
                {
                    AppInstallsDic.Remove(KeyValue.Key);
                }
            }
        }
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Persists whatever nowAppDataList holds when the page goes away, including the
            // snapshot Cancel restored.
            MonitorAppDataHandler.GetInstance().UpdateAppDic(ModelName, MonitorKey, nowAppDataList);
            ClassMessageBroker.Publish_UpdateAppList(MonitorKey, MonitorAppDataHandler.GetInstance().ColorPresetInfo);
        }
        /// <summary>
        /// Runs on the loading thread. It re-derives each item's bSelect by exact Path match
        /// against the preset, which overrides the ExeName-based flag set in LoadAppListFile. Then
        /// it swaps the ListBox to a sorted copy and re-enables sorting.
        /// </summary>
        private void UpdateSelectApp()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Sort buttons stay disabled while items are still being added, so a sort cannot
                // rebind the list mid-load.
                btnSortByDate.IsEnabled = btnSortByName.IsEnabled = false;
            }));
            foreach (var app in AutomodeAppInfos)
            {
                bool flag = false;
                foreach (var appInfo in nowAppDataList.AppInfos)
                {
                    if (appInfo.Path == app.AppPth)
                    {
                        flag = true;
                        break;
                    }
                }
                app.bSelect = flag;
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    appItems1.Add(app);
                }));
                // Paces the queued additions so the list fills gradually.
                Thread.Sleep(10);
            }
            suggestions = AutomodeAppInfos;

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                Img1.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/ArrowUp.png"));
                Img2.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/ArrowDown.png"));
                ObservableCollection<AutomodeAppInfo> suggestionss = new ObservableCollection<AutomodeAppInfo>(suggestions);
                lsAPP.ItemsSource = suggestionss;
                btnSortByDate.IsEnabled = btnSortByName.IsEnabled = true;
            }));

        }
        /// <summary>
        /// Builds one AutomodeAppInfo per installed app and sorts the list ascending by name. An
        /// exception is only logged, which leaves whatever items were added before it.
        /// </summary>
        private void LoadAppListFile()
        {
            try
            {
                AutomodeAppInfos.Clear();
                Dictionary<string, InstalledAppInfo>.KeyCollection keyColl = AppInstallsDic.Keys;
                foreach (string key in keyColl)
                {
                    // Skips any app whose install path contains ddm.exe, in any letter case.
                    if (!AppInstallsDic[key].AppInstallPath.Contains("ddm.exe", StringComparison.OrdinalIgnoreCase))
                    {
                        string icon_path = MonitorAppDataHandler.Iconpth;
                        string Exename = "";
                        string IconName = "";
                        if (AppInstallsDic[key].isDesktopApp)
                        {
                            // For desktop apps the icon is named after the file name.
                            // "C:\\X\\app.exe" gives "app.exe", so the icon is Iconpth +
                            // "app.exe.png". Other apps use their stored IconName.
                            Exename = AppInstallsDic[key].AppInstallPath.Substring(AppInstallsDic[key].AppInstallPath.LastIndexOf("\\", StringComparison.Ordinal) + 1);
                            IconName = icon_path + Exename + ".png";
                        }
                        else
                        {
                            Exename = AppInstallsDic[key].AppName;
                            IconName = icon_path + AppInstallsDic[key].IconName + ".png";
                        }
                        bool bSelectFlag = false;
                        foreach (var appInfo in nowAppDataList.AppInfos)
                        {
                            if (appInfo.ExeName == Exename) bSelectFlag = true;
                        }
                        AutomodeAppInfos.Add(new AutomodeAppInfo(0, AppInstallsDic[key].AppName, IconName, AppInstallsDic[key].AppInstallPath, AppInstallsDic[key].lastModifyTime, bSelectFlag));

                    }


                }

                suggestions = AutomodeAppInfos;
                // The list has just been sorted ascending, so false makes the first name click
                // sort descending.
                ByNameAscending = false;
                suggestions.Sort(delegate (AutomodeAppInfo c1, AutomodeAppInfo c2)
                {
                    return c1.AppName.CompareTo(c2.AppName);
                });

            }
            catch (Exception error)
            {
                Logger.LogLine(LogLevel.Info, "Update EAM app file failed: " + error);
            }
        }

        /// <summary>
        /// Sorts the current suggestions, which may be filtered by a search, and rebinds a new
        /// collection. Img1 shows the direction just applied.
        /// </summary>
        private void btnSortByName_Click(object sender, RoutedEventArgs e)
        {
            if (ByNameAscending)
            {
                suggestions.Sort(delegate (AutomodeAppInfo c1, AutomodeAppInfo c2)
                {
                    return c1.AppName.CompareTo(c2.AppName);
                });
                ByNameAscending = false;
                Img1.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/ArrowUp.png"));
            }
            else
            {
                suggestions.Sort(delegate (AutomodeAppInfo c1, AutomodeAppInfo c2)
                {
                    return c2.AppName.CompareTo(c1.AppName);
                });
                ByNameAscending = true;
                Img1.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/ArrowDown.png"));
            }
            ObservableCollection<AutomodeAppInfo> appitems = new ObservableCollection<AutomodeAppInfo>(suggestions);
            lsAPP.ItemsSource = appitems;
        }
        /// <summary>
        /// Same toggle as the name sort but by ModifyDate. ByDateAscending starts true, so the
        /// first click sorts oldest first.
        /// </summary>
        private void btnSortByDate_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (ByDateAscending)
                {

                    suggestions.Sort(delegate (AutomodeAppInfo c1, AutomodeAppInfo c2)
                    {
                        return c1.ModifyDate.CompareTo(c2.ModifyDate);
                    });
                    ByDateAscending = false;
                    Img2.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/ArrowUp.png"));
                }
                else
                {

                    suggestions.Sort(delegate (AutomodeAppInfo c1, AutomodeAppInfo c2)
                    {
                        return c2.ModifyDate.CompareTo(c1.ModifyDate);
                    });
                    ByDateAscending = true;
                    Img2.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/ArrowDown.png"));
                }
                ObservableCollection<AutomodeAppInfo> appitems = new ObservableCollection<AutomodeAppInfo>(suggestions);
                lsAPP.ItemsSource = appitems;
            }));

        }
        /// <summary>
        /// The check box Tag is the key into AppInstallsDic. The exe name is derived the same way
        /// as in LoadAppListFile, so added entries match the loader's ExeName check.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {

            string key = ((CheckBox)sender).Tag.ToString();
            string Exename = "";
            if (AppInstallsDic[key].isDesktopApp)
                Exename = AppInstallsDic[key].AppInstallPath.Substring(AppInstallsDic[key].AppInstallPath.LastIndexOf("\\", StringComparison.Ordinal) + 1);
            else
                Exename = AppInstallsDic[key].AppName;

            DDMHandler monitorHandler = DDMHandler.GetInstance();
            MonitorInfo mipoVal = monitorHandler.monitorInfos[monitorHandler.iCurrMonitorIndex];
            // Stays 0 if neither search below finds a mode.
            int iSelectHdrModeIndex = 0;
            if (mipoVal.ColorInfos.lsSHDR.Count > 0)
            {
                // Takes the first listed SHDR type that is not 64.
                foreach (int iSHDRType in mipoVal.ColorInfos.lsSHDR)
                {
                    if (iSHDRType != 64)
                    {
                        iSelectHdrModeIndex = iSHDRType;
                        break;
                    }
                }
            }
            else
            {
                // The break leaves only the inner loop, so the last ColorArray element that
                // matches a preset's VCPE2 value wins. If elements 1 and 3 both match, element 3's
                // mode is used.
                for (int i = 0; i < mipoVal.ColorArray.Length; i++)
                {
                    string ColorValue = mipoVal.ColorArray[i].ToString();
                    foreach (int iHDRMode in ColorPresetModeStruct.HDRPresets)
                    {
                        if (ColorPresetModeStruct.VCPE2[iHDRMode] == ColorValue)
                        {
                            iSelectHdrModeIndex = iHDRMode;
                            break;
                        }
                    }
                }
            }
            if ((bool)((CheckBox)sender).IsChecked)
            {

                // Adds the app to the in-memory preset and saves it immediately with the chosen
                // HDR mode index.
                nowAppDataList.AppInfos.Add(new AppInfo(AppInstallsDic[key].AppName, Exename, AppInstallsDic[key].AppInstallPath, 0,
                        iSelectHdrModeIndex, AppInstallsDic[key].AppArguments));
                MonitorAppDataHandler.GetInstance().SaveColorMode(ModelName, servicetag, AppInstallsDic[key].AppName, Exename, AppInstallsDic[key].AppInstallPath, 0, iSelectHdrModeIndex);

            }
            else
            {


                // Only the first AppInfo whose Path contains the install path is deleted. Setting
                // i to Count ends the loop after that match.
                for (int i = 0; i < nowAppDataList.AppInfos.Count; i++)
                {
                    if (nowAppDataList.AppInfos[i].Path.Contains(AppInstallsDic[key].AppInstallPath))
                    {
                        MonitorAppDataHandler.GetInstance().DeleteColorMode(ModelName, servicetag, nowAppDataList.AppInfos[i]);
                        // The list is rechecked after the handler call, so RemoveAt only runs if
                        // the matching entry is still at index i.
                        if (nowAppDataList.AppInfos.Count > i && nowAppDataList.AppInfos[i].Path.Contains(AppInstallsDic[key].AppInstallPath))
                            nowAppDataList.AppInfos.RemoveAt(i);
                        i = nowAppDataList.AppInfos.Count;

                    }
                }
            }
            // Keeps the view item's bSelect in step with the check box so later rebinds show the
            // same state.
            foreach (var app in AutomodeAppInfos)
            {
                if (key == app.AppKey)
                {
                    app.bSelect = ((bool)((CheckBox)sender).IsChecked) ? true : false;
                    break;
                }




            }
        }
        /// <summary>
        /// Reacts only to typing. It filters all apps by case-insensitive substring of AppName, and
        /// empty text matches every app. The filtered list becomes suggestions, so later sorts
        /// apply only to the results.
        /// </summary>
        private void OnControlsSearchBoxTextChanged(ModernWpf.Controls.AutoSuggestBox sender, ModernWpf.Controls.AutoSuggestBoxTextChangedEventArgs args)
        {
            if (args.Reason == ModernWpf.Controls.AutoSuggestionBoxTextChangeReason.UserInput)
            {

                suggestions = new List<AutomodeAppInfo>();
                var text = sender.Text;
                ObservableCollection<AutomodeAppInfo> suggestionss;
                foreach (var app in AutomodeAppInfos)
                {
                    if (app.AppName.ToLower().Contains(text.ToLower()))
                    {
                        suggestions.Add(app);
                    }
                }
                // With no matches the search box shows a single "NoResultsFound" placeholder item.
                // Otherwise its dropdown is cleared, because results appear in lsAPP.
                if (!(suggestions.Count > 0))
                {
                    List<AutoSuggestItem> autoSuggestItems = new List<AutoSuggestItem>();
                    autoSuggestItems.Add(new AutoSuggestItem() { Index = 0, Value = LanguageLibrary.FindResourceString("NoResultsFound") });
                    controlsSearchBox.ItemsSource = autoSuggestItems;
                }
                else
                {
                    controlsSearchBox.ItemsSource = null;
                }
                suggestionss = new ObservableCollection<AutomodeAppInfo>(suggestions);

                lsAPP.ItemsSource = suggestionss;
                if (text.Length > 0)
                {
                    // isTypeSearch records that the delete button is already shown, so it is set
                    // only when the text goes from empty to non-empty.
                    if (!isTypeSearch)
                    {
                        MISC.SetDeleteButtonOfSuggestionBox(controlsSearchBox, true);
                        isTypeSearch = true;
                    }

                }
                else
                {

                    MISC.SetDeleteButtonOfSuggestionBox(controlsSearchBox, false);
                    isTypeSearch = false;
                }

            }

        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            onDelegate("Close");
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            // Restores the snapshot taken in the constructor before closing. Page_Unloaded then
            // writes it back.
            nowAppDataList.AppInfos = OriAppDataList;
            onDelegate("Close");
        }

        private void AppsSV_TouchDown(object sender, TouchEventArgs e)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null)
                return;
            // Capturing the touch device keeps touch events routed to this element until TouchUp
            // releases it.
            frameworkElement.CaptureTouch(e.TouchDevice);
            e.Handled = true;
        }

        private void AppsSV_TouchUp(object sender, TouchEventArgs e)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null)
                return;
            frameworkElement.ReleaseTouchCapture(e.TouchDevice);
            e.Handled = true;
        }

        void OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from bouncing the window when a touch scroll
            // hits the end of the list.
            e.Handled = true;
        }
    }
}
