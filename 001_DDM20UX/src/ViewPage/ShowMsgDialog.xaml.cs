/*
 * Shows a modal ModernWpf message dialog with a localized title and text, up to two buttons, and
 * returns the user's choice as a MyResult. Callers may first call SetParentWnd, then await
 * ShowDialog or ShowNetworkDataAccess. Either one closes any earlier popup, sets up the buttons,
 * and holds DDMHandler's shared "content dialog showing" flag around ShowAsync. The button clicks
 * and the Enter key set Result and call CloseDialog, which hides the dialog on the dispatcher and
 * clears that flag. The constructor also subscribes to DDMHandler broadcasts so ContentGrid is
 * rescaled when the language changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DorreTia;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDM2._0_UX.UI;
using DDM2._0_UX.ViewPage;
using DDMExtension.DDMHandler;
using System.Windows.Input;
using DDM2._0_UX.DorreTia.Utility;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// ShowMsgDialog.xaml 的互動邏輯
    /// </summary>
    public partial class ShowMsgDialog : ModernWpf.Controls.ContentDialog
    {
        #region Enums

        /// <summary>
        /// The member names double as language resource keys, since SetButton(ButtonValue,
        /// ButtonValue) looks up btn.ToString(). For example, Yes becomes the key "Yes". None hides
        /// the button instead of labelling it.
        /// </summary>
        public enum ButtonValue
        {
            // 摘要:
            //     The "OK" button.
            OK,
            // 摘要:
            //     The "Yes" button.
            Yes,
            // 摘要:
            //     The "No" button.
            No,
            // 摘要:
            // No Button.
            None
        }

        #endregion

        /// <summary>
        /// Counts down the seconds ShowDialog waits for another dialog's flag to clear. ShowDialog
        /// resets it to 10 on each call, and it is read and written under lock(this).
        /// </summary>
        private int Timeout = 10;

        /// <summary>
        /// Reset to Nothing at the start of each show. Only the button clicks and the Enter key set
        /// it to Yes or No, so closing the dialog any other way returns Nothing.
        /// </summary>
        public MyResult Result { get; set; } = MyResult.Nothing;


        private PersonalizeSetting personalizeSetting = new PersonalizeSetting();

        /// <summary>
        /// Passed to MISC.ClosePreviousPopup before each show, and stays null until SetParentWnd is
        /// called.
        /// </summary>
        Window parentWnd = null;
        public ShowMsgDialog()
        {
            InitializeComponent();
            this.Opacity = 1;
            // Scales ContentGrid whenever its size changes. See ContentGrid_SizeChanged for how
            // the rescale stops repeating.
            ContentGrid.SizeChanged += ContentGrid_SizeChanged;

            // Subscribes this instance to the handler's singleton broadcasts, so it receives the
            // language-conversion job handled in BasicRecieveEvent.
            DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
        }

        private void ContentGrid_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // When Width is unset (NaN in WPF), the difference is NaN and both comparisons below
            // are false, so the first size change always sets Width.
            double widthDifference = Math.Abs(ContentGrid.Width - ContentGrid.ActualWidth);

            // Stops the loop that setting Width would otherwise cause. For example, with
            // ActualWidth 400 and scale 1.25, Width becomes 500. Once ActualWidth reaches 500, the
            // difference is 0 and this returns.
            if (widthDifference >= 0 && widthDifference < 1)
                return;

            ContentGrid.Width = ContentGrid.ActualWidth * UI.UISetting.ResizedScale;
        }

        private void initThemePage()
        {
            // Queued on the application dispatcher, so the personalization setting is read and
            // stored on the UI thread whatever thread calls this.
            App.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                personalizeSetting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
                if (personalizeSetting.Theme == ColorTheme.Default)
                {
                }
                else if (personalizeSetting.Theme == ColorTheme.Solid)
                {
                }
            }));
        }

        public void SetParentWnd(Window wnd)
        {
            this.parentWnd = wnd;
        }

        public async System.Threading.Tasks.Task<MyResult> ShowNetworkDataAccess(
            string title, string content,
            ButtonValue btn1Text = ShowMsgDialog.ButtonValue.No,
            ButtonValue btn2Text = ShowMsgDialog.ButtonValue.Yes
            )
        {
            try
            {
                Logger.LogLine(LogLevel.Debug, "ShowMsgDialog ShowDialog");
                MISC.ClosePreviousPopup(parentWnd);

                // SetButton only queues its work. When this runs on the UI thread, its visibility
                // changes are applied after the direct btnNo visibility assignment below.
                SetButton(btn1Text, btn2Text);
                this.Result = MyResult.Nothing;
                // Only the "HKTitle" dialog keeps the No button visible. Every other title
                // collapses it.
                if (title != "HKTitle")
                {
                    btnNo.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    btnNo.Visibility = System.Windows.Visibility.Visible;
                }

                // 設定檢查更新與個人檔案 confirm pop up
                if (title == "SettingCheckUpdates" || title == "ProfileTitle")
                    SetButton("OK", "");

                // An empty title is not looked up. A title whose lookup is blank or whitespace
                // hides the title block below.
                this.DialogTitle.Text = title == "" ? "" : LanguageLibrary.FindResourceString(title);
                string _msg = LanguageLibrary.FindResourceString(content);

                this.DialogContent.Text = _msg;

                if (string.IsNullOrWhiteSpace(DialogTitle.Text))
                {
                    this.DialogTitle.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.DialogTitle.Visibility = Visibility.Visible;
                }

                // The flag is held for the whole time the dialog is open, so ShowDialog callers
                // wait in their timeout loop. The catch clears it as well, so a failure does not
                // leave it set.
                DDMExtension.DDMHandler.DDMHandler.setContentDialogShow(true);
                await base.ShowAsync();
                DDMExtension.DDMHandler.DDMHandler.setContentDialogShow(false);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, ex.ToString());
                DDMExtension.DDMHandler.DDMHandler.setContentDialogShow(false);
            }

            return this.Result;
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<MyResult> ShowDialog(
            string title, string content,
            bool ConvertString = true,
            string btn1Text = "",
            string btn2Text = ""
            )
        {
            try
            {
                // Tells the WinForms side that hotkey focus moved to this dialog, passing the
                // current hotkey type. The end of the method and the catch both send false with
                // Invalid.
                MISC.sendHotkeyFocusChanged2Winform(true, RegisterDDMHotkey.GetInstance().HkType);
                Logger.LogLine(LogLevel.Debug, "ShowMsgDialog ShowDialog");

                MISC.ClosePreviousPopup(parentWnd);

                // Button text and Timeout are set under the same lock the countdown loop uses.
                lock (this)
                {
                    // btn1Text labels the No button and btn2Text labels the Yes button. This is
                    // the reverse of SetButton(string, string), where btn1 labels Yes. Empty
                    // arguments fall back to the "No" and "Yes" resource keys.
                    string localizedBtnNoText = btn1Text.Length > 0 ? LanguageLibrary.FindResourceString(btn1Text) : LanguageLibrary.FindResourceString("No");
                    string localizedBtnYesText = btn2Text.Length > 0 ? LanguageLibrary.FindResourceString(btn2Text) : LanguageLibrary.FindResourceString("Yes");

                    btnNo.Content = localizedBtnNoText;
                    btnYes.Content = localizedBtnYesText;

                    this.Timeout = 10;
                }

                // Polls once a second while another dialog holds the shared flag. After 10 checks
                // Timeout reaches 0, and this dialog gives up without being shown.
                while (DDMExtension.DDMHandler.DDMHandler.getContentDialogShow() && Timeout > 0)
                {
                    await System.Threading.Tasks.Task.Delay(1000);
                    lock (this)
                    {
                        this.Timeout--;
                    }
                }

                // On timeout the dialog is never shown. CloseDialog still runs, which clears the
                // shared flag and unfocuses hotkeys, and the result is Nothing.
                if (this.Timeout <= 0)
                {
                    this.CloseDialog();

                    this.Result = MyResult.Nothing;
                }
                else
                {
                    this.Result = MyResult.Nothing;
                    if (title != "HKTitle")
                    {
                        btnNo.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        btnNo.Visibility = System.Windows.Visibility.Visible;
                    }

                    // 設定檢查更新與個人檔案 confirm pop up
                    if (title == "SettingCheckUpdates" || title == "ProfileTitle")
                        SetButton("OK", "");

                    // With ConvertString false, the title and content are shown verbatim instead
                    // of being used as resource keys.
                    if (ConvertString)
                    {
                        this.DialogTitle.Text = title == "" ? "" : LanguageLibrary.FindResourceString(title);
                        this.DialogContent.Text = content == "" ? "" : LanguageLibrary.FindResourceString(content);
                    }
                    else
                    {
                        this.DialogTitle.Text = title;
                        this.DialogContent.Text = content;
                    }

                    if (string.IsNullOrWhiteSpace(DialogTitle.Text))
                    {
                        this.DialogTitle.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.DialogTitle.Visibility = Visibility.Visible;
                    }

                    DDMExtension.DDMHandler.DDMHandler.setContentDialogShow(true);
                    // Owner becomes the window that FormHandler currently shows. The
                    // null-conditional covers only a null handler instance.
                    this.Owner = FormHandler.GetInstance()?.GetCurrentShowWindow();

                    await base.ShowAsync();
                    DDMExtension.DDMHandler.DDMHandler.setContentDialogShow(false);
                    // A dismissal that did not go through a button leaves Result at Nothing.
                    // Calling CloseDialog here runs the same hide and flag-clearing path as a
                    // click.
                    if (this.Result == MyResult.Nothing)
                        this.CloseDialog();
                }

                MISC.sendHotkeyFocusChanged2Winform(false, HotkeyFunTable.Invalid);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, ex.ToString());
                DDMExtension.DDMHandler.DDMHandler.setContentDialogShow(false);
                MISC.sendHotkeyFocusChanged2Winform(false, HotkeyFunTable.Invalid);
            }

            return this.Result;
        }

        public void CloseDialog()
        {
            // The hide, the flag reset and forceHKUnfocus are queued to the dispatcher, so this
            // returns before the dialog actually closes.
            App.Current.Dispatcher.BeginInvoke((Action)(() =>
            { this.Hide();
              DDMExtension.DDMHandler.DDMHandler.setContentDialogShow(false); FormHandler.GetInstance().FullUIForm.forceHKUnfocus(); }));
        }
        /// <summary>
        /// 接收語言切換時傳來的 scaleValue，依比例調整 ContentGrid 的寬度
        /// </summary>
        /// <param name="args"></param>
        private void BasicRecieveEvent(global::DorreTia.Communication.CommunityDataStruct args)
        {
            try
            {
                // args.Value must be a Dictionary<string, object> with a "Job" entry. A missing
                // entry or a different type throws, and the catch below logs it.
                switch ((global::DorreTia.Communication.TargetJob)(args.Value as Dictionary<string,object>)["Job"])
                {
                    case global::DorreTia.Communication.TargetJob.LanguageConversion:
                        {
                            if (this.ContentGrid.IsVisible)
                            {
                                if ((args.Value as Dictionary<string, object>).TryGetValue("scaleValue", out var scaleValue))
                                {
                                    // Unboxing needs a boxed float. A boxed double or int throws
                                    // InvalidCastException here, which is caught and logged.
                                    float scale = (float)scaleValue;
                                    // Only runs while ContentGrid is visible, so hidden dialogs
                                    // keep their width until their next SizeChanged.
                                    ContentGrid.Width = ContentGrid.ActualWidth * scale;
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                global::DorreTia.Logger.LogLine(global::DorreTia.LogLevel.Error, string.Format("{0} BasicRecieveEvent exception, e = {1}", this.GetType().Name, ex.ToString()));
            }
        }

        /// <summary>
        /// Sets the button text.
        /// </summary>
        /// <param name="btn1">
        /// Text of the Yes button. Use string.empty to hide the button
        /// </param>
        /// <param name="btn2">
        /// Text of the No button. Use string.empty to hide the button
        /// </param>
        public void SetButton(string btn1 , string btn2)
        {
            // Runs on the dispatcher. A null argument therefore throws when the queued action
            // runs, not inside this call.
            App.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                #region Yes(OK)
                // btn1 controls the Yes button. An empty string collapses it, and any other value
                // is looked up as a resource key.
                if (btn1.Length > 0)
                {
                    btnYes.Content = LanguageLibrary.FindResourceString(btn1);
                    btnYes.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    btnYes.Visibility = System.Windows.Visibility.Collapsed;
                }
                #endregion

                #region No(Cancel)
                if (btn2.Length > 0)
                {
                    btnNo.Content = LanguageLibrary.FindResourceString(btn2);
                    btnNo.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    btnNo.Visibility = System.Windows.Visibility.Collapsed;
                }
                #endregion
            }));
        }

        /// <summary>
        /// Sets the button text.
        /// </summary>
        /// <param name="btn1">
        /// Value of the No button. Use ButtonValue.None to hide the button
        /// </param>
        /// <param name="btn2">
        /// Value of the Yes button. Use ButtonValue.None to hide the button
        /// </param>
        public void SetButton(
            ButtonValue btn1,
            ButtonValue btn2
           )
        {
            // In this overload the order is reversed: btn1 sets the No button and btn2 sets the
            // Yes button.
            App.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                #region No(Cancel)
                if (btn1 != ButtonValue.None)
                {
                    btnNo.Content = LanguageLibrary.FindResourceString(btn1.ToString());
                    btnNo.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    btnNo.Visibility = System.Windows.Visibility.Collapsed;
                }
                #endregion

                #region Yes(OK)
                if (btn2 != ButtonValue.None)
                {
                    btnYes.Content = LanguageLibrary.FindResourceString(btn2.ToString());
                    btnYes.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    btnYes.Visibility = System.Windows.Visibility.Collapsed;
                }
                #endregion
            }));
        }

        private void btnNo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // CloseDialog only queues the hide. Result is therefore set before the queued hide
            // runs, and ShowAsync's awaiter sees it.
            CloseDialog();
            this.Result = MyResult.No;
        }

        private void btnYes_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CloseDialog();
            this.Result = MyResult.Yes;
        }

        private void ContentDialog_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Marking Escape handled keeps it from reaching the dialog, so Escape does not
                // dismiss it.
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                var focusedElement = System.Windows.Input.Keyboard.FocusedElement;

                // Check if the focused element is the Yes or No button
                if (focusedElement is System.Windows.Controls.Button)
                {
                    var button = focusedElement as System.Windows.Controls.Button;
                    // This compares the button itself, so localized button content still matches.
                    // Any other button leaves Result at its previous value, and the dialog
                    // still closes.
                    if (button == btnYes)
                    {
                        this.Result = MyResult.Yes;
                    }
                    else if(button == btnNo){
                        this.Result = MyResult.No;
                    }
                }
                else
                {
                    // Enter with focus on anything other than a button counts as Yes.
                    this.Result = MyResult.Yes;
                }

                // The close is queued once here, and CloseDialog queues its hide again. The Result
                // chosen above is in place before the dialog hides.
                App.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    CloseDialog();
                }));
                e.Handled = true;
            }
        }
    }
}
