/*
 * Draws a borderless, topmost overlay across one monitor. Each layout zone appears in it as a
 * flat, bordered, otherwise transparent button inside a single panel. The constructor places the
 * window on the chosen monitor. SetGrid then reads mMode to pick either a saved custom layout
 * (mMode of 1000 or more) or a preset chosen by mMode and orientation, turns each zone's
 * fractional coordinates into pixels, stores them in GridPosArray and adds a matching button.
 * RefreshGrid runs on every MessageBroker EAGridEvent: it clears the panel, sizes it to the form
 * and rebuilds. User-initiated closes are refused unless they come through CloseGrid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Linq;
using DorreTia;
using DorreTia.Utility;
using StringTable = sz.wf;

namespace DDMExtension.EasyArrange
{
    public class EAGrid : System.Windows.Forms.Form
    {
        public int Gap = 0;
        public int mMode;
        public static int mBounds_X;
        public static int mBounds_Y;
        /// <summary>
        /// Holds one entry per zone built by SetGrid, in build order. Each entry is left, top,
        /// right, bottom in pixels relative to the form, before the gap inset applied to the
        /// buttons. Its index matches the Tag of that zone's button.
        /// </summary>
        public List<int[]> GridPosArray = new List<int[]>();
        public string orientation;
        public bool SpanMode = false;

        private Panel panel1;
        private bool closeRequested;
        private System.ComponentModel.IContainer components = null;

        public EAGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The index selects the monitor passed to CalMonitorLocation.SpecMonitorInfo. The
        /// resulting array is read as width, height, left, top, because MoveWindow takes position
        /// before size.
        /// </summary>
        public EAGrid(int index)
        {
            InitializeComponent();
            this.Load += new System.EventHandler(EAGrid_Load);
            this.Text = StringTable.GetString1371();

            this.FormClosing += EAGrid_FormClosing;

            // RefreshGrid is subscribed here, so each EAGridEvent rebuilds the zones from the
            // current mMode, orientation and form size.
            MessageBroker.EAGridEvent += RefreshGrid;

            CalMonitorLocation calMonitorLocation = new CalMonitorLocation();
            int[] monitorInfo = calMonitorLocation.SpecMonitorInfo(index);
            // Example: monitorInfo of 1920, 1080, 1920, 0 gives a 1920 by 1080 window whose
            // top-left corner is at (1920, 0), repainted after the move.
            NativeMethods.MoveWindow(Handle, monitorInfo[2], monitorInfo[3], monitorInfo[0], monitorInfo[1], true);
        }

        private void EAGrid_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Closes with reason UserClosing, other than through CloseGrid, are cancelled so the
            // overlay survives. Closes for other reasons, such as Windows shutdown, go through.
            e.Cancel = !closeRequested && e.CloseReason == CloseReason.UserClosing;
        }

        private void EAGrid_Load(object sender, EventArgs e)
        {
        }

        private void RefreshGrid()
        {
            // Layout is suspended around the rebuild so that removing and re-adding buttons does
            // not run a layout pass for each control.
            this.SuspendLayout();
            removeControl();
            // The panel starts at 300 by 150 from InitializeComponent, and child buttons outside
            // it would be clipped. It is stretched to the whole form before the zones, which are
            // computed from the form's size, are added.
            panel1.Size = new Size(this.Width, this.Height);
            panel1.ForeColor = Color.Transparent;
            panel1.BackColor = Color.Transparent;
            SetGrid();
            this.ResumeLayout();
        }

        public void CloseGrid()
        {
            // The flag is set before Close because EAGrid_FormClosing reads it during that call to
            // decide whether to cancel.
            closeRequested = true;
            this.Close();
        }

        public void ShowGrid()
        {
            this.Show();
        }

        public void HideGrid()
        {
            this.Hide();
        }

        // グリッドを設定するメソッド
        public void SetGrid()

        {
            // グリッドの位置を調整する変数を初期化
            int adjustX = 0;
            int adjustY = 0;
            double number;
            double number1;
            double width;
            double height;

            List<CustLayout> custLayouts = new List<CustLayout>();

            // 解析用のカルチャー情報を作成
            CultureInfo currentCulture = new CultureInfo(StringTable.GetCultureName());

            // パネルのコントロールが存在する場合、毎回削除する
            if (panel1.Controls.Count > 0)
            {
                // removeControl disposes the old buttons, so repeated calls do not pile up
                // controls.
                removeControl();
            }

            // mModeが1000以上の場合
            if (mMode >= 1000)
            {
                // カスタムレイアウト情報を取得
                custLayouts = DDMUserSettings.getCustLayouts();
                // GridPosArray is cleared before this check, so with no saved layouts it holds
                // no zones.
                GridPosArray.Clear();
                if (custLayouts != null && custLayouts.Count > 0)
                {
                    GridPosArray.Clear();

                    int custMode = 0;
                    List<EARect> rect = new List<EARect>();
                    foreach (CustLayout ce in custLayouts)
                    {
                        if (ce.ID == mMode)
                        {
                            // The first layout whose ID equals mMode is used. If none matches,
                            // rect stays empty, no zone buttons are made and only the hidden
                            // button below is added.
                            custMode = custLayouts.IndexOf(ce);
                            rect = custLayouts[custMode].Rects;
                            break;
                        }
                    }

                    // グリッド配列にサイズと位置を追加し、グリッドコントロールをパネルに追加
                    for (int i = 0; i < rect.Count; i++)
                    {
                        // Custom rects are fractions x, y, w, h of the form. The stored entry
                        // converts them to left, top, right, bottom; for example, x 0.5 and w 0.5
                        // on a 1920-wide form give 960 and 1920.
                        int[] griddata = new int[4];
                        griddata[0] = (int)(rect[i].x * this.Width + adjustX);
                        griddata[1] = (int)(rect[i].y * this.Height + adjustY);
                        griddata[2] = (int)((rect[i].x + rect[i].w) * this.Width);
                        griddata[3] = (int)((rect[i].y + rect[i].h) * this.Height);
                        GridPosArray.Add(griddata);

                        // 各グリッドの矩形情報を作成
                        Rectangle gridRectangle = new Rectangle(
                            (int)(rect[i].x * this.Width + adjustX + ClassEASetting.mX_gap)
                            , (int)(rect[i].y * this.Height + adjustY + ClassEASetting.mY_gap)
                            , (int)(rect[i].w * this.Width - ClassEASetting.mX_gap)
                            , (int)(rect[i].h * this.Height - ClassEASetting.mY_gap)
                            );


                        // ボタンコントロールを作成し、プロパティを設定
                        Button gridControl = new Button();
                        // This button is inset by the gap on its left and top only. With x 0.5, w
                        // 0.5, width 1920 and mX_gap 5, it spans 965 to 1920, while its
                        // GridPosArray entry spans 960 to 1920.
                        gridControl.Bounds = gridRectangle;
                        gridControl.Name = StringTable.GetGridButtonPrefix() + i;
                        gridControl.TabIndex = 0;
                        gridControl.UseVisualStyleBackColor = true;
                        gridControl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                        gridControl.ForeColor = Color.Transparent;
                        gridControl.BackColor = Color.Transparent;
                        gridControl.FlatAppearance.BorderSize = 5;
                        gridControl.FlatAppearance.BorderColor = Color.FromArgb((int)0xFF, (int)0xF2, (int)0xAF, (int)0x00);
                        gridControl.FlatAppearance.MouseOverBackColor = Color.Transparent;
                        gridControl.FlatAppearance.MouseDownBackColor = Color.Transparent;
                        gridControl.AllowDrop = true;
                        // Tag carries the zone index, which matches the position of the zone's
                        // entry in GridPosArray.
                        gridControl.Tag = i;
                        gridControl.Visible = true;
                        gridControl.TabStop = false;

                        gridControl.BringToFront();

                        // パネルにグリッドコントロールを追加
                        panel1.Controls.Add(gridControl);
                    }

                    // 追加のグリッドコントロールを作成し、プロパティを設定
                    Button dummyButton = new Button();
                    // After the zones, one extra button of zero size is added and never shown. Its
                    // name and tag use rect.Count, one past the last zone index, and it has no
                    // entry in GridPosArray.
                    Rectangle dummyRectangle = new Rectangle(0, 0, 0, 0);
                    dummyButton.Bounds = dummyRectangle;
                    dummyButton.Name = StringTable.GetGridButtonPrefix() + rect.Count;
                    dummyButton.TabIndex = 0;
                    dummyButton.UseVisualStyleBackColor = true;
                    dummyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    dummyButton.ForeColor = Color.Transparent;
                    dummyButton.BackColor = Color.Transparent;
                    dummyButton.FlatAppearance.BorderSize = 5;
                    dummyButton.FlatAppearance.BorderColor = Color.FromArgb((int)0xFF, (int)0xF2, (int)0xAF, (int)0x00);
                    dummyButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
                    dummyButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
                    dummyButton.AllowDrop = true;
                    dummyButton.Tag = rect.Count;
                    dummyButton.Visible = false;
                    dummyButton.TabStop = false;

                    dummyButton.BringToFront();

                    // パネルにダミーのグリッドコントロールを追加
                    panel1.Controls.Add(dummyButton);
                }
            }
            // それ以外の場合
            else
            {
                // orientationが空でない場合
                if (!string.IsNullOrEmpty(orientation))
                {

                    GridPosArray.Clear();

                    // Preset modes are numbered from 1 while dictionary keys start at "0", so
                    // mMode 3 looks up key "2".
                    int index = mMode - 1;

                    // Any orientation containing the horizontal key selects the horizontal table;
                    // every other non-empty value falls back to the vertical one.
                    var orientationDictionary = orientation.Contains(StringTable.GetHorizontalKey()) ?  EADataDictionary.EADataDic_H : EADataDictionary.EADataDic_V;

                    // An unknown key leaves GridPosArray empty and the panel without buttons.
                    if (orientationDictionary.ContainsKey(index.ToString()))
                    {

                        EADataObject dataObject = orientationDictionary[index.ToString()];

                        // Zones are fetched by the keys "0", "1" and so on up to the entry count,
                        // so the table's keys must run consecutively from zero; a gap throws
                        // KeyNotFoundException.
                        for (int i = 0; i < dataObject.EAData.Count(); i++)
                        {
                            var rawData = dataObject.EAData[i.ToString()];// string ex. 0.2,0.0,0.8,0.4
                            string[] dataSplits = rawData.Split(StringTable.GetDataSeparator(), StringSplitOptions.None);

                            // Each entry needs at least four numbers, parsed with the culture
                            // named by StringTable. Fewer parts throw IndexOutOfRangeException,
                            // and unparsable text throws FormatException. The third and fourth
                            // values are right and bottom fractions, not sizes.
                            number = double.Parse(dataSplits[0], currentCulture);
                            number1 = double.Parse(dataSplits[1], currentCulture);
                            width = double.Parse(dataSplits[2], currentCulture);
                            height = double.Parse(dataSplits[3], currentCulture);

                            // グリッド配列にサイズと位置を追加
                            int[] griddata = new int[4];
                            // Example on a 1920 by 1080 form with the entry 0.2, 0.0, 0.8, 0.4:
                            // the stored bounds are 384, 0, 1536, 432.
                            griddata[0] = (int)(number * this.Width + adjustX);
                            griddata[1] = (int)(number1 * this.Height + adjustY);
                            griddata[2] = (int)(width * this.Width);
                            griddata[3] = (int)(height * this.Height);

                            GridPosArray.Add(griddata);

                            Rectangle r = new Rectangle();

                            // Here the gap is applied inward on all four sides. With mX_gap and
                            // mY_gap of 5, bounds of 384, 0, 1536, 432 become a button from 389, 5
                            // to 1531, 427.
                            r = Rectangle.FromLTRB(griddata[0] + ClassEASetting.mX_gap, griddata[1] + ClassEASetting.mY_gap, griddata[2] - ClassEASetting.mX_gap, griddata[3] - ClassEASetting.mY_gap);

                            Button gridControl = new Button();
                            gridControl.Bounds = r;
                            gridControl.Name = StringTable.GetGridButtonPrefix() + i;
                            gridControl.TabIndex = 0;
                            gridControl.UseVisualStyleBackColor = true;
                            gridControl.FlatStyle = FlatStyle.Flat;
                            gridControl.ForeColor = Color.Transparent;
                            gridControl.BackColor = Color.Transparent;
                            gridControl.FlatAppearance.BorderSize = 5;
                            gridControl.FlatAppearance.BorderColor = Color.FromArgb((int)0xFF, (int)0xF2, (int)0xAF, (int)0x00);
                            gridControl.FlatAppearance.MouseOverBackColor = Color.Transparent;
                            gridControl.FlatAppearance.MouseDownBackColor = Color.Transparent;
                            gridControl.AllowDrop = true;
                            gridControl.Tag = i;
                            gridControl.Visible = true;
                            gridControl.TabStop = false;

                            gridControl.BringToFront();

                            panel1.Controls.Add(gridControl);
                        }
                    }
                }
            }
        }

        // グリッドを除去するメソッド
        public void removeControl()
        {
            // Buttons are taken from the end and disposed one by one until the panel is empty,
            // which releases their window handles rather than only detaching them.
            while (panel1.Controls.Count > 0)
            {
                Control control = panel1.Controls[panel1.Controls.Count - 1];
                panel1.Controls.RemoveAt(panel1.Controls.Count - 1);
                control.Dispose();
            }
        }

        /// <summary>
        /// With the no-activate style, the overlay can be shown and clicked without taking focus
        /// from the active window. The tool-window style keeps it out of the taskbar and Alt+Tab,
        /// and compositing paints the form and its children bottom to top with double buffering.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x08000000; // WS_EX_NOACTIVATE
                cp.ExStyle |= 0x00000080; // WS_EX_TOOLWINDOW
                cp.ExStyle |= 0x02000000; // WS_EX_COMPOSITED
                return cp;
            }
        }

        /// <summary>
        /// Only components is disposed here; the panel and its buttons are disposed along with the
        /// base form's child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the form as borderless, topmost, hidden from the taskbar and manually
        /// positioned. The form's background is SystemColors.Control, which is also its
        /// TransparencyKey, so areas left in that colour are see-through and only the button
        /// borders remain visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Location = new Point(0, 0);
            this.StartPosition = FormStartPosition.Manual;
            this.WindowState = FormWindowState.Normal;
            this.panel1.Name = StringTable.GetString1638();
            this.panel1.Size = new System.Drawing.Size(300, 150);
            this.panel1.TabIndex = 0;
            // 
            // EAGrid
            // 
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.AllowDrop = true;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = StringTable.GetString1371();
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = StringTable.GetString1371();
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.SystemColors.Control;
            this.WindowState = FormWindowState.Normal;
            this.DoubleBuffered = true;
            this.ResumeLayout(false);
        }
    }
}
