/*
 * Shows a message dialog whose title, text and button labels are looked up as language resources,
 * and returns which button closed it as a MyResult. ShowDialog and ShowNetworkDataAccess each
 * reset Result, set up the buttons and await ShowAsync, while the click handlers and the Enter key
 * set Result and CloseDialog hides the dialog through the dispatcher. A shared flag on DDMHandler
 * marks that a content dialog is up: it is set before ShowAsync and cleared afterwards or by
 * CloseDialog, and ShowDialog polls it to wait for an earlier dialog. While loaded, the dialog
 * also listens to DDMHandler events to rescale its content grid.
 */
using DDM2._0_UX.DorreTia.Utility;
using DorreTia;
using DorreTia.Communication;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDMExtension.DDMHandler;
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using HKDef = DorreTia.Utility.HotkeyFunTable;
using MW = ModernWpf.Controls;
using System.Threading.Tasks;

namespace DDM2._0_UX.ViewPage
{
    public partial class NetworkKVMShowMsgDialog : MW.ContentDialog
    {
        /// <summary>
        /// Holds the choice made in the dialog; each show method resets it to Nothing and returns
        /// it, so a dialog closed without a button press yields Nothing.
        /// </summary>
        public MyResult Result { get; set; } = MyResult.Nothing;
        /// <summary>
        /// Each name is passed through ToString as a language resource key by
        /// SetButton(ButtonValue, ButtonValue); None collapses the button instead.
        /// </summary>
        public enum ButtonValue
        {
            OK,
            Yes,
            No,
            None
        }

        /// <summary>
        /// Seconds ShowDialog still waits for an earlier dialog, reset to 10 on each call and
        /// counted down under lock(this).
        /// </summary>
        int Timeout = 10;
        /// <summary>
        /// Passed to MISC.ClosePreviousPopup before each show.
        /// </summary>
        private Window parentWnd = null;
        PersonalizeSetting personalizeSetting = new PersonalizeSetting();
        public NetworkKVMShowMsgDialog()
        {
            InitializeComponent();
            Opacity = 1.0;
            ContentGrid.SizeChanged += ContentGrid_SizeChanged;
            // This subscribes to the shared handler's events while the dialog is loaded, so
            // scale changes can resize the dialog.
            Loaded += (s, e) =>
            {
                // Removing before adding keeps a single subscription if Loaded fires more than
                // once.
                DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
                DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
            };
            Unloaded += (s, e) => DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
        }

        private void ContentGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // When Width is still unset it is NaN, so diff is NaN, the range test fails and the
            // width is set; e.g. ActualWidth 400 at scale 1.25 sets Width 500, and the SizeChanged
            // that follows finds diff 0 and stops, which keeps the handler from scaling again and
            // again.
            var diff = Math.Abs(ContentGrid.Width - ContentGrid.ActualWidth);
            if (0 <= diff && diff < 1)
            {
                return;
            }
            ContentGrid.Width = ContentGrid.ActualWidth * UI.UISetting.ResizedScale;
        }

