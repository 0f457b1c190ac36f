/*
 * The contents of the busy dialog: a spinner, the text of the work being done and a progress bar
 * (a marquee unless the work reports its progress).
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FrontEnd_DotNet
{
	/// <summary>
	/// Public so the busy dialog can set the text and switch the bar to Continuous for work that
	/// reports its progress.
	/// </summary>
	public class BusyPanel : UserControl
	{
		private PictureBox spinnerPicture;
		public Label messageLabel;
		public ProgressBar progressBar;

		public BusyPanel()
		{
			DotNetUtils.setupControl(this);
			InitializeComponent();
			// Set after InitializeComponent, which creates the picture box.
			spinnerPicture.Image = BBIcons.spinnerImage;
		}

		private void InitializeComponent()
		{
			this.spinnerPicture = new System.Windows.Forms.PictureBox();
			this.messageLabel = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			((System.ComponentModel.ISupportInitialize)(this.spinnerPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// spinnerPicture
			// 
			this.spinnerPicture.Location = new System.Drawing.Point(12, 14);
			this.spinnerPicture.Name = "spinnerPicture";
			this.spinnerPicture.Size = new System.Drawing.Size(16, 16);
			this.spinnerPicture.TabStop = false;
			// 
			// messageLabel
			// 
			this.messageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.messageLabel.AutoEllipsis = true;
			this.messageLabel.Location = new System.Drawing.Point(36, 12);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(272, 20);
			this.messageLabel.TabIndex = 0;
			this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.Location = new System.Drawing.Point(12, 42);
			this.progressBar.MarqueeAnimationSpeed = 50;
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(296, 18);
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.progressBar.TabIndex = 1;
			// 
			// BusyPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.spinnerPicture);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.progressBar);
			this.Name = "BusyPanel";
			this.Size = new System.Drawing.Size(320, 74);
			((System.ComponentModel.ISupportInitialize)(this.spinnerPicture)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
