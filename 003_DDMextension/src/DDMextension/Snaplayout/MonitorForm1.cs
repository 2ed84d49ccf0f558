/*
 * Shows a small borderless, always-on-top map of the attached monitors, with one numbered button
 * per display placed and sized in proportion to the desktop layout. It also keeps one full-screen
 * Bounds window per monitor, each carrying a large number in its lower-left corner. The
 * constructor builds both: setMonitorPosition fills the panel with map buttons and shrinks them
 * until they fit, and setBounders creates the per-monitor windows hidden. The Bounds windows sit
 * in a static array, so the static setBorderColor and showBounder can recolour and reveal them
 * without an instance. showForm and hideForm toggle this form, its grey backdrop window and the
 * Bounds windows together, and changeLocation moves the form and backdrop as a pair.
 */
using DorreTia;
using DorreTia.Monitor;
using static DorreTia.NativeStructures;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DDMExtension.Snaplayout
{
    public class MonitorForm1 : Form
    {
        private Panel panel1;
        /// <summary>
        /// One overlay window per monitor, in the order GetMonitors returns them. The array is
        /// static, so every MonitorForm1 instance and the static helpers share the same set, and
        /// setBounders replaces it wholesale.
        /// </summary>
        public static Bounds[] bounder;
        public static NativeStructures.DISPLAY_DEVICE[] DeviceSetting;
        /// <summary>
        /// ratioW and ratioH map desktop pixels to map pixels and are overwritten by each
        /// setMonitorPosition run before createButton reads them. ratio1 is the fraction of a
        /// monitor's height used for the numbered square on its Bounds window.
        /// </summary>
        private static double ratioW = 0.06, ratioH = 0.06, ratio1 = 0.3;
        private const int ENUM_CURRENT_SETTINGS = -1;
        /// <summary>
        /// A single Font instance is shared by every map button label instead of each label getting
        /// its own.
        /// </summary>
        private static readonly Font buttonLabelFont = new Font("굴림", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);

        /// <summary>
        /// Separate window that supplies the light grey backdrop; it is shown, hidden, moved and
        /// resized alongside this form.
        /// </summary>
        backgroundColor bgColor;
        public ClassMonitorControllerBase ClassMonitorControllerBaseInstance;


        public MonitorForm1()
        {
            InitializeComponent();

            // Blocks only user-initiated closes, such as the close command; closes for other
            // reasons, like application exit, still go through.
            FormClosing += SetBoundersFormClosing;
            
            ClassMonitorControllerBaseInstance = ClassMonitorControllerBase.GetInstance();

            this.Width = 165;
            this.Height = 135;

            // The backdrop is created hidden and only appears when showForm runs.
            bgColor = new backgroundColor(1);
            bgColor.setbackColor(Color.FromArgb(255, 242, 242, 242));
            bgColor.Hide();

            // Order matters: the map buttons are laid out first with autoscaling requested, then
            // the per-monitor overlays are built hidden (bInit true).
            setMonitorPosition(true);
            setBounders(true);
        }

        private void SetBoundersFormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = (e.CloseReason == CloseReason.UserClosing);
        }

        public void reset()
        {
            // The backdrop is resized to match this form before both are repainted.
            bgColor.reset(this.Size);
            bgColor.Refresh();
            this.Refresh();
        }
        public void showForm()
        {
            this.Show();
            bgColor.Show();
            // Relies on setBounders having filled the static array, which the constructor
            // guarantees; null slots are skipped. ShowWindow is called on the native handles
            // directly rather than through the WinForms Show method.
            for (int i = 0; i < bounder.Length; i++)
            {
                if (bounder[i] != null)
                    NativeMethods.ShowWindow(bounder[i].Handle, (uint)1/*SHOW*/);
            }
            this.BringToFront();
        }
        public void hideForm()
        {
            this.Hide();
            bgColor.Hide();
            for (int i = 0; i < bounder.Length; i++)
            {
                if (bounder[i] != null)
                {
                    NativeMethods.ShowWindow(bounder[i].Handle, (uint)0/*HIDDEN*/);
                }
            }
        }

        private void Bounder_close()
        {
            // Closes every existing overlay and clears its slot so the array holds no closed
            // windows. It is a no-op when no array has been built yet.
            if (bounder == null) return;

            for (int i = 0; i < bounder.Length; i++)
            {
                if (bounder[i] == null) continue;
                bounder[i].Close();
                bounder[i] = null;
            }
        }

        public void setBounders(bool bInit)
        {
            // Old overlays are closed first, so calling this again after a display change rebuilds
            // the set from scratch.
            Bounder_close();
            MonitorInfoWithHandle[] arrayAllMonitorWithHandle = ClassMonitorControllerBase.GetInstance().GetMonitors();

            bounder = new Bounds[arrayAllMonitorWithHandle.Length];
            for (int i = 0; i < arrayAllMonitorWithHandle.Length; i++)
            {
                int iWidth = arrayAllMonitorWithHandle[i].MonitorInfo.rcMonitor.right - arrayAllMonitorWithHandle[i].MonitorInfo.rcMonitor.left;
                int iHeight = arrayAllMonitorWithHandle[i].MonitorInfo.rcMonitor.bottom - arrayAllMonitorWithHandle[i].MonitorInfo.rcMonitor.top;
                // The overlay is made one pixel narrower than the monitor, e.g. a 1920 x 1080
                // monitor gets a 1919 x 1080 window at the monitor's top-left corner.
                iWidth--;

                bounder[i] = new Bounds();
                bounder[i].Location = new Point(arrayAllMonitorWithHandle[i].MonitorInfo.rcMonitor.left, arrayAllMonitorWithHandle[i].MonitorInfo.rcMonitor.top);
                bounder[i].Size = new Size(iWidth, iHeight);

                // The number square is ratio1 of the monitor height on each side and sits flush
                // with the bottom-left corner, e.g. a height of 1080 gives a 324-pixel square. Its
                // label is the 1-based monitor index.
                bounder[i].button2.Size = new Size((int)(iHeight * ratio1), (int)(iHeight * ratio1));
                bounder[i].button2.Location = new Point(0, (int)(iHeight * (1 - ratio1)));

                bounder[i].button2.Text = (i + 1).ToString();

                // Starts fully transparent; showBounder raises the opacity when the overlays are
                // revealed.
                bounder[i].Opacity = 0;

                // The native window and the button are also moved directly, so their on-screen
                // position matches the computed rectangle regardless of the WinForms Location and
                // Size values.
                NativeMethods.MoveWindow(bounder[i].Handle,
                arrayAllMonitorWithHandle[i].MonitorInfo.rcMonitor.left,
                arrayAllMonitorWithHandle[i].MonitorInfo.rcMonitor.top,
                iWidth, iHeight, true);

                NativeMethods.MoveWindow(bounder[i].button2.Handle, 0, (int)(iHeight * (1 - ratio1)), (int)(iHeight * ratio1), (int)(iHeight * ratio1), true);

                // On the initial build the overlay and both of its buttons are hidden, so nothing
                // shows until showBounder or showForm runs.
                if (bInit)
                {
                    if (bounder[i] != null)
                    {
                        bounder[i].Visible = false;
                        bounder[i].button1.Visible = false;
                        bounder[i].button2.Visible = false;

                        bounder[i].Hide();
                    }
                }
            }
        }


        public static void setBorderColor(int ind)
        {
            // Tints the overlay at index ind green and every other overlay orange text with black
            // borders; an ind outside the array leaves every overlay in the unselected colours.
            if (bounder == null) return;

            for (int i = 0; i < bounder.Length; i++)
            {
                if (i == ind)
                {
                    bounder[i].button2.ForeColor = Color.FromArgb(255, 110, 162, 4);
                    bounder[i].button2.FlatAppearance.BorderColor = Color.FromArgb(255, 110, 162, 4);
                    bounder[i].button1.FlatAppearance.BorderColor = Color.FromArgb(255, 110, 162, 4);
                }
                else
                {
                    bounder[i].button2.ForeColor = Color.FromArgb(255, 242, 175, 0);
                    bounder[i].button2.FlatAppearance.BorderColor = Color.Black;
                    bounder[i].button1.FlatAppearance.BorderColor = Color.Black;
                }
            }
        }
        public static void showBounder()
        {
            if (bounder == null) return;

            for (int i = 0; i < bounder.Length; i++)
            {

                if (bounder[i] != null)
                {
                    // Makes every overlay and both of its buttons visible; null slots are skipped.
                    bounder[i].Opacity = 100;

                    bounder[i].Visible = true;
                    bounder[i].button1.Visible = true;
                    bounder[i].button2.Visible = true;

                    bounder[i].Show();
                }
            }
        }
         
        /// <summary>
        /// Builds one map button whose size is the monitor resolution times the current
        /// ratioW/ratioH, minus one pixel. For example, 1920 x 1080 at a ratio of about 0.043 gives
        /// 82 x 46 after truncation, then 81 x 45. The name "ButtonN" is what removeFormButtons
        /// searches for, and the Tag carries the monitor rectangle paired with this button.
        /// </summary>
        private Button createButton(int dmPelsWidth, int dmPelsHeight, int count, System.Drawing.Rectangle rect)
        {

            Button button = new Button();
            Label Button_label = new Label();
           
            int iWidth = dmPelsWidth; int iHeight = dmPelsHeight;
            // 버튼 정보 초기화
            button.Name = "Button" + count.ToString();
            button.Size = new Size((int)(iWidth * ratioW) - 1, (int)(iHeight * ratioH) - 1);
            button.TabIndex = 0;
            button.UseVisualStyleBackColor = true;

            Button_label.Text = count.ToString();
            Button_label.TextAlign = ContentAlignment.MiddleCenter;
            Button_label.Font = buttonLabelFont;
            Button_label.Anchor = AnchorStyles.None;
            // The label covers the whole button and is centred in it, so the monitor number is
            // drawn by the label rather than by the button's own Text.
            Button_label.Size = new Size((int)(button.Width*1), (int)(button.Height*1));
            Button_label.Left = (button.Width - Button_label.Width) / 2;
            Button_label.Top = (button.Height - Button_label.Height) / 2;
            button.Controls.Add(Button_label);

            button.TextAlign = ContentAlignment.MiddleCenter;
            button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            button.ForeColor = Color.FromArgb(255, 0, 118, 206);
            button.BackColor = Color.FromArgb(255, 218, 218, 218);

            // 드래그 앤 드롭 적용
            button.AllowDrop = true;

            button.Tag = rect;
            button.BringToFront();

            return button;
        }
        public void changeLocation(Point p)
        {
            // Moves the form and the backdrop window to the same point at the same size, both
            // through Location and through MoveWindow on the native handles, so the two stay
            // stacked.
            this.Location = new Point(p.X+0, p.Y);
            NativeMethods.MoveWindow(this.Handle, p.X + 0, p.Y, this.Width, this.Height, true);
            NativeMethods.MoveWindow(bgColor.Handle, p.X + 0, p.Y, this.Width, this.Height, true);
            bgColor.setLocation(this.Location);


        }






        /// <summary>
        /// Rebuilds the map: it clears the panel, derives one scale factor from the monitors'
        /// combined size, and places a button per distinct display setting. It then centres the
        /// group and, when any button spills past the panel's left or right edge, clears the panel
        /// and retries with everything scaled by 0.85. Any exception is caught and logged, leaving
        /// the panel as far as it got.
        /// </summary>
        public void setMonitorPosition(bool refresh)
        {

            // 버튼 크기는 모니터 사이즈 비율대로 1차 조정
            double btnScale = 1.0d;
            bool autoScale = false;

            try
            {
                removePanelObjects();

                var Screen_array = ClassMonitorControllerBase.ALLScreens.ToArray();

                int image_x = 0;             // 프로그램의 중심좌표
                int image_y = 0;

                int real_Realwidth = 0;
                int real_Realheight = 0;


                //올모니터를 enum를 통해 모니터 설정정보를 가져옴.
                ClassMonitorControllerBase.MonitorInfoEx[] ArrayMonitorInfoEx = ClassMonitorControllerBaseInstance.MonitorHandle_info.ToArray();

                System.Drawing.Rectangle[] arrayAllMonitorBounds = new Rectangle[ArrayMonitorInfoEx.Length];
                Button[] button = new Button[ArrayMonitorInfoEx.Length];

                //Device Setting의 정보를 drawRects(Rectangle)에 전달하여 각각 rect 가 어떤 device에 속한지를 지정해줌.
                System.Drawing.Rectangle[] drawRects = new System.Drawing.Rectangle[ArrayMonitorInfoEx.Length];
                List<DEVMODE> deviceSetting = new List<DEVMODE>();
                // 좌표 구하기
                for (int i = 0; i < ArrayMonitorInfoEx.Length; i++) //enum을 통해 찾은 갯수, 해상도에 따라 길이 변화될 핢.
                {
                    arrayAllMonitorBounds[i] = new Rectangle(
                        ArrayMonitorInfoEx[i].rcMonitor.left,
                        ArrayMonitorInfoEx[i].rcMonitor.top,
                        ArrayMonitorInfoEx[i].rcMonitor.right - ArrayMonitorInfoEx[i].rcMonitor.left,
                        ArrayMonitorInfoEx[i].rcMonitor.bottom - ArrayMonitorInfoEx[i].rcMonitor.top);
                }

                // Duplicate display settings are dropped by equality, so each distinct setting
                // yields one button and one drawRects entry.
                foreach (DEVMODE screen in Screen_array)
                {
                    if (!deviceSetting.Contains(screen))
                    {
                        deviceSetting.Add(screen);
                    }
                }
                
                //PC에 두개 이상의 모니터가 있음을 드라이버에서 제공하는 디바이스셋팅정보로 확인가능
                for (int i = 0; i < deviceSetting.Count; i++)
                {
                    drawRects[i] = new System.Drawing.Rectangle(
                        deviceSetting[i].dmPosition.x,
                        deviceSetting[i].dmPosition.y,
                        deviceSetting[i].dmPelsWidth,
                        deviceSetting[i].dmPelsHeight);
                    // Widths and heights are both summed over all displays regardless of
                    // arrangement, e.g. two 1920 x 1080 monitors give 3840 and 2160.
                    real_Realwidth += drawRects[i].Width;
                    real_Realheight += drawRects[i].Height;
                }

                
                // Each ratio is map size over summed desktop size, and the smaller one is then
                // used for both axes so the map keeps its aspect. With a 165 x 135 form and the
                // sums above, ratioW is about 0.043 and ratioH 0.0625, so both become about 0.043.
                ratioW = 1d / ((double)real_Realwidth / (double)this.Width);
                ratioH = 1d / ((double)real_Realheight / (double)this.Height);
                if (ratioW > ratioH)
                {
                    ratioW = ratioH;
                }
                else
                {
                    ratioH = ratioW;
                }

                // With fewer than two entries from ALLScreens, a fixed ratio of 0.05 replaces the
                // computed one.
                if(Screen_array.Length<2){ //하나일 경우 모니터간의 간격이 붙게됨..이에대한 방어코드.
                    ratioW = 0.05;
                    ratioH = 0.05;

                }
                

                // When refresh is true the first pass already uses the 2.5 divisor for horizontal
                // centring, as later retry passes do.
                autoScale = refresh;

                do
                {
                    int index = 0;
                    for (int i = 0; i < deviceSetting.Count; i++)
                    {
                        // The button for setting i is paired with the monitor bounds at the same
                        // index, so both lists are assumed to list displays in the same order.
                        // Size and position are both multiplied by btnScale, which shrinks by 0.85
                        // on each retry.
                        button[index] = createButton((int)(deviceSetting[i].dmPelsWidth * btnScale), (int)(deviceSetting[i].dmPelsHeight * btnScale), (index + 1), arrayAllMonitorBounds[index]);
                        button[index].Location = new System.Drawing.Point((int)(deviceSetting[i].dmPosition.x * ratioW * btnScale), (int)(deviceSetting[i].dmPosition.y * ratioH * btnScale));
                        panel1.Controls.Add(button[index++]);
                    }

                    //버튼 배치 조정(중앙 배치)
                    float btnX1 = 0;
                    float btnY1 = 0;
                    // The minimums start at 1000, so any button left of or above that point lowers
                    // them. Together with the maximums this gives the bounding box of the whole
                    // button group.
                    float btnX2 = 1000;
                    float btnY2 = 1000;

                    index = 0;
                    for (; index < button.Length; index++)
                    {

                        if (btnX1 < button[index].Location.X + button[index].Size.Width)
                            btnX1 = (button[index].Location.X + button[index].Size.Width);

                        if (btnY1 < button[index].Location.Y + button[index].Size.Height)
                            btnY1 = (button[index].Location.Y + button[index].Size.Height);

                        if (btnX2 > button[index].Location.X)
                            btnX2 = button[index].Location.X;

                        if (btnY2 > button[index].Location.Y)
                            btnY2 = button[index].Location.Y;
                    }

                    // Centring offset: half the free width normally, or the free width divided by
                    // 2.5 while autoscaling. For two 81-wide buttons at x 0 and 82 the group spans
                    // 163, so (165 - 163) / 2.5 truncates to 0.
                    if (autoScale){ 
                        image_x = (int)((this.Width - (int)(btnX1 - btnX2)) / 2.5);
                    }
                    else{ 
                        image_x = (this.Width - (int)(btnX1 - btnX2)) / 2;
                    }
                    image_y = (this.Height - (int)(btnY1 - btnY2)) / 2;

                    // Monitors left of or above the primary have negative positions, so the group
                    // is shifted right or down by that amount to bring it back to zero.
                    if (btnX2 < 0) image_x += (Math.Abs((int)btnX2));
                    if (btnY2 < 0) image_y += (Math.Abs((int)btnY2));

                    // For a form taller than it is wide, the offset is pulled left by 18 percent
                    // of itself and pushed down by 22 percent of itself.
                    if (this.Height > this.Width)
                    {
                        image_x -= (int)(image_x * 0.18);
                        image_y += (int)(image_y * 0.22);
                    }

                    foreach (Button btn in button)
                    {
                        System.Drawing.Point point = btn.Location;
                        point.X += image_x;
                        point.Y += image_y;
                        btn.Location = point;

                        // Only horizontal overflow triggers a retry; buttons falling below the
                        // panel are accepted. On overflow the panel is cleared, the loop breaks
                        // out, and the do-while runs again at the smaller scale.
                        if (btn.Bounds.Left < panel1.Bounds.Left || btn.Bounds.Right > panel1.Bounds.Right)
                        {
                            autoScale = true;
                            removePanelObjects();
                            break;
                        }

                        autoScale = false;
                    }

                    // The scale also shrinks after the final, successful pass, but the loop exits
                    // immediately so the value goes unused.
                    btnScale *= 0.85;
   
                } while (autoScale == true);

                this.Refresh();
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.ERROR, "MonitorForm1:setMonitorPosition Function error: " + e.ToString());
            }
        }
        
        private void removeFormButtons()
        {
            int i = 1;
            while (true)
            {
                // Searches the whole control tree for Button1, Button2 and so on in order,
                // removing each from the panel and stopping at the first number not found; the
                // removed buttons are not disposed.
                Button button = base.Controls.Find("Button" + i.ToString(), true).FirstOrDefault() as Button;
                if (button != null)
                { panel1.Controls.Remove(button); }
                else { break; }
                i++;
            }
        }

        private void panelBounds(object sender, PaintEventArgs e)
        {
            // All four sides share this width and the same blue, so this one value sets the whole
            // border.
            int intBorderWidth = 0;

            //Panel Border 그리기
            ControlPaint.DrawBorder(e.Graphics, panel1.ClientRectangle,
                                Color.FromArgb(255, 0, 118, 206),
                                intBorderWidth, ButtonBorderStyle.Solid,
                                Color.FromArgb(255, 0, 118, 206),
                                intBorderWidth, ButtonBorderStyle.Solid,
                                Color.FromArgb(255, 0, 118, 206),
                                intBorderWidth, ButtonBorderStyle.Solid,
                                Color.FromArgb(255, 0, 118, 206),
                                intBorderWidth, ButtonBorderStyle.Solid);
        }

        private void removePanelObjects()
        {
            while (panel1.Controls.Count > 0)
            {
                // Controls are taken from the end so indices stay valid while removing, and each
                // is disposed, which also disposes the label inside each button.
                Control control = panel1.Controls[panel1.Controls.Count - 1];
                panel1.Controls.RemoveAt(panel1.Controls.Count - 1);
                control.Dispose();
            }
        }


        protected override CreateParams CreateParams
        {
            get
            {
                // Standard Win32 extended styles: the tool-window style keeps the form off the
                // taskbar and Alt+Tab, and no-activate stops clicks from stealing focus.
                const int WS_EX_NOACTIVATE = 0X08000000;
                const int WS_EX_TOOLWINDOW = 0x00000080;

                var cp = base.CreateParams;
                cp.ExStyle |= WS_EX_TOOLWINDOW;
                cp.ExStyle |= WS_EX_NOACTIVATE;
                return cp;
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private IContainer components = null;

        /// <summary>
        /// The form and panel use black as the transparency key, so their black background is
        /// see-through, and only the buttons and the grey backdrop window, which changeLocation
        /// keeps at the same spot, can show there.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(165, 135);
            this.panel1.TabIndex = 0;
            this.panel1.Paint += new PaintEventHandler(this.panelBounds);
            // 
            // MonitorForm1
            // 
            this.AutoScaleDimensions = new SizeF(9F, 19F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new Size(165, 135);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "MonitorForm1";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;
            this.TransparencyKey = Color.Black;
            this.DoubleBuffered = true;
            this.ResumeLayout(false);
        }

        #endregion

    }
}
