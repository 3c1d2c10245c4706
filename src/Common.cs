/*
 * Shared Windows Forms pieces for the rest of the application, which do not call one another. A
 * tree node for views carries a second parent reference plus hidden and modified flags. An
 * owner-drawn drop-down list shows each named colour as a swatch with its name. A plain record
 * holds a report parameter. A block bounds object gathers rectangles for hit-testing and gives a
 * 5-pixel resize strip at its top and bottom. A tab page paints the visual-style tab body behind
 * its controls when the theme allows it.
 */
using System;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Text;
using System.Collections;
using System.Windows.Forms;
using System.Configuration.Install;

namespace Raltato {
    // special node for views in the schema tree
    class ViewNode:System.Windows.Forms.TreeNode
    {
        /// <summary>
        /// Kept beside the TreeNode's own Parent; nothing in this class sets or reads it, so it
        /// stays null until a caller assigns it.
        /// </summary>
        public System.Windows.Forms.TreeNode RealParent;

        /// <summary>
        /// Hidden and Modified are plain flags with no behaviour in this class and start false.
        /// </summary>
        public bool Hidden;
        public bool Modified;

        /// <summary>
        /// Only the label is set; RealParent is null and both flags are false until assigned.
        /// </summary>
        public ViewNode(string name)
        {
            this.Text = name;
        }
    }

    // a commomn color combo box shared throughout the application
    public class ctrlColorComboBox : System.Windows.Forms.ComboBox
    {        
        /// <summary>
        /// Wiring happens in the constructor, so every instance is owner-drawn before any item is
        /// added or painted.
        /// </summary>
        public ctrlColorComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OwnerDrawFixed gives every item the same height and routes all painting through
        /// DoDrawItem. DropDownList blocks typed text, so the selection is always one of the added
        /// items.
        /// </summary>
        private void InitializeComponent()
        {         
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DoDrawItem);
        }

