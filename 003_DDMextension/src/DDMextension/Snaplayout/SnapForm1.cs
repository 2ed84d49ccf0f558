/*
 * Shows a 165×135 topmost tool window previewing one layout. Each EAType whose index equals type
 * becomes a grey button, placed from its fractional left, top, right and bottom. A backgroundColor
 * window is shown, hidden, reset and moved together with this form. Black is the transparency key,
 * so only the buttons and the panel's white border are visible. Closing by the user is cancelled,
 * so hideForm is the way to take it off screen. updateForm rebuilds the buttons from a new list,
 * and reset lays them out again after a size change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;

using StringTable = sz.wf;
using DorreTia;
using DDMextension.Properties;

namespace DDMExtension.Snaplayout
{
    public partial class SnapForm1 : Form
    {
        List<EAType> eaType;

        public static bool busy = false;

        /// <summary>
        /// This selects which EAType entries become buttons, and changeLocation uses it to multiply
        /// the form width in its horizontal offset.
        /// </summary>
        public int type = 0;

        /// <summary>
        /// This companion window follows this form through showForm, hideForm, reset and
        /// changeLocation.
        /// </summary>
        backgroundColor bgColor;

        /// <summary>
        /// This button is hidden when created and is kept across rebuilds: ClearSetting does not
        /// dispose it, and updateForm adds it back.
        /// </summary>
        public System.Windows.Forms.Button btHighlighted;

        public SnapForm1(List<EAType> ea, int t)
        {
            InitializeComponent();

            // The handler cancels only user-initiated closes.
            this.FormClosing += onFormClosing;

            this.Width = 165;
            this.Height = 135;
            eaType = ea;

            type = t;

            int counter = 0;

            bgColor = new backgroundColor(1.0);

            // List.Reverse works in place, so the caller's list is reversed too. updateForm does
            // not reverse its list.
            eaType.Reverse();

            // This runs before btHighlighted is created, so here every panel control is disposed.
            ClearSetting();

            foreach (var item in eaType)
            {
                if (item.index == this.type)
                {
                    Button bt1 = new Button();
                    Rectangle rec = new Rectangle();

                    // The counter == 0 test means the two 1×0 buttons placed outside the form are
                    // added only before the first matching item.
                    for (int i = 0; counter == 0 && i < 2; i++)
                    {
                        Button temp = new Button();
                        temp.Name = StringTable.GetString1648() + i.ToString();
                        rec = Rectangle.FromLTRB(-412, -87, -411, -87);
                        temp.Bounds = rec;

                        temp.FlatAppearance.BorderSize = 1;
                        temp.FlatAppearance.BorderColor = Color.White;
                        temp.Visible = true;

                        this.panel1.Controls.Add(temp);
                    }

                    // Buttons are numbered from 1 with no gaps, and reset depends on that when it
                    // finds them by name until one is missing.
                    bt1.Name = StringTable.GetString1645() + (++counter).ToString();
                    Rectangle rec2 = new Rectangle();
                    // The fractions scale to the form size: left 0.5, top 0, right 1.0 and bottom
                    // 0.5 on 165×135 give (82, 0, 165, 67), because the cast truncates 82.5 and
                    // 67.5.
                    rec2 = Rectangle.FromLTRB((int)(item.left * this.Width), (int)(item.top * this.Height), (int)(item.right * this.Width), (int)(item.bottom * this.Height));
                    bt1.Bounds = rec2;
                    bt1.TabIndex = 0;
                    bt1.UseVisualStyleBackColor = true;
                    bt1.FlatStyle = FlatStyle.Flat;
                    bt1.FlatAppearance.BorderSize = 1;
                    bt1.FlatAppearance.BorderColor = Color.White;
                    bt1.Tag = item;
                    bt1.BackColor = Color.FromArgb(119, 119, 119);
                    bt1.Visible = true;

                    this.panel1.Controls.Add(bt1);
                }
            }

            // The button is created only here. Later rebuilds reuse it instead of making a new
            // one.
            btHighlighted = new Button();
            btHighlighted.Bounds = Rectangle.FromLTRB(1, 1, 1, 1);
            btHighlighted.UseVisualStyleBackColor = true;
            btHighlighted.FlatStyle = FlatStyle.Flat;

            btHighlighted.FlatAppearance.BorderSize = 1;
            btHighlighted.FlatAppearance.BorderColor = Color.White;

            btHighlighted.BackColor = Color.FromArgb(255, 107, 172, 222);

            btHighlighted.Visible = false;
            this.panel1.Controls.Add(btHighlighted);

            panel1.BringToFront();

            bgColor.setbackColor(Color.FromArgb(255, 119, 119, 119));

            // Refresh repaints now so the buttons and border appear without waiting for the next
            // paint message.
            this.Refresh();
        }

        
        private void onFormClosing(object sender, FormClosingEventArgs e)
        {
            // Only CloseReason.UserClosing is cancelled, so closes for any other reason still go
            // ahead.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
        }

        /// <summary>
        /// This rebuilds the panel's buttons for a new list and type, the same way the constructor
        /// does, but it keeps the existing btHighlighted and does not change bgColor.
        /// </summary>
        public void updateForm(List<EAType> ea, int t)
        {
            try
            {
                int counter = 0;
                eaType = ea;

                type = t;


                ClearSetting();

                foreach (var item in eaType)
                {
                    if (item.index == this.type)
                    {
                        Button bt1 = new Button();
                        Rectangle rec = new Rectangle();

                        for (int i = 0; counter == 0 && i < 2; i++)
                        {
                            Button temp = new Button();
                            temp.Name = StringTable.GetString1648() + i.ToString();
                            rec = Rectangle.FromLTRB(-412, -87, -411, -87);
                            temp.Bounds = rec;

                            temp.FlatAppearance.BorderSize = 1;
                            temp.FlatAppearance.BorderColor = Color.White;
                            temp.Visible = true;

                            this.panel1.Controls.Add(temp);
                        }

                        bt1.Name = StringTable.GetString1645() + (++counter).ToString();
                        Rectangle rec2 = new Rectangle();
                        rec2 = Rectangle.FromLTRB((int)(item.left * this.Width), (int)(item.top * this.Height), (int)(item.right * this.Width), (int)(item.bottom * this.Height));
                        bt1.Bounds = rec2;
                        bt1.TabIndex = 0;
                        bt1.UseVisualStyleBackColor = true;
                        bt1.FlatStyle = FlatStyle.Flat;

                        bt1.BackColor = Color.FromArgb(119, 119, 119);

                        bt1.FlatAppearance.BorderSize = 1;
                        bt1.FlatAppearance.BorderColor = Color.White;
                        bt1.Tag = item;
                        bt1.Visible = true;

                        this.panel1.Controls.Add(bt1);
                    }
                }

                // ClearSetting removed btHighlighted from the panel without disposing it, so it is
                // hidden and added back here.
                btHighlighted.Visible = false;
                this.panel1.Controls.Add(btHighlighted);

                panel1.BringToFront();

            }
            catch (Exception e)
            {
                // Failures are only logged, so the panel may be left with just the buttons added
                // before the exception.
                Logger.LogLine(LogLevel.ERROR, StringTable.GetString1649() + e.ToString());
            }
        }

        public void showForm()
        {
            // Show runs only when the form is hidden, so repeated calls do not show bgColor again
            // or bring the form forward again.
            if (this.Visible == false)
            {
                this.Show();

                bgColor.Show();

                this.BringToFront();
            }

        }

        public void hideForm()
        {
            this.Hide();
            bgColor.Hide();
        }

        public void reset()
        {
           
            // bgColor is resized to this form's current size before the buttons are laid out
            // again.
            bgColor.reset(this.Size);

            int counter = 1;
            Button bt1;
            int scX = this.Width;
            int scY = this.Height;
            // The search is recursive, so it finds the numbered buttons inside panel1. Each
            // button's Tag holds the EAType that sets its new bounds.
            while ((bt1 = this.Controls.Find(StringTable.GetString1645() + counter.ToString(), true).FirstOrDefault() as Button) != null)
            {
                EAType tempEatype = (EAType)bt1.Tag;
                Rectangle rec = new Rectangle();
                rec = Rectangle.FromLTRB((int)(tempEatype.left * this.Width), (int)(tempEatype.top * this.Height), (int)(tempEatype.right * this.Width), (int)(tempEatype.bottom * this.Height));
                bt1.Bounds = rec;
                counter++;
            }

            this.Refresh();
        }

        public void changeLocation(Point p, int index)
        {
            switch (index)
            {
                case 0:
                    // The x offset is p.X plus Width×type plus 10 + 7×index. For example, index 2
                    // and type 1 at width 165 give p.X + 189.
                    this.Location = new Point(p.X+this.Width*type+10, p.Y);
                    NativeMethods.MoveWindow(this.Handle,p.X + this.Width * type + 10, p.Y, this.Width, this.Height, true);

                    NativeMethods.MoveWindow(this.bgColor.Handle,p.X + this.Width * type + 10, p.Y, this.Width, this.Height, true);

                    break;
                case 1:
                    this.Location = new Point(p.X + this.Width * type + 17, p.Y);
                    NativeMethods.MoveWindow(this.Handle,p.X + this.Width * type + 17, p.Y, this.Width, this.Height, true);

                    NativeMethods.MoveWindow(this.bgColor.Handle,p.X + this.Width * type + 17, p.Y, this.Width, this.Height, true);

                    break;
                case 2:
                    this.Location = new Point(p.X + this.Width * type + 24, p.Y);
                    NativeMethods.MoveWindow(this.Handle,p.X + this.Width * type + 24, p.Y, this.Width, this.Height, true);

                    NativeMethods.MoveWindow(this.bgColor.Handle,p.X + this.Width * type + 24, p.Y, this.Width, this.Height, true);

                    break;
                case 3:
                    this.Location = new Point(p.X + this.Width * type + 31, p.Y);
                    NativeMethods.MoveWindow(this.Handle,p.X + this.Width * type + 31, p.Y, this.Width, this.Height, true);

                    NativeMethods.MoveWindow(this.bgColor.Handle,p.X + this.Width * type + 31, p.Y, this.Width, this.Height, true);

                    break;
            }

            // An index outside 0–3 moves neither window and only passes the current location to
            // bgColor.
            bgColor.setLocation(this.Location);
        }

        private void OnPaint(object o, PaintEventArgs e)
        {
            // This draws a 1-pixel white line on all four sides of the panel, and because Black is
            // the transparency key, this outline stays visible.
            ControlPaint.DrawBorder(e.Graphics,
                                this.panel1.ClientRectangle,
                                Color.FromArgb(255, 255, 255, 255),
                                1,
                                ButtonBorderStyle.Solid,

                                Color.FromArgb(255, 255, 255, 255),
                                1,
                                ButtonBorderStyle.Solid,

                                Color.FromArgb(255, 255, 255, 255),
                                1,
                                ButtonBorderStyle.Solid,

                                Color.FromArgb(255, 255, 255, 255),
                                1,
                                ButtonBorderStyle.Solid);
        }

        private void ClearSetting()
        {
            // Controls are removed from the last one down, which keeps each index valid after
            // every RemoveAt.
            while (this.panel1.Controls.Count > 0)
            {
                System.Windows.Forms.Control item = (System.Windows.Forms.Control)this.panel1.Controls[this.panel1.Controls.Count - 1];
                this.panel1.Controls.RemoveAt(this.panel1.Controls.Count - 1);

                // Every removed control except btHighlighted is disposed, so btHighlighted can be
                // added back later.
                if (item != btHighlighted)
                {
                    item.Dispose();
                }
                else
                {

                }


            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                cp.ExStyle |= 0x80;  // Turn on WS_EX_TOOLWINDOW
                cp.ExStyle |= 0x8000000; // Turn on WS_EX_NOACTIVATE
                cp.ExStyle |= 0x2000000; // Turn on WS_EX_COMPOSITED
                return cp;
            }
        }
    }
}
