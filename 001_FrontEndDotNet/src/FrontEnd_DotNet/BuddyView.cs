/*
 * Shows backup partners in a ListView whose items carry each partner's key string in Tag.
 * Double-click and context-menu commands act on the first selected item and go to the chat object,
 * the properties dialog or the add flow. The view starts in Tile mode with DPI-scaled tiles, and
 * flipDebugMode swaps to a Details view with extra columns and back. update runs the refresh on
 * the UI thread whichever thread calls it, and addNewBackupLocation calls it after its dialog
 * closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace FrontEnd_DotNet
{
	public partial class BuddyView : UserControl
	{
		/// <summary>
		/// False means Tile view with the normal columns; flipDebugMode toggles it and rebuilds the
		/// columns to match.
		/// </summary>
		private bool buddyViewDebugMode = false;
		private ContextMenu buddyContext;
		private ListView listView;
		/// <summary>
		/// Set from outside this class; while it is null the Chat menu item does nothing.
		/// </summary>
		public JabberChat jabberChat;
		private System.Windows.Forms.MenuItem deleteBuddyBuddyViewContextMenuItem;
		private System.Windows.Forms.MenuItem addBuddyBuddyViewContextMenuItem;
		private System.Windows.Forms.MenuItem propertiesBuddyViewContextMenuItem;
		private System.Windows.Forms.MenuItem pauseResumeBuddyViewContextMenuItem;
		private MenuItem chatContextMenuItem;

		public BuddyView()
		{	

			try
			{		
				DotNetUtils.setupControl(this);

				// This call is required by the Windows Form Designer.
				InitializeComponent();
				TheListView.Items.Clear();

				TheListView.View = System.Windows.Forms.View.Tile;
				TheListView.LargeImageList = BuddyIconList.Instance.getImageList();

				DotNetUtils.SetDoubleBuffered(TheListView);
				// Scales the 160 by 53 tile to the display: at a ratio of 1.5 the tile is 240 by
				// 79, because the cast truncates 79.5.
				TheListView.TileSize = new Size((int)(160 * DotNetUtils.getScaleRatio(this).Width), (int)(53 * DotNetUtils.getScaleRatio(this).Height));

				addNormalColumns();

				//Set up the context menu for when you click on a user
				buddyContext = new ContextMenu();

				chatContextMenuItem = new MenuItem("Chat");
				chatContextMenuItem.Click += new EventHandler(chatContextMenuItem_Click);

				buddyContext.MenuItems.Add(chatContextMenuItem);
				// A menu item whose text is a single dash is drawn as a separator line.
				buddyContext.MenuItems.Add(new MenuItem("-"));

				addBuddyBuddyViewContextMenuItem = new System.Windows.Forms.MenuItem();
				addBuddyBuddyViewContextMenuItem.Text = "Add Buddy";
				addBuddyBuddyViewContextMenuItem.Click += new System.EventHandler(addBuddyBuddyViewContextMenuItem_Click);
				buddyContext.MenuItems.Add(addBuddyBuddyViewContextMenuItem);

				deleteBuddyBuddyViewContextMenuItem = new System.Windows.Forms.MenuItem();
				deleteBuddyBuddyViewContextMenuItem.Text = "Remove Buddy";
				deleteBuddyBuddyViewContextMenuItem.Click += new System.EventHandler(deleteBuddyBuddyViewContextMenuItem_Click);
				buddyContext.MenuItems.Add(deleteBuddyBuddyViewContextMenuItem);

				propertiesBuddyViewContextMenuItem = new System.Windows.Forms.MenuItem();
				propertiesBuddyViewContextMenuItem.Text = "Properties";
				propertiesBuddyViewContextMenuItem.Click += new System.EventHandler(propertiesBuddyViewContextMenuItem_Click);
				buddyContext.MenuItems.Add(propertiesBuddyViewContextMenuItem);

				pauseResumeBuddyViewContextMenuItem = new System.Windows.Forms.MenuItem();
				pauseResumeBuddyViewContextMenuItem.Text = "Pause";
				pauseResumeBuddyViewContextMenuItem.Click += new System.EventHandler(pauseResumeBuddyViewContextMenuItem_Click);
				buddyContext.MenuItems.Add(pauseResumeBuddyViewContextMenuItem);

				TheListView.ContextMenu = buddyContext;
				// The popup handler is attached to the menu itself, so it runs each time the menu
				// opens over the list.
				TheListView.ContextMenu.Popup += new EventHandler(buddyListViewContextMenu_popup);

			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		private ListView TheListView
		{
			get
			{
				return listView;
			}
		}

		/// <summary>
		/// The dialog is modal, so update runs only after it closes; a form shown with ShowDialog
		/// is not disposed on close, hence the explicit Dispose.
		/// </summary>
		public void addNewBackupLocation()
		{
			AddBackupLocation addBackupLocationWindow = new AddBackupLocation();
			addBackupLocationWindow.ShowDialog(this);
			addBackupLocationWindow.Dispose();

			update();
		}

		public void flipDebugMode()
		{
			buddyViewDebugMode = !buddyViewDebugMode;
			if (buddyViewDebugMode)
			{
				listView.View = System.Windows.Forms.View.Details;
				addDebugColumns();
			}
			else
			{				
				listView.View = System.Windows.Forms.View.Tile;
				addNormalColumns();
			}
		}
		
		/// <summary>
		/// Clearing first keeps columns from piling up when the view is switched back and forth.
		/// </summary>
		public void addDebugColumns()
		{
			TheListView.Columns.Clear();
			TheListView.Columns.Add("Name");
			TheListView.Columns.Add("Online");
			TheListView.Columns.Add("Paused");
			TheListView.Columns.Add("Synced");
			TheListView.Columns.Add("Space Left");
			TheListView.Columns.Add("Synced");
			TheListView.Columns.Add("PublicTCP");
			TheListView.Columns.Add("PrivateTCP");
			TheListView.Columns.Add("RDHP");
		}

		/// <summary>
		/// This is the three-column set the control is created with and returns to when debug mode
		/// is switched off.
		/// </summary>
		public void addNormalColumns()
		{
			TheListView.Columns.Clear();
			TheListView.Columns.Add("Name");
			TheListView.Columns.Add("Online");
			TheListView.Columns.Add("Space Left");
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
			this.listView = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView.Location = new System.Drawing.Point(0, 0);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(209, 424);
			this.listView.TabIndex = 0;
			this.listView.TileSize = new System.Drawing.Size(175, 30);
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Tile;
			this.listView.DoubleClick += new System.EventHandler(this.TheListView_DoubleClick);
			// 
			// BuddyView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.listView);
			this.Name = "BuddyView";
			this.Size = new System.Drawing.Size(209, 424);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		///  Called when there is a new Buddy to display
		///  It's probably done doing stuff, because it returns control from the GUI thread
		///  
		///  However, the GUI thread might still do stuff later if it weren't done yet.
		/// </summary>
		public void update()
		{
            // Off the owning thread, Invoke blocks the caller until _update has run on the thread
            // that owns this control; on that thread the call is made directly.
			if (!InvokeRequired)
			{
				_update();
			}
			else
			{
				DelClass.NoArgsDelegate function = new DelClass.NoArgsDelegate(this._update);
                Invoke( function );
			}
		}

		private void addBuddyBuddyViewContextMenuItem_Click(object sender, System.EventArgs e)
		{
			ListView.SelectedListViewItemCollection selecteditems = TheListView.SelectedItems;
			
			// Only a single selection can be promoted; no selection or several selected items fall
			// through to the add dialog.
			if (selecteditems.Count == 1)
			{
				string rawpubkey = (string)selecteditems[0].Tag;
				// Keys with the 13-character marker ____incoming# mark incoming-only partners;
				// Substring(13) strips the marker, so ____incoming#k1 becomes k1.
				if (rawpubkey.StartsWith(incomingMarker))
				{
					makeIncomingOnlyBuddyFullBuddy(rawpubkey.Substring(13));
				}
				else
				{
					addNewBackupLocation();
				}
			}
			else
			{
				addNewBackupLocation();
			}
		}

		private void propertiesBuddyViewContextMenuItem_Click(object sender, System.EventArgs e)
		{
			ListView.SelectedListViewItemCollection selecteditems = TheListView.SelectedItems;
			// With several items selected, only the first one's key is used.
			if (selecteditems.Count > 0)
			{
				string pubkey = (string)selecteditems[0].Tag;
				BuddyPropertiesDialog.ShowAsDialog(FindForm(), pubkey);
			}
		}

		private void chatContextMenuItem_Click(object sender, System.EventArgs e)
		{
			ListView.SelectedListViewItemCollection selecteditems = TheListView.SelectedItems;
			
			if (selecteditems.Count > 0)
			{
				string pubkey = (string)selecteditems[0].Tag;

				// Without a chat object attached, choosing Chat has no effect.
				if (jabberChat != null)
				{
					jabberChat.StartChat(pubkey);
				}
			}
		}

		private void TheListView_DoubleClick(object sender, EventArgs e)
		{
			ListView.SelectedListViewItemCollection selecteditems = TheListView.SelectedItems;
			if (selecteditems.Count > 0)
			{
				string userpubkey = (string)selecteditems[0].Tag;
				// Items whose Tag is null are ignored.
				if (userpubkey != null)
				{
					BuddyPropertiesDialog.ShowAsDialog(FindForm(), userpubkey);
				}
			}
		}
	}
}
