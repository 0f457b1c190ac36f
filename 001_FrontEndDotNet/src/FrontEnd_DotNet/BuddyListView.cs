/*
 * Hosts a borderless, non-scrolling ListView that is much wider than this control, so a row of
 * tiles is clipped at the control's edges and the list slides sideways by moving its Location.
 * Callers test canScrollLeft or canScrollRight, then call scrollLeft or scrollRight. Each step is
 * one tile width or at least 100 pixels, and it stops at either end. A resize changes only the
 * list's height, so the current slide offset is kept.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace FrontEnd_DotNet
{
	public class BuddyListView : UserControl
	{

		//We need to put a ListView inside this control's boundaries
		//And if there are too many tiles at times, we'll slide them back and forth to conserve space
		private DoubleBufferedListView listView;
	
		/// <summary>
		/// If any setup step throws, the control is disposed before the exception is rethrown.
		/// </summary>
		public BuddyListView()
		{	

			try
			{		
				DotNetUtils.setupControl(this);

				// This call is required by the Windows Form Designer.
				InitializeComponent();

				listView = new DoubleBufferedListView();
				listView.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
				listView.FullRowSelect = false;
				listView.Scrollable = false;

				listView.BorderStyle = BorderStyle.None;
		
				listView.UseCompatibleStateImageBehavior = false;
			
				// The 10000-pixel width leaves room for tiles beyond the visible area; only the
				// height follows this control.
				listView.Size = new System.Drawing.Size(10000, this.Height);

				//Anchor it at 0,0 w/ top = 0 and left = 0...we actually want to move it around inside this control
				listView.Location = new Point(0,0);		

				this.Controls.Add(listView);
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		public ListView TheListView
		{
			get
			{
				return listView;
			}
		}

		public bool canScrollLeft()
		{
			return (listView.Location.X < 0);
		}

		public bool canScrollRight()
		{
			return rightMostBuddyLoc() > Width;
		}

		public int scrollAmount()
		{
			return Math.Max(100, listView.TileSize.Width);
		}

		public void scrollLeft()
		{
			// The step is capped by how far the list is pushed left, so X never rises above 0:
			// with X at -150 and a step of 100, the first call moves it to -50 and the next to 0.
			int delta = Math.Min(scrollAmount(), - listView.Left);
			listView.Location = new Point(listView.Location.X + delta, listView.Location.Y);
		}

		public void scrollRight()
		{
			//Scroll only while there are buddies to the right
			int delta = Math.Min(scrollAmount(), rightMostBuddyLoc() - Width);
			// When canScrollRight holds, the step is capped at the overflow, so the last tile ends
			// flush with the right edge: with Width 384 and a rightmost edge of 450, delta is 66.
			listView.Location = new Point(listView.Location.X - delta, listView.Location.Y);
		}

		private int rightMostBuddyLoc()
		{
			// The last item's right edge is in list coordinates, so adding the list's X offset
			// gives it in this control's coordinates; an empty list yields 0.
			return listView.Items.Count == 0? 0 : listView.Items[listView.Items.Count - 1].Bounds.Right + listView.Location.X;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
     

		#region Component Designer generated code
		private System.ComponentModel.Container components = null;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // BuddyListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "BuddyListView";
            this.Size = new System.Drawing.Size(384, 56);
            this.Resize += new System.EventHandler(this.BuddyListView_Resize);
            this.ResumeLayout(false);
		}
		#endregion

		private void BuddyListView_Resize(object sender, EventArgs e)
		{
			//Resizing a parent control just leaves each control doing what they specified in their Anchor properties.
			//So we gotta manually set the width of the ListView when we get a Resize event.
			if (listView != null)
			{
				//Don't adjust the X value, so we don't interfere with the positioning of the bar
				listView.Size = new Size(listView.Size.Width, Size.Height);
			}
		}

		private class DoubleBufferedListView : ListView
		{
			public DoubleBufferedListView()
			{
				try
				{
					if (SystemInformation.TerminalServerSession)
					{

						//We're in a Terminal Server session, which can do funny sorts of things with our double-buffered control.
					}
					else
					{
						//Set up the drawing to be all nice and smooth
						this.DoubleBuffered = true;
					}
				}
				catch
				{
					base.Dispose(true);
					throw;
				}
			}
		}
	}
}