        void initThemePage()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, () =>
            {
                // Refreshes the field from the shared personalize settings on the UI dispatcher.
                personalizeSetting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();

                if (personalizeSetting.Theme == ColorTheme.Light)
                {
                }
                else if (personalizeSetting.Theme == ColorTheme.Dark)
                {
                }
            });
        }
        public void SetParentWnd(Window wnd)
        {
            parentWnd = wnd;
        }

        /// <summary>
        /// Both ButtonValue defaults show btnNo as "No" and btnYes as "Yes"; any failure, including
        /// one from ShowAsync, is logged and the current Result is returned.
        /// </summary>
        public async Task<MyResult> ShowNetworkDataAccess(string title, string content,
            ButtonValue btn1Text = ButtonValue.No,
            ButtonValue btn2Text = ButtonValue.Yes)
        {
            try
            {
                Logger.LogLine(LogLevel.DEBUG, $"ShowMsgDialog ShowDialog");
                MISC.ClosePreviousPopup(parentWnd);

                // SetButton only queues its work on the dispatcher, so its label and visibility
                // changes land after the synchronous lines that follow.
                SetButton(btn1Text, btn2Text);
                Result = MyResult.Nothing;

                if (title != "HKTitle")
                {
                    btnNo.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnNo.Visibility = Visibility.Visible;
                }

                if (title == "SettingCheckUpdates" || title == "ProfileTitle")
                    SetButton("OK", "");

                // An empty title stays empty so the check below collapses the title block.
                DialogTitle.Text = title == "" ? "" : LanguageLibrary.FindResourceString(title);

                var _msg = LanguageLibrary.FindResourceString(content);
                DialogContent.Text = _msg;

                if (string.IsNullOrWhiteSpace(DialogTitle.Text))
                {
                    DialogTitle.Visibility = Visibility.Collapsed;
                }
                else
                {
                    DialogTitle.Visibility = Visibility.Visible;
                }

                DDMHandler.setContentDialogShow(true);
                try
                {
                    await ShowAsync();
                }
                catch
                {
                    // CloseDialog also clears the shown flag, which the line after ShowAsync is
                    // skipped for when it throws.
                    CloseDialog();
                    throw;
                }
                DDMHandler.setContentDialogShow(false);

            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.ERROR, e.ToString());
            }
            return Result;
        }

        public async Task<MyResult> ShowDialog(string title,
            string content,
            bool ConvertString = true,
            string btn1Text = "",
            string btn2Text = ""
            )
        {
            try
            {
                // Tells the hotkey side that focus moved to the dialog; every path through the
                // inner try sends the matching false before leaving.
                MISC.sendHotkeyFocusChanged2Winform(true, RegisterDDMHotkey.GetInstance().HkType);
                Logger.LogLine(LogLevel.DEBUG, $"ShowMsgDialog ShowDialog");
                MISC.ClosePreviousPopup(parentWnd);

                lock (this)
                {
                    // The first button text labels btnNo and the second btnYes, falling back to
                    // the "No" and "Yes" resources when empty.
                    string localizedBtnNoText =
                        btn1Text.Length > 0 ?
                        LanguageLibrary.FindResourceString(btn1Text) :
                        LanguageLibrary.FindResourceString("No");

                    string localizedBtnYesText =
                        btn2Text.Length > 0 ?
                        LanguageLibrary.FindResourceString(btn2Text) :
                        LanguageLibrary.FindResourceString("Yes");

                    btnNo.Content = localizedBtnNoText;
                    btnYes.Content = localizedBtnYesText;

                    Timeout = 10;
                }

                // Polls once a second while another dialog holds the shown flag, so with Timeout
                // 10 the wait ends after about ten seconds at most.
                while (DDMHandler.getContentDialogShow() && Timeout > 0)
                {
                    await Task.Delay(1000);
                    lock (this)
                    {
                        --Timeout;
                    }
                }

                // If the flag is still set after the wait, this call hides the dialog and returns
                // Nothing without showing its own content.
                if (Timeout <= 0 && DDMHandler.getContentDialogShow())
                {
                    //Hide && silently handle asyncOperation.Cancel,
                    CloseDialog();
                    Result = MyResult.Nothing;
                }
                else
                {

                    Result = MyResult.Nothing;

                    if (title != "HKTitle")
                    {
                        btnNo.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        btnNo.Visibility = Visibility.Visible;
                    }

                    // Here the string overload runs, so "OK" labels btnYes and the empty second
                    // text collapses btnNo.
                    if (title == "SettingCheckUpdates" || title == "ProfileTitle")
                        SetButton("OK", "");

                    // With ConvertString false the title and content are shown as given, not
                    // looked up.
                    if (ConvertString)
                    {
                        DialogTitle.Text = title == "" ? "" : LanguageLibrary.FindResourceString(title);
                        DialogContent.Text = content == "" ? "" : LanguageLibrary.FindResourceString(content);
                    }
                    else
                    {
                        DialogTitle.Text = title;
                        DialogContent.Text = content;
                    }

                    if (string.IsNullOrWhiteSpace(DialogTitle.Text))
                    {
                        DialogTitle.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        DialogTitle.Visibility = Visibility.Visible;
                    }

                    DDMHandler.setContentDialogShow(true);
                    try
                    {
                        // GetInstance may be null, leaving Owner null.
                        Owner = FormHandler.GetInstance()?.GetCurrentShowWindow();
                        await ShowAsync();
                    }
                    catch
                    {
                        CloseDialog();
                        MISC.sendHotkeyFocusChanged2Winform(false, HKDef.Nothing);
                        throw;
                    }
                    DDMHandler.setContentDialogShow(false);

                    // No button set a result, so the dialog is closed through CloseDialog to clear
                    // the flag and release hotkey focus.
                    if (Result == MyResult.Nothing)
                        CloseDialog();

                }

                MISC.sendHotkeyFocusChanged2Winform(false, HKDef.Nothing);
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.ERROR, e.ToString());
            }
            return Result;
        }

        public void CloseDialog()
        {
            // Queued on the dispatcher so callers on any thread can close the dialog; the hide
            // runs after the caller's current work finishes.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, () =>
            {
                Hide();
                DDMHandler.setContentDialogShow(false);
                FormHandler.GetInstance().FullUIForm.forceHKUnfocus();
            });
        }

        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                // A missing "Job" key or a value of another type throws and is only logged.
                TargetJob jobid = (TargetJob)args.Value["Job"];
                switch (jobid)
                {
                    case TargetJob.RequestLocalSeamlessConfig:
                        if (!this.ContentGrid.IsVisible)
                            return;

                        // Unboxing to float needs the stored value to be a float; any other type
                        // throws and is logged, otherwise e.g. ActualWidth 400 at scale 1.5 gives
                        // Width 600.
                        if (args.Value.TryGetValue("scaleValue", out var value))
                        {
                            float scale = (float)value;
                            this.ContentGrid.Width = this.ContentGrid.ActualWidth * scale;
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} BasicRecieveEvent exception, e = {ex.ToString()}");
            }
        }
        /// <summary>
        /// The first text labels btnYes and the second btnNo, and an empty text collapses its
        /// button.
        /// </summary>
        public void SetButton(string btn1, string btn2)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, () =>
            {
                if (btn1.Length > 0)
                {
                    btnYes.Content = LanguageLibrary.FindResourceString(btn1);
                    btnYes.Visibility = Visibility.Visible;
                }
                else
                {
                    btnYes.Visibility = Visibility.Collapsed;
                }

                if (btn2.Length > 0)
                {
                    btnNo.Content = LanguageLibrary.FindResourceString(btn2);
                    btnNo.Visibility = Visibility.Visible;
                }
                else
                {
                    btnNo.Visibility = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// Unlike the string overload, the first value labels btnNo and the second btnYes.
        /// </summary>
        public void SetButton(ButtonValue btn1, ButtonValue btn2)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, () =>
            {
                if (btn1 != ButtonValue.None)
                {
                    btnNo.Content = LanguageLibrary.FindResourceString(btn1.ToString());
                    btnNo.Visibility = Visibility.Visible;
                }
                else
                {
                    btnNo.Visibility = Visibility.Collapsed;
                }

                if (btn2 != ButtonValue.None)
                {
                    btnYes.Content = LanguageLibrary.FindResourceString(btn2.ToString());
                    btnYes.Visibility = Visibility.Visible;
                }
                else
                {
                    btnYes.Visibility = Visibility.Collapsed;
                }
            });
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {

            // CloseDialog only queues the hide, so Result is already set on the next line before
            // ShowAsync returns.
            CloseDialog();
            Result = MyResult.No;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {

            CloseDialog();
            Result = MyResult.Yes;
        }

        private void ContentDialog_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape is marked handled so the key goes no further and the dialog stays open.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                // A focused button that is neither btnYes nor btnNo leaves Result unchanged, while
                // focus on anything other than a button counts as Yes.
                var control = Keyboard.FocusedElement;
                if (control is System.Windows.Controls.Button _button)
                {
                    // This compares the focused button itself, so it matches whatever label the
                    // button shows.
                    if (ReferenceEquals(_button, btnYes))
                    {
                        Result = MyResult.Yes;
                    }
                    else if (ReferenceEquals(_button, btnNo))
                    {
                        Result = MyResult.No;
                    }
                }
                else
                {
                    Result = MyResult.Yes;
                }
                // The close is queued so Result is set before the hide, which CloseDialog queues
                // once more.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, () =>
                {
                    CloseDialog();
                });
                e.Handled = true;
            }
        }

    }
}
