/*
 * A message with its details in a read-only scrolling text box, and OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FrontEnd_DotNet
{
	public class DialogWithTextBox : Form
	{
		private Label messageLabel;
		private TextBox detailsTextBox;
		private Button okButton;

		public DialogWithTextBox(string message, string details)
		{
			DotNetUtils.setupForm(this);
			InitializeComponent();
			messageLabel.Text = message;
			// The label keeps its width and wraps the message; grow is how much taller the wrapped
			// text is than the label's designed height (negative if shorter), so the text box
			// moves down and shrinks by it and the OK button stays put.
			int grow = TextRenderer.MeasureText(message, messageLabel.Font, new Size(messageLabel.Width, 0), TextFormatFlags.WordBreak).Height - messageLabel.Height;
			messageLabel.Height += grow;
			detailsTextBox.Top += grow;
			detailsTextBox.Height -= grow;
			// Bare "\n" is turned into "\r\n" for the multiline box, without doubling pairs that
			// are already there.
			detailsTextBox.Text = details.Replace("\r\n", "\n").Replace("\n", "\r\n");
			detailsTextBox.Select(0, 0);
		}

		private void InitializeComponent()
		{
			this.messageLabel = new System.Windows.Forms.Label();
			this.detailsTextBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.messageLabel.Location = new System.Drawing.Point(12, 12);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(416, 18);
			this.messageLabel.TabIndex = 2;
			// 
			// detailsTextBox
			// 
			this.detailsTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.detailsTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.detailsTextBox.Location = new System.Drawing.Point(12, 36);
			this.detailsTextBox.Multiline = true;
			this.detailsTextBox.Name = "detailsTextBox";
			this.detailsTextBox.ReadOnly = true;
			this.detailsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.detailsTextBox.Size = new System.Drawing.Size(416, 197);
			this.detailsTextBox.TabIndex = 1;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(353, 245);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// DialogWithTextBox
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(440, 280);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.detailsTextBox);
			this.Controls.Add(this.okButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 200);
			this.Name = "DialogWithTextBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DalnoVan";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
