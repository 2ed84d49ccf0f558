// Stand-in for the ModernWpfUI package's AutoSuggestBox (not served here): a text box for a query
// whose items (ItemsSource) show in a popup list under it while it has the focus. TextChanged tells
// whether the user typed the text or code set it. Template parts (Themes/Generic.xaml): "TextBox",
// its "QueryButton" and "DeleteButton" (clears the text), and "SuggestionsPopup" >
// "SuggestionsContainer" > "SuggestionsList".
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ModernWpf.Controls;

public enum AutoSuggestionBoxTextChangeReason
{
    UserInput,
    ProgrammaticChange,
}

public sealed class AutoSuggestBoxTextChangedEventArgs : EventArgs
{
    public AutoSuggestBoxTextChangedEventArgs(AutoSuggestionBoxTextChangeReason reason)
    {
        Reason = reason;
    }

    public AutoSuggestionBoxTextChangeReason Reason { get; }
}

[TemplatePart(Name = "TextBox", Type = typeof(TextBox))]
[TemplatePart(Name = "SuggestionsPopup", Type = typeof(Popup))]
public class AutoSuggestBox : ItemsControl
{
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(nameof(Text), typeof(string), typeof(AutoSuggestBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, _) => ((AutoSuggestBox)d).OnTextChanged(), (_, value) => value ?? string.Empty));

    private TextBox _textBox;
    private Popup _popup;
    private bool _typing;

    static AutoSuggestBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(AutoSuggestBox), new FrameworkPropertyMetadata(typeof(AutoSuggestBox)));
    }

    public AutoSuggestBox()
    {
        ThemeManager.EnsureResources();
    }

    public event TypedEventHandler<AutoSuggestBox, AutoSuggestBoxTextChangedEventArgs> TextChanged;

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        if (_textBox != null)
        {
            _textBox.TextChanged -= TextBox_TextChanged;
            _textBox.IsKeyboardFocusWithinChanged -= TextBox_FocusChanged;
        }
        _textBox = GetTemplateChild("TextBox") as TextBox;
        _popup = GetTemplateChild("SuggestionsPopup") as Popup;
        if (_textBox == null)
        {
            return;
        }
        _textBox.Text = Text;
        _textBox.TextChanged += TextBox_TextChanged;
        _textBox.IsKeyboardFocusWithinChanged += TextBox_FocusChanged;
        _textBox.ApplyTemplate();
        if (_textBox.Template?.FindName("DeleteButton", _textBox) is ButtonBase delete)
        {
            delete.Click += (_, _) =>
            {
                _textBox.Clear();
                _textBox.Focus();
            };
        }
        if (_textBox.Template?.FindName("QueryButton", _textBox) is ButtonBase query)
        {
            query.Click += (_, _) => _textBox.Focus();
        }
    }

    protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
    {
        base.OnItemsChanged(e);
        UpdatePopup();
    }

    private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        _typing = true;
        try
        {
            Text = _textBox.Text;
        }
        finally
        {
            _typing = false;
        }
    }

    private void TextBox_FocusChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        UpdatePopup();
    }

    private void OnTextChanged()
    {
        if (!_typing && _textBox != null && _textBox.Text != Text)
        {
            _textBox.Text = Text;
        }
        TextChanged?.Invoke(this, new AutoSuggestBoxTextChangedEventArgs(
            _typing ? AutoSuggestionBoxTextChangeReason.UserInput : AutoSuggestionBoxTextChangeReason.ProgrammaticChange));
    }

    private void UpdatePopup()
    {
        if (_popup != null)
        {
            _popup.IsOpen = HasItems && _textBox != null && _textBox.IsKeyboardFocusWithin;
        }
    }
}
