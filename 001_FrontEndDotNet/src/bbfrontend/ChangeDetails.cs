/*
 * Changes the account's e-mail: the new e-mail and the current password go to the account
 * service; the dialog stays open until the change is made or cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FrontEnd_DotNet;
using SafetyNet;

namespace bbfrontend
{
	public class ChangeDetails : Form
	{
		private Label emailLabel;
		private TextBox emailTextBox;
		private Label passwordLabel;
		private TextBox passwordTextBox;
		private Button okButton;
		private Button cancelButton;

		public ChangeDetails()
		{
			DotNetUtils.setupForm(this);
			InitializeComponent();
		}

		private unsafe void okButton_Click(object sender, EventArgs e)
		{
			// The password is checked by the account service, not locally; both fields are sent
			// exactly as typed.
			AccountResult result = AccountService.ChangeEmail(Engine.Instance.UserName, passwordTextBox.Text, emailTextBox.Text);
			if (result == AccountResult.OK)
			{
				Module1.ShowEmailChangedMessage(Module1.windowsInterface);
				// Setting DialogResult closes the modal dialog; the other branches leave it open
				// so the user can retry or cancel.
				DialogResult = DialogResult.OK;
			}
			else if (result == AccountResult.INCORRECT_PASSWORD)
			{
				Module1.ShowIncorrectPasswordMessage(Module1.windowsInterface);
			}
			else
			{
				// Any result other than OK or INCORRECT_PASSWORD is shown as a connection failure,
				// in a dialog owned by this form.
				Module1.ShowCannotConnectDialog(Module1.windowsInterface, this);
			}
		}

		private void InitializeComponent()
		{
			this.emailLabel = new System.Windows.Forms.Label();
			this.emailTextBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// emailLabel
			// 
			this.emailLabel.AutoSize = true;
			this.emailLabel.Location = new System.Drawing.Point(12, 15);
			this.emailLabel.Name = "emailLabel";
			this.emailLabel.Size = new System.Drawing.Size(60, 13);
			this.emailLabel.TabIndex = 4;
			this.emailLabel.Text = "New email:";
			// 
			// emailTextBox
			// 
			this.emailTextBox.Location = new System.Drawing.Point(120, 12);
			this.emailTextBox.Name = "emailTextBox";
			this.emailTextBox.Size = new System.Drawing.Size(200, 20);
			this.emailTextBox.TabIndex = 0;
			// 
			// passwordLabel
			// 
			this.passwordLabel.AutoSize = true;
			this.passwordLabel.Location = new System.Drawing.Point(12, 45);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Size = new System.Drawing.Size(56, 13);
			this.passwordLabel.TabIndex = 5;
			this.passwordLabel.Text = "Password:";
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Location = new System.Drawing.Point(120, 42);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.Size = new System.Drawing.Size(200, 20);
			this.passwordTextBox.TabIndex = 1;
			this.passwordTextBox.UseSystemPasswordChar = true;
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(164, 78);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(245, 78);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// ChangeDetails
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(332, 113);
			this.Controls.Add(this.emailLabel);
			this.Controls.Add(this.emailTextBox);
			this.Controls.Add(this.passwordLabel);
			this.Controls.Add(this.passwordTextBox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChangeDetails";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Change Email";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
