/*
 * Two opaque panels paint themselves in system colours: a toolbar strip with a dark line over a
 * light line along its top edge, and a narrow separator with a vertical dark and light groove.
 * Both repaint fully whenever they are resized.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Raltato
{
    class ctrlToolBar : Panel
    {
        public ctrlToolBar()
        {
            this.SetStyle(ControlStyles.Opaque, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The Graphics belongs to the paint event, which disposes of it.
            Graphics g = e.Graphics;
            int w = this.Width;
            int h = this.Height;

            // Opaque skips background erasing, so this fill must cover the whole panel, running
            // slightly past its edges.
            g.FillRectangle(SystemBrushes.Control, 0, 0, w + 2, h + 2);
            g.DrawLine(SystemPens.ControlDark, 0, 0, w, 0);
            g.DrawLine(SystemPens.ControlLightLight, 0, 1, w, 1);
        } //end OnPaint
    } //end class ctrlToolBar

    class ctrlToolBarSeparator : Panel
    {
        public ctrlToolBarSeparator()
        {
            this.SetStyle(ControlStyles.Opaque, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            this.Size = new Size(6, 53);
            this.Visible = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int w = this.Width;
            int h = this.Height;

            e.Graphics.FillRectangle(SystemBrushes.Control, 0, 0, w + 2, h + 2);
            // The groove runs from 3 pixels below the top to 5 above the bottom; at the default
            // height of 53 that is y 3 to 48.
            e.Graphics.DrawLine(SystemPens.ControlDark, 2, 3, 2, h - 5);
            e.Graphics.DrawLine(SystemPens.ControlLightLight, 3, 3, 3, h - 5);
        } //end OnPaint
    } //end class ctrlToolBarSeparator
}
