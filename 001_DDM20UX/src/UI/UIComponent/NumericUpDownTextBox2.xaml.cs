using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DDM2._0_UX.UI.UIComponent
{
    /// <summary>
    /// A number box with up and down buttons (the brightness page's value boxes). Value is the
    /// number last set or typed, within MinValue and MaxValue when read; setting it shows it.
    /// TextChanged is the inner box's, raised on this control.
    /// </summary>
    public partial class NumericUpDownTextBox2 : UserControl
    {
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register(nameof(MinValue), typeof(int), typeof(NumericUpDownTextBox2), new PropertyMetadata(0));
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register(nameof(MaxValue), typeof(int), typeof(NumericUpDownTextBox2), new PropertyMetadata(100));

        private int _value;

        public NumericUpDownTextBox2()
        {
            InitializeComponent();
            // Focus given to the control goes on to its text box.
            GotKeyboardFocus += (sender, e) =>
            {
                if (e.NewFocus == this)
                    tb.Focus();
            };
        }

        public int MinValue
        {
            get => (int)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public int MaxValue
        {
            get => (int)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public int Value
        {
            get => Math.Max(MinValue, Math.Min(MaxValue, _value));
            set
            {
                _value = value;
                tb.Text = value.ToString();
            }
        }

        public string Text
        {
            get => tb.Text;
            set => tb.Text = value;
        }

        public event TextChangedEventHandler TextChanged
        {
            add => AddHandler(TextBoxBase.TextChangedEvent, value);
            remove => RemoveHandler(TextBoxBase.TextChangedEvent, value);
        }

        private void upButton_Click(object sender, RoutedEventArgs e)
        {
            Value = Math.Min(MaxValue, Value + 1);
        }

        private void downButton_Click(object sender, RoutedEventArgs e)
        {
            Value = Math.Max(MinValue, Value - 1);
        }
    }
}
