/*
 * Shows one update entry and its update button. setSWInput stores the update info and, for
 * software updates, shows the button only when the versions differ; it then hides the button again
 * if user updates are blocked. Clicking the button disables it for two seconds.
 */
using DDM2._0_UX.ViewPage;
using DDMextension.BackGroundWorker;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DDM2._0_UX.UIComponent
{
    /// <summary>
    /// DDPMUpdateGrid.xaml 的互動邏輯
    /// </summary>
    public partial class DDPMUpdateGrid : UserControl,IDisposable
    {
        UpdateInfo info = null;
        UpdateType updateType;



        public DDPMUpdateGrid()
        {
            InitializeComponent();
        }

        public void Dispose()
        {

           
        }


        /// <summary>
        /// FromVersion and ToVersion must parse as System.Version, or the constructor throws. The
        /// Tag packs the model, from-version, to-version and url, separated by commas.
        /// </summary>
        internal void setSWInput(UpdateInfo info, string ModelName, Boolean bBlockUserUpdate,ref bool needupdate,UpdateType updateType = UpdateType.SW)
        {
            this.info=info;
            this.updateType = updateType;

            if (updateType == UpdateType.SW)
            {
                System.Version versionCurrent = new System.Version(info.FromVersion);
                System.Version versionNewest = new System.Version(info.ToVersion);

                int cResult = versionCurrent.CompareTo(versionNewest);

                if (cResult == 0 || info.ToVersion == "2.0.0.0")
                {
                    btnUpdate.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnUpdate.Tag = ModelName + "," + info.FromVersion + "," + info.ToVersion + "," + info.url;
                    btnUpdate.Visibility = Visibility.Visible;
                }
            }

            if (bBlockUserUpdate)
            { 
                btnUpdate.Visibility = Visibility.Collapsed;
            }
        }

        private void btnCheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            btnUpdate.IsEnabled = false;
            // A background thread waits, then re-enables the button through the Dispatcher,
            // because the button belongs to the UI thread.
            System.Threading.Thread th = new System.Threading.Thread(() =>
            {
                System.Threading.Thread.Sleep(2000);
                this.Dispatcher.Invoke(() =>
                {
                    btnUpdate.IsEnabled = true;
                });
            });
            th.Start();

        }
    }
}
