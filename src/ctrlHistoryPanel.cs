/*
 * Panel that holds one history grid, placed at its top-left corner, 12000 tall and as wide as the
 * panel, anchored so it follows the panel's width.
 */
using System.Windows.Forms;

namespace Raltato
{
    public class ctrlHistoryPanel : Panel
    {
        public ctrlHistoryGrid Grid;

        public ctrlHistoryPanel()
            : base()
        {
            Initialize();
        }

        public void Initialize()
        {
            Grid = new ctrlHistoryGrid();
            this.Controls.Add(Grid);
            Grid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Grid.Size = new System.Drawing.Size(this.Width, 12000);
            Grid.Location = new System.Drawing.Point(0, 0);
        }
    }
}