        /// <summary>
        /// Adds 140 named colours in alphabetical order as Color values, which is what DoDrawItem
        /// expects. Items is not cleared first, so a second call lists every colour twice.
        /// </summary>
        public void PopulateColors()
        {
            Items.Add(Color.AliceBlue);
            Items.Add(Color.AntiqueWhite);
            Items.Add(Color.Aqua);
            Items.Add(Color.Aquamarine);
            Items.Add(Color.Azure);
            Items.Add(Color.Beige);
            Items.Add(Color.Bisque);
            Items.Add(Color.Black);
            Items.Add(Color.BlanchedAlmond);
            Items.Add(Color.Blue);
            Items.Add(Color.BlueViolet);
            Items.Add(Color.Brown);
            Items.Add(Color.BurlyWood);
            Items.Add(Color.CadetBlue);
            Items.Add(Color.Chartreuse);
            Items.Add(Color.Chocolate);
            Items.Add(Color.Coral);
            Items.Add(Color.CornflowerBlue);
            Items.Add(Color.Cornsilk);
            Items.Add(Color.Crimson);
            Items.Add(Color.Cyan);
            Items.Add(Color.DarkBlue);
            Items.Add(Color.DarkCyan);
            Items.Add(Color.DarkGoldenrod);
            Items.Add(Color.DarkGray);
            Items.Add(Color.DarkGreen);
            Items.Add(Color.DarkKhaki);
            Items.Add(Color.DarkMagenta);
            Items.Add(Color.DarkOliveGreen);
            Items.Add(Color.DarkOrange);
            Items.Add(Color.DarkOrchid);
            Items.Add(Color.DarkRed);
            Items.Add(Color.DarkSalmon);
            Items.Add(Color.DarkSeaGreen);
            Items.Add(Color.DarkSlateBlue);
            Items.Add(Color.DarkSlateGray);
            Items.Add(Color.DarkTurquoise);
            Items.Add(Color.DarkViolet);
            Items.Add(Color.DeepPink);
            Items.Add(Color.DeepSkyBlue);
            Items.Add(Color.DimGray);
            Items.Add(Color.DodgerBlue);
            Items.Add(Color.Firebrick);
            Items.Add(Color.FloralWhite);
            Items.Add(Color.ForestGreen);
            Items.Add(Color.Fuchsia);
            Items.Add(Color.Gainsboro);
            Items.Add(Color.GhostWhite);
            Items.Add(Color.Gold);
            Items.Add(Color.Goldenrod);
            Items.Add(Color.Gray);
            Items.Add(Color.Green);
            Items.Add(Color.GreenYellow);
            Items.Add(Color.Honeydew);
            Items.Add(Color.HotPink);
            Items.Add(Color.IndianRed);
            Items.Add(Color.Indigo);
            Items.Add(Color.Ivory);
            Items.Add(Color.Khaki);
            Items.Add(Color.Lavender);
            Items.Add(Color.LavenderBlush);
            Items.Add(Color.LawnGreen);
            Items.Add(Color.LemonChiffon);
            Items.Add(Color.LightBlue);
            Items.Add(Color.LightCoral);
            Items.Add(Color.LightCyan);
            Items.Add(Color.LightGoldenrodYellow);
            Items.Add(Color.LightGray);
            Items.Add(Color.LightGreen);
            Items.Add(Color.LightPink);
            Items.Add(Color.LightSalmon);
            Items.Add(Color.LightSeaGreen);
            Items.Add(Color.LightSkyBlue);
            Items.Add(Color.LightSlateGray);
            Items.Add(Color.LightSteelBlue);
            Items.Add(Color.LightYellow);
            Items.Add(Color.Lime);
            Items.Add(Color.LimeGreen);
            Items.Add(Color.Linen);
            Items.Add(Color.Magenta);
            Items.Add(Color.Maroon);
            Items.Add(Color.MediumAquamarine);
            Items.Add(Color.MediumBlue);
            Items.Add(Color.MediumOrchid);
            Items.Add(Color.MediumPurple);
            Items.Add(Color.MediumSeaGreen);
            Items.Add(Color.MediumSlateBlue);
            Items.Add(Color.MediumSpringGreen);
            Items.Add(Color.MediumTurquoise);
            Items.Add(Color.MediumVioletRed);
            Items.Add(Color.MidnightBlue);
            Items.Add(Color.MintCream);
            Items.Add(Color.MistyRose);
            Items.Add(Color.Moccasin);
            Items.Add(Color.NavajoWhite);
            Items.Add(Color.Navy);
            Items.Add(Color.OldLace);
            Items.Add(Color.Olive);
            Items.Add(Color.OliveDrab);
            Items.Add(Color.Orange);
            Items.Add(Color.OrangeRed);
            Items.Add(Color.Orchid);
            Items.Add(Color.PaleGoldenrod);
            Items.Add(Color.PaleGreen);
            Items.Add(Color.PaleTurquoise);
            Items.Add(Color.PaleVioletRed);
            Items.Add(Color.PapayaWhip);
            Items.Add(Color.PeachPuff);
            Items.Add(Color.Peru);
            Items.Add(Color.Pink);
            Items.Add(Color.Plum);
            Items.Add(Color.PowderBlue);
            Items.Add(Color.Purple);
            Items.Add(Color.Red);
            Items.Add(Color.RosyBrown);
            Items.Add(Color.RoyalBlue);
            Items.Add(Color.SaddleBrown);
            Items.Add(Color.Salmon);
            Items.Add(Color.SandyBrown);
            Items.Add(Color.SeaGreen);
            Items.Add(Color.SeaShell);
            Items.Add(Color.Sienna);
            Items.Add(Color.Silver);
            Items.Add(Color.SkyBlue);
            Items.Add(Color.SlateBlue);
            Items.Add(Color.SlateGray);
            Items.Add(Color.Snow);
            Items.Add(Color.SpringGreen);
            Items.Add(Color.SteelBlue);
            Items.Add(Color.Tan);
            Items.Add(Color.Teal);
            Items.Add(Color.Thistle);
            Items.Add(Color.Tomato);
            Items.Add(Color.Turquoise);
            Items.Add(Color.Violet);
            Items.Add(Color.Wheat);
            Items.Add(Color.White);
            Items.Add(Color.WhiteSmoke);
            Items.Add(Color.Yellow);
            Items.Add(Color.YellowGreen);
        }

