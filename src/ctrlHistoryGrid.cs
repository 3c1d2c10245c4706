using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// The history's time grid: Days columns from FirstDay on, each running down from midnight to
	/// midnight at HourHeight pixels an hour, right of a ruler with the hours. Each block is drawn in
	/// its Bounds, one rectangle for each shown day it touches. A click selects a block; pressed on
	/// its upper or lower edge, it is dragged to a new start or end.
	/// </summary>
	public class ctrlHistoryGrid : Panel
	{
		#region Constants

		public const int RulerWidth = 50;

		#endregion

		#region Global Variables

		/// <summary>
		/// The blocks drawn; LayoutBlocks drops those that fall outside the shown days.
		/// </summary>
		public ArrayList Blocks = new ArrayList();
		public DateTime FirstDay = DateTime.Today;
		public int Days = 1;
		public int HourHeight = 200;
		public clsBlock SelectedBlock;

		public event EventHandler SelectedBlockChanged;
		/// <summary>
		/// Raised when a drag has changed the selected block's start or end.
		/// </summary>
		public event EventHandler BlockChanged;

		#endregion

		#region Private Members

		private enum ResizeModes { None, Start, End }

		private ResizeModes m_resize = ResizeModes.None;
		private bool m_bResized;

		#endregion

		public ctrlHistoryGrid()
		{
			this.DoubleBuffered = true;
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.BackColor = SystemColors.Window;
		}

		#region Public Methods

		/// <summary>
		/// Lays out every block and keeps in Blocks only those with a part in the shown days.
		/// </summary>
		public void LayoutBlocks()
		{
			foreach(clsBlock b in (ArrayList)Blocks.Clone())
			{
				LayoutBlock(b);
				if(b.Bounds.Rectangles.Count == 0)
				{
					Blocks.Remove(b);
				}
			}
			Invalidate();
		}

		/// <summary>
		/// The grid's y for a time of day.
		/// </summary>
		public int TimeToY(TimeSpan t)
		{
			return Convert.ToInt32(Math.Round(t.TotalHours * HourHeight));
		}

		public int DayWidth
		{
			get { return (this.Width - RulerWidth) / Days; }
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// One rectangle for each shown day the block touches; a block that began before the first
		/// shown day continues past its start.
		/// </summary>
		private void LayoutBlock(clsBlock b)
		{
			b.Bounds = new clsBlockBounds();
			b.ContinuesPastStart = b.Start < FirstDay;
			for(int d = 0; d < Days; d++)
			{
				DateTime day = FirstDay.AddDays(d);
				DateTime from = b.Start > day ? b.Start : day;
				DateTime to = b.End < day.AddDays(1) ? b.End : day.AddDays(1);
				if(from < to || (b.Start == b.End && from == b.Start && from < day.AddDays(1)))
				{
					int top = TimeToY(from - day);
					b.Bounds.AddRectangle(new Rectangle(RulerWidth + d * DayWidth + 2, top, DayWidth - 4, Math.Max(TimeToY(to - day) - top, 1)));
				}
			}
		}

		/// <summary>
		/// The time at a point, to the minute: the day of the column under x, the time of day at y.
		/// </summary>
		private DateTime PointToTime(int x, int y)
		{
			int d = Math.Min(Math.Max((x - RulerWidth) / DayWidth, 0), Days - 1);
			double minutes = Math.Min(Math.Max(Math.Round(y * 60.0 / HourHeight), 0), 24 * 60);
			return FirstDay.AddDays(d).AddMinutes(minutes);
		}

		private clsBlock BlockAt(int x, int y)
		{
			clsBlock hit = null;
			foreach(clsBlock b in Blocks)
			{
				if(b.Bounds.Contains(x, y))
				{
					hit = b;
				}
			}
			return hit;
		}

		private void DrawBlock(Graphics g, clsBlock b)
		{
			Brush fill = new SolidBrush(b.ReportColor);
			Brush text = b.ReportColor.R * 299 + b.ReportColor.G * 587 + b.ReportColor.B * 114 < 128000 ? Brushes.White : Brushes.Black;
			string s = b.Project.name;
			if(b.Task != null)
			{
				s += " - " + b.Task.Name;
			}

			for(int i = 0; i < b.Bounds.Rectangles.Count; i++)
			{
				Rectangle r = (Rectangle)b.Bounds.Rectangles[i];
				g.FillRectangle(fill, r);
				g.DrawRectangle(b == SelectedBlock ? Pens.Black : SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
				if(b == SelectedBlock)
				{
					g.DrawRectangle(Pens.Black, r.X + 1, r.Y + 1, r.Width - 3, r.Height - 3);
				}

				string label = s;
				if(i > 0 || b.ContinuesPastStart)
				{
					label += " (continued)";
				}
				if(clsRaltato.Settings.HistoryShowNotes && b.Notes != "")
				{
					label += Environment.NewLine + b.Notes;
				}
				g.DrawString(label, this.Font, text, new RectangleF(r.X + 5, r.Y + 3, r.Width - 10, r.Height - 6));
			}
			fill.Dispose();
		}

		#endregion

		#region Control Events

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutBlocks();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.FillRectangle(SystemBrushes.Window, this.ClientRectangle);

			for(int h = 0; h <= 24; h++)
			{
				int y = TimeToY(TimeSpan.FromHours(h));
				g.DrawLine(SystemPens.ControlLight, 0, y, this.Width, y);
				if(h < 24)
				{
					g.DrawString(h.ToString("00") + ":00", this.Font, SystemBrushes.GrayText, 4, y + 2);
				}
			}

			for(int d = 0; d < Days; d++)
			{
				g.DrawLine(SystemPens.ControlDark, RulerWidth + d * DayWidth, 0, RulerWidth + d * DayWidth, this.Height);
			}

			foreach(clsBlock b in Blocks)
			{
				DrawBlock(g, b);
			}
		}

		/// <summary>
		/// Selects the block under the pointer; pressed on its upper or lower edge, it starts a
		/// drag of its start or end.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			clsBlock hit = BlockAt(e.X, e.Y);
			if(hit != SelectedBlock)
			{
				SelectedBlock = hit;
				Invalidate();
				if(SelectedBlockChanged != null)
				{
					SelectedBlockChanged(this, EventArgs.Empty);
				}
			}

			m_resize = ResizeModes.None;
			m_bResized = false;
			if(hit != null && hit.Bounds.UpperResizeZone().Contains(e.X, e.Y))
			{
				m_resize = ResizeModes.Start;
			}
			else if(hit != null && hit.Bounds.LowerResizeZone().Contains(e.X, e.Y))
			{
				m_resize = ResizeModes.End;
			}
		}

		/// <summary>
		/// A drag keeps the start no later than the end. A new end stops a running block, so that
		/// its end is written.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if(m_resize == ResizeModes.None)
			{
				clsBlock b = BlockAt(e.X, e.Y);
				bool edge = b != null && (b.Bounds.UpperResizeZone().Contains(e.X, e.Y) || b.Bounds.LowerResizeZone().Contains(e.X, e.Y));
				this.Cursor = edge ? Cursors.SizeNS : Cursors.Default;
				return;
			}

			DateTime t = PointToTime(e.X, e.Y);
			if(m_resize == ResizeModes.Start)
			{
				SelectedBlock.Start = t < SelectedBlock.End ? t : SelectedBlock.End;
			}
			else
			{
				SelectedBlock.End = t > SelectedBlock.Start ? t : SelectedBlock.Start;
				SelectedBlock.Running = false;
			}
			m_bResized = true;
			LayoutBlock(SelectedBlock);
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			m_resize = ResizeModes.None;
			if(m_bResized && BlockChanged != null)
			{
				BlockChanged(this, EventArgs.Empty);
			}
			m_bResized = false;
		}

		#endregion
	}
}
