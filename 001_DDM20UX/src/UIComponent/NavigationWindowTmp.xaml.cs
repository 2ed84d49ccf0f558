/*
 * Hosts a navigation window that closes itself when ApplicationList broadcasts the task "Close",
 * and exposes a NarratorContent string dependency property whose default is empty.
 */
using DorreTia;
using System;
using System.Windows;

namespace DDM2._0_UX.UIComponent
{
    /// <summary>
    /// NavigationWindowTmp.xaml 的互動邏輯
    /// </summary>
    public partial class NavigationWindowTmp : NavigationWindowBase
    {
        public static readonly DependencyProperty NarratorContentProperty = DependencyProperty.Register(
        "NarratorContent", typeof(string), typeof(NavigationWindowTmp), new UIPropertyMetadata(""));
        public NavigationWindowTmp(bool overlap_ = true) : base(true)
        {
            overlap = overlap_;
            InitializeComponent();
            // The handler is attached to a static delegate, so each window built here receives
            // every task string sent; only "Close" does anything.
            ViewPage.ApplicationList.onDelegate += onChhildTask;
        }

        public void onChhildTask(String sTask)
        {

            switch (sTask)
            {
                case "Close":
                    Close();
                    break;
            }
        }

        public string NarratorContent
        {
            get { return (string)GetValue(NarratorContentProperty); }
            set { SetValue(NarratorContentProperty, value); }
        }
    }
}
