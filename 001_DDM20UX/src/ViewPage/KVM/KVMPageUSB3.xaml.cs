using System;
using System.Windows;
using System.Windows.Controls;

using ModernWpf;

using System.Windows.Media.Imaging;

using DorreTia.Communication;

using DorreTia.UISetting;

namespace DDM2._0_UX.ViewPage.KVM
{
    /// <summary>
    /// KVM Page USB3 Interaction logic.
    /// </summary>
    public partial class KVMPageUSB3 : KVMPageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KVMPageUSB3"/> class.
        /// </summary>
        /// <param name="dh"></param>
        public KVMPageUSB3(onDelegateHandler dh)
        {
            // The caller's handler is attached before the view is built, so it is already in place
            // when any button is clicked.
            OnDelegate += dh;
            InitializeComponent();
        }
        
        /// <summary>
        /// On GUI Loading.
        /// </summary>
        /// <param name="sender"> The object </param>
        /// <param name="e"> The loaded event. </param>
        private void onLoaded(object sender, RoutedEventArgs e)
        {
            this.init();
        }
        
        /// <summary>
        /// On button user control.
        /// </summary>
        /// <param name="sender"> The object </param>
        /// <param name="e"> The click event. </param>
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            // Only buttons send a view change. param1 3 marks this page to the handler, and param2
            // gives the direction: 0 next, 1 back, 3 cancel.
            if(sender is Button)
            {
                Button button = sender as Button;
                MessageObject mo = new MessageObject();
                mo.job = TargetJob.ViewChange;
                mo.param1 = 3;
                mo.obj = this;
                // A button with any other name sends the message without setting param2.
                switch (button.Name)
                {
                    case "btnBack":
                        mo.param2 = 1;
                        break;
                    case "btnNext":
                        mo.param2 = 0;
                        break;
                    case "btnCancel":
                        mo.param2 = 3;
                        break;
                }
                OnBaseDelegate(mo);
            }
        }
        
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void init()
        {
            this.initUIComponent();
        }
        
        /// <summary>
        /// Initializes the UI component.
        /// </summary>
        #pragma warning disable CA1422
        private void initUIComponent()
        {
            initImgPC();
        }

        /// <summary>
        /// Initializes the image PC.
        /// </summary>
        private void initImgPC()
        {
            // Any theme other than Dark or Light leaves the image as it was.
            switch (ThemeManager.Current.ApplicationTheme)
            {
                case ApplicationTheme.Dark:
                    {
                        imgPC.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/KVMPageUSB3_B.png"));
                        break;
                    }
                case ApplicationTheme.Light:
                    {
                        imgPC.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/KVMPageUSB3_W.png"));
                        break;
                    }
            }
        }
    }
}
