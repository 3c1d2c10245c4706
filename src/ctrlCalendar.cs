/*
 * A month calendar control that paints its own header, paging buttons and day grid, and lets the
 * user select one day or, with MultipleSelect, toggled days and ranges. Each paint records the
 * button and grid rectangles that the mouse handlers hit-test, so clicks do nothing until the
 * control has painted once. A press records its point and anchor day; moves update pressed looks,
 * drag ranges and auto-paging timers; the release pages the month and raises SelectedDatesChanged
 * for presses that began on the grid. GetDateClicked turns a point into a day of the shown month,
 * or into a negative code before or after its days.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Raltato
{
    public class ctrlCalendar : Control
    {
        /// <summary>
        /// Negative codes from GetDateClicked for points above the grid or before the month's first
        /// day, and for points after its last day; real days are 1 or more, so a positive test
        /// separates them.
        /// </summary>
        private const int JumpPrevious = -1;
        private const int JumpNext = -2;

        public event EventHandler SelectedDatesChanged;

        /// <summary>
        /// Returns the first stored entry, which is the earliest day after a range selection but,
        /// after Ctrl clicks, simply the oldest one still held; with nothing selected it returns
        /// DateTime's default value.
        /// </summary>
        public DateTime Date
        {
            get
            {
                if (SelectedDates.Count > 0)
                {
                    return (DateTime)SelectedDates[0];
                } //end if
                return new DateTime();
            } //end get
            set
            {
                // Setting Date replaces the whole selection with one day, its time dropped, and
                // does not raise SelectedDatesChanged.
                SelectedDates.Clear();
                SelectedDates.Add(value.Date);
                Invalidate();
            } //end set
        }
        
        /// <summary>
        /// Holds boxed DateTime values at midnight; the grid highlights a day only when Contains
        /// finds an exactly equal value, so an entry with a time part would never show as selected.
        /// </summary>
        public ArrayList SelectedDates;
        /// <summary>
        /// Enables Ctrl toggling, Shift ranges and drag ranges from the anchor day; without it a
        /// click, or a drag over days, leaves one day selected.
        /// </summary>
        public bool MultipleSelect;
        /// <summary>
        /// Read only when combo-box visual styles are unsupported, where it picks a raised border
        /// over an etched one.
        /// </summary>
        public bool DropDown;

        /// <summary>
        /// Anchor day set by each grid press on a real day; Shift clicks and drags build ranges
        /// from it, and drags never move it.
        /// </summary>
        private DateTime m_dtLastDateSelected;
        /// <summary>
        /// Any date in the month on show; only its year and month are used, and paging shifts it
        /// with AddMonths.
        /// </summary>
        private DateTime m_dtVisible;

        private bool m_boolPrevButtonPressed = false;
        private bool m_boolNextButtonPressed = false;

        private Font m_fntSystemText;

        private StringFormat m_fmtSystemText;
        private StringFormat m_fmtDateText;

        /// <summary>
        /// Started while a drag rests before or after the month's days; each tick pages one month
        /// after 500 ms.
        /// </summary>
        private Timer tmrJumpPrevious = new Timer();
        private Timer tmrJumpNext = new Timer();

        /// <summary>
        /// Start of the current press, reset to (0,0) on release; that point lies outside both
        /// buttons and the grid, so moves with no press change nothing.
        /// </summary>
        private Point m_ptMouseClick;
        /// <summary>
        /// Set once the pointer leaves the day a grid press started on; until then moves change
        /// nothing.
        /// </summary>
        private bool m_boolDragging = false;

        /// <summary>
        /// Set by each paint for the current size and DPI; empty until the first paint, so presses
        /// before it hit nothing.
        /// </summary>
        private Rectangle m_rectPrevButton = new Rectangle();
        private Rectangle m_rectNextButton = new Rectangle();
        private Rectangle m_rectCalendarGrid = new Rectangle();

        /// <summary>
        /// Header and ToString text, indexed by Month - 1.
        /// </summary>
        private string[] m_arrMonthNames = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };

        private enum ButtonTypes
        {
            Left,
            Right,
            Down
        }


        /// <summary>
        /// Starts with today selected and shown; both paging timers share DoJumpMonth, which tells
        /// them apart by sender.
        /// </summary>
        public ctrlCalendar()
        {
            DropDown = false;

            SelectedDates = new ArrayList();
            SelectedDates.Add(DateTime.Now.Date);

            MultipleSelect = false;

            m_dtVisible = DateTime.Now.Date;
            m_dtLastDateSelected = DateTime.Now.Date;

            m_boolNextButtonPressed = false;
            m_boolPrevButtonPressed = false;

            m_fmtSystemText = new StringFormat();
            m_fmtSystemText.Alignment = StringAlignment.Center;
            m_fmtSystemText.LineAlignment = StringAlignment.Center;

            m_fmtDateText = new StringFormat();
            m_fmtDateText.Alignment = StringAlignment.Near;

            m_fntSystemText = new Font("Microsoft Sans Serif", 8.25f);

            this.DoubleBuffered = true;

            tmrJumpPrevious.Interval = 500;
            tmrJumpPrevious.Tick += DoJumpMonth;

            tmrJumpNext.Interval = 500;
            tmrJumpNext.Tick += DoJumpMonth;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_fntSystemText.Dispose();
                m_fmtSystemText.Dispose();
                m_fmtDateText.Dispose();
                tmrJumpPrevious.Dispose();
                tmrJumpNext.Dispose();
            } //end if
            base.Dispose(disposing);
        }

        /// <summary>
        /// Scales x by 164 / Width, a float division since Width is a float: a 328-wide control
        /// gives 0.5, so ScaleX(10) returns 5.
        /// </summary>
        private int ScaleX(int x)
        {
            float scale = 164 / this.Width;
            return Convert.ToInt16(Math.Round((double)(x * scale)));
        }

        /// <summary>
        /// Works as ScaleX does, with 191 over Height.
        /// </summary>
        private int ScaleY(int y)
        {
            float scale = 191 / this.Height;
            return Convert.ToInt16(Math.Round((double)(y * scale)));
        }
        
        /// <summary>
        /// Replaces the selection with every day between the two ends inclusive, in ascending order
        /// whichever end comes first: ends of the 5th and the 2nd give the 2nd, 3rd, 4th and 5th.
        /// Loops step from the given value, so callers pass midnight dates to keep entries matching
        /// the grid.
        /// </summary>
        private void SelectDateRange(DateTime start, DateTime end)
        {
            SelectedDates.Clear();

            if (start.Date <= end.Date)
            {
                for (DateTime dt = start; dt <= end.Date; dt = dt.AddDays(1))
                {
                    SelectedDates.Add(dt);
                } //end for
            }
            else
            {
                for (DateTime dt = end; dt <= start.Date; dt = dt.AddDays(1))
                {
                    SelectedDates.Add(dt);
                } //end for
            } //end if
        }

        /// <summary>
        /// Toggles one day: removes it when held, else appends it, so a Ctrl click on a selected
        /// day clears it.
        /// </summary>
        private void SelectDate(DateTime dt)
        {
            if (SelectedDates.Contains(dt.Date))
            {
                SelectedDates.Remove(dt.Date);
            }
            else
            {
                SelectedDates.Add(dt.Date);
            } //end if
        }

        /// <summary>
        /// Draws a push button sized like the previous-button rectangle at (x, y) and fills a
        /// triangle arrow inside it; when pressed, the arrow shifts one pixel right and down to
        /// look pushed in.
        /// </summary>
        private void DrawButton(Graphics g, ButtonTypes type, bool pressed, int x, int y)
        {
            int iButtonWidth = m_rectPrevButton.Width;
            int iButtonHeight = m_rectPrevButton.Height;

            
            Rectangle rectButton = new Rectangle(x, y, iButtonWidth, iButtonHeight);

            if (pressed)
            {
                ButtonRenderer.DrawParentBackground(g, rectButton, this);
                ButtonRenderer.DrawButton(g, rectButton, System.Windows.Forms.VisualStyles.PushButtonState.Pressed);
            }
            else
            {
                ButtonRenderer.DrawParentBackground(g, rectButton, this);
                ButtonRenderer.DrawButton(g, rectButton, System.Windows.Forms.VisualStyles.PushButtonState.Normal);
            } //end if
            
            int pX = 0;
            int pY = 0;

            if (pressed)
            {
                pX += 1;
                pY += 1;
            } //end if

            // The arrow spans 40 to 60 percent across and 25 to 75 percent down: for a 17-pixel
            // button that is left 6, right 10, top 4, bottom 12 and mid 8.
            int buttonLeft = Convert.ToInt16(Math.Floor((m_rectPrevButton.Width - 1) * 0.4f));
            int buttonRight = Convert.ToInt16(Math.Ceiling((m_rectPrevButton.Width - 1) * 0.6f));
            int buttonTop = Convert.ToInt16(Math.Floor((m_rectPrevButton.Height - 1) * 0.25f));
            int buttonBottom = Convert.ToInt16(Math.Ceiling((m_rectPrevButton.Height - 1) * 0.75f));
            int buttonMid = Convert.ToInt16(Math.Floor(m_rectPrevButton.Height / 2f));

            Point[] points;

            switch (type)
            {
                case ButtonTypes.Left:
                    points = new Point[]
                    {
                    new Point(x + buttonLeft + pX, y + buttonMid + pY),
                    new Point(x + buttonRight + pX, y + buttonTop + pY),
                    new Point(x + buttonRight + pX, y + buttonBottom + pY)
                    };

                    g.FillPolygon(SystemBrushes.ControlText, points);

                    break;
                case ButtonTypes.Right:
                    // The right arrow starts one pixel further right than the left arrow's box.
                    pX++;
                    points = new Point[]
                    {
                    new Point(x + buttonLeft + pX, y + buttonTop + pY),
                    new Point(x + buttonLeft + pX, y + buttonBottom + pY),
                    new Point(x + buttonRight + pX, y + buttonMid + pY)
                    };

                    g.FillPolygon(SystemBrushes.ControlText, points);

                    break;
                case ButtonTypes.Down:
                    points = new Point[]
                    {
                    new Point(x + buttonLeft + pX, y + buttonTop + pY),
                    new Point(x + buttonRight + pX, y + buttonTop + pY),
                    new Point(x + buttonMid + pX, y + buttonBottom + pY)
                    };

                    g.FillPolygon(SystemBrushes.ControlText, points);

                    break;
            } //end switch
        } //end DrawButton

        /// <summary>
        /// Sizes both buttons at 17 units scaled by DPI over 96, so 17 pixels at 96 DPI and 21 at
        /// 120 DPI, with the next button 8 pixels from the right edge. Then paints the background,
        /// buttons, centred month and year header, and grid.
        /// </summary>
        private void DrawCalendar(Graphics g)
        {
            float inchX = g.DpiX / 96f;
            float inchY = g.DpiY / 96f;
            Size size = new Size();
            
            size.Width = Convert.ToInt16(Math.Round(17 * inchX));
            size.Height = Convert.ToInt16(Math.Round(17 * inchY));

            m_rectPrevButton = new Rectangle(8, 9, size.Width, size.Height);
            m_rectNextButton = new Rectangle(Width - size.Width - 8, 9, size.Width, size.Height);
            
            
            // With combo-box styles the whole control is drawn as a combo text box, and DropDown
            // has no effect.
            if (ComboBoxRenderer.IsSupported)
            {
                ComboBoxRenderer.DrawTextBox(g, new Rectangle(0, 0, Width, Height), System.Windows.Forms.VisualStyles.ComboBoxState.Normal);
            }
            else
            {
                if (this.DropDown)
                {
                    g.FillRectangle(SystemBrushes.Control, new Rectangle(0, 0, Width, Height));
                    ControlPaint.DrawBorder3D(g, new Rectangle(0, 0, Width, Height), Border3DStyle.Raised);
                }
                else
                {
                    g.FillRectangle(SystemBrushes.Control, new Rectangle(0, 0, Width, Height));
                    ControlPaint.DrawBorder3D(g, new Rectangle(0, 0, Width, Height), Border3DStyle.Etched);
                }
            } //end if

            DrawButton(g, ButtonTypes.Left, m_boolPrevButtonPressed, m_rectPrevButton.X, m_rectPrevButton.Y);
            DrawButton(g, ButtonTypes.Right, m_boolNextButtonPressed, m_rectNextButton.X, m_rectNextButton.Y);
            
            g.DrawString(m_arrMonthNames[m_dtVisible.Month - 1] + " " + m_dtVisible.Year, m_fntSystemText, SystemBrushes.ControlText, new RectangleF(0, m_rectPrevButton.Top, Width, m_rectPrevButton.Height), m_fmtSystemText);

            DrawCalendarGrid(g);
        } //end DrawCalendar

        /// <summary>
        /// Lays out seven rows, a weekday header and six weeks, below a top offset of 32 units
        /// scaled by DPI. At 96 DPI a 164 by 191 control gives top 32 and 20 by 20 cells, since
        /// (164 - 24) / 7 and (191 - 19 - 32) / 7 are both 20.
        /// </summary>
        private void DrawCalendarGrid(Graphics g)
        {
            float inchX = g.DpiX / 96f;
            float inchY = g.DpiY / 96f;
            int left = 7;
            int top = Convert.ToInt16(Math.Round(32 * inchY));

            Size size = new Size();

            size.Width = Convert.ToInt16(Math.Round(((Width - 24) / 7f)));
            size.Height = Convert.ToInt16(Math.Round(((Height - 19 - top) / 7f)));

            g.FillRectangle(SystemBrushes.Control, left + 2, top + 2, Width - 18,  size.Height);
            
            g.DrawString("S", m_fntSystemText, SystemBrushes.ControlText, new RectangleF(left + 6, top + 2, size.Width, size.Height), m_fmtSystemText);
            g.DrawString("M", m_fntSystemText, SystemBrushes.ControlText, new RectangleF(left + 6 + size.Width, top + 2, size.Width, size.Height), m_fmtSystemText);
            g.DrawString("T", m_fntSystemText, SystemBrushes.ControlText, new RectangleF(left + 6 + size.Width * 2, top + 2, size.Width, size.Height), m_fmtSystemText);
            g.DrawString("W", m_fntSystemText, SystemBrushes.ControlText, new RectangleF(left + 6 + size.Width * 3, top + 2, size.Width, size.Height), m_fmtSystemText);
            g.DrawString("T", m_fntSystemText, SystemBrushes.ControlText, new RectangleF(left + 6 + size.Width * 4, top + 2, size.Width, size.Height), m_fmtSystemText);
            g.DrawString("F", m_fntSystemText, SystemBrushes.ControlText, new RectangleF(left + 6 + size.Width * 5, top + 2, size.Width, size.Height), m_fmtSystemText);
            g.DrawString("S", m_fntSystemText, SystemBrushes.ControlText, new RectangleF(left + 6 + size.Width * 6, top + 2, size.Width, size.Height), m_fmtSystemText);

            g.FillRectangle(SystemBrushes.Window, left + 2, top + 2 + size.Height, Width - 16, Height - top - 10 - size.Height);

            if (!System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported)
            {
                ControlPaint.DrawBorder3D(g, new Rectangle(left + 1, top + 1 + size.Height,  Width - 15, Height - top - 9 - size.Height), Border3DStyle.SunkenInner);
            } //end if
            
            // The column follows the weekday of the 1st, with Sunday as 0: a month starting on
            // Wednesday with 20-pixel cells puts day 1 at x = 7 + 60 + 6 = 73.
            DateTime dt = new DateTime(m_dtVisible.Year, m_dtVisible.Month, 1);
            int x = left + (size.Width * (int)dt.DayOfWeek + 6);
            int y = top + size.Height + 5;

            // Seven by six cells from the first week row; GetDateClicked divides this rectangle
            // back into cells, so both must keep the same layout.
            m_rectCalendarGrid = new Rectangle(left + 6, y, size.Width * 7, size.Height * 6);

            while (dt.Month == m_dtVisible.Month)
            {
                if (SelectedDates.Contains(dt.Date))
                {
                    g.FillRectangle(SystemBrushes.Highlight, x, y, size.Width, size.Height);
                    g.DrawString(dt.Day.ToString(), m_fntSystemText, SystemBrushes.HighlightText, new RectangleF(x, y, size.Width, size.Height), m_fmtSystemText);
                }
                else
                {
                    g.DrawRectangle(SystemPens.Control, x, y, size.Width, size.Height);
                    g.DrawString(dt.Day.ToString(), m_fntSystemText, SystemBrushes.ControlText, new RectangleF(x, y, size.Width, size.Height), m_fmtSystemText);
                }

                x += size.Width;

                // Wraps after the Saturday column: with 20-pixel cells at Width 164, Saturday sits
                // at x 133 and the next x of 153 exceeds 144, while after Friday x is 133 and
                // stays in the row.
                if (x > Width - 20)
                {
                    x = left + 6;
                    y += size.Height;
                } //end if
                
                dt = dt.AddDays(1);
            } //end while
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            DrawCalendar(e.Graphics);    
        }

        /// <summary>
        /// Buttons only take their pressed look here; paging waits for the release.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!this.Enabled) { return; }
            base.OnMouseDown(e);
            
            m_ptMouseClick = new Point(e.X, e.Y);
            m_boolDragging = false;

            if (m_rectPrevButton.Contains(m_ptMouseClick))
            {
                m_boolPrevButtonPressed = true;
                this.Invalidate();
            }

            if (m_rectNextButton.Contains(m_ptMouseClick))
            {
                m_boolNextButtonPressed = true;
                this.Invalidate();
            }

            if (m_rectCalendarGrid.Contains(m_ptMouseClick))
            {
                // Negative codes from blank cells are ignored on a press.
                int date = GetDateClicked(m_ptMouseClick.X, m_ptMouseClick.Y);

                if (date > 0)
                {
                    // Only an exact Ctrl or Shift counts, and only with MultipleSelect. With both
                    // held, the default branch resets the selection to one day.
                    Keys keyModifier = Control.ModifierKeys;

                    switch (this.MultipleSelect ? keyModifier : Keys.None)
                    {
                        case Keys.Control:
                            this.SelectDate(new DateTime(m_dtVisible.Year, m_dtVisible.Month, date));
                            break;
                        case Keys.Shift:
                            this.SelectDateRange(m_dtLastDateSelected, new DateTime(m_dtVisible.Year, m_dtVisible.Month, date));
                            break;
                        default:
                            this.SelectedDates.Clear();
                            this.SelectDate(new DateTime(m_dtVisible.Year, m_dtVisible.Month, date));
                            break;
                    } //end switch

                    // Every branch, Shift included, moves the anchor to the clicked day, so a
                    // later Shift click ranges from here.
                    m_dtLastDateSelected = new DateTime(m_dtVisible.Year, m_dtVisible.Month, date);
                    this.Invalidate();
                } //end if
            } //end if

            this.Focus();
        }

        /// <summary>
        /// Both timers stop on every move and restart only if the pointer is still in a jump zone,
        /// so auto-paging waits 500 ms after the pointer last moved; the synthetic move from
        /// DoJumpMonth restarts them for the next page.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!this.Enabled) { return; }
            base.OnMouseMove(e);

            tmrJumpPrevious.Stop();
            tmrJumpNext.Stop();

            // A button's pressed look follows whether the pointer is over it, but only for the
            // button the press began on.
            if (m_rectPrevButton.Contains(m_ptMouseClick))
            {
                if (m_rectPrevButton.Contains(e.X, e.Y))
                {
                    if (!m_boolPrevButtonPressed)
                    {
                        m_boolPrevButtonPressed = true;
                        this.Invalidate();
                    } //end if
                }
                else
                {
                    if (m_boolPrevButtonPressed)
                    {
                        m_boolPrevButtonPressed = false;
                        this.Invalidate();
                    } //end if
                } //end if
            } //end if

            if (m_rectNextButton.Contains(m_ptMouseClick))
            {
                if (m_rectNextButton.Contains(e.X, e.Y))
                {
                    if (!m_boolNextButtonPressed)
                    {
                        m_boolNextButtonPressed = true;
                        this.Invalidate();
                    } //end if
                }
                else
                {
                    if (m_boolNextButtonPressed)
                    {
                        m_boolNextButtonPressed = false;
                        this.Invalidate();
                    } //end if
                } //end if
            } //end if

            // Dragging counts only when the press started inside the grid and the pointer has left
            // the day pressed, so a Ctrl or Shift click that jitters keeps its selection.
            if (m_rectCalendarGrid.Contains(m_ptMouseClick) && (m_boolDragging || GetDateClicked(e.X, e.Y) != GetDateClicked(m_ptMouseClick.X, m_ptMouseClick.Y)))
            {
                m_boolDragging = true;
                // Without MultipleSelect the single selection follows the day under the pointer;
                // with it, the range runs from the anchor, which stays put, to that day.
                int date = GetDateClicked(e.X, e.Y);

                if (date > 0)
                {
                    DateTime dateSelection = new DateTime(m_dtVisible.Year, m_dtVisible.Month, date);
                    if (this.MultipleSelect == false)
                    {
                        this.SelectDateRange(dateSelection, dateSelection);
                    }
                    else
                    {
                        this.SelectDateRange(m_dtLastDateSelected, dateSelection);
                    } //end if

                   this.Invalidate();
                } //end if

                // Before the month's start the range reaches the 1st and the previous-month timer
                // starts; each tick pages back and reruns this move, extending the range into the
                // newly shown month.
                if (date == JumpPrevious)
                {
                    this.SelectDateRange(m_dtLastDateSelected, new DateTime(m_dtVisible.Year, m_dtVisible.Month, 1));
                    this.Invalidate();
                    tmrJumpPrevious.Start();
                } //end if

                // The mirror case runs the range to the month's last day and starts the next-month
                // timer.
                if (date == JumpNext)
                {
                    this.SelectDateRange(m_dtLastDateSelected, new DateTime(m_dtVisible.Year, m_dtVisible.Month, DateTime.DaysInMonth(m_dtVisible.Year, m_dtVisible.Month)));
                    this.Invalidate();
                    tmrJumpNext.Start();
                } //end if
            } //end if
        } //end func

        /// <summary>
        /// Paging is decided by where the button is released, not where it was pressed.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!this.Enabled) { return; }
            base.OnMouseUp(e);

            // Read before the press point is reset, which would lose it.
            bool boolPressedInGrid = m_rectCalendarGrid.Contains(m_ptMouseClick);
            m_ptMouseClick = new Point(0, 0);

            m_boolPrevButtonPressed = false;
            m_boolNextButtonPressed = false;

            tmrJumpPrevious.Stop();
            tmrJumpNext.Stop();

            if (m_rectPrevButton.Contains(e.X, e.Y))
            {
                m_dtVisible = m_dtVisible.AddMonths(-1);
            } //end if

            if (m_rectNextButton.Contains(e.X, e.Y))
            {
                m_dtVisible = m_dtVisible.AddMonths(1);
            } //end if

            // Raised when the press was on the grid, where clicks and drags change the selection,
            // wherever the button is released. Paging does not raise it.
            if (boolPressedInGrid && SelectedDatesChanged != null)
            {
                SelectedDatesChanged(this, EventArgs.Empty);
            } //end if

            this.Invalidate();
        } //end func

        /// <summary>
        /// Only the previous timer is stopped here; the synthetic move below stops both before
        /// deciding whether one restarts.
        /// </summary>
        private void DoJumpMonth(Object sender, EventArgs e)
        {
            tmrJumpPrevious.Stop();

            if (sender == tmrJumpNext)
            {
                m_dtVisible = m_dtVisible.AddMonths(1);
            }
            else
            {
                m_dtVisible = m_dtVisible.AddMonths(-1);
            } //end if

            this.Invalidate();

            // Replays the pointer's current position so the drag range is recomputed against the
            // new month.
            Point pt = this.PointToClient(Control.MousePosition);
            this.OnMouseMove(new MouseEventArgs(Control.MouseButtons, 1, pt.X, pt.Y, 0));
        }
 
        /// <summary>
        /// Turns a point into a day of the shown month from the cell's row and column, minus the
        /// weekday of the 1st. With the grid at (13, 57), 20-pixel cells and a month starting on
        /// Wednesday, the point (80, 85) gives column 3 and row 1, so 3 + 7 + 1 - 3 = 8.
        /// </summary>
        private int GetDateClicked(int x, int y)
        {
            Size size = new Size();

            size.Width = m_rectCalendarGrid.Width / 7;
            size.Height = m_rectCalendarGrid.Height / 6;

            x = x - m_rectCalendarGrid.X;
            y = y - m_rectCalendarGrid.Y;
            
            // Any point above the grid counts as before the month, whatever its x.
            if (y < 0) { return ctrlCalendar.JumpPrevious; }

            int date = (int)(Math.Floor((double)x / (double)size.Width) + (Math.Floor((double)y / (double)size.Height) * 7) + 1);

            DateTime dt = new DateTime(m_dtVisible.Year, m_dtVisible.Month, 1);
            date -= (int)dt.DayOfWeek;

            if (date < 1) { return JumpPrevious; }
            if (date > DateTime.DaysInMonth(m_dtVisible.Year, m_dtVisible.Month)) { return JumpNext; }

            return date;
        } //end func

        /// <summary>
        /// English month name, day and year of Date; with nothing selected, Date is the default
        /// value, giving January 1, 1.
        /// </summary>
        public override string ToString()
        {
            return m_arrMonthNames[this.Date.Month - 1] + " " + this.Date.Day + ", " + this.Date.Year;
        } //end func
    } //end class ctrlCalendar
}
