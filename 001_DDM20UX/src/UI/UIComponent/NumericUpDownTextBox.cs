using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace DDM2._0_UX.UI.UIComponent
{
    /// <summary>
    /// A number box kept within MinValue..MaxValue: the Up and Down keys and the mouse wheel step
    /// it by one; typing changes the text (its owner checks what is typed).
    /// </summary>
    public class NumericUpDownTextBox : TextBox
    {
        public int MinValue { get; set; } = 0;
        public int MaxValue { get; set; } = int.MaxValue;

        /// <summary>The number shown (MinValue while the text is none); a value set is brought within the bounds.</summary>
        public int Value
        {
            get => int.TryParse(Text, out int value) ? value : MinValue;
            set => Text = Math.Max(MinValue, Math.Min(value, MaxValue)).ToString();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Value += e.Key == Key.Up ? 1 : -1;
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (IsEnabled)
            {
                Value += Math.Sign(e.Delta);
                e.Handled = true;
            }
            base.OnMouseWheel(e);
        }
    }
}
