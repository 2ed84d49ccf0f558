using System.Drawing;
using System.Windows.Forms;

namespace DDMExtension.Snaplayout
{
    /// <summary>
    /// The backdrop window of a picker: a borderless tool window of one colour
    /// at the given opacity, kept at the picker's place and size.
    /// </summary>
    public class backgroundColor : Form
    {
        public backgroundColor(double opacity)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            Opacity = opacity;
        }

        public void setbackColor(Color color)
        {
            BackColor = color;
        }

        public void reset(Size size)
        {
            Size = size;
        }

        public void setLocation(Point point)
        {
            Location = point;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x80; // WS_EX_TOOLWINDOW
                cp.ExStyle |= 0x8000000; // WS_EX_NOACTIVATE
                return cp;
            }
        }
    }
}
