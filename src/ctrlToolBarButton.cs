using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Raltato
{
	/// <summary>
	/// Panel-based toolbar button that draws its own hover and pressed states and raises OnClick
	/// itself on a release inside its bounds.
	/// </summary>
	internal class ctrlToolBarButton: Panel
	{
		#region Global Variables

		public static ArrayList ToolBarButtons;
		public Bitmap Image;
		public Bitmap DisabledImage;
		public EventHandler OnClick;
		public int Order;
		public bool SeparatorAfter;
		private Label lblText;
		private bool m_hover;
		private bool m_pressed;
		public bool HasAccess = true;

		#endregion

		#region Properties

		private bool m_enabled = true;

		/// <summary>
		/// The sign of Order doubles as the visibility flag: a negative Order means hidden, so an
		/// Order of zero always counts as visible.
		/// </summary>
		public bool Visible
		{
			get
			{
				return this.Order >= 0;
			}
			set
			{
				if (value == true) 
				{
					// Math.Abs keeps the position when toggling, so hiding then showing a button
					// with Order 3 gives -3 and then 3 again.
					this.Order = Math.Abs(this.Order);
				}
				else 
				{
					this.Order = -Math.Abs(this.Order);
				}
			}
		}

		public string Label
		{
			get	
			{
				return this.lblText.Text;
			}
			set 
			{
				// The label is resized to the button's current width, so setting Label before the
				// button gets its final width leaves the label too narrow. It is at least one line of
				// its font high, since a line that does not fit is not drawn at all under Mono.
				this.lblText.Size = new Size(this.Width-3,Math.Max(13,TextRenderer.MeasureText(value,this.lblText.Font).Height));
				this.lblText.Text = value;
			}
		}
		public bool Enabled
		{
			get	
			{
				return this.m_enabled;
			}
			set 
			{
				this.m_enabled = value;
				lblText.Enabled = value;

				this.Invalidate();
			}
		}

		#endregion

		#region Constructor

		public ctrlToolBarButton()
		{
			//Mouse Event Handle
			this.MouseEnter += new EventHandler( OnMouseEnter );
			this.MouseLeave += new EventHandler( OnMouseLeave );
			this.MouseDown += new MouseEventHandler( OnMouseDown );
			this.MouseUp += new MouseEventHandler( OnMouseUp );
			this.MouseMove += new MouseEventHandler( OnMouseMove);

			this.lblText = new Label();
			this.lblText.Location = new Point(1,35);
			this.lblText.TextAlign = System.Drawing.ContentAlignment.TopCenter;

			//Mouse Event Handle
			this.lblText.MouseEnter += new EventHandler( OnMouseEnter );
			this.lblText.MouseLeave += new EventHandler( OnMouseLeave );
			this.lblText.MouseDown += new MouseEventHandler( OnMouseDown );
			this.lblText.MouseUp += new MouseEventHandler( OnMouseUp );
			this.lblText.MouseMove += new MouseEventHandler( OnMouseMove);

			this.lblText.BackColor = Color.Transparent;

			this.Controls.Add( this.lblText );
		}

		#endregion
 
		#region Event Handlers (Mouse)

		private void OnMouseEnter(object sender, EventArgs e) 
		{
			this.m_hover = true;
			this.Invalidate();
		}

		private void OnMouseLeave(object sender, EventArgs e) 
		{
			this.m_hover = false;
			this.Invalidate();
		}

		private void OnMouseDown(object sender, MouseEventArgs e) 
		{
			this.m_pressed = true;
			this.Invalidate();
		}

		private void OnMouseUp(object sender, MouseEventArgs e) 
		{
			int x = e.X;
			int y = e.Y;

			// If sender is the label, translate the mouse X and Y coordinates to the button
			if(sender is Label)
			{
				// Label events report coordinates relative to the label; adding its location
				// converts them to button coordinates, for example a label point (5,2) becomes
				// (6,37).
				x += this.lblText.Location.X;
				y += this.lblText.Location.Y;
			}

			// Released inside the limits of an enabled button: fire the attached event
			if( this.OnClick != null && this.m_enabled && x > 0 && x < this.Width && y > 0 && y < this.Height) 
			{
				this.OnClick( this, EventArgs.Empty );
			}

			this.m_pressed = false;
			this.Invalidate();
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			int x = e.X;
			int y = e.Y;

			if(sender is Label)
			{
				x += this.lblText.Location.X;
				y += this.lblText.Location.Y;
			}

			// If Mouse button is PRESSED
			if ( this.m_pressed ) 
			{
				// Still in the Button: Draw Pressed
				if( x > 0 && x < this.Width && y > 0 && y < this.Height) 
				{
					if (!this.m_hover) 
					{
						this.m_hover = true;
						this.Invalidate();
					}
					// Out of Button (But pressing): Draw Normal
				}
				else if (this.m_hover) 
				{
					this.m_hover = false;
					this.Invalidate();
				}
			}
		}

		#endregion

		#region Event handlers and Helper Methods
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			// Button state: HOVER
			if ( this.m_hover && !this.m_pressed && this.m_enabled)
			{
				// Only the Normal element is checked before the Hot part is drawn.
				if ( VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined( VisualStyleElement.ToolBar.Button.Normal ) ) 
				{
					VisualStyleRenderer renderer = new VisualStyleRenderer( VisualStyleElement.ToolBar.Button.Hot );
					renderer.DrawBackground(e.Graphics, new Rectangle(0,0,this.Width,this.Height ) );
				}
				else 
				{
					// Button Style: Windows 9x and some Non-XP Plataforms
					e.Graphics.DrawLine( SystemPens.ControlLightLight, 0,0,this.Width-1, 0 );
					e.Graphics.DrawLine( SystemPens.ControlLightLight, 0,0, 0,this.Height-1 );
					e.Graphics.DrawLine( SystemPens.ControlDark, this.Width-1,0, this.Width-1,this.Height-1 );
					e.Graphics.DrawLine( SystemPens.ControlDark, 0,this.Height-1, this.Width-1,this.Height-1 );
				}
				// The label is moved back here because the pressed branch below shifts it by one
				// pixel.
				this.lblText.Location = new Point(1,35);
			}

			// Button state: PRESSED
			if ( this.m_hover && this.m_pressed && this.m_enabled)
			{
				if ( VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined( VisualStyleElement.ToolBar.Button.Normal ) ) 
				{
					VisualStyleRenderer renderer = new VisualStyleRenderer( VisualStyleElement.ToolBar.Button.Pressed );
					renderer.DrawBackground(e.Graphics, new Rectangle(0,0,this.Width,this.Height ) );				
				}
				else 
				{
					// Button Style: Windows 9x and some Non-XP Plataforms
					e.Graphics.DrawLine( SystemPens.ControlDark, 0,0,this.Width-1, 0 );
					e.Graphics.DrawLine( SystemPens.ControlDark, 0,0, 0,this.Height-1 );
					e.Graphics.DrawLine( SystemPens.ControlLightLight, this.Width-1,0, this.Width-1,this.Height-1 );
					e.Graphics.DrawLine( SystemPens.ControlLightLight, 0,this.Height-1, this.Width-1,this.Height-1 );

				}

				// If there is information in the button image, displays it
				if( this.Image != null ) 
				{				
					// The image is drawn one pixel right and down from its normal position,
					// matching the label's shift, to give a sunken look.
					e.Graphics.DrawImage( this.Image, (this.Width/2)-this.Image.Width/2+1, 3 );	
				}

				// Setting Location during OnPaint is kept in step with the branch that was drawn,
				// giving the pressed offset of (2,36) against the normal (1,35).
				this.lblText.Location = new Point(2,36);

			} 
			else 
			{
				// If there's a Disabled Image and we should draw Disabled...
				if (!m_enabled && (this.DisabledImage != null))
				{
					e.Graphics.DrawImage( this.DisabledImage, (this.Width/2)-this.DisabledImage.Width/2, 2 );
				} 
				else 
				{	// Normal Draw
					if( this.Image != null ) 
					{
						e.Graphics.DrawImage( this.Image, (this.Width/2)-this.Image.Width/2, 2 );
					}
				}
				// Restore Label Position
				this.lblText.Location = new Point(1,35);
			}
		}

		#endregion

		public override string ToString()
		{
			return this.Label;
		}
	}
	/// <summary>
	/// Sorts buttons by the absolute value of Order, so hidden buttons keep their place in the
	/// sequence.
	/// </summary>
	internal class ToolbarButtonComparer: IComparer 
	{
		public int Compare(object x, object y) 
		{
			if( Math.Abs(((ctrlToolBarButton)x).Order)< Math.Abs(((ctrlToolBarButton)y).Order) )
				return -1;
			else
				if( Math.Abs(((ctrlToolBarButton)x).Order)== Math.Abs(((ctrlToolBarButton)y).Order) ) 
				return 0;
			else
				return 1;
		}
	}
}
