/*
 * Shows a borderless, topmost form over one monitor's working area; its red background is also its
 * transparency key, so only the red text labels it adds show. The constructor gets the monitor's
 * size and origin from CalMonitorLocation, either for the monitor the current-monitor query
 * returns or for a given index. It then sizes and places the form and creates a red pen scaled by
 * the width ratio to the primary screen. The first paint adds a label chosen by ShowType and, for
 * two of the types, starts a one-second timer that closes the form. The static fields hold the
 * geometry and pen of the most recently built form, while the instance fields keep this form's
 * own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

using StringTable = sz.wf;
using DorreTia.Utility;
using DorreTia.Monitor;
using DorreTia;


using System.Windows.Automation;

namespace DDMExtension.FormUI
{
    public partial class ShowMessage : Form
    {
        /// <summary>
        /// These are static, so every ShowMessage shares them and each new instance overwrites the
        /// previous one's origin.
        /// </summary>
        public static int mBounds_X = 0;
        public static int mBounds_Y = 0;

        private static int mWorkingArea_W;
        private static int mWorkingArea_H;

        static int mPenWidth = 2;
        private static Graphics mGraphics;
        public static Pen mRedPen;

        private ShowType type;
        private String showtext;

        /// <summary>
        /// These are per-instance copies of the width, graphics and pen, which a later ShowMessage
        /// cannot overwrite; closing and right-aligned text use them.
        /// </summary>
        private int mOwnWorkingArea_W;
        private Graphics mOwnGraphics;
        private Pen mOwnRedPen;
        /// <summary>
        /// Paint runs many times, so this flag makes sure labels are added and the timer is started
        /// only on the first paint.
        /// </summary>
        private bool mContentShown = false;



        System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
        CalMonitorLocation mCalMonitorLocation = new CalMonitorLocation();

        public ShowMessage(ShowType showtype, string text = "", int monitorIdx = -1)
        {
            InitializeComponent();

            type = showtype;
            showtext = text;

            // From the reads below, the array holds width, height, left and top of the chosen
            // monitor, in that order.
            int[] winSettings;

            if (monitorIdx == -1)
            {
                winSettings = mCalMonitorLocation.CurrentMonitorInfo();
            }
            else
            {
                winSettings = mCalMonitorLocation.SpecMonitorInfo(monitorIdx);
            }

            mWorkingArea_W = winSettings[0];
            mOwnWorkingArea_W = winSettings[0];
            mWorkingArea_H = winSettings[1];

            mBounds_X = winSettings[2];
            mBounds_Y = winSettings[3];

            // This has to come after mWorkingArea_W is set, because the scale is computed from it.
            SetPenWidth();
            // Absolute values keep the size positive even if the monitor info gives a negative
            // width or height.
            Size = new System.Drawing.Size(Math.Abs(mWorkingArea_W), Math.Abs(mWorkingArea_H));
            Location = new Point(mBounds_X, mBounds_Y);

            mGraphics = CreateGraphics();
            mRedPen = new Pen(Color.Red, mPenWidth);
            mOwnGraphics = mGraphics;
            mOwnRedPen = mRedPen;
            this.FormClosing += OnFormClosing;
        }

        private void OnLoad()
        {
            // TTick stops the timer before closing, so it fires only once, one second after the
            // first paint.
            t.Interval = 1000;
            t.Tick += new EventHandler(this.TTick);
            t.Start();
        }

        private void TTick(Object s, EventArgs e)
        {
            t.Stop();
            this.Close();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (mContentShown)
            {
                return;
            }
            mContentShown = true;

            switch (this.type)
            {
                case ShowType.ChangeColorMode:
                    TestFunction2(this.showtext);
                    OnLoad();
                    break;
                case ShowType.CHangeMonitor:
                    OnLoad();
                    break;
                // No timer is started here, so a PerformEAM message stays up until the form is
                // closed some other way.
                case ShowType.PerformEAM:
                    TestFunction(this.showtext);
                    break;
            }
        }

        private void SetPenWidth()
        {
            mPenWidth = 2;
            mPenWidth *= ShowMessage.GetWindowsScaling();
        }

        /// <summary>
        /// This disposes only this form's own pen and graphics, not the static ones, which a later
        /// form may have replaced.
        /// </summary>
        private void OnFormClosing(object sender, CancelEventArgs e)
        {
            mOwnRedPen.Dispose();
            mOwnGraphics.Dispose();
        }
        public static int GetWindowsScaling()
        {
            // Integer division truncates: a working width of 3840 against a primary width of 1920
            // gives 2, and 2560 against 1920 gives 1.
            int scaling = mWorkingArea_W / Screen.PrimaryScreen.WorkingArea.Width;
            return scaling;
        }

        private void TestFunction2(String text= "Test")
        {
            int x = 0;
            int y = 0;
            int fontSize = 30;

            Label textLabel = new Label();
            textLabel.Location = new System.Drawing.Point(x, y);
            textLabel.ForeColor = System.Drawing.Color.Red;
            textLabel.Font = new Font(StringTable.fD(), fontSize, System.Drawing.FontStyle.Bold);
            textLabel.Text = text;
            textLabel.AutoSize = true;
            this.Controls.Add(textLabel);


        }

        private void TestFunction(string text)
        {
            int fontSize = 30;

            Label textLabel = new Label();
            textLabel.ForeColor = System.Drawing.Color.Red;
            textLabel.Font = new Font(StringTable.fD(), fontSize, System.Drawing.FontStyle.Bold);
            textLabel.Text = text;
            textLabel.AutoSize = true;

            // This right-aligns the label at the top edge: with a width of 1920 and a label 300
            // wide, x is 1620.
            int x = mOwnWorkingArea_W - textLabel.PreferredWidth;
            int y = 0;

            textLabel.Location = new System.Drawing.Point(x, y);

            this.Controls.Add(textLabel);
        }
    }
}
