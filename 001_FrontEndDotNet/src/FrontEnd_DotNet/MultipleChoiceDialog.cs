/*
 * Asks the user to pick one of several choices with radio buttons. result is the index chosen,
 * or -1 when the dialog is cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FrontEnd_DotNet
{
	public class MultipleChoiceDialog : Form
	{
		private Label messageLabel;
		private Panel choicesPanel;
		private Button okButton;
		private Button cancelButton;
		public int result;

		/// <summary>
		/// The label grows by the measured wrapped height of the message: a measure of 54 against
		/// the 18 designed gives grow = 36, and the panel moves down by that much. Each choice
		/// takes a 24-pixel row, and the first one is checked.
		/// </summary>
		public MultipleChoiceDialog(string[] choices, string message, string caption)
		{
			DotNetUtils.setupForm(this);
			InitializeComponent();
			result = -1;
			this.Text = caption;
			messageLabel.Text = message;
			int grow = TextRenderer.MeasureText(message, messageLabel.Font, new Size(messageLabel.Width, 0), TextFormatFlags.WordBreak).Height - messageLabel.Height;
			messageLabel.Height += grow;
			choicesPanel.Top += grow;
			int widen = 0;
			for (int i = 0; i < choices.Length; i++)
			{
				RadioButton radio = new RadioButton();
				radio.AutoSize = true;
				radio.Checked = i == 0;
				radio.Location = new Point(12, i * 24);
				radio.TabIndex = i;
				radio.Tag = i;
				radio.Text = choices[i];
				radio.UseVisualStyleBackColor = true;
				choicesPanel.Controls.Add(radio);
				// widen is how far the widest radio overflows the panel, counting its 12-pixel
				// left offset. It stays 0 if none overflows.
				widen = Math.Max(widen, 12 + radio.PreferredSize.Width - choicesPanel.Width);
			}
			// The panel was designed for 48 pixels. Three choices add 72 − 48 = 24, while one
			// choice takes 24 away.
			grow += choices.Length * 24 - choicesPanel.Height;
			choicesPanel.Height = choices.Length * 24;
			this.ClientSize = new Size(this.ClientSize.Width + widen, this.ClientSize.Height + grow);
		}

		/// <summary>
		/// Runs before the dialog closes with OK. The checked radio's Tag gives its index. Cancel
		/// never runs this, so result stays -1.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			foreach (RadioButton radio in choicesPanel.Controls)
			{
				if (radio.Checked)
				{
					result = (int)radio.Tag;
				}
			}
		}

		private void InitializeComponent()
		{
			this.messageLabel = new System.Windows.Forms.Label();
			this.choicesPanel = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.messageLabel.Location = new System.Drawing.Point(12, 12);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(336, 18);
			this.messageLabel.TabIndex = 3;
			// 
			// choicesPanel
			// 
			this.choicesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.choicesPanel.Location = new System.Drawing.Point(12, 38);
			this.choicesPanel.Name = "choicesPanel";
			this.choicesPanel.Size = new System.Drawing.Size(336, 48);
			this.choicesPanel.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(192, 96);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(273, 96);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// MultipleChoiceDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(360, 131);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.choicesPanel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MultipleChoiceDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
	}
}