        /// <summary>
        /// Paints one list entry: background and name first, then the swatch on top. An index of
        /// -1, which has no item, or an item that is not a Color is skipped and nothing is painted
        /// for it.
        /// </summary>
        private void DoDrawItem( object sender, DrawItemEventArgs e )
        {

            if(e.Index > -1 && Items[e.Index] is System.Drawing.Color)
            {
			    // Get the values from the collection. 
                Color colorValue = (Color) Items[e.Index];

			    // Create the various objects we need.
			    StringFormat strFormat = new StringFormat();  
                    // Near and Center place the name at the left of its box and centre it
                    // vertically in the item row.
                    strFormat.Alignment = StringAlignment.Near;
                    strFormat.LineAlignment = StringAlignment.Center;

                // A selected item uses the system highlight colours, so it matches other lists.
                // Filling the whole bounds first clears the previous paint of that row.
                if ( ( e.State & DrawItemState.Selected ) == DrawItemState.Selected )
                {  
                    e.Graphics.FillRectangle( SystemBrushes.Highlight, e.Bounds ); 
                    // The text box starts 15 pixels in to leave room for the swatch. The swatch is
                    // a square of side Height-6 at offset 3, so it stays left of the text only
                    // while the item height is at most 18 pixels, since 3 + (18 - 6) = 15.
                    e.Graphics.DrawString( colorValue.Name, this.Font, SystemBrushes.HighlightText, new Rectangle(e.Bounds.X+15, e.Bounds.Y, e.Bounds.Width-15, e.Bounds.Height), strFormat );
                }
                else
                {        
                    e.Graphics.FillRectangle( SystemBrushes.Window, e.Bounds );      
                    e.Graphics.DrawString( colorValue.Name, this.Font, SystemBrushes.WindowText, new Rectangle(e.Bounds.X+15, e.Bounds.Y, e.Bounds.Width-15, e.Bounds.Height), strFormat );
                }

                // The StringFormat is disposed as soon as the text is drawn, because one is
                // created on every paint.
                strFormat.Dispose();

			    // Create a brush for the color entry.
                Brush b = new SolidBrush( colorValue ); 

                // Fill the inner rectangle and draw a black border.
                e.Graphics.FillRectangle( b, e.Bounds.X+3, e.Bounds.Y+3, e.Bounds.Height-6, e.Bounds.Height-6 );   
                // A black outline keeps pale colours such as White or Snow visible against the
                // window background.
                e.Graphics.DrawRectangle( Pens.Black, e.Bounds.X+3, e.Bounds.Y+3, e.Bounds.Height-6, e.Bounds.Height-6 );     

                // One brush is created per paint, so it is disposed here rather than kept.
                b.Dispose();
            }
        }
    }

    // report parameters
    public class clsReportParameter
    {
        /// <summary>
        /// Name identifies the parameter; Display is a caption, set equal to Name by the
        /// three-argument constructor.
        /// </summary>
        public string Name;
        public string Display;
        /// <summary>
        /// Value is text whatever the Type is; Default is not set by either constructor and stays
        /// null until assigned.
        /// </summary>
        public string Value;
        public string Default;
        
        /// <summary>
        /// The parameterless constructor leaves Type at its zero value, System.
        /// </summary>
        public enum ParameterTypes {System, String, Number, Toggle, Color};
        public ParameterTypes Type;

        /// <summary>
        /// All string fields stay null here, unlike the other constructor, which fills Name,
        /// Display and Value.
        /// </summary>
        public clsReportParameter()
        {
        }

        public clsReportParameter(string name, ParameterTypes type, string pvalue)
        {
            this.Name = name;
            this.Display = name;
            this.Type = type;
            Value = pvalue;

        }
    }

    /// <summary>
    /// Describes the screen area of one block as a list of rectangles. The order matters: the first
    /// rectangle is treated as the top and the last as the bottom by the resize zones.
    /// </summary>
    public class clsBlockBounds
    {
        /// <summary>
        /// Holds Rectangle values boxed in an ArrayList, so each read needs a cast back to
        /// Rectangle.
        /// </summary>
        public System.Collections.ArrayList Rectangles;

        public clsBlockBounds()
        {
            Rectangles = new ArrayList();
        }

        /// <summary>
        /// Appends, so the call order decides which rectangle counts as the top and which as the
        /// bottom.
        /// </summary>
        public void AddRectangle(Rectangle rect)
        {
            Rectangles.Add(rect);
        }

        /// <summary>
        /// True when any rectangle holds the point. Rectangle.Contains includes the left and top
        /// edges but not the right and bottom ones, so (10,20,100,40) holds x from 10 to 109. An
        /// empty list gives false.
        /// </summary>
        public bool Contains(int x, int y)
        {
            foreach(Rectangle rect in Rectangles)
            {
                if(rect.Contains(x,y))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A strip 5 pixels high across the top of the first rectangle: (10,20,100,40) gives
        /// (10,20,100,5).
        /// </summary>
        public Rectangle UpperResizeZone()
        {
            if(Rectangles.Count > 0)
            {
                Rectangle r = (Rectangle)Rectangles[0];
                return new Rectangle(r.Left, r.Top, r.Width, 5);
            }
            else
            {
                // Rectangle.Empty has zero size, so its Contains is false for every point and no
                // resize cursor can show.
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// A strip 5 pixels high at the bottom of the last rectangle: (10,20,100,40) has Bottom 60
        /// and gives (10,55,100,5).
        /// </summary>
        public Rectangle LowerResizeZone()
        {
            if(Rectangles.Count > 0)
            {
                int i = Rectangles.Count-1;
                Rectangle r = (Rectangle)Rectangles[i];
                return new Rectangle(r.Left, r.Bottom - 5, r.Width, 5);
            }
            else
            {
                return Rectangle.Empty;
            }
        }
    }

    // a custom tab page to support themed backgrounds
    class ctrlTabPage : TabPage
    {
        /// <summary>
        /// Paints the whole page from (0,0) to its full size. With visual styles on, the themed tab
        /// body is drawn so the page matches its tab control; otherwise the plain Control system
        /// colour is used.
        /// </summary>
        protected override void OnPaintBackground( PaintEventArgs e )
        {
            if(System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported && System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsElementDefined(System.Windows.Forms.VisualStyles.VisualStyleElement.ToolBar.Button.Normal))
            {
                // Use VisualStyleRenderer to get the theme background
                System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer;
                renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.Tab.Body.Normal);
                renderer.DrawBackground(e.Graphics,new Rectangle(0, 0, this.Width, this.Height));
            }
            else
            {
                // Themed backgrounds not supported, so use the panel color
                e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Control, new Rectangle(0, 0, this.Width, this.Height));
            }
        }
    }


}
