/*
 * The properties of a backup location or buddy: its id or folder, name, icon, whether it is
 * online and paused, and its space left. OK saves the name and the icon. An incoming-only partner
 * (key marked "____incoming#") is only shown: it is not one of the user's locations.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SafetyNet;

namespace FrontEnd_DotNet
{
	public class BuddyPropertiesDialog : Form
	{
		/// <summary>
		/// A key with this prefix names an incoming-only partner, and the rest of the key is its
		/// id.
		/// </summary>
		private const string incomingMarker = "____incoming#";

		private Label idLabel;
		private Label idValueLabel;
		private Label nameLabel;
		private TextBox nameTextBox;
		private Label onlineLabel;
		private Label onlineValueLabel;
		private Label pausedLabel;
		private Label pausedValueLabel;
		private Label spaceLabel;
		private Label spaceValueLabel;
		private Label iconLabel;
		private PictureBox iconPictureBox;
		private Panel iconsPanel;
		private Button okButton;
		private Button cancelButton;
		private BuddyIconChooserListView icons;
		private LocationInfo location;

		/// <summary>
		/// Shows the properties of the location or buddy with that key, unless it has gone.
		/// </summary>
		public static void ShowAsDialog(Form owner, string pubkey)
		{
			// "____incoming#abc" gives id "abc" with incoming true. Matching on both id and
			// IncomingOnly keeps an incoming partner apart from a location with the same id.
			bool incoming = pubkey.StartsWith(incomingMarker);
			string id = incoming ? pubkey.Substring(incomingMarker.Length) : pubkey;
			LocationInfo location = Engine.Instance.Locations().Find(l => l.Id == id && l.IncomingOnly == incoming);

			// A location that is no longer listed shows nothing.
			if (location != null)
			{
				BuddyPropertiesDialog dialog = new BuddyPropertiesDialog(location);
				dialog.ShowDialog(owner);
				// A form shown with ShowDialog is not disposed on close, so it is disposed here.
				dialog.Dispose();
			}
		}

		private BuddyPropertiesDialog(LocationInfo location)
		{
			this.location = location;
			DotNetUtils.setupForm(this);
			InitializeComponent();

			Text = location.Name + " Properties";
			idLabel.Text = location.Local ? "Folder:" : "Buddy ID:";
			idValueLabel.Text = location.Local ? location.Folder : location.Id;
			nameTextBox.Text = location.Name;
			onlineValueLabel.Text = location.Online ? "Yes" : "No";
			pausedValueLabel.Text = location.Paused ? "Yes" : "No";
			// A negative value means the space is unknown; otherwise the value is at least 0, so
			// the cast to ulong keeps it.
			spaceValueLabel.Text = location.SpaceLeft < 0 ? "Unknown" : WindowsInterfaceHelper.fileSizeStringShort((ulong)location.SpaceLeft);

			icons = new BuddyIconChooserListView(BuddyIconList.Instance, (BuddyIconList.BuddyIconId)location.Icon, iconPictureBox);
			icons.Dock = DockStyle.Fill;
			iconsPanel.Controls.Add(icons);

			// For an incoming-only partner the name is read-only and the icons are hidden, and OK
			// saves nothing.
			if (location.IncomingOnly)
			{
				nameTextBox.ReadOnly = true;
				iconsPanel.Visible = false;
				idValueLabel.Text = location.Id + " (backs up here)";
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// okButton's DialogResult closes the form after this handler runs, whether or not
			// anything was saved.
			if (!location.IncomingOnly)
			{
				Engine.Instance.SetLocationDetails(location.Id, nameTextBox.Text.Trim(), (int)icons.getSelectedIcon());
			}
		}

		private void InitializeComponent()
		{
			this.idLabel = new System.Windows.Forms.Label();
			this.idValueLabel = new System.Windows.Forms.Label();
			this.nameLabel = new System.Windows.Forms.Label();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.onlineLabel = new System.Windows.Forms.Label();
			this.onlineValueLabel = new System.Windows.Forms.Label();
			this.pausedLabel = new System.Windows.Forms.Label();
			this.pausedValueLabel = new System.Windows.Forms.Label();
			this.spaceLabel = new System.Windows.Forms.Label();
			this.spaceValueLabel = new System.Windows.Forms.Label();
			this.iconLabel = new System.Windows.Forms.Label();
			this.iconPictureBox = new System.Windows.Forms.PictureBox();
			this.iconsPanel = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// idLabel
			// 
			this.idLabel.Location = new System.Drawing.Point(12, 15);
			this.idLabel.Name = "idLabel";
			this.idLabel.Size = new System.Drawing.Size(92, 20);
			this.idLabel.TabIndex = 0;
			// 
			// idValueLabel
			// 
			this.idValueLabel.AutoEllipsis = true;
			this.idValueLabel.Location = new System.Drawing.Point(110, 15);
			this.idValueLabel.Name = "idValueLabel";
			this.idValueLabel.Size = new System.Drawing.Size(318, 20);
			this.idValueLabel.TabIndex = 1;
			// 
			// nameLabel
			// 
			this.nameLabel.Location = new System.Drawing.Point(12, 44);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(92, 20);
			this.nameLabel.TabIndex = 2;
			this.nameLabel.Text = "Name:";
			// 
			// nameTextBox
			// 
			this.nameTextBox.Location = new System.Drawing.Point(110, 41);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Size = new System.Drawing.Size(318, 20);
			this.nameTextBox.TabIndex = 3;
			// 
			// onlineLabel
			// 
			this.onlineLabel.Location = new System.Drawing.Point(12, 73);
			this.onlineLabel.Name = "onlineLabel";
			this.onlineLabel.Size = new System.Drawing.Size(92, 20);
			this.onlineLabel.TabIndex = 4;
			this.onlineLabel.Text = "Online:";
			// 
			// onlineValueLabel
			// 
			this.onlineValueLabel.Location = new System.Drawing.Point(110, 73);
			this.onlineValueLabel.Name = "onlineValueLabel";
			this.onlineValueLabel.Size = new System.Drawing.Size(318, 20);
			this.onlineValueLabel.TabIndex = 5;
			// 
			// pausedLabel
			// 
			this.pausedLabel.Location = new System.Drawing.Point(12, 97);
			this.pausedLabel.Name = "pausedLabel";
			this.pausedLabel.Size = new System.Drawing.Size(92, 20);
			this.pausedLabel.TabIndex = 6;
			this.pausedLabel.Text = "Paused:";
			// 
			// pausedValueLabel
			// 
			this.pausedValueLabel.Location = new System.Drawing.Point(110, 97);
			this.pausedValueLabel.Name = "pausedValueLabel";
			this.pausedValueLabel.Size = new System.Drawing.Size(318, 20);
			this.pausedValueLabel.TabIndex = 7;
			// 
			// spaceLabel
			// 
			this.spaceLabel.Location = new System.Drawing.Point(12, 121);
			this.spaceLabel.Name = "spaceLabel";
			this.spaceLabel.Size = new System.Drawing.Size(92, 20);
			this.spaceLabel.TabIndex = 8;
			this.spaceLabel.Text = "Space left:";
			// 
			// spaceValueLabel
			// 
			this.spaceValueLabel.Location = new System.Drawing.Point(110, 121);
			this.spaceValueLabel.Name = "spaceValueLabel";
			this.spaceValueLabel.Size = new System.Drawing.Size(318, 20);
			this.spaceValueLabel.TabIndex = 9;
			// 
			// iconLabel
			// 
			this.iconLabel.Location = new System.Drawing.Point(12, 150);
			this.iconLabel.Name = "iconLabel";
			this.iconLabel.Size = new System.Drawing.Size(92, 20);
			this.iconLabel.TabIndex = 10;
			this.iconLabel.Text = "Icon:";
			// 
			// iconPictureBox
			// 
			this.iconPictureBox.Location = new System.Drawing.Point(12, 174);
			this.iconPictureBox.Name = "iconPictureBox";
			this.iconPictureBox.Size = new System.Drawing.Size(48, 48);
			this.iconPictureBox.TabIndex = 11;
			this.iconPictureBox.TabStop = false;
			// 
			// iconsPanel
			// 
			this.iconsPanel.Location = new System.Drawing.Point(110, 150);
			this.iconsPanel.Name = "iconsPanel";
			this.iconsPanel.Size = new System.Drawing.Size(318, 220);
			this.iconsPanel.TabIndex = 12;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(272, 385);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 13;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(353, 385);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 14;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// BuddyPropertiesDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(440, 420);
			this.Controls.Add(this.idLabel);
			this.Controls.Add(this.idValueLabel);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.nameTextBox);
			this.Controls.Add(this.onlineLabel);
			this.Controls.Add(this.onlineValueLabel);
			this.Controls.Add(this.pausedLabel);
			this.Controls.Add(this.pausedValueLabel);
			this.Controls.Add(this.spaceLabel);
			this.Controls.Add(this.spaceValueLabel);
			this.Controls.Add(this.iconLabel);
			this.Controls.Add(this.iconPictureBox);
			this.Controls.Add(this.iconsPanel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BuddyPropertiesDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Properties";
			((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
