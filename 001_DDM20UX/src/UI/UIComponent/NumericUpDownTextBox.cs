using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace DDM2._0_UX.UI.UIComponent
{
    /// <summary>
    /// A SpinTextBox of the whole numbers MinValue to MaxValue: Value is the number it shows
    /// (MinValue while its text is none of them); a value out of range is taken to the nearest end.
    /// </summary>
    public class NumericUpDownTextBox : SpinTextBox
    {
        private int minValue;
        private int maxValue = 100;

        public NumericUpDownTextBox()
        {
            Value = minValue;
        }

        public int MinValue
        {
            get => minValue;
            set
            {
                minValue = value;
                Value = Value;
            }
        }

        public int MaxValue
        {
            get => maxValue;
            set
            {
                maxValue = value;
                Value = Value;
            }
        }

        public int Value
        {
            get => int.TryParse(Text, out int value) && value >= minValue && value <= maxValue ? value : minValue;
            set
            {
                int top = Math.Max(minValue, maxValue);
                List<string> numbers = Enumerable.Range(minValue, top - minValue + 1).Select(n => n.ToString()).ToList();
                AddItems(numbers, Math.Clamp(value, minValue, top) - minValue);
            }
        }
    }

    /// <summary>
    /// What a SpinTextBox's up and down buttons show: the box's button brushes, border and
    /// corners, by the names the box announces their changes under.
    /// </summary>
    public class BtnsProperties : INotifyPropertyChanged
    {
        private readonly SpinTextBox owner;

        public BtnsProperties(SpinTextBox owner)
        {
            this.owner = owner;
        }

        public Brush ButtonBackground => owner.ButtonBackground;
        public Brush ButtonForeground => owner.ButtonForeground;
        public Brush ButtonPressedBackground => owner.ButtonPressedBackground;
        public Brush ButtonMouseOverBackground => owner.ButtonMouseOverBackground;
        public Brush ButtonBorderBrush => owner.ButtonBorderBrush;
        public Thickness? ButtonBorderThickness => owner.ButtonBorderThickness;
        public CornerRadius? ButtonCornerRadiusThickness => owner.ButtonCornerRadius;

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
