/*
 * Shows one monitor input as a single row: an icon and title, an editable input name in tbInput
 * and, when the monitor supports it, a USB upstream port choice in cbUSB. setInput has to run
 * first, because InitSetting, InitUSBUpstream and updateUSBUpstream all read inputId, and
 * InitUSBUpstream has to run before updateUSBUpstream, which checks the port list that only
 * InitUSBUpstream assigns. Most UI updates are queued through Dispatcher.BeginInvoke, so they run
 * later on the UI thread. While those updates set controls in code, they set blockHandlers so the
 * change handlers return early. Changes the user makes are reported to the owner through the
 * public EventHandler properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using DorreTia.Monitor;
using DorreTia.Utility;
using DorreTia.UISetting;
using DDM2._0_UX.DorreTia.Utility;

namespace DDM2._0_UX.UI.UIComponent
{
    /// <summary>
    /// InputSelectInputGrid.xaml 的互動邏輯
    /// </summary>
    public partial class InputSelectInputGrid : UserControl
    {
        #region VARIABLES
        public int inputId { get; set; }
        public EventHandler onInputNameLostFocusEventHandler { get; set; }
        public EventHandler onUSBSelectionChangedEventHandler { get; set; }
        public EventHandler onInputNameTextChangedEventHandler { get; set; }
        private List<USBUpstreamPort> USBUpstreamPortList { get; set; }
        /// <summary>
        /// cbUSB_SelectionChanged compares each new selection against this value to decide whether
        /// to raise onUSBSelectionChangedEventHandler.
        /// </summary>
        private USBUpstreamPort oldPort = (USBUpstreamPort)255; // Use 255 for invalid start
        #endregion //VARIABLES

        #region PROPERTIES
        /// <summary>
        /// Set true around text or selection changes made in code, so tbInput_TextChanged and
        /// cbUSB_SelectionChanged ignore them.
        /// </summary>
        private bool blockHandlers = false;
        /// <summary>
        /// Holds the user's own name for this input, and an empty string means no custom name. The
        /// box shows the default name in that case, but this field stays empty and getInputName
        /// returns it as is.
        /// </summary>
        private string sUserInputName = "";
        #endregion //PROPERTIES

        #region CONTRUCTOR
        public InputSelectInputGrid()
        {
            InitializeComponent();
        }
        #endregion //CONTRUCTOR

        #region METHODS
        internal void setInput(int inputId)
        {
            this.inputId = inputId;
            string sInputNameDefault = MISC.GetInputNameDefaultByInputID(inputId);
            title.Text = sInputNameDefault;
            img.Source = new BitmapImage(MISC.getInputBitmapUriByName(sInputNameDefault));

            // Sizes the icon by connector family, and any other input keeps the size set in the
            // XAML.
            switch (inputId)
            {
                case (int)InputSelectInput.VGA:
                case (int)InputSelectInput.VGA2:
                case (int)InputSelectInput.VGA3:
                case (int)InputSelectInput.VGA4:
                case (int)InputSelectInput.VGA5:
                case (int)InputSelectInput.VGA6:
                    img.Width = 28;
                    img.Height = 14;
                    break;
                case (int)InputSelectInput.MiniDP:
                case (int)InputSelectInput.MiniDP2:
                case (int)InputSelectInput.MiniDP3:
                    img.Width = 58;
                    img.Height = 19;
                    break;
                case (int)InputSelectInput.DVI:
                case (int)InputSelectInput.DVI2:
                case (int)InputSelectInput.DVI3:
                case (int)InputSelectInput.DVI4:
                    img.Width = 58;
                    img.Height = 16;
                    break;
                case (int)InputSelectInput.USBC:
                case (int)InputSelectInput.USBC2:
                case (int)InputSelectInput.USBC3:
                    img.Width = 26;
                    img.Height = 18;
                    break;
            }

        }

        internal void InitSetting(InputSelectSetting setting)
        {
            // On a miss, TryGetValue sets the out value to null, so it is reset to an empty string
            // to keep later Length checks valid.
            if (!setting.InputName.TryGetValue(inputId, out sUserInputName))
            {
                sUserInputName = "";
            }
            string sDefault = MISC.GetInputNameDefaultByInputID(inputId);

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;
                this.tbInput.Tag = sDefault;
                // Shows the user's name if one is stored and the default name otherwise; the flag
                // keeps this from counting as a user edit.
                tbInput.Text = (sUserInputName.Length > 0) ? sUserInputName : sDefault;
                blockHandlers = false;
            }));
        }

        internal void InitUSBUpstream(List<USBUpstreamPort> USBUpstreamPortList)
        {
            // updateUSBUpstream checks ports against this copy, so later changes to the caller's
            // list do not affect it.
            this.USBUpstreamPortList = new List<USBUpstreamPort>(USBUpstreamPortList); //create a copy for later use
            try
            {
                Dictionary<USBUpstreamPort, string> dicUSBUpstream = new Dictionary<USBUpstreamPort, string>();
                foreach (var i in USBUpstreamPortList)
                {
                    // Looks up the display name by the port's integer value. If a lookup fails,
                    // the catch below logs the error and the combo box is never filled.
                    string name = InputSelectStructure.GetUSBUpstreamNameDefault((MonitorInfo)null)[(int)i]; //default
                    dicUSBUpstream[i] = name;
                }
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
               {
                   blockHandlers = true;
                   // The items are KeyValuePair entries, so the Key and Value paths make the port
                   // the selected value and its name the displayed text.
                   this.cbUSB.ItemsSource = dicUSBUpstream;
                   this.cbUSB.SelectedValuePath = "Key";
                   this.cbUSB.DisplayMemberPath = "Value";

                   // Store current as oldPort to enable change detection
                   if (cbUSB.SelectedValue != null)
                       oldPort = (USBUpstreamPort)cbUSB.SelectedValue;

                   // With no ports, the combo box is collapsed. With ports, it is shown, but it
                   // stays disabled for the six VGA inputs.
                   if (USBUpstreamPortList.Count > 0)
                   {
                       cbUSB.IsEnabled = !(inputId == (int)InputSelectInput.VGA3 || inputId == (int)InputSelectInput.VGA4 ||
                           inputId == (int)InputSelectInput.VGA5 || inputId == (int)InputSelectInput.VGA6 ||
                           inputId == (int)InputSelectInput.VGA || inputId == (int)InputSelectInput.VGA2);
                       cbUSB.Visibility = Visibility.Visible;
                   }
                   else
                   {
                       cbUSB.Visibility = Visibility.Collapsed;
                   }
                   blockHandlers = false;
               }));
            }
            catch (Exception ex)
            {
                global::DorreTia.Logger.LogLine(global::DorreTia.LogLevel.Error, $"{this.GetType().Name} {System.Reflection.MethodBase.GetCurrentMethod().Name} exception, e = {ex.Message}");
            }
        }

        internal string getInputName()
        {
            return sUserInputName;
        }

        internal void updateUSBUpstream(Dictionary<int, USBUpstreamPort> dicInput_USBPort)
        {
            USBUpstreamPort port;
            // Only applies when the mapping has an entry for this input and that port was offered
            // in InitUSBUpstream. Otherwise the selection is left unchanged.
            if (dicInput_USBPort.TryGetValue(inputId, out port) && USBUpstreamPortList.Contains(port))
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    blockHandlers = true;
                    this.cbUSB.SelectionChanged -= cbUSB_SelectionChanged; // Prevent recursive event firing
                    this.cbUSB.SelectedValue = port;
                    // Keeping oldPort in step means the next user choice is compared against the
                    // value pushed here.
                    oldPort = port;
                    this.cbUSB.SelectionChanged += cbUSB_SelectionChanged;
                    blockHandlers = false;
                }));
            }
        }

        internal USBUpstreamPort getUSBUpstreamPort()
        {
            // Requires a selection, because a null SelectedValue cannot be unboxed to the enum.
            return (USBUpstreamPort)cbUSB.SelectedValue;
        }


        private void tbInput_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            blockHandlers = true;
            // On focus the box shows only the user's own text, which may be empty, so the user
            // never edits the default name by mistake.
            tbInput.Text = sUserInputName;
            blockHandlers = false;
        }

        private void tbInput_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string inputNameDefault = MISC.GetInputNameDefaultByInputID(inputId);
            // When no custom name was typed, the default name is shown again without making it the
            // user's name.
            if (sUserInputName.Length == 0)
            {
                blockHandlers = true;
                tbInput.Text = inputNameDefault;
                blockHandlers = false;
            }
        }

        private void cbUSB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Raises the event only when the user picks a port that differs from the last one
            // recorded, either by a previous choice or by updateUSBUpstream.
            if (blockHandlers) return;
            if (sender is ComboBox)
            {
                var box = sender as ComboBox;
                var newPort = (USBUpstreamPort)box.SelectedValue;
                if (newPort != oldPort)
                {
                    oldPort = newPort;
                    onUSBSelectionChangedEventHandler?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private void onLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            init();
        }

        private void init()
        {
            initUIComponent();
        }

        private void initUIComponent()
        {
            var misc = new MISC();
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // Setting both column widths to zero hides the USB columns when the monitor has no
                // USB upstream support; otherwise they get fixed widths.
                if (!misc.isMonitorSupportUSBUpStream())
                {
                    GeneralInputGrid3.Width = new GridLength(0);
                    GeneralInputGrid4.Width = new GridLength(0);
                }
                else
                {
                    GeneralInputGrid3.Width = new GridLength(45);
                    GeneralInputGrid4.Width = new GridLength(183);
                }
                tbInput.Visibility = System.Windows.Visibility.Visible;
            }));
        }

        private void tbInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (blockHandlers) return;
            try
            {
                // If special characters are found, assigning the filtered text fires this handler
                // again, and that nested call stores and reports the filtered text. The outer call
                // then stores and reports it once more.
                string str = tbInput.Text;
                bool found = MISCLibrary.FilterSpecialCharacter(ref str);
                if (found) tbInput.Text = str;
            }
            catch (Exception ex) { global::DorreTia.Logger.LogLine(global::DorreTia.LogLevel.Error, $"[InputSelectInputGrid] tbInput_TextChanged error:{ex.Message}"); }
            // Runs even after a logged filter error, so the stored name always follows the box's
            // current text.
            this.sUserInputName = tbInput.Text;
            onInputNameTextChangedEventHandler?.Invoke(this, EventArgs.Empty);
        }

        private void tbInput_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            string inputNameDefault = MISC.GetInputNameDefaultByInputID(inputId);
            // Does the same as tbInput_LostFocus for keyboard focus loss: an empty custom name
            // puts the default back on display.
            if (sUserInputName.Length == 0)
            {
                blockHandlers = true;
                this.tbInput.Text = inputNameDefault;
                blockHandlers = false;
            }
        }

        private void cbUSB_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter opens or closes the drop-down and keeps focus on the combo box, so the list
            // can be used from the keyboard.
            if(e.Key == Key.Enter)
            {
                if(!cbUSB.IsDropDownOpen)
                {
                    cbUSB.IsDropDownOpen = true;
                    cbUSB.Focus();
                }
                else
                {
                    cbUSB.IsDropDownOpen = false;
                    cbUSB.Focus();
                }
            }
        }
        #endregion //METHODS
    }
}
