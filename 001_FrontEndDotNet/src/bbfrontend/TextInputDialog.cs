/*
 * Asks the user for one line of text: a prompt, the text box and OK/Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FrontEnd_DotNet;

namespace bbfrontend
{
	public class TextInputDialog : Form
	{
		private Label promptLabel;
		public TextBox textBox;
		private Button okButton;
		private Button cancelButton;

		public TextInputDialog(string title, string prompt)
		{
			DotNetUtils.setupForm(this);
			InitializeComponent();
			this.Text = title;
			promptLabel.Text = prompt;
			// Wrapped height of the prompt at the label's width, minus the label's 18-pixel
			// height: a prompt measuring 44 pixels gives grow 26, and one under 18 gives a
			// negative grow that shrinks the dialog.
			int grow = TextRenderer.MeasureText(prompt.TrimEnd(), promptLabel.Font, new Size(promptLabel.Width, 0), TextFormatFlags.WordBreak).Height - promptLabel.Height;
			promptLabel.Height += grow;
			// The text box and buttons are anchored to the bottom, so they move down with it.
			this.ClientSize = new Size(this.ClientSize.Width, this.ClientSize.Height + grow);
		}

		private void InitializeComponent()
		{
			this.promptLabel = new System.Windows.Forms.Label();
			this.textBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// promptLabel
			// 
			this.promptLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.promptLabel.Location = new System.Drawing.Point(12, 12);
			this.promptLabel.Name = "promptLabel";
			this.promptLabel.Size = new System.Drawing.Size(336, 18);
			this.promptLabel.TabIndex = 3;
			// 
			// textBox
			// 
			this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox.Location = new System.Drawing.Point(12, 38);
			this.textBox.Name = "textBox";
			this.textBox.Size = new System.Drawing.Size(336, 20);
			this.textBox.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(192, 74);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(273, 74);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// TextInputDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(360, 109);
			this.Controls.Add(this.promptLabel);
			this.Controls.Add(this.textBox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TextInputDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
