using System;
using System.Drawing;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// The tray icon. NotifyIcon is sealed, so this component wraps one and passes on the members
	/// the main window uses. The tray text is cut to the 63 characters NotifyIcon allows.
	/// </summary>
	public class ctrlNotifyIcon : System.ComponentModel.Component
	{
		private NotifyIcon m_icon = new NotifyIcon();

		public event EventHandler DoubleClick
		{
			add { m_icon.DoubleClick += value; }
			remove { m_icon.DoubleClick -= value; }
		}

		public ContextMenu ContextMenu
		{
			get { return m_icon.ContextMenu; }
			set { m_icon.ContextMenu = value; }
		}

		public Icon Icon
		{
			get { return m_icon.Icon; }
			set { m_icon.Icon = value; }
		}

		public string Text
		{
			get { return m_icon.Text; }
			set { m_icon.Text = value.Length > 63 ? value.Substring(0, 63) : value; }
		}

		public bool Visible
		{
			get { return m_icon.Visible; }
			set { m_icon.Visible = value; }
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				m_icon.Visible = false;
				m_icon.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
