using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Raltato
{
    /// <summary>
    /// Input field that shows the chosen date and opens a calendar panel below itself; subscribers
    /// to DateChanged are told when the date changes.
    /// </summary>
    public class ctrlCalendarDropDown : Control
    {
        // Private declarations
        private EventHandler DateChangedHandler;
        private ctrlCalendarPopup m_calPopup;
        private ComboBoxState m_state;
        private bool m_justClosed;

        // Public properties
        public DateTime Date
        {
            get { return m_calPopup.Calendar.Date; }
            set 
            {
                // Builds the date from year, month and day only, so a time part is dropped: 14:30
                // on a day becomes midnight of that day.
                m_calPopup.Calendar.Date = new DateTime(value.Year, value.Month, value.Day,0,0,0);
                // Raised here as well as from the calendar's selection event, so one assignment
                // may notify listeners more than once.
                if (DateChangedHandler != null)
                {
                    DateChangedHandler(this, EventArgs.Empty);
                }
            }
        }

        // Public events
        public event EventHandler DateChanged
        {
            add { DateChangedHandler += value; }
            remove { DateChangedHandler -= value; }
        }

        // Constructor
        public ctrlCalendarDropDown()
        {
            m_calPopup = new ctrlCalendarPopup();
            m_calPopup.Calendar.SelectedDatesChanged += new EventHandler(OnDateChanged);
            m_calPopup.Closed += new ToolStripDropDownClosedEventHandler(OnDropDownClosed);
            m_state = ComboBoxState.Normal;
            // Opaque means no background is erased before painting, so both drawing branches must
            // cover the whole client area.
            this.SetStyle(ControlStyles.Opaque, true);
        }

        // Handles themed or classic drawing
        protected override void OnPaint(PaintEventArgs e)
        {
            if (ComboBoxRenderer.IsSupported)
            {
                // Variable declarations
                Rectangle border = new Rectangle(0, 0, this.Width, this.Height);
                // The button is pinned to the right edge at a fixed 17-pixel width; on a control
                // 100 wide it starts at x = 82.
                Rectangle buttonBorder = new Rectangle(this.Width - 18, 1, 17, 19);
                // Draw borders and text
                ComboBoxRenderer.DrawTextBox(e.Graphics, border, m_calPopup.Calendar.ToString(), SystemFonts.DefaultFont, m_state);
                ComboBoxRenderer.DrawDropDownButton(e.Graphics, buttonBorder, m_state);
            }
            else
            {
                // Variable declarations
                Rectangle border = new Rectangle(0, 0, this.Width, this.Height);
                // Classic mode insets the button by two pixels so the sunken 3D border stays
                // visible around it.
                Rectangle buttonBorder = new Rectangle(this.Width - 19, 2, 17, 17);
                // Draw control appearance
                e.Graphics.FillRectangle(SystemBrushes.Window, border);
                ControlPaint.DrawBorder3D(e.Graphics, border, Border3DStyle.Sunken);
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawString(m_calPopup.Calendar.ToString(), SystemFonts.DefaultFont, SystemBrushes.WindowText, new RectangleF(border.X + 2, border.Y + 2, border.Width - 4, border.Height - 4), format);
                format.Dispose();
                switch (m_state)
                {
                    case ComboBoxState.Pressed:
                        // Classic controls have no pressed combo state, so a flat button stands in
                        // for it.
                        ControlPaint.DrawComboButton(e.Graphics, buttonBorder, ButtonState.Flat);
                        break;
                    default:
                        ControlPaint.DrawComboButton(e.Graphics, buttonBorder, ButtonState.Normal);
                        break;
                }
            }
        }

        // Handles mouse state changes
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Call base class
            base.OnMouseMove(e);
            // Clear m_justClosed flag once the mouse moves
            m_justClosed = false;
            // Redraw control if state is changed
            if (m_state == ComboBoxState.Normal)
            {
                // Only Normal turns into Hot, so moving the mouse while the panel is open does not
                // overwrite Pressed.
                m_state = ComboBoxState.Hot;
                this.Invalidate();
            }
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            // Call base class
            base.OnMouseLeave(e);
            // Redraw control if state is changed
            if (m_state == ComboBoxState.Hot)
            {
                m_state = ComboBoxState.Normal;
                this.Invalidate();
            }
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Call base class
            base.OnMouseDown(e);
            // Redraw and display the drop-down
            // Exception is if drop-down was just closed and user is clicking
            // to reopen a second time
            if (!m_justClosed)
            {
                m_state = ComboBoxState.Pressed;
                m_calPopup.Show(this, new Point(0, this.Height));
                this.Invalidate();
            }
            // Cleared on every press so only the single click that closed the panel is swallowed.
            m_justClosed = false;
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Call base class
            base.OnMouseUp(e);
            // Set state flag and redraw
            m_state = ComboBoxState.Normal;
            this.Invalidate();
        }

        // Handles drop-down closed and date changed events
        private void OnDropDownClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // The user just closed the drop-down by clicking on the
            // control; This verifies we don't immediately reopen it
            m_justClosed = true;
        }
        private void OnDateChanged(object sender, EventArgs e)
        {
            // Picking a day closes the panel before listeners run, so a handler sees it already
            // hidden.
            m_calPopup.Hide();
            if (DateChangedHandler != null)
            {
                DateChangedHandler(this, EventArgs.Empty);
            }
            Invalidate();
        }
    }
}
