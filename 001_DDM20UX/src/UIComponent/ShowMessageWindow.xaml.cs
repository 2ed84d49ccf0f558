using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows.Controls;
using DorreTia.Utility;
using DDM2._0_UX.UI;
using System.Windows;

namespace DDM2._0_UX.UIComponent
{
    /// <summary>
    /// ShowMessageWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ShowMessageWindow : Window
    {
        MessageWindowProperty windowProperty = new MessageWindowProperty();
        /// <summary>
        /// title and content are resource keys, not display text; an empty title collapses the
        /// title row.
        /// </summary>
        public ShowMessageWindow(string title, string content)
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            if (string.IsNullOrEmpty(title))
            {
                this.windowProperty.Title = "";
                this.windowProperty.TitleVisibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.windowProperty.Title = LanguageLibrary.FindResourceString(title);
                this.windowProperty.TitleVisibility = System.Windows.Visibility.Visible;
            }
            this.windowProperty.Content = string.IsNullOrEmpty(content) ? "" : LanguageLibrary.FindResourceString(content);
            this.DataContext = this.windowProperty;
        }

        public class MessageWindowProperty : INotifyPropertyChanged
        {
            private string _Title;
            public string Title
            {
                get { return this._Title; }
                set
                {
                    if (this._Title != value)
                    {
                        this._Title = value;
                        NotifyPropertyChanged("Title");
                    }
                }
            }

            private string _Content;
            public string Content
            {
                get { return this._Content; }
                set
                {
                    if (this._Content != value)
                    {
                        this._Content = value;
                        NotifyPropertyChanged("Content");
                    }
                }
            }

            private Visibility _TitleVisibility;
            public Visibility TitleVisibility
            {
                get { return this._TitleVisibility; }
                set
                {
                    if (this._TitleVisibility != value)
                    {
                        this._TitleVisibility = value;
                        NotifyPropertyChanged("TitleVisibility");
                    }
                }
            }

            // PropertyChanged在 INotifyPropertyChanged 中被定義 
            public event PropertyChangedEventHandler PropertyChanged;
            // 這個 method 會負責呼叫在 UI 上有被 Binding 的元素(Element) 所訂閱的 Delegate 執行緒。 
            public void NotifyPropertyChanged(string propName)
            {
                // PropertyChanged是一個 "event"
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propName));
                }
            }
        }

        /// <summary>
        /// The tolerance below 1 stops the loop: setting Width raises SizeChanged again, and it
        /// returns only once Width matches ActualWidth within a pixel.
        /// </summary>
        private void ContentGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double num = System.Math.Abs(ContentGrid.Width - ContentGrid.ActualWidth);
            if ((0.0 <= num) && (num < 1.0))
            {
                return;
            }

            // With a ResizedScale of 1 this just fixes Width to the measured width; other values
            // rescale it, which triggers another SizeChanged.
            ContentGrid.Width = ContentGrid.ActualWidth * UISetting.ResizedScale;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog already closes it; on a
            // non-modal window it throws InvalidOperationException.
            this.DialogResult = true;
            this.Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
