using DorreTia;
using ModernWpf.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ModernWpf.SampleApp.ControlPages
{
    /// <summary>
    /// The "please wait" dialog: a progress ring and a text over the window that waits, closed by
    /// the work it waits for.
    /// </summary>
    public class spinnerContentDialog : ContentDialog
    {
        private readonly TextBlock text = new TextBlock { TextWrapping = TextWrapping.Wrap, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(0, 12, 0, 0) };
        private readonly ProgressRing ring = new ProgressRing { Width = 48, Height = 48 };
        private DispatcherTimer closeTimer;
        private bool showing;

        /// <summary>Closes the dialog before the work ends; hidden unless the page waiting shows it.</summary>
        public readonly Button btnCancel_SpinnerDialog = new Button { HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(0, 12, 0, 0), Visibility = Visibility.Collapsed };

        public spinnerContentDialog()
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(24) };
            panel.Children.Add(ring);
            panel.Children.Add(text);
            btnCancel_SpinnerDialog.SetResourceReference(ContentControl.ContentProperty, "Cancel");
            btnCancel_SpinnerDialog.Click += (sender, e) => CloseDialogNow();
            panel.Children.Add(btnCancel_SpinnerDialog);
            Content = panel;
        }

        public void SetOwner(Window owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// Shows the dialog with text over owner (the owner set before when null); it closes itself
        /// after closeSeconds when that is above 0.
        /// </summary>
        public void ShowWaitDialog(string message, int closeSeconds, Window owner = null)
        {
            Dispatcher.Invoke(() =>
            {
                if (owner != null)
                    Owner = owner;
                text.Text = message ?? "";
                ring.IsActive = true;
                if (closeSeconds > 0)
                {
                    closeTimer?.Stop();
                    closeTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(closeSeconds) };
                    closeTimer.Tick += (sender, e) => CloseDialogNow();
                    closeTimer.Start();
                }
                if (showing)
                    return;
                showing = true;
                _ = ShowAsync().ContinueWith(t => showing = false, TaskScheduler.FromCurrentSynchronizationContext());
            });
        }

        /// <summary>Closes the dialog once the UI thread is free (after what it is doing now).</summary>
        public void CloseDialog()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(CloseDialogNow));
        }

        public void CloseDialogNow()
        {
            Dispatcher.Invoke(() =>
            {
                closeTimer?.Stop();
                ring.IsActive = false;
                Hide();
            });
        }
    }
}
