/*
 * Prints the history grid's blocks on a single page, stretched to fill the page margins.
 * OnPrintPage sets the units and the scale factors, then passes each block to DrawBlock. DrawBlock
 * fills the block's rectangles in its report colour and writes its label inside the first
 * rectangle.
 */
using System;
using System.Drawing.Printing;
using System.Drawing;
using System.Windows.Forms;

namespace Raltato
{
    public class clsHistoryDocument : PrintDocument
    {
        ctrlHistoryGrid HistoryGrid;

        public clsHistoryDocument(ctrlHistoryGrid grid)
        {
            HistoryGrid = grid;
        }

        void DrawBlock(Graphics g, float xScale, float yScale, int x, int y, clsBlock block)
        {
            Brush b = new SolidBrush(block.ReportColor);

            foreach (Rectangle r in block.Bounds.Rectangles)
            {
                Rectangle r2 = new Rectangle(
                    Convert.ToInt32(Math.Round(r.X * xScale)) + x,
                        Convert.ToInt32(Math.Round(r.Y * yScale)) + y,
                            Convert.ToInt32(Math.Round(r.Width * xScale)),
                                Convert.ToInt32(Math.Round(r.Height * yScale)));

                Brush b2 = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(r2.X + 2, r2.Y + 2, r2.Width - 4, 30), Color.FromArgb(20, Color.Black), Color.FromArgb(0, Color.Black), System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                g.FillRectangle(b, r2);

                b2.Dispose();
            }

            Font f = new Font("Microsoft Sans Serif", 8);

            // The label is the project name, then " - " and the task name when there is a task,
            // then " (continued)" when the block runs on from before its start.
            string s = block.Project.name;
            if (block.Task != null)
                s += " - " + block.Task.Name;
            if (block.ContinuesPastStart) s += " (continued)";

            // The text box is the first rectangle, scaled and inset by 5 on each side and 3 at top
            // and bottom; a width of 100 at scale 1 leaves 90.
            Rectangle r3 = new Rectangle(
                Convert.ToInt32(Math.Round(((Rectangle)block.Bounds.Rectangles[0]).X * xScale)) + 5 + x,
                    Convert.ToInt32(Math.Round(((Rectangle)block.Bounds.Rectangles[0]).Y * yScale)) + 3 + y,
                        Convert.ToInt32(Math.Round(((Rectangle)block.Bounds.Rectangles[0]).Width * xScale)) - 10,
                            Convert.ToInt32(Math.Round(((Rectangle)block.Bounds.Rectangles[0]).Height * yScale)) - 6);
            g.DrawString(s, f, System.Drawing.SystemBrushes.ControlText, r3);
                                
            f.Dispose();
            b.Dispose();
        }

        protected override void OnBeginPrint(System.Drawing.Printing.PrintEventArgs e)
        {
        }

        protected override void OnPrintPage(System.Drawing.Printing.PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;
            // Mono's printer places text in points whatever the page unit, so the page is
            // drawn in points, scaled from its hundredths of an inch.
            g.PageUnit = GraphicsUnit.Point;
            // One inch is 100 hundredths, so 100 × 0.72 gives 72 points.
            g.ScaleTransform(0.72f, 0.72f);
            g.FillRectangle(Brushes.White, e.PageBounds);
            float xScale, yScale;

            // Each axis is scaled on its own, so the grid's proportions can change; a margin width
            // of 650 over a grid width of 1300 gives 0.5.
            xScale = (float)e.MarginBounds.Width / HistoryGrid.Width;
            yScale = (float)e.MarginBounds.Height / HistoryGrid.Height;

            foreach (clsBlock block in HistoryGrid.Blocks)
            {
                DrawBlock(g, xScale, yScale, e.MarginBounds.X, e.MarginBounds.Y, block);
            }

            // The whole grid is scaled onto this one page.
            e.HasMorePages = false;
        }
    }
}
