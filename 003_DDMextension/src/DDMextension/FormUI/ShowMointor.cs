/*
 * Shows a borderless, topmost form over one monitor for about one second. It draws a grey panel
 * holding a white outline of a monitor with the model name under it. The constructor takes the
 * monitor's size and origin from CalMonitorLocation and the name from the monitor list, keeping
 * "Unknown" when the list has no entry. Each paint draws the picture and starts the timer, and the
 * first tick closes the form.
 */
using System;
using System.Windows.Forms;

using StringTable = sz.wf;
using DorreTia.Utility;
using DorreTia.Monitor;
using System.Drawing;

namespace DDMExtension.FormUI
{
    public partial class ShowMointor : Form
    {
        public static int mBounds_X = 0;
        public static int mBounds_Y = 0;

        private static int mWorkingArea_W;
        private static int mWorkingArea_H;

        private System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
        private CalMonitorLocation mCalMonitorLocation = new CalMonitorLocation();
        private string modelName = "Unknown";

        public ShowMointor(int monitorIdx = -1)
        {
            InitializeComponent();
            int[] winSettings;

            if (monitorIdx == -1)
            {
                winSettings = mCalMonitorLocation.CurrentMonitorInfo();
            }
            else
            {
                winSettings = mCalMonitorLocation.SpecMonitorInfo(monitorIdx);
            }
                
            // Replaces the default "Unknown" with the name stored for monitorIdx (-1: the monitor
            // under the pointer), when the engine's list has that monitor.
            modelName = DDMExtension.Utility.MISCEX.GetMonitorInfo(monitorIdx == -1 ? CalMonitorLocation.FindMonitorIdxByMousePoint() : monitorIdx)?.name ?? modelName;
            // The array is read as width, height, then left and top of the monitor.
            mWorkingArea_W = winSettings[0];
            mWorkingArea_H = winSettings[1];

            mBounds_X = winSettings[2];
            mBounds_Y = winSettings[3];

            this.Location = new Point(mBounds_X, mBounds_Y);
            this.StartPosition = FormStartPosition.Manual;

            // Absolute values keep the size positive even if the monitor info gives a negative
            // extent.
            this.Size = new System.Drawing.Size(Math.Abs(mWorkingArea_W), Math.Abs(mWorkingArea_H));
        }

        private void DrawMonitor()
        {
            int delta_w = 600;
            int delta_h = 540;

            // These centre the 600×540 panel: on a 1920×1080 area it starts at (660, 270).
            int baseShape_x = (Math.Abs(mWorkingArea_W) - delta_w) / 2;
            int baseShape_y = (Math.Abs(mWorkingArea_H) - delta_h) / 2;

            // The drawing goes through a Graphics from CreateGraphics, not the paint event's, and
            // it is disposed at the end of this method.
            Graphics g = this.CreateGraphics();

            SolidBrush solidBrush = new SolidBrush(Color.FromArgb(166, 165, 165));

            g.FillRectangle(solidBrush, new Rectangle(baseShape_x, baseShape_y, delta_w, delta_h));

            // The 310×172 screen outline sits 144 px right of and 116 px below the panel's corner;
            // with the example above that is (804, 386).
            int rect_x = baseShape_x + 144;
            int rect_y = baseShape_y + 116;

            int rect_w = 310;
            int rect_h = 172;

            // The stand runs 50 px down from the middle of the outline's bottom edge, for example
            // from (959, 558) to (959, 608). The foot line spans rect_x+120 to rect_x+184 at that
            // height.
            int line_x = rect_x + rect_w / 2;
            int line_y = rect_y + rect_h;

            int line_h = line_y + 50;

            Pen pen1 = new Pen(Color.White, 8);

            g.DrawRectangle(pen1, new Rectangle(rect_x, rect_y, rect_w, rect_h));
            g.DrawLine(pen1, line_x, line_y, line_x, line_h);
            g.DrawLine(pen1, rect_x + 120, line_h, rect_x + 184, line_h);

            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            int fontSize = 30;
            Font font = new Font(StringTable.fD(), fontSize, System.Drawing.FontStyle.Regular);
            SizeF stringSize = g.MeasureString(this.modelName, font);

            PointF stringPoint = new PointF();
            // This centres the name horizontally on the panel using its measured width, and places
            // it 400 px below the panel's top.
            stringPoint.X = baseShape_x + delta_w / 2 - stringSize.Width / 2;
            stringPoint.Y = baseShape_y + 400;

            g.DrawString(this.modelName, font, Brushes.White, stringPoint);
            font.Dispose();

            solidBrush.Dispose();
            pen1.Dispose();
            g.Dispose();


        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            DrawMonitor();
            OnLoad();
        }

        private void OnLoad()
        {
            t.Interval = 1000;
            t.Tick += new EventHandler(this.TTick);
            t.Start();
        }

        /// <summary>
        /// Stopping the timer first keeps it from ticking again while the form closes.
        /// </summary>
        private void TTick(Object s, EventArgs e)
        {
            t.Stop();
            this.Close();
        }




      
    }
}
