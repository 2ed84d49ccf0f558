// Stand-in for the ModernWpfUI package's ContentDialog (not served here). ShowAsync lays the dialog
// over its owner window (Owner, else the application's active window) in that window's adorner
// layer, behind a dimming layer that takes the owner's mouse input; keyboard focus goes to the
// dialog and Tab cycles inside it. The task completes with the button that closed it. With no
// visible owner it shows in a window of its own. Hide closes it with ContentDialogResult.None;
// a Closing handler may cancel any close.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ModernWpf.Media.Animation;

namespace ModernWpf.Controls;

public enum ContentDialogResult
{
    None,
    Secondary,
}

public sealed class ContentDialogClosingEventArgs : EventArgs
{
    public bool Cancel { get; set; }
}

public sealed class ContentDialogClosedEventArgs : EventArgs
{
}

[TemplatePart(Name = "SecondaryButton", Type = typeof(ButtonBase))]
[TemplatePart(Name = "CloseButton", Type = typeof(ButtonBase))]
public class ContentDialog : ContentControl
{
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title), typeof(object), typeof(ContentDialog));

    public static readonly DependencyProperty SecondaryButtonTextProperty =
        DependencyProperty.Register(nameof(SecondaryButtonText), typeof(string), typeof(ContentDialog));

    public static readonly DependencyProperty IsSecondaryButtonEnabledProperty =
        DependencyProperty.Register(nameof(IsSecondaryButtonEnabled), typeof(bool), typeof(ContentDialog),
            new PropertyMetadata(true));

    public static readonly DependencyProperty CloseButtonTextProperty =
        DependencyProperty.Register(nameof(CloseButtonText), typeof(string), typeof(ContentDialog));

    private TaskCompletionSource<ContentDialogResult> _showing;
    private Grid _layer;
    private Adorner _adorner;
    private Window _window;
    private IInputElement _focusBefore;

    static ContentDialog()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ContentDialog), new FrameworkPropertyMetadata(typeof(ContentDialog)));
    }

    public ContentDialog()
    {
        ThemeManager.EnsureResources();
    }

    public event TypedEventHandler<ContentDialog, ContentDialogClosingEventArgs> Closing;

    public event TypedEventHandler<ContentDialog, ContentDialogClosedEventArgs> Closed;

    public object Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string SecondaryButtonText
    {
        get => (string)GetValue(SecondaryButtonTextProperty);
        set => SetValue(SecondaryButtonTextProperty, value);
    }

    public bool IsSecondaryButtonEnabled
    {
        get => (bool)GetValue(IsSecondaryButtonEnabledProperty);
        set => SetValue(IsSecondaryButtonEnabledProperty, value);
    }

    public string CloseButtonText
    {
        get => (string)GetValue(CloseButtonTextProperty);
        set => SetValue(CloseButtonTextProperty, value);
    }

    /// <summary>The window the dialog is shown over; when null, the application's active window.</summary>
    public Window Owner { get; set; }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        if (GetTemplateChild("SecondaryButton") is ButtonBase secondary)
        {
            secondary.Click += (_, _) => TryClose(ContentDialogResult.Secondary, false);
        }
        if (GetTemplateChild("CloseButton") is ButtonBase close)
        {
            close.Click += (_, _) => TryClose(ContentDialogResult.None, false);
        }
    }

    /// <summary>Shows the dialog; the task completes when it closes. While it is open, the same task is returned.</summary>
    public Task<ContentDialogResult> ShowAsync()
    {
        if (_showing != null)
        {
            return _showing.Task;
        }
        _showing = new TaskCompletionSource<ContentDialogResult>();
        _focusBefore = Keyboard.FocusedElement;

        _layer = new Grid { Background = new SolidColorBrush(Color.FromArgb(0x66, 0, 0, 0)) };
        KeyboardNavigation.SetTabNavigation(_layer, KeyboardNavigationMode.Cycle);
        KeyboardNavigation.SetControlTabNavigation(_layer, KeyboardNavigationMode.Cycle);
        KeyboardNavigation.SetDirectionalNavigation(_layer, KeyboardNavigationMode.Cycle);
        _layer.Children.Add(this);

        Window owner = Owner ?? Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
        UIElement ownerContent = owner != null && owner.IsVisible ? owner.Content as UIElement : null;
        AdornerLayer adornerLayer = ownerContent != null ? AdornerLayer.GetAdornerLayer(ownerContent) : null;
        if (adornerLayer != null)
        {
            _adorner = new LayerAdorner(ownerContent, _layer);
            adornerLayer.Add(_adorner);
        }
        else
        {
            _layer.Background = null;
            _window = new Window
            {
                Content = _layer,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowInTaskbar = false,
                Topmost = true,
            };
            _window.Closing += (_, e) => e.Cancel = _window != null && !TryClose(ContentDialogResult.None, true);
            _window.Show();
        }
        Transitions.FadeIn(_layer);
        Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => Focus()));
        return _showing.Task;
    }

    /// <summary>Closes the dialog with ContentDialogResult.None, unless a Closing handler cancels.</summary>
    public void Hide()
    {
        TryClose(ContentDialogResult.None, false);
    }

    private bool TryClose(ContentDialogResult result, bool windowClosing)
    {
        if (_showing == null)
        {
            return true;
        }
        var closing = new ContentDialogClosingEventArgs();
        Closing?.Invoke(this, closing);
        if (closing.Cancel)
        {
            return false;
        }

        TaskCompletionSource<ContentDialogResult> showing = _showing;
        _showing = null;
        if (_adorner != null)
        {
            AdornerLayer.GetAdornerLayer(_adorner.AdornedElement)?.Remove(_adorner);
            _adorner = null;
        }
        if (_window != null)
        {
            Window window = _window;
            _window = null;
            window.Content = null;
            if (!windowClosing)
            {
                window.Close();
            }
        }
        _layer.Children.Remove(this);
        _layer = null;
        if (_focusBefore is UIElement { IsVisible: true } focusBefore)
        {
            focusBefore.Focus();
        }
        _focusBefore = null;

        Closed?.Invoke(this, new ContentDialogClosedEventArgs());
        showing.SetResult(result);
        return true;
    }

    /// <summary>Holds the dimming layer over the whole of the owner's content.</summary>
    private sealed class LayerAdorner : Adorner
    {
        private readonly UIElement _child;

        public LayerAdorner(UIElement adornedElement, UIElement child)
            : base(adornedElement)
        {
            _child = child;
            AddVisualChild(child);
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _child;

        protected override Size MeasureOverride(Size constraint)
        {
            _child.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _child.Arrange(new Rect(AdornedElement.RenderSize));
            return finalSize;
        }
    }
}
