using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// The main window's list of projects. A project row carries its clsProject; while it is
	/// expanded, a "General" row (a General clsTask, which times the project with no task) and a
	/// row for each visible task follow it. The rows are drawn here: an expand glyph, a check on
	/// the running row and the time in the chosen format. A second click on a selected row asks
	/// for renaming, a double click for starting, and projects are reordered by dragging.
	/// </summary>
	public class ctrlProjectListView : System.Windows.Forms.ListView
	{
		#region Global Variables

		public bool CheckCurrent;
		public bool AllowReorder;
		public bool AutoSort;
		public bool InEdit;
		public bool FlashCheck;

		public event EventHandler AcceptEdit;
		public event EventHandler CancelEdit;
		public event EventHandler SecondClick;
		public event EventHandler DoubleClickProject;

		/// <summary>
		/// The glyph sits left of x 16, the check left of 32, a project's name from 35 and a task's
		/// from 54, where the main window places its rename box.
		/// </summary>
		private const int GLYPH_WIDTH = 16;
		private const int PROJECT_INDENT = 35;
		private const int TASK_INDENT = 54;

		/// <summary>
		/// The General row's task of each project.
		/// </summary>
		private Hashtable m_htGeneral = new Hashtable();
		private System.Windows.Forms.Timer m_tmrSecondClick;
		private bool m_bSecondClick;
		private bool m_bGlyphClick;
		private ListViewItem m_lviDrag;
		private Point m_ptDragStart;
		private bool m_bDragging;
		private int m_iSortColumn = -1;
		private bool m_bSortDescending;

		#endregion

		#region Constructor

		public ctrlProjectListView()
		{
			this.m_tmrSecondClick = new System.Windows.Forms.Timer();
			this.m_tmrSecondClick.Tick += new EventHandler(this.OnSecondClickTimer);
			this.HideSelection = false;
		}

		#endregion

		#region Public Methods

		public void AddProject(clsProject proj)
		{
			AddRows(proj);
		}

		public void RemoveProject(clsProject proj)
		{
			ArrayList projects = ListedProjects();
			projects.Remove(proj);
			Rebuild(projects);
		}

		/// <summary>
		/// Builds the rows again from the listed projects, after tasks were added, renamed, hidden
		/// or removed.
		/// </summary>
		public void RefreshList()
		{
			Rebuild(ListedProjects());
		}

		/// <summary>
		/// Lists the visible projects of a reloaded project list.
		/// </summary>
		public void RefreshProjects(ArrayList projects)
		{
			Rebuild(projects);
			if(this.AutoSort)
			{
				SortByProject();
			}
		}

		public void ClearList()
		{
			this.Items.Clear();
			m_htGeneral.Clear();
		}

		/// <summary>
		/// Sets the time of every listed project and task back to zero.
		/// </summary>
		public void ResetTimes()
		{
			foreach(clsProject p in ListedProjects())
			{
				p.ClearTime();
			}
			Invalidate();
		}

		/// <summary>
		/// Expands the row's project, so that its tasks have rows.
		/// </summary>
		public void OpenItem(ListViewItem lvi)
		{
			if(lvi.Tag is clsProject)
			{
				((clsProject)lvi.Tag).Expanded = true;
				RefreshList();
			}
		}

		/// <summary>
		/// Sorts projects and tasks by name: always A to Z when AutoSort is set, otherwise each call
		/// reverses the previous order by name.
		/// </summary>
		public void SortByProject()
		{
			m_bSortDescending = this.AutoSort == false && m_iSortColumn == 0 && m_bSortDescending == false;
			m_iSortColumn = 0;
			if(m_bSortDescending)
			{
				SortRows(new CompareByProjectDesc(), new CompareByTaskDesc());
			}
			else
			{
				SortRows(new CompareByProject(), new CompareByTask());
			}
		}

		/// <summary>
		/// Sorts projects and tasks by time, most first, and on the next call least first.
		/// </summary>
		public void SortByTime()
		{
			m_bSortDescending = m_iSortColumn == 1 && m_bSortDescending == false;
			m_iSortColumn = 1;
			if(m_bSortDescending)
			{
				SortRows(new CompareByTimeDesc(), new CompareByTaskTimeDesc());
			}
			else
			{
				SortRows(new CompareByTime(), new CompareByTaskTime());
			}
		}

		#endregion

		#region Private Methods

		private ArrayList ListedProjects()
		{
			ArrayList projects = new ArrayList();
			foreach(ListViewItem lvi in this.Items)
			{
				if(lvi.Tag is clsProject)
				{
					projects.Add(lvi.Tag);
				}
			}
			return projects;
		}

		private void AddRows(clsProject proj)
		{
			ListViewItem lvi = new ListViewItem(new string[] {proj.name, ""});
			lvi.Tag = proj;
			this.Items.Add(lvi);

			if(proj.Expanded && proj.IndexOfLastVisibleTask() >= 0)
			{
				clsTask general = (clsTask)m_htGeneral[proj];
				if(general == null)
				{
					general = new clsTask("General", proj);
					general.General = true;
					m_htGeneral[proj] = general;
				}
				lvi = new ListViewItem(new string[] {general.Name, ""});
				lvi.Tag = general;
				this.Items.Add(lvi);

				foreach(clsTask t in proj.Tasks)
				{
					if(t.Visible)
					{
						lvi = new ListViewItem(new string[] {t.Name, ""});
						lvi.Tag = t;
						this.Items.Add(lvi);
					}
				}
			}
		}

		/// <summary>
		/// Lists the visible ones of the projects in the given order, keeping the selection.
		/// </summary>
		private void Rebuild(ArrayList projects)
		{
			ArrayList selected = new ArrayList();
			foreach(ListViewItem lvi in this.SelectedItems)
			{
				selected.Add(lvi.Tag);
			}

			BeginUpdate();
			this.Items.Clear();
			foreach(clsProject p in projects)
			{
				if(p.Visible)
				{
					AddRows(p);
				}
			}
			foreach(ListViewItem lvi in this.Items)
			{
				if(selected.Contains(lvi.Tag))
				{
					lvi.Selected = true;
				}
			}
			EndUpdate();
			// Selected rows that are gone leave the selection, which Mono's Items.Clear does not report.
			if(this.SelectedItems.Count < selected.Count)
			{
				OnSelectedIndexChanged(EventArgs.Empty);
			}
		}

		private void SortRows(IComparer projectComparer, IComparer taskComparer)
		{
			ArrayList rows = new ArrayList();
			foreach(ListViewItem lvi in this.Items)
			{
				if(lvi.Tag is clsProject)
				{
					rows.Add(lvi);
				}
			}
			rows.Sort(projectComparer);

			ArrayList projects = new ArrayList();
			foreach(ListViewItem lvi in rows)
			{
				((clsProject)lvi.Tag).Tasks.Sort(taskComparer);
				projects.Add(lvi.Tag);
			}
			Rebuild(projects);
		}

		/// <summary>
		/// The time a row shows: its stored time, with the running block's time on the running row,
		/// and for a project row the time of all its tasks.
		/// </summary>
		private TimeSpan RowTime(object tag)
		{
			bool running = clsRaltato.ActiveProject != null && clsRaltato.Paused == false;
			if(tag is clsProject)
			{
				clsProject p = (clsProject)tag;
				TimeSpan time = p.time;
				foreach(clsTask t in p.Tasks)
				{
					time += t.Time;
				}
				if(running && p == clsRaltato.ActiveProject)
				{
					time += clsRaltato.GetTimeSinceLastEvent();
				}
				return time;
			}

			clsTask task = (clsTask)tag;
			if(task.General)
			{
				return task.Parent.time + (running && task.Parent == clsRaltato.ActiveProject && clsRaltato.ActiveTask == null ? clsRaltato.GetTimeSinceLastEvent() : TimeSpan.Zero);
			}
			return task.Time + (running && task == clsRaltato.ActiveTask ? clsRaltato.GetTimeSinceLastEvent() : TimeSpan.Zero);
		}

		private bool IsRunningRow(object tag)
		{
			if(tag is clsProject)
			{
				return tag == clsRaltato.ActiveProject;
			}
			clsTask task = (clsTask)tag;
			if(task.General)
			{
				return task.Parent == clsRaltato.ActiveProject && clsRaltato.ActiveTask == null;
			}
			return task == clsRaltato.ActiveTask;
		}

		private static void DrawCheck(Graphics g, Pen pen, int x, int y)
		{
			g.DrawLines(pen, new Point[] {new Point(x, y + 4), new Point(x + 3, y + 7), new Point(x + 9, y + 1)});
		}

		#endregion

		#region Events

		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
			base.OnDrawColumnHeader(e);
		}

		protected override void OnDrawItem(DrawListViewItemEventArgs e)
		{
			e.DrawDefault = false;
			base.OnDrawItem(e);
		}

		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r = e.Bounds;
			if(e.ColumnIndex == 0)
			{
				r = new Rectangle(e.Bounds.X, e.Bounds.Y, this.Columns[0].Width, e.Bounds.Height);
			}
			bool selected = e.Item.Selected;
			g.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Window, r);
			Brush textBrush = selected ? SystemBrushes.HighlightText : SystemBrushes.WindowText;
			Pen linePen = selected ? SystemPens.HighlightText : SystemPens.ControlDark;
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = StringTrimming.EllipsisCharacter;
			int middle = r.Y + r.Height / 2;
			object tag = e.Item.Tag;

			if(e.ColumnIndex == 0)
			{
				int indent = PROJECT_INDENT;
				string name;
				if(tag is clsProject)
				{
					clsProject p = (clsProject)tag;
					name = p.name;
					// The expand glyph: a box with a plus, or a minus while the tasks are listed.
					if(p.IndexOfLastVisibleTask() >= 0)
					{
						g.DrawRectangle(linePen, r.X + 4, middle - 4, 8, 8);
						g.DrawLine(linePen, r.X + 6, middle, r.X + 10, middle);
						if(p.Expanded == false)
						{
							g.DrawLine(linePen, r.X + 8, middle - 2, r.X + 8, middle + 2);
						}
					}
				}
				else
				{
					clsTask t = (clsTask)tag;
					name = t.Name;
					indent = TASK_INDENT;
					// Tree lines from the project's glyph; the last visible task ends the line.
					bool last = t.General == false && t.Parent.IndexOfLastVisibleTask() >= 0 && t.Parent.Tasks[t.Parent.IndexOfLastVisibleTask()] == t;
					g.DrawLine(linePen, r.X + 8, r.Y, r.X + 8, last ? middle : r.Bottom);
					g.DrawLine(linePen, r.X + 8, middle, r.X + 18, middle);
				}

				if(this.CheckCurrent && IsRunningRow(tag) && (clsRaltato.Paused == false || this.FlashCheck))
				{
					using(Pen checkPen = new Pen(selected ? SystemColors.HighlightText : Color.Green, 2))
					{
						DrawCheck(g, checkPen, r.X + indent - 16, middle - 5);
					}
				}

				g.DrawString(name, this.Font, textBrush, new RectangleF(r.X + indent, r.Y, Math.Max(0, r.Width - indent), r.Height), format);
			}
			else
			{
				g.DrawString(clsRaltato.FormatTime(RowTime(tag)), this.Font, textBrush, new RectangleF(r.X + 4, r.Y, Math.Max(0, r.Width - 4), r.Height), format);
			}
			format.Dispose();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(this.InEdit && AcceptEdit != null)
			{
				AcceptEdit(this, EventArgs.Empty);
			}

			m_tmrSecondClick.Stop();
			ListViewItem lvi = GetItemAt(e.X, e.Y);
			m_bSecondClick = e.Button == MouseButtons.Left && lvi != null && lvi.Selected && this.SelectedItems.Count == 1;
			m_bGlyphClick = e.Button == MouseButtons.Left && lvi != null && lvi.Tag is clsProject &&
				e.X - lvi.Bounds.X < GLYPH_WIDTH && ((clsProject)lvi.Tag).IndexOfLastVisibleTask() >= 0;

			base.OnMouseDown(e);

			m_ptDragStart = new Point(e.X, e.Y);
			m_lviDrag = e.Button == MouseButtons.Left && lvi != null && lvi.Tag is clsProject && m_bGlyphClick == false ? lvi : null;
			if(m_bGlyphClick)
			{
				m_bSecondClick = false;
				((clsProject)lvi.Tag).Expanded = !((clsProject)lvi.Tag).Expanded;
				RefreshList();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if(m_bDragging)
			{
				DropProject(e.X, e.Y);
			}
			m_bDragging = false;
			m_lviDrag = null;
			if(m_bSecondClick)
			{
				m_tmrSecondClick.Interval = SystemInformation.DoubleClickTime;
				m_tmrSecondClick.Start();
			}
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			m_tmrSecondClick.Stop();
			m_bSecondClick = false;
			base.OnDoubleClick(e);
			if(m_bGlyphClick == false && this.SelectedItems.Count > 0 && DoubleClickProject != null)
			{
				DoubleClickProject(this, e);
			}
		}

		private void OnSecondClickTimer(object sender, EventArgs e)
		{
			m_tmrSecondClick.Stop();
			if(m_bSecondClick && this.SelectedItems.Count == 1 && SecondClick != null)
			{
				SecondClick(this, EventArgs.Empty);
			}
			m_bSecondClick = false;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if(e.KeyCode == Keys.Escape && this.InEdit && CancelEdit != null)
			{
				CancelEdit(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// A project row that is pressed and moved further than the drag size is being dragged.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if(m_lviDrag != null && e.Button == MouseButtons.Left && m_bDragging == false &&
				new Rectangle(m_ptDragStart.X - SystemInformation.DragSize.Width / 2, m_ptDragStart.Y - SystemInformation.DragSize.Height / 2,
					SystemInformation.DragSize.Width, SystemInformation.DragSize.Height).Contains(e.X, e.Y) == false)
			{
				m_bDragging = this.AllowReorder && clsRaltato.Settings.LockProjectOrder == false && this.InEdit == false;
				m_bSecondClick = false;
			}
		}

		/// <summary>
		/// Puts the dragged project before the project of the row it is dropped on, or last when it
		/// is dropped below the rows, and keeps the new order.
		/// </summary>
		private void DropProject(int x, int y)
		{
			ListViewItem target = GetItemAt(x, y);
			clsProject moved = (clsProject)m_lviDrag.Tag;
			clsProject before = null;
			if(target != null)
			{
				before = target.Tag is clsProject ? (clsProject)target.Tag : ((clsTask)target.Tag).Parent;
			}

			ArrayList projects = ListedProjects();
			if(before != moved)
			{
				projects.Remove(moved);
				projects.Insert(before == null ? projects.Count : projects.IndexOf(before), moved);
			}
			Rebuild(projects);
			foreach(ListViewItem lvi in this.Items)
			{
				lvi.Selected = lvi.Tag == moved;
			}
			clsRaltato.StoreProjectOrder(this);
		}

		#endregion
	}
}
