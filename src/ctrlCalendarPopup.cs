/*
 * Wraps one calendar control in a margin-free tool strip drop-down, and callers reach it through
 * the public Calendar field.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Raltato
{
    public class ctrlCalendarPopup : ToolStripDropDown
    {
        public ctrlCalendar Calendar;
        public ctrlCalendarPopup()
        {
            this.Margin = Padding.Empty;
            this.Padding = Padding.Empty;
            Calendar = new ctrlCalendar();
            Calendar.Location = new System.Drawing.Point(0, 14);
            Calendar.Size = new System.Drawing.Size(164, 191);
            Calendar.DropDown = true;
            // A tool strip drop-down only lists items, so the calendar control must be wrapped in
            // a host item before it can be added.
            ToolStripControlHost host = new ToolStripControlHost(Calendar);
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            this.Items.Add(host);
        }
    }
}
