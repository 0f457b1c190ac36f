/*
 * Tells the user that DalnoVan cannot connect, with OK and, when asked for, a link to the
 * connection help page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FrontEnd_DotNet
{
	public class CannotConnectSuperNode : Form
	{
		private PictureBox warningPicture;
		private Label messageLabel;
		private LinkLabel connectionHelpLink;
		private Button okButton;

		public CannotConnectSuperNode(string message, bool showConnectionHelp)
		{
			DotNetUtils.setupForm(this);
			InitializeComponent();
			warningPicture.Image = SystemIcons.Warning.ToBitmap();
			messageLabel.Text = message;
			if (!showConnectionHelp)
			{
				this.Controls.Remove(connectionHelpLink);
			}
			// Grows the label to fit the message wrapped at its width, never below 32 px: a
			// message 60 px high gives grow = 60 - 32 = 28, a short one 32 - 32 = 0.
			int grow = Math.Max(32, TextRenderer.MeasureText(message, messageLabel.Font, new Size(messageLabel.Width, 0), TextFormatFlags.WordBreak).Height) - messageLabel.Height;
			messageLabel.Height += grow;
			// The form grows by the same amount, so the link and the OK button, anchored to the
			// bottom, move down with it.
			this.ClientSize = new Size(this.ClientSize.Width, this.ClientSize.Height + grow);
		}

		private void connectionHelpLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			DotNetUtils.OpenHelpWebPage(HelpURLs.ConnectionHelp);
		}

		private void InitializeComponent()
		{
			this.warningPicture = new System.Windows.Forms.PictureBox();
			this.messageLabel = new System.Windows.Forms.Label();
			this.connectionHelpLink = new System.Windows.Forms.LinkLabel();
			this.okButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.warningPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// warningPicture
			// 
			this.warningPicture.Location = new System.Drawing.Point(12, 12);
			this.warningPicture.Name = "warningPicture";
			this.warningPicture.Size = new System.Drawing.Size(32, 32);
			this.warningPicture.TabStop = false;
			// 
			// messageLabel
			// 
			this.messageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.messageLabel.Location = new System.Drawing.Point(56, 12);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(312, 32);
			this.messageLabel.TabIndex = 2;
			// 
			// connectionHelpLink
			// 
			this.connectionHelpLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.connectionHelpLink.AutoSize = true;
			this.connectionHelpLink.Location = new System.Drawing.Point(56, 54);
			this.connectionHelpLink.Name = "connectionHelpLink";
			this.connectionHelpLink.TabIndex = 1;
			this.connectionHelpLink.TabStop = true;
			this.connectionHelpLink.Text = "Help with connection problems";
			this.connectionHelpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.connectionHelpLink_LinkClicked);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(293, 84);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// CannotConnectSuperNode
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(380, 119);
			this.Controls.Add(this.warningPicture);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.connectionHelpLink);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CannotConnectSuperNode";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DalnoVan - Cannot Connect";
			((System.ComponentModel.ISupportInitialize)(this.warningPicture)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
