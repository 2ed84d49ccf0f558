/*
 * Drives the first step of creating or editing a profile: the user names the profile and picks one
 * layout from paged lists, then moves on to EAProfile2 with the same ClassEAProfileInfo object.
 * The constructor proposes a default name and calls InitEAUI, which sets up the arrow buttons,
 * collects the custom layout IDs and fills every list through showEAPage. showEAPage cuts an ID
 * array into pages of EAPerlineCt items and hands each slice to setEAData for binding. The EAPage
 * array holds each list's current page and is shared by showEAPage and the Prev/Next handlers,
 * which also swap arrow icons and narrator names. Button_Click records the chosen layout and
 * redraws all lists, and the next-step handler validates the input, trims the app list to the
 * layout's window count and navigates on.
 */
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;
using ModernWpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// EAProfile1.xaml 的互動邏輯
    /// </summary>
    public sealed partial class EAProfile1 : System.Windows.Controls.Page
    {
        /// <summary>
        /// Layout catalog built in InitEAUI from a path under the application's base directory.
        /// Button_Click reads its EAImgPth to turn a layout ID into an image path, and setEAData
        /// passes it on to build the list items.
        /// </summary>
        private EAInfo EA;
        /// <summary>
        /// Static, so this one field is shared by every instance of the page. Loaded creates the
        /// dialog and Unloaded closes it and sets the field to null, so the next-step handler only
        /// works while the page is loaded.
        /// </summary>
        private static ShowMsgDialog showMsgDialog;
        /// <summary>
        /// The profile being created or edited. The constructor replaces this default with the
        /// caller's object, and that same object is handed to EAProfile2, so changes made on this
        /// page carry forward.
        /// </summary>
        private ClassEAProfileInfo EAProfileInfo = new ClassEAProfileInfo();

        private string ProfileName = "";
        /// <summary>
        /// ID of the chosen layout. The value -1 means no layout is chosen yet, and the next-step
        /// handler then refuses to move on.
        /// </summary>
        private int SelectEAId = -1;
        /// <summary>
        /// Current page of each list, by slot: slots 1 to 6 belong to the groups EA2W to EA7W and
        /// slot 7 to the custom group. Slot 0 is not used by any code in this class. Every slot
        /// starts at page 0.
        /// </summary>
        private int[] EAPage = new int[8];
        /// <summary>
        /// Built-in layout IDs 1 to 49, split into six groups with one list each. Button_Click uses
        /// these IDs directly as indexes into EA.EAImgPth.
        /// </summary>
        private int[] EA2W = new int[] { 1, 2, 3, 4 };
        private int[] EA3W = new int[] { 5, 6, 7, 8, 9, 10, 11, 12, 13 };
        private int[] EA4W = new int[] { 14, 15, 16, 17, 18, 19 };
        private int[] EA5W = new int[] { 20, 21, 22, 23, 24, 25, 26, 27, 28 };
        private int[] EA6W = new int[] { 29, 30, 31, 32, 33, 34, 35, 36, 37, 38 };
        private int[] EA7W = new int[] { 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49 };
        /// <summary>
        /// IDs of the user's custom layouts whose Overlap flag is false, rebuilt by InitEAUI.
        /// Elsewhere, any ID above maxLayoutCount is handled as a custom layout.
        /// </summary>
        private List<int> EACustom = new List<int>();
        /// <summary>
        /// Highest built-in layout ID. For IDs above it, the image path and window count are looked
        /// up among the custom layouts instead.
        /// </summary>
        private int maxLayoutCount = 49;
        private string execPath = System.AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Button that last received the hover style, kept so that entering another button can
        /// reset it. lastTabButton plays the same role for keyboard focus.
        /// </summary>
        private System.Windows.Controls.Button lastButton = null;
        private System.Windows.Controls.Button lastTabButton = null;

        /// <summary>
        /// Page size shared by every list. InitEAUI sets it to 5, and both the slicing in
        /// showEAPage and the last-page test in btnEANext_Click multiply or divide by it.
        /// </summary>
        public int EAPerlineCt { get; set; }
        public EAProfile1(ClassEAProfileInfo info)
        {
            InitializeComponent();

            Loaded += EAProfile1_Loaded;
            Unloaded += EAProfile1_Unloaded;

            EAProfileInfo = info;
            // Profiles of the current monitor. Each one is listed with an ID one above its
            // profileID, which matches the 1-based IDs that PrepareItemsSource generates.
            List<ClassEAProfileInfo> profiles = ClassEAProfileInfo.GetAllProfiles(ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx);
            int existNameCt = 0;
            List<UserDefinedProfileName> profileDefNames = new List<UserDefinedProfileName>();

            foreach (var item in profiles)
            {
                profileDefNames.Add(new UserDefinedProfileName() { ID = item.profileID + 1, Name = item.profileName });
                existNameCt++;
            }
            // A default name is proposed only for a new profile that has no name yet. When every
            // profile slot is already used, the first existing name is shown instead.
            if (string.IsNullOrEmpty(EAProfileInfo.profileName))
            {
                if (EAProfileInfo.currStatus == profileStatus.New)
                {
                    if (existNameCt == DDMUserSettings.getmaxProfile())
                    {
                        tbProfileName.Text = profileDefNames[0].Name;
                    }
                    else
                    {
                        // PrepareItemsSource appends free IDs, each paired with an unused default
                        // name, after the existing entries, so index existNameCt is the first
                        // appended entry. Example: the maximum is 5, the EAProfile resource text
                        // is P, and the existing entries are "P 1" with ID 1 and "Work" with ID 3.
                        // The free IDs are 2, 4 and 5, the free names are P 2 to P 5, and index 2
                        // holds ID 2 named "P 2".
                        var tempProfileNames = PrepareItemsSource(profileDefNames);
                        tbProfileName.Text = "";
                        tbProfileName.Text = tempProfileNames[existNameCt].Name;
                    }
                }
            }
            else
                tbProfileName.Text = EAProfileInfo.profileName;

            // Copies the shown name back so EAProfileInfo and the text box agree. Loaded later
            // reads profileName back into the box.
            EAProfileInfo.profileName = tbProfileName.Text;
            InitEAUI();
        }

        /// <summary>
        /// Groups 5 to 7 and their arrows are made visible, and their lists filled here, only on
        /// screens larger than 20 inches. The groups for 2 to 4 and the custom group are always
        /// filled.
        /// </summary>
        public void InitEAUI()
        {
            var vs = new DDM2._0_UX.DorreTia.Utility.MISC();
            bool bLargeThan20 = vs.isScreenSizeInchLargeThan(20);

            // Seven images are created but only entries 2 to 6 are assigned to buttons. Each
            // button gets its own Image because a WPF element can have only one visual parent.
            Image[] imgLs = new Image[7];

            for (int q = 0; q < 7; q++)
            {
                var img = new System.Windows.Controls.Image()
                {
                    Width = 15,
                    Height = 15,
                    Source = new BitmapImage(new Uri("pack://application:,,,/Icon/EA_Left_icon_2.png")),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                };
                imgLs[q] = img;
            }

            btnW3Prev.Content = imgLs[2];
            btnW4Prev.Content = imgLs[3];
            if (bLargeThan20)
            {
                btnW5Prev.Content = imgLs[4];
                btnW6Prev.Content = imgLs[5];
                btnW7Prev.Content = imgLs[6];

                btnW5Prev.Visibility = Visibility.Visible;
                btnW6Prev.Visibility = Visibility.Visible;
                btnW7Prev.Visibility = Visibility.Visible;

                tbW5.Visibility = Visibility.Visible;
                tbW6.Visibility = Visibility.Visible;
                tbW7OrMore.Visibility = Visibility.Visible;

                lvEA5W.Visibility = Visibility.Visible;
                lvEA6W.Visibility = Visibility.Visible;
                lvEA7W.Visibility = Visibility.Visible;
            }

            // Every list starts on page 0, so each Prev button starts with the not-allowed
            // narrator name. These names are set even for groups 5 to 7 when those stay hidden.
            AutomationProperties.SetName(btnW3Prev, LanguageLibrary.FindResourceString("LeftArrowNotAllowed"));
            AutomationProperties.SetName(btnW4Prev, LanguageLibrary.FindResourceString("LeftArrowNotAllowed"));
            AutomationProperties.SetName(btnW5Prev, LanguageLibrary.FindResourceString("LeftArrowNotAllowed"));
            AutomationProperties.SetName(btnW6Prev, LanguageLibrary.FindResourceString("LeftArrowNotAllowed"));
            AutomationProperties.SetName(btnW7Prev, LanguageLibrary.FindResourceString("LeftArrowNotAllowed"));

            Image[] img2Ls = new Image[7];

            for (int q = 0; q < 7; q++)
            {
                var img = new System.Windows.Controls.Image()
                {
                    Width = 15,
                    Height = 15,
                    Source = new BitmapImage(new Uri("pack://application:,,,/Icon/EA_Right_icon_2.png")),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                };
                img2Ls[q] = img;
            }

            btnW3Next.Content = img2Ls[2];
            btnW4Next.Content = img2Ls[3];
            if (bLargeThan20)
            {
                btnW5Next.Content = img2Ls[4];
                btnW6Next.Content = img2Ls[5];
                btnW7Next.Content = img2Ls[6];

                btnW5Next.Visibility = Visibility.Visible;
                btnW6Next.Visibility = Visibility.Visible;
                btnW7Next.Visibility = Visibility.Visible;
            }

            AutomationProperties.SetName(btnW3Next, LanguageLibrary.FindResourceString("RightArrow"));
            AutomationProperties.SetName(btnW4Next, LanguageLibrary.FindResourceString("RightArrow"));
            AutomationProperties.SetName(btnW5Next, LanguageLibrary.FindResourceString("RightArrow"));
            AutomationProperties.SetName(btnW6Next, LanguageLibrary.FindResourceString("RightArrow"));
            AutomationProperties.SetName(btnW7Next, LanguageLibrary.FindResourceString("RightArrow"));
            // The orientation entry for the selected monitor decides which catalog path EAInfo is
            // built from.
            int currentMonitorIdx = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex;
            EA = new EAInfo(execPath + "\\" + ClassEASetting.layoutOrientation[currentMonitorIdx]);

            // Must be set before the showEAPage calls below, because they multiply by this page
            // size.
            EAPerlineCt = 5;

            EACustom.Clear();

            // Overlapping custom layouts are left out of the lists. When getCustLayouts returns
            // null or an empty list, EACustom stays empty.
            List<CustLayout> custLayouts = DDMUserSettings.getCustLayouts();
            if (custLayouts != null && custLayouts.Count > 0)
            {
                for (int i = 0; i < (custLayouts.Count); i++)
                {
                    if (!custLayouts[i].Overlap)
                        EACustom.Add(custLayouts[i].ID);
                }
            }
            // When editing, the stored layout is preselected so the lists show it as chosen, as
            // long as this page still offers it.
            if (EAProfileInfo.EaLayoutID != -1 && (EAProfileInfo.EaLayoutID <= maxLayoutCount || EACustom.Contains(EAProfileInfo.EaLayoutID)))
            {
                SelectEAId = EAProfileInfo.EaLayoutID;
            }
            // Each list is filled at its stored page. EAPage[1] for EA2W never changes, because
            // the arrow handlers have no case for that group.
            showEAPage(lvEA2W, EAPage[1], EA2W, 1);
            showEAPage(lvEA3W, EAPage[2], EA3W, 2);
            showEAPage(lvEA4W, EAPage[3], EA4W, 3);
            
            showEAPage(lvEACustom, EAPage[7], EACustom.ToArray(), 7);
            if (bLargeThan20)
            {
                showEAPage(lvEA5W, EAPage[4], EA5W, 4);
                showEAPage(lvEA6W, EAPage[5], EA6W, 5);
                showEAPage(lvEA7W, EAPage[6], EA7W, 6);
            }
              
            // With no custom layouts, the custom group's heading and list are collapsed, even
            // though showEAPage has already bound the list to an empty collection.
            if (EACustom.Count == 0)
            {
                tbCustom.Visibility = Visibility.Collapsed;
                lvEACustom.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Capturing the touch device sends the rest of this touch to the element. Marking the
        /// event handled keeps it from reaching parent elements.
        /// </summary>
        private void ScrollViewer_TouchDown(object sender, TouchEventArgs e)
        {
            if (!(sender is FrameworkElement element)) return;
            element.CaptureTouch(e.TouchDevice);
            e.Handled = true;
        }
        private void ScrollViewer_TouchUp(object sender, TouchEventArgs e)
        {
            if (!(sender is FrameworkElement element)) return;
            element.ReleaseTouchCapture(e.TouchDevice);
            e.Handled = true;
        }

        /// <summary>
        /// Marking boundary feedback as handled stops WPF from shifting the window when a touch pan
        /// hits the end of the scroll range.
        /// </summary>
        private void OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Returns the given list itself with entries appended, because newList refers to the same
        /// object as origList. It builds IDs 1 to the profile maximum and default names made of the
        /// EAProfile text plus a number, then drops each default name an entry already uses. Each
        /// unused ID is then paired, in order, with the next free name, so an ID and the number in
        /// its name can differ.
        /// </summary>
        private List<UserDefinedProfileName> PrepareItemsSource(List<UserDefinedProfileName> origList)
        {
            var newList = origList;
            var tempProfiles = new List<int>();
            for (int i = 0; i < origList.Count; i++)
                tempProfiles.Add(origList[i].ID);

            var allProfiles = new List<int>();//id
            var profileNames = new List<string>();//Name
            var str_profile = LanguageLibrary.FindResourceString("EAProfile");

            for (int i = 1; i <= DDMUserSettings.getmaxProfile(); i++)
            {
                allProfiles.Add(i);
                profileNames.Add($"{str_profile} {i}");
            }

            foreach (var item in origList)
            {
                // Only exact matches are removed, so a profile that was renamed leaves its default
                // name free for reuse.
                var index = profileNames.FindIndex(x => x == item.Name);
                if (index != -1) profileNames.RemoveAt(index);
            }

            // IDs from 1 to the maximum that no existing entry holds, in ascending order.
            List<int> assignableIDs = allProfiles.Except(tempProfiles).ToList();

            if (assignableIDs.Count > 0)
            {
                int nameCt = 0;
                for (int j = 0; j < assignableIDs.Count; j++)
                {
                    newList.Add(new UserDefinedProfileName() { ID = assignableIDs[j], Name = profileNames[nameCt++] });
                }
            }

            return newList;
        }

        private void MainGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //lose focus of tbProfileName
            if (tbProfileName.IsFocused)
                MainGrid.Focus(); //lost focus to something else
        }

        /// <summary>
        /// Shows page PageNum of winArr in lv, taking indexes from PageNum*EAPerlineCt up to the
        /// next multiple or the end of the array. Example with 5 per page and the nine IDs of EA3W:
        /// page 0 shows IDs 5 to 9 and page 1 shows IDs 10 to 13. When the page would be empty, the
        /// list is left as it was and EAPage[objIdx] is decremented, undoing the caller's
        /// increment.
        /// </summary>
        private void showEAPage(ListView lv, int PageNum, int[] winArr, int objIdx)
        {
            // The custom group allows page 0 to be empty. With no custom layouts, page 0 yields an
            // empty list, and a later page past the end is stepped back.
            if (lv.Name.Equals("lvEACustom"))
            {
                List<int> arrWin = new List<int>();
                int actCt = winArr.Length;
                int startIdx = PageNum * this.EAPerlineCt;
                if (PageNum > 0 && startIdx >= actCt)
                {
                    this.EAPage[objIdx]--;
                    return;
                }
                int lastIdx = PageNum * this.EAPerlineCt + this.EAPerlineCt;
                // Clamps the last page to the array's end. Example: EA7W page 2 has startIdx 10
                // and lastIdx 15, clamped to 11, so it shows only ID 49.
                lastIdx = (lastIdx >= actCt) ? actCt : lastIdx;
                for (int i = startIdx; i < lastIdx; i++)
                {
                    arrWin.Add(winArr[i]);
                }
                setEAData(lv, arrWin.ToArray());
            }
            else
            {
                // A page is shown only when its first index is inside the array and the page is
                // not negative. Example: EA6W page 2 would start at index 10 of ten IDs, so it
                // goes to the else branch.
                if ((PageNum * this.EAPerlineCt < winArr.Length) && !(PageNum < 0))
                {
                    List<int> arrWin = new List<int>();
                    int actCt = winArr.Length;
                    int startIdx = PageNum * this.EAPerlineCt;
                    int lastIdx = PageNum * this.EAPerlineCt + this.EAPerlineCt;
                    lastIdx = (lastIdx >= actCt) ? actCt : lastIdx;
                    for (int i = startIdx; i < lastIdx; i++)
                    {
                        arrWin.Add(winArr[i]);
                    }
                    setEAData(lv, arrWin.ToArray());
                }
                else
                {
                    this.EAPage[objIdx]--;
                }
            }
        }

        /// <summary>
        /// Builds the items for arrId through CustomDataObject.SetEARecentlyUse, passing
        /// SelectEAId, then rewrites each item's narrator text before binding. A new
        /// ObservableCollection is assigned each time, so the list is replaced rather than updated
        /// in place.
        /// </summary>
        public void setEAData(ListView lv, int[] arrId)
        {
            var temp = CustomDataObject.SetEARecentlyUse(this.EA, arrId.ToList(), this.SelectEAId);
            try
            {
                for (int i = 0; i < temp.Count; i++)
                {
                    // Items with IDs of 1000 or more take the name of the matching custom layout,
                    // or an empty string when no layout matches.
                    if (temp[i].LayoutID >= 1000)
                    {
                        var custLayouts = DDMUserSettings.getCustLayouts();

                        var existingLayout = custLayouts.Find(x => x.ID == temp[i].LayoutID);

                        temp[i].NarratorDescrption = (existingLayout != null) ? existingLayout.Name : "";
                    }
                    else
                    {
                        // Built-in items carry a resource key. A suffix, chosen by whether the
                        // image path contains "Horizontal", selects the localized text for that
                        // orientation. An empty key stays empty.
                        if (!string.IsNullOrEmpty(temp[i].NarratorDescrption))
                        {
                            if (temp[i].ImageLocation.Contains("Horizontal"))
                            {
                                temp[i].NarratorDescrption = LanguageLibrary.FindResourceString(temp[i].NarratorDescrption + "-Horizontal");
                            }
                            else
                            {
                                temp[i].NarratorDescrption = LanguageLibrary.FindResourceString(temp[i].NarratorDescrption + "-Vertical");
                            }
                        }
                    }
                }
            }
            catch
            {
                ;
            }
            // Also reached after an exception in the loop above, which is swallowed, so the items
            // keep whatever narrator text they had at that point.
            var copyofTemp = new ObservableCollection<CustomDataObject>(temp);
            lv.ItemsSource = copyofTemp;
        }

        /// <summary>
        /// Handles a click on a layout button, whose content is an Image with the layout ID in its
        /// Tag. The ID goes to SelectEAId and ClassEASetting.SelectedLayoutID, and its image path
        /// goes to EAProfileInfo.ImgPath. Every list is then redrawn at its current page so the
        /// items show the new selection.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                object content = (sender as System.Windows.Controls.Button)?.Content;
                if (content != null)
                {
                    this.SelectEAId = (int)((Image)content)?.Tag;
                    ClassEASetting.SelectedLayoutID = this.SelectEAId;
                    // For a custom ID, the path is the first catalog entry whose text contains the
                    // ID's digits; for example, ID 1001 matches any path containing "1001". If no
                    // entry matches, ImgPath keeps its previous value. Built-in IDs index EAImgPth
                    // directly.
                    if (this.SelectEAId > maxLayoutCount)
                    {
                        var stringPath = EA.EAImgPth.Where(data => data.Contains(this.SelectEAId.ToString()));

                        if (stringPath.ToList().Count > 0)
                        {
                            EAProfileInfo.ImgPath = stringPath.First<string>();
                        }
                    }
                    else
                    {
                        EAProfileInfo.ImgPath = EA.EAImgPth[this.SelectEAId];
                    }

                    // All seven lists are redrawn, including groups 5 to 7 even on screens where
                    // InitEAUI did not fill them.
                    showEAPage(lvEA2W, EAPage[1], EA2W, 1);
                    showEAPage(lvEA3W, EAPage[2], EA3W, 2);
                    showEAPage(lvEA4W, EAPage[3], EA4W, 3);
                    showEAPage(lvEA5W, EAPage[4], EA5W, 4);
                    showEAPage(lvEA6W, EAPage[5], EA6W, 5);
                    showEAPage(lvEA7W, EAPage[6], EA7W, 6);
                    showEAPage(lvEACustom, EAPage[7], EACustom.ToArray(), 7);
                }
            }

        }

        /// <summary>
        /// Checks, in order, that the name is not empty, that a layout is chosen and that no other
        /// profile uses the name. The first failed check shows its message and the page stays. On
        /// success it stores the name and layout, trims the app list and navigates to EAProfile2
        /// with the same EAProfileInfo object.
        /// </summary>
        private async void btnGO2EaProfile2_Click(object sender, RoutedEventArgs e)
        {
            //如果沒輸入profile名稱 或者沒選Layout則跳提示訊息
            ProfileName = tbProfileName.Text;

            // Gives the dialog a single OK button before any of the messages below. The res
            // results are not used.
            showMsgDialog.SetButton("OK", "");

            if (string.IsNullOrEmpty(ProfileName))
            {
                MyResult res = await showMsgDialog.ShowDialog("", "EnterProfileName", true, "", "");
            }
            else if (SelectEAId == -1)
            {
                MyResult res = await showMsgDialog.ShowDialog("", "SelectLayoutAlert", true, "", "");
            }
            else if (checkProfileName(ProfileName))
            {
                MyResult res = await showMsgDialog.ShowDialog("", "ProfileNameExists", true, "", "");
            }
            else
            {
                EAProfileInfo.profileName = ProfileName;
                EAProfileInfo.EaLayoutID = SelectEAId;

                // Must run after EaLayoutID is set, because checkAppListCount reads it to find the
                // window count.
                checkAppListCount();
                NavigationService.Navigate(new EAProfile2(EAProfileInfo));
            }
        }

        /// <summary>
        /// Returns true when a stored profile has exactly this name, compared by string.Equals,
        /// which is ordinal and case-sensitive. When an existing profile is being edited, a match
        /// with its own current name is skipped, so keeping the name is allowed. A failure while
        /// reading profiles is logged and treated as no duplicate.
        /// </summary>
        private bool checkProfileName(string name)
        {
            //檢查是否和別的profile重複
            try
            {
                List<EAProfile> ProfileLs = DDMUserSettings.getProfiles();
                if (ProfileLs != null && ProfileLs.Count > 0)
                    foreach (var item in ProfileLs)
                    {
                        if (item.Name.Equals(name))
                        {
                            // EAProfileInfo.profileName still holds the name from when the page
                            // opened, because the click handler overwrites it only after this
                            // check passes.
                            if (EAProfileInfo.currStatus == profileStatus.Existed && EAProfileInfo.profileName == item.Name) continue;
                            return true;
                        }
                    }
            }
            catch (Exception e)
            {
                string message = string.Format(@"[EasyMemory] checkProfileName() get DDMMonitorSettings.getProfiles() error: {0}", e.Message);
                Logger.LogLine(LogLevel.Error, message);
            }
            return false;
        }


        private void Button_PreviewMouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Maps the clicked button's name to a page slot, an ID array and a list. If that list is
        /// past page 0, it steps back one page and gives the Next arrow its right icon and
        /// RightArrow name. Once the list is on page 0, both arrows get back the icons and narrator
        /// names InitEAUI gave them.
        /// </summary>
        private void btnEAPrev_Click(object sender, RoutedEventArgs e)
        {
            int[] wtArr = null;
            string btnName = ((System.Windows.Controls.Button)sender).Name;
            int btnIdx = -1;
            ListView tempLv = null;
            switch (btnName)
            {
                case "btnW3Prev":
                    btnIdx = 2;
                    wtArr = EA3W;
                    tempLv = lvEA3W;
                    break;

                case "btnW4Prev":
                    btnIdx = 3;
                    wtArr = EA4W;
                    tempLv = lvEA4W;
                    break;

                case "btnW5Prev":
                    btnIdx = 4;
                    wtArr = EA5W;
                    tempLv = lvEA5W;
                    break;

                case "btnW6Prev":
                    btnIdx = 5;
                    wtArr = EA6W;
                    tempLv = lvEA6W;
                    break;

                case "btnW7Prev":
                    btnIdx = 6;
                    wtArr = EA7W;
                    tempLv = lvEA7W;
                    break;
                case "btnCstPrev":
                    btnIdx = 7;
                    wtArr = EACustom.ToArray();
                    tempLv = lvEACustom;
                    break;
            }
            if ((btnIdx != -1) && (this.EAPage[btnIdx] > 0))
            {
                this.EAPage[btnIdx]--;
                showEAPage(tempLv, EAPage[btnIdx], wtArr, btnIdx);

                var img = new System.Windows.Controls.Image()
                {
                    Width = 15,
                    Height = 15,
                    Source = new BitmapImage(new Uri("pack://application:,,,/Icon/EA_Right_icon_2.png")),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                };

                switch (tempLv?.Name)
                {
                    case "lvEA3W":
                        btnW3Next.Content = null;
                        btnW3Next.Content = img;
                        AutomationProperties.SetName(btnW3Next, LanguageLibrary.FindResourceString("RightArrow"));
                        break;
                    case "lvEA4W":
                        btnW4Next.Content = null;
                        btnW4Next.Content = img;
                        AutomationProperties.SetName(btnW4Next, LanguageLibrary.FindResourceString("RightArrow"));
                        break;
                    case "lvEA5W":
                        btnW5Next.Content = null;
                        btnW5Next.Content = img;
                        AutomationProperties.SetName(btnW5Next, LanguageLibrary.FindResourceString("RightArrow"));
                        break;
                    case "lvEA6W":
                        btnW6Next.Content = null;
                        btnW6Next.Content = img;
                        AutomationProperties.SetName(btnW6Next, LanguageLibrary.FindResourceString("RightArrow"));
                        break;
                    case "lvEA7W":
                        btnW7Next.Content = null;
                        btnW7Next.Content = img;
                        AutomationProperties.SetName(btnW7Next, LanguageLibrary.FindResourceString("RightArrow"));
                        break;
                    case "lvEACustom":
                        btnCstNext.Content = null;
                        btnCstNext.Content = img;
                        AutomationProperties.SetName(btnCstNext, LanguageLibrary.FindResourceString("RightArrow"));
                        break;
                }
            }
            // Also runs when the click found the list already on page 0, so the starting state is
            // applied again.
            if (this.EAPage[btnIdx] == 0)
            {
                var lfImg = new System.Windows.Controls.Image()
                {
                    Width = 15,
                    Height = 15,
                    Source = new BitmapImage(new Uri("pack://application:,,,/Icon/EA_Right_icon_2.png")),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                };
                var rhImg = new System.Windows.Controls.Image()
                {
                    Width = 15,
                    Height = 15,
                    Source = new BitmapImage(new Uri("pack://application:,,,/Icon/EA_Left_icon_2.png")),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                };

                switch (tempLv?.Name)
                {
                    case "lvEA3W":
                        btnW3Next.Content = null;
                        btnW3Next.Content = lfImg;
                        AutomationProperties.SetName(btnW3Next, LanguageLibrary.FindResourceString("RightArrow"));
                        btnW3Prev.Content = null;
                        btnW3Prev.Content = rhImg;
                        AutomationProperties.SetName(btnW3Prev, LanguageLibrary.FindResourceString("LeftArrowNotAllowed"));
                        break;
                    case "lvEA4W":
                        btnW4Next.Content = null;
                        btnW4Next.Content = lfImg;
                        AutomationProperties.SetName(btnW4Next, LanguageLibrary.FindResourceString("RightArrow"));
                        btnW4Prev.Content = null;
                        btnW4Prev.Content = rhImg;
                        AutomationProperties.SetName(btnW4Prev, LanguageLibrary.FindResourceString("LeftArrowNotAllowed"));
                        break;
                    case "lvEA5W":
                        btnW5Next.Content = null;
                        btnW5Next.Content = lfImg;
                        AutomationProperties.SetName(btnW5Next, LanguageLibrary.FindResourceString("RightArrow"));
                        btnW5Prev.Content = null;
                        btnW5Prev.Content = rhImg;
                        AutomationProperties.SetName(btnW5Prev, LanguageLibrary.FindResourceString("LeftArrowNotAllowed"));
                        break;
                    case "lvEA6W":
                        btnW6Next.Content = null;
                        btnW6Next.Content = lfImg;
                        AutomationProperties.SetName(btnW6Next, LanguageLibrary.FindResourceString("RightArrow"));
                        btnW6Prev.Content = null;
                        btnW6Prev.Content = rhImg;
                        AutomationProperties.SetName(btnW6Prev, LanguageLibrary.FindResourceString("LeftArrowNotAllowed"));
                        break;
                    case "lvEA7W":
                        btnW7Next.Content = null;
                        btnW7Next.Content = lfImg;
                        AutomationProperties.SetName(btnW7Next, LanguageLibrary.FindResourceString("RightArrow"));
                        btnW7Prev.Content = null;
                        btnW7Prev.Content = rhImg;
                        AutomationProperties.SetName(btnW7Prev, LanguageLibrary.FindResourceString("LeftArrowNotAllowed"));
                        break;
                    case "lvEACustom":
                        btnCstNext.Content = null;
                        btnCstNext.Content = lfImg;
                        AutomationProperties.SetName(btnCstNext, LanguageLibrary.FindResourceString("RightArrow"));
                        btnCstPrev.Content = null;
                        btnCstPrev.Content = rhImg;
                        AutomationProperties.SetName(btnCstPrev, LanguageLibrary.FindResourceString("LeftArrowNotAllowed"));
                        break;      
                }
            }
        }

        /// <summary>
        /// Steps a list forward one page while its page is below Length / EAPerlineCt (integer
        /// division), then gives Prev its left icon and LeftArrow name. Example: EA3W has 9 IDs and
        /// 9 / 5 = 1, so Next moves page 0 to page 1. That page equals the limit, which switches
        /// Next to its not-allowed state.
        /// </summary>
        private void btnEANext_Click(object sender, RoutedEventArgs e)
        {
            int[] targetArr = null;
            string btnName = ((System.Windows.Controls.Button)sender).Name;
            int btnIdx = -1;
            ListView tempLv = null;
            switch (btnName)
            {
                case "btnW3Next":
                    btnIdx = 2;
                    targetArr = EA3W;
                    tempLv = lvEA3W;
                    break;

                case "btnW4Next":
                    btnIdx = 3;
                    targetArr = EA4W;
                    tempLv = lvEA4W;
                    break;
                case "btnW5Next":
                    btnIdx = 4;
                    targetArr = EA5W;
                    tempLv = lvEA5W;
                    break;
                case "btnW6Next":
                    btnIdx = 5;
                    targetArr = EA6W;
                    tempLv = lvEA6W;
                    break;
                case "btnW7Next":
                    btnIdx = 6;
                    targetArr = EA7W;
                    tempLv = lvEA7W;
                    break;
                case "btnCstNext":
                    btnIdx = 7;
                    targetArr = EACustom.ToArray();
                    tempLv = lvEACustom;
                    break;

            }
            // When the count is a multiple of 5, the limit equals the number of full pages.
            // Example: the custom group with 5 IDs gives a limit of 1, so Next increments to page
            // 1. showEAPage finds page 1 empty and decrements back to 0, leaving the list
            // unchanged.
            if ((btnIdx != -1) && (this.EAPage[btnIdx] < ((targetArr.Length) / this.EAPerlineCt)))
            {
                this.EAPage[btnIdx]++;
                showEAPage(tempLv, EAPage[btnIdx], targetArr, btnIdx);
                var img = new System.Windows.Controls.Image()
                {
                    Width = 15,
                    Height = 15,
                    Source = new BitmapImage(new Uri("pack://application:,,,/Icon/EA_Left_icon_1.png")),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                };
                switch (tempLv?.Name)
                {
                    case "lvEA3W":
                        btnW3Prev.Content = null;
                        btnW3Prev.Content = img;
                        AutomationProperties.SetName(btnW3Prev, LanguageLibrary.FindResourceString("LeftArrow"));
                        break;
                    case "lvEA4W":
                        btnW4Prev.Content = null;
                        btnW4Prev.Content = img;
                        AutomationProperties.SetName(btnW4Prev, LanguageLibrary.FindResourceString("LeftArrow"));
                        break;
                    case "lvEA5W":
                        btnW5Prev.Content = null;
                        btnW5Prev.Content = img;
                        AutomationProperties.SetName(btnW5Prev, LanguageLibrary.FindResourceString("LeftArrow"));
                        break;
                    case "lvEA6W":
                        btnW6Prev.Content = null;
                        btnW6Prev.Content = img;
                        AutomationProperties.SetName(btnW6Prev, LanguageLibrary.FindResourceString("LeftArrow"));
                        break;
                    case "lvEA7W":
                        btnW7Prev.Content = null;
                        btnW7Prev.Content = img;
                        AutomationProperties.SetName(btnW7Prev, LanguageLibrary.FindResourceString("LeftArrow"));
                        break;
                    case "lvEACustom":
                        btnCstPrev.Content = null;
                        btnCstPrev.Content = img;
                        AutomationProperties.SetName(btnCstPrev, LanguageLibrary.FindResourceString("LeftArrow"));
                        break;
                }

            }

            // EA6W (slot 5) has ten IDs, so the limit 10 / 5 = 2 is never kept as its page,
            // because showEAPage steps page 2 back to 1. The btnIdx == 5 test sets the end state
            // for that group instead, and it does so on every Next click.
            if (EAPage[btnIdx] == (targetArr?.Length / EAPerlineCt) || btnIdx == 5)
            {
                var rmImg = new System.Windows.Controls.Image()
                {
                    Width = 15,
                    Height = 15,
                    Source = new BitmapImage(new Uri("pack://application:,,,/Icon/EA_Right_icon_1.png")),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                };
                var lmImg = new System.Windows.Controls.Image()
                {
                    Width = 15,
                    Height = 15,
                    Source = new BitmapImage(new Uri("pack://application:,,,/Icon/EA_Left_icon_1.png")),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                };
                switch (tempLv?.Name)
                {
                    case "lvEA3W":
                        btnW3Next.Content = null;
                        btnW3Next.Content = rmImg;
                        AutomationProperties.SetName(btnW3Next, LanguageLibrary.FindResourceString("RightArrowNotAllowed"));
                        btnW3Prev.Content = null;
                        btnW3Prev.Content = lmImg;
                        AutomationProperties.SetName(btnW3Prev, LanguageLibrary.FindResourceString("LeftArrow"));
                        break;
                    case "lvEA4W":
                        btnW4Next.Content = null;
                        btnW4Next.Content = rmImg;
                        AutomationProperties.SetName(btnW4Next, LanguageLibrary.FindResourceString("RightArrowNotAllowed"));
                        btnW4Prev.Content = null;
                        btnW4Prev.Content = lmImg;
                        AutomationProperties.SetName(btnW4Prev, LanguageLibrary.FindResourceString("LeftArrow"));
                        break;
                    case "lvEA5W":
                        btnW5Next.Content = null;
                        btnW5Next.Content = rmImg;
                        AutomationProperties.SetName(btnW5Next, LanguageLibrary.FindResourceString("RightArrowNotAllowed"));
                        btnW5Prev.Content = null;
                        btnW5Prev.Content = lmImg;
                        AutomationProperties.SetName(btnW5Prev, LanguageLibrary.FindResourceString("LeftArrow"));
                        break;
                    case "lvEA6W":
                        btnW6Next.Content = null;
                        btnW6Next.Content = rmImg;
                        AutomationProperties.SetName(btnW6Next, LanguageLibrary.FindResourceString("RightArrowNotAllowed"));
                        btnW6Prev.Content = null;
                        btnW6Prev.Content = lmImg;
                        AutomationProperties.SetName(btnW6Prev, LanguageLibrary.FindResourceString("LeftArrow"));
                        break;
                    case "lvEA7W":
                        btnW7Next.Content = null;
                        btnW7Next.Content = rmImg;
                        AutomationProperties.SetName(btnW7Next, LanguageLibrary.FindResourceString("RightArrowNotAllowed"));
                        btnW7Prev.Content = null;
                        btnW7Prev.Content = lmImg;
                        AutomationProperties.SetName(btnW7Prev, LanguageLibrary.FindResourceString("LeftArrow"));
                        break;
                    case "lvEACustom":
                        btnCstNext.Content = null;
                        btnCstNext.Content = rmImg;
                        AutomationProperties.SetName(btnCstNext, LanguageLibrary.FindResourceString("RightArrowNotAllowed"));
                        btnCstPrev.Content = null;
                        btnCstPrev.Content = lmImg;
                        AutomationProperties.SetName(btnCstPrev, LanguageLibrary.FindResourceString("LeftArrow"));
                        break;
                }
            }
        }
        /// <summary>
        /// Highlights the hovered button and resets both the previous hover button and the
        /// keyboard-focused one, so only this button shows the highlight. lastTabButton keeps its
        /// reference, and Button_GotFocus restyles it again later.
        /// </summary>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.lastButton != null)
            {
                this.lastButton.Style = (Style)FindResource("LayoutButtonStyle");
            }

            if (this.lastTabButton != null)
            {
                this.lastTabButton.Style = (Style)FindResource("LayoutButtonStyle");
            }
            this.lastButton = (System.Windows.Controls.Button)sender;
            if (this.lastButton != null)
            {
                this.lastButton.Style = (Style)FindResource("LayoutButtonStyleHigh");

            }
        }
        /// <summary>
        /// Leaving a button returns it to the normal style, whether it was highlighted by hover or
        /// by focus.
        /// </summary>
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            var button = (System.Windows.Controls.Button)sender;
            if (button != null)
            {
                button.Style = (Style)FindResource("LayoutButtonStyle");
            }
        }
        /// <summary>
        /// Losing focus also returns the button to the normal style, whatever highlighted it.
        /// </summary>
        private void Button_LostFocus(object sender, RoutedEventArgs e)
        {
            var button = (System.Windows.Controls.Button)sender;
            if (button != null)
            {
                button.Style = (Style)FindResource("LayoutButtonStyle");
            }
        }
        /// <summary>
        /// Keyboard counterpart of Button_MouseEnter. It resets only the previously focused button,
        /// so a hover highlight elsewhere stays until the mouse leaves.
        /// </summary>
        private void Button_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.lastTabButton != null)
            {
                this.lastTabButton.Style = (Style)FindResource("LayoutButtonStyle");
            }

            this.lastTabButton = (System.Windows.Controls.Button)sender;
            if (this.lastTabButton != null)
            {
                this.lastTabButton.Style = (Style)FindResource("LayoutButtonStyleHigh");
            }
        }
        /// <summary>
        /// Closes any open dialog and clears the shared static field. A later Loaded creates a new
        /// dialog.
        /// </summary>
        private void EAProfile1_Unloaded(object sender, RoutedEventArgs e)
        {
            showMsgDialog?.CloseDialog();
            showMsgDialog = null;
        }

        /// <summary>
        /// Runs after the constructor and on every load of the page. It creates the message dialog,
        /// shows profileName in the box and, for an existing profile, publishes its layout ID
        /// through ClassEASetting.SelectedLayoutID, the same setting Button_Click updates.
        /// </summary>
        private void EAProfile1_Loaded(object sender, RoutedEventArgs e)
        {
            showMsgDialog = new ShowMsgDialog();

            tbProfileName.Text = EAProfileInfo.profileName;
            if (EAProfileInfo.currStatus == profileStatus.Existed)
            {
                ClassEASetting.SelectedLayoutID = EAProfileInfo.EaLayoutID;
            }
            btnGO2EaProfile2.SetValue(AutomationProperties.NameProperty, LanguageLibrary.FindResourceString("Next") + " " + LanguageLibrary.FindResourceString("AssignAPP"));

            // Queued at SystemIdle, a low dispatcher priority, so FullUIForm is hidden only after
            // pending layout and rendering work has run.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() =>
            {
                FormHandler.GetInstance().FullUIForm.Hide();
            }));
        }

        /// <summary>
        /// FilterSpecialCharacter receives the text by ref, and the filtered text is written back
        /// only when it returns true. Setting Text raises this handler again, this time for the
        /// filtered value.
        /// </summary>
        private void tbProfileName_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string convString = tbProfileName.Text;
                bool br = MISCLibrary.FilterSpecialCharacter(ref convString);

                if (br)
                    tbProfileName.Text = convString;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[EAProfile1] tbProfileName_TextChanged error:" + ex.Message);
            }
        }

        /// <summary>
        /// Keeps at most as many assigned apps as the chosen layout has windows, dropping entries
        /// from the end. Custom layouts (IDs above maxLayoutCount) count their Rects, and built-in
        /// layouts ask ClassEAData. Example: 3 windows and 5 apps removes 2 entries starting at
        /// index 3, keeping the first three.
        /// </summary>
        private void checkAppListCount()
        {
            //remove non-existent target window(s) from list//

            int actWindowCount = 0;
            if (EAProfileInfo.EaLayoutID > maxLayoutCount)
            {
                List<CustLayout> custLayouts = DDMUserSettings.getCustLayouts();
                // The custom layout used is the first one whose ID equals the chosen layout ID.
                var ls = custLayouts.Where(data => data.ID == Convert.ToInt32(this.EAProfileInfo.EaLayoutID));
                var cl = ls.First<CustLayout>();
                var path = (EAProfileInfo.EaLayoutID - 1).ToString();
                actWindowCount = cl.Rects.Count;
            }
            else
            {
                actWindowCount = ClassEAData.GetWindowCount(EAProfileInfo.EaLayoutID);
            }

            if (actWindowCount < EAProfileInfo.AppDocLsit.Count)
            {
                int needToRemoveTargetCt = EAProfileInfo.AppDocLsit.Count - actWindowCount;
                EAProfileInfo.AppDocLsit.RemoveRange(EAProfileInfo.AppDocLsit.Count - needToRemoveTargetCt, needToRemoveTargetCt);
            }
        }
    }
}
