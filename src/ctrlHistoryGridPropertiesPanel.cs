/*
 * Paints a flat system-coloured panel with an etched top edge and three etched vertical dividers
 * at fixed x positions.
 */
using System.Windows.Forms;
using System.Drawing;
namespace Raltato
{
    class ctrlHistoryGridPropertiesPanel : Panel
    {
        public ctrlHistoryGridPropertiesPanel()
        {
            // Opaque skips background erasing, so OnPaint must cover every pixel itself.
            this.SetStyle(ControlStyles.Opaque, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics gp = e.Graphics;
            int w = this.Width;
            int h = this.Height;

            gp.FillRectangle(SystemBrushes.Control, 0, 0, w + 2, h + 2);
            // A dark line beside a light one gives the etched look; each divider repeats this
            // pairing.
            gp.DrawLine(SystemPens.ControlDark, 0, 0, w, 0);
            gp.DrawLine(SystemPens.ControlLightLight, 0, 1, w, 1);

            // Divider positions are fixed pixels, inset five vertically, and ignore the panel
            // width.
            gp.DrawLine(SystemPens.ControlDark, 212, 5, 212, h - 5);
            gp.DrawLine(SystemPens.ControlLightLight, 213, 5, 213, h - 5);

            gp.DrawLine(SystemPens.ControlDark, 342, 5, 342, h - 5);
            gp.DrawLine(SystemPens.ControlLightLight, 343, 5, 343, h - 5);

            gp.DrawLine(SystemPens.ControlDark, 542, 5, 542, h - 5);
            gp.DrawLine(SystemPens.ControlLightLight, 543, 5, 543, h - 5);
        }
    }
}
