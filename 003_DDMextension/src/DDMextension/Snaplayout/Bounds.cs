using System.Drawing;
using System.Windows.Forms;

namespace DDMExtension.Snaplayout
{
    /// <summary>
    /// The frame a monitor picker lays over a whole monitor: button1 is the frame's border
    /// (the rest shows through), button2 the monitor's number badge.
    /// </summary>
    public class Bounds : Form
    {
        public Button button1 = new Button();
        public Button button2 = new Button();

        public Bounds()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            BackColor = Color.Black;
            TransparencyKey = Color.Black;

            button1.Dock = DockStyle.Fill;
            button1.FlatStyle = FlatStyle.Flat;
            button1.FlatAppearance.BorderSize = 10;
            button1.FlatAppearance.BorderColor = Color.Black;
            button1.BackColor = Color.Black;
            button1.TabStop = false;

            button2.FlatStyle = FlatStyle.Flat;
            button2.FlatAppearance.BorderSize = 10;
            button2.BackColor = Color.FromArgb(255, 64, 64, 64);
            button2.Font = new Font(FontFamily.GenericSansSerif, 72F, FontStyle.Bold);
            button2.TabStop = false;

            Controls.Add(button2);
            Controls.Add(button1);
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
