/*
 * Turns a TextBox into a spin box that steps its Text through a list of strings when the user
 * clicks one of two extra buttons, presses the Up or Down arrow key, or turns the mouse wheel. The
 * buttons are added as extra visual children after the TextBox's own children, and ArrangeOverride
 * places them at the right edge. ArrangeOverride also decides whether they are counted as children
 * at all. AddItems or UpdateItems must set the list and index before stepping shows anything.
 * Button styling dependency properties forward their changes to the view model that both buttons
 * use as DataContext. Two multi-value converters build arrow triangle points and decide
 * placeholder visibility.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using ModernWpf.Controls;

namespace DDM2._0_UX.UI.UIComponent;

public partial class SpinTextBox : TextBox
{
    /// <summary>
    /// Holds the two buttons as visual children of this control; GetVisualChild serves them after
    /// the base children.
    /// </summary>
    private VisualCollection controls;
    private Button upButton;
    private Button downButton;

    /// <summary>
    /// Shared by both buttons as DataContext; ButtonPropertyChangedCallback calls
    /// NotifyPropertyChanged on it whenever a button styling property changes.
    /// </summary>
    private BtnsProperties ButtonsViewModel;
    /// <summary>
    /// Written by ArrangeOverride and read by VisualChildrenCount; it starts true, so the buttons
    /// are counted before the first arrange pass.
    /// </summary>
    private bool showButtons = true;

    public SpinTextBox()
    {
        // Runs before the buttons are built so that FindResource can locate the "btnUp" and
        // "btnDown" styles; FindResource throws if a key is missing.
        InitializeComponent();
        var viewModel = new BtnsProperties(this);
        ButtonsViewModel = viewModel;

        upButton = new Button
        {
            Cursor = Cursors.Arrow,
            DataContext = viewModel,
            Tag = true,
            Style = (Style)FindResource("btnUp"),
        };
        upButton.Click += upButton_Click;

        downButton = new Button
        {
            Cursor = Cursors.Arrow,
            DataContext = viewModel,
            Tag = false,
            Style = (Style)FindResource("btnDown"),
        };
        downButton.Click += downButton_Click;

        // Creating the collection with this as owner makes each added button a visual child, which
        // rendering and hit testing need.
        this.controls = new VisualCollection(this);
        this.controls.Add(upButton);
        this.controls.Add(downButton);

        this.PreviewKeyDown += control_PreviewKeyDown;
        this.MouseWheel += Control_MouseWheel;

        // An empty list with index -1 means no item is selected, and scroll returns early on an
        // empty list.
        this.listitems = new List<string>();
        this.currentIndex = -1;
    }

    /// <summary>
    /// With height 20 and width 100 the buttons show because 100 &gt; 30; each is 15 wide and 10
    /// tall. The text area gets 85 x 20, up sits at (85,0) and down at (85,10). At width 30 or less
    /// the base gets the whole size.
    /// </summary>
    protected override Size ArrangeOverride(Size arrangeSize)
    {
        // 自定義按鈕
        var buttonHeight = arrangeSize.Height;

        var totalWidth = arrangeSize.Width;

        this.showButtons = totalWidth > 1.5 * buttonHeight;

        //只有寬度夠寬才需要畫出上下按鈕

        if (this.showButtons)
        {
            var buttonWidth = 3.0 * buttonHeight / 4;

            var buttonSize = new Size(buttonWidth, buttonHeight / 2);

            Size parentSize = new Size(totalWidth - buttonWidth, buttonHeight);

            var buttonLeft = totalWidth - buttonWidth;
            var rect = new Rect(new Point(buttonLeft, 0), buttonSize);
            var rect2 = new Rect(new Point(buttonLeft, buttonHeight / 2), buttonSize);

            // The base content is arranged in the narrowed width so text does not run under the
            // buttons.
            var arrangeArrangement = base.ArrangeOverride(parentSize);

            upButton.Arrange(rect);
            downButton.Arrange(rect2);

            return arrangeSize;
        }

        return base.ArrangeOverride(arrangeSize);
    }

    // Override the VisualChildrenCount and GetVisualChild properties to interface with
    // the hosted collection of Visuals.
    protected override Visual GetVisualChild(int index)
    {
        // Indices below the base count go to the TextBox's own children; with one base child,
        // index 1 is upButton and index 2 is downButton.
        if (index < base.VisualChildrenCount)
            return base.GetVisualChild(index);

        return controls[index - base.VisualChildrenCount];
    }

    protected override int VisualChildrenCount
    {
        // When the box is too narrow, leaving the buttons out of the count keeps WPF from
        // rendering or hit-testing them.
        get
        {
            // 你只有寬度真的夠寬才有 2 個按鈕
            if (showButtons == true)
                return controls.Count + base.VisualChildrenCount;
            else
                return base.VisualChildrenCount;
        }
    }

    // Event handler for the button click event
    private void upButton_Click(object sender, RoutedEventArgs e)
    {
        this.scroll(true);
    }

    // Event handler for the button click event
    private void downButton_Click(object sender, RoutedEventArgs e)
    {
        this.scroll(false);
    }

    /// <summary>
    /// Handled in the preview phase and marked handled so the TextBox does not also act on Up or
    /// Down; other keys pass through.
    /// </summary>
    private void control_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Down)
        {
            this.scroll(false);
            e.Handled = true;
        }
        else if (e.Key == Key.Up)
        {
            this.scroll(true);
            e.Handled = true;
        }
        else
        {
            e.Handled = false;
        }
    }

    private void Control_MouseWheel(object sender, MouseWheelEventArgs e)
    {
        // A positive delta steps up and a negative one steps down; a zero delta does nothing.
        if (e.Delta > 0)
            this.scroll(true);
        else if (e.Delta < 0)
            this.scroll(false);
    }

    private int currentIndex;
    private List<string> listitems;

    /// <summary>
    /// Up moves to the next index and wraps to 0; down moves back and wraps to the last index. With
    /// 3 items, up from 2 gives 0 and down from 0 gives 2. Text is then set to the selected item.
    /// </summary>
    private void scroll(bool up)
    {
        if (this.listitems.Count == 0)
            return;

        if (up)
        {
            this.currentIndex = (this.currentIndex + 1) % this.listitems.Count;
        }
        else
        {
            this.currentIndex = this.currentIndex == 0 ? this.listitems.Count - 1 : this.currentIndex - 1;
        }

        this.Text = this.listitems[this.currentIndex];
    }

    //initialize list items
    public void AddItems(List<string> list, int index)
    {
        // A null or empty list resets the control the same way ClearItems does.
        if (list == null || list.Count == 0)
        {
            this.ClearItems();
            return;
        }

        // The list is stored by reference, so later changes the caller makes to it show up when
        // scrolling.
        this.listitems = list;

        // An index at or past the end falls back to 0; with 3 items, index 5 selects item 0.
        this.currentIndex = index < list.Count ? index : 0;

        this.Text = list[this.currentIndex];
    }

    /// <summary>
    /// Returns the control to the state the constructor leaves it in, with an empty list, index -1
    /// and empty text.
    /// </summary>
    public void ClearItems()
    {
        this.listitems = new List<string>();
        this.currentIndex = -1;
        this.Text = "";
    }

    /// <summary>
    /// Sets the index and shows list[index], but keeps the stored listitems, so later scrolling
    /// steps from this index through the stored list.
    /// </summary>
    public void UpdateItems(int index, List<string> list)
    {
        this.currentIndex = index;

        // Clearing Text first means the next assignment still changes the value when the item
        // equals the current text.
        this.Text = "";
        this.Text = list[index];
    }

    /// <summary>
    /// Works as the inverse of IsEnabled; the change callback writes the negated value to
    /// IsEnabled.
    /// </summary>
    public bool Disenabled
    {
        get { return (bool)GetValue(DisenabledProperty); }
        set
        {
            SetValue(DisenabledProperty, value);
        }
    }

    public Brush ButtonBackground
    {
        get { return (Brush)GetValue(ButtonBackgroundProperty); }
        set { SetValue(ButtonBackgroundProperty, value); }
    }

    public Brush ButtonForeground
    {
        get { return (Brush)GetValue(ButtonForegroundProperty); }
        set { SetValue(ButtonForegroundProperty, value); }
    }

    public Brush ButtonPressedBackground
    {
        get { return (Brush)GetValue(ButtonPressedBackgroundProperty); }
        set { SetValue(ButtonPressedBackgroundProperty, value); }
    }

    public Brush ButtonMouseOverBackground
    {
        get { return (Brush)GetValue(ButtonMouseOverBackgroundProperty); }
        set { SetValue(ButtonMouseOverBackgroundProperty, value); }
    }

    public Brush ButtonBorderBrush
    {
        get { return (Brush)GetValue(ButtonBorderBrushProperty); }
        set { SetValue(ButtonBorderBrushProperty, value); }
    }

    public Thickness? ButtonBorderThickness
    {
        get { return (Thickness?)GetValue(ButtonBorderThicknessProperty); }
        set { SetValue(ButtonBorderThicknessProperty, value); }
    }


    public CornerRadius? ButtonCornerRadius
    {
        get { return (CornerRadius?)GetValue(ButtonCornerRadiusProperty); }
        set { SetValue(ButtonCornerRadiusProperty, value); }
    }

    public static readonly DependencyProperty DisenabledProperty =
        DependencyProperty.Register(
            "Disenabled",
            typeof(bool),
            typeof(SpinTextBox),
            new UIPropertyMetadata(false, DisenabledPropertyChangedCallback));

    private static void DisenabledPropertyChangedCallback(
        DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        // Setting Disenabled to true disables the box and switches both buttons to the gray
        // styles; setting it to false restores the normal styles.
        var spintextbox = (SpinTextBox)d;
        spintextbox.IsEnabled = !(bool)e.NewValue;

        if (spintextbox.IsEnabled == true)
        {
            spintextbox.upButton.Style = (Style)spintextbox.FindResource("btnUp");
            spintextbox.downButton.Style = (Style)spintextbox.FindResource("btnDown");
        }
        else
        {
            spintextbox.upButton.Style = (Style)spintextbox.FindResource("btnUpGray");
            spintextbox.downButton.Style = (Style)spintextbox.FindResource("btnDownGray");
        }
    }

    public static readonly DependencyProperty ButtonBackgroundProperty =
        DependencyProperty.Register(
            "ButtonBackground",
            typeof(Brush),
            typeof(SpinTextBox),
            new UIPropertyMetadata(
                null,
                ButtonPropertyChangedCallback));

    public static readonly DependencyProperty ButtonForegroundProperty =
        DependencyProperty.Register(
            "ButtonForeground",
            typeof(Brush),
            typeof(SpinTextBox),
            new UIPropertyMetadata(
                null,
                ButtonPropertyChangedCallback));

    public static readonly DependencyProperty ButtonPressedBackgroundProperty =
        DependencyProperty.Register(
            "ButtonPressedBackground",
            typeof(Brush),
            typeof(SpinTextBox),
            new UIPropertyMetadata(
                null,
                ButtonPropertyChangedCallback));

    public static readonly DependencyProperty ButtonMouseOverBackgroundProperty =
        DependencyProperty.Register(
            "ButtonMouseOverBackground",
            typeof(Brush),
            typeof(SpinTextBox),
            new UIPropertyMetadata(
                null,
                ButtonPropertyChangedCallback));

    public static readonly DependencyProperty ButtonBorderBrushProperty =
        DependencyProperty.Register(
            "ButtonBorderBrush",
            typeof(Brush),
            typeof(SpinTextBox),
            new UIPropertyMetadata(
                null,
                ButtonPropertyChangedCallback));

    public static readonly DependencyProperty ButtonBorderThicknessProperty =
        DependencyProperty.Register(
            "ButtonBorderThickness",
            typeof(Thickness?),
            typeof(SpinTextBox),
            new UIPropertyMetadata(
                null,
                ButtonPropertyChangedCallback));

    /// <summary>
    /// It is registered under the name "ButtonCornerRadiusThickness", and that name is what the
    /// shared callback passes on in its notification.
    /// </summary>
    public static readonly DependencyProperty ButtonCornerRadiusProperty =
        DependencyProperty.Register(
            "ButtonCornerRadiusThickness",
            typeof(CornerRadius?),
            typeof(SpinTextBox),
            new UIPropertyMetadata(
                null,
                ButtonPropertyChangedCallback));
    /// <summary>
    /// Every button styling property uses this callback; e.Property.ToString() yields the
    /// property's registered name, which is sent to the view model.
    /// </summary>
    private static void ButtonPropertyChangedCallback(
        DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        var spintextbox = (SpinTextBox)d;
        spintextbox.ButtonsViewModel.NotifyPropertyChanged(e.Property.ToString());
    }
}

/// <summary>
/// Expects values in the order width, height, border Thickness, up flag; each is cast directly, so
/// any other types throw.
/// </summary>
public class ArrowConstruct : IMultiValueConverter
{
    public object Convert(
        object[] values,
        Type targetType,
        object parameter,
        System.Globalization.CultureInfo culture)
    {
        var width = (double)values[0];
        var height = (double)values[1];

        // A zero width or height yields null, so no arrow is drawn before the button has a size.
        if (height == 0 || width == 0) return null!;

        var buttonThickness = (Thickness)values[2];

        var isUp = (bool)values[3];

        // The arrow is sized to the area inside the border, with the top and bottom or left and
        // right thickness removed.
        var buttonHeight = height - buttonThickness.Top - buttonThickness.Bottom;

        var buttonWidth = width - buttonThickness.Left - buttonThickness.Right;

        return CreateArrow(buttonWidth, buttonHeight, isUp);
    }

    public object[] ConvertBack(
        object value,
        Type[] targetTypes,
        object parameter,
        System.Globalization.CultureInfo culture)
    {
        // Only one-way bindings are supported.
        throw new NotImplementedException();
    }

    private PointCollection CreateArrow(double width, double height, bool isUp)
    {
        // For width 20 and height 10 the inset is 2. Pointing up gives (2,8), (10,2), (18,8) with
        // the apex at the top; pointing down gives (2,2), (10,8), (18,2). The horizontal inset is
        // also taken from the height.
        var extraHeight = height * 0.2;

        double arrowUpHeight, arrowDownHeight;

        if (isUp)
        {
            arrowUpHeight = extraHeight;
            arrowDownHeight = height - extraHeight;
        }
        else
        {
            arrowDownHeight = extraHeight;
            arrowUpHeight = height - extraHeight;
        }

        var pointss = new PointCollection();

        pointss.Add(new Point(extraHeight, arrowDownHeight));
        pointss.Add(new Point(width / 2, arrowUpHeight));
        pointss.Add(new Point(width - extraHeight, arrowDownHeight));

        return pointss;
    }
}

public class TextInputToVisibilityConverter : IMultiValueConverter
{
    public object Convert(
        object[] values,
        Type targetType,
        object parameter,
        System.Globalization.CultureInfo culture)
    {
        // Expects the text length and the focus state; if either value has another type, the
        // result is Visible.
        if (values[0] is int && values[1] is bool)
        {
            var textLength = (int)values[0] > 0;

            bool isFocused = (bool)values[1];

            // The placeholder collapses when the box has focus or contains text and is visible
            // only when it is empty and unfocused.
            if (isFocused | textLength) return Visibility.Collapsed;
        }

        return Visibility.Visible;
    }

    public object[] ConvertBack(
        object value,
        Type[] targetTypes,
        object parameter,
        System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
