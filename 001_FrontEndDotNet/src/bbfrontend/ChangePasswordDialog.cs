/*
 * Changes the account's password: the current password and the new one twice, rated as it is
 * typed. The account service takes the change, and the engine signs in with the new password.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FrontEnd_DotNet;
using SafetyNet;

namespace bbfrontend
{
	public class ChangePasswordDialog : Form
	{
		private Label oldPasswordLabel;
		private TextBox oldPasswordTextBox;
		private Label newPasswordLabel;
		private TextBox newPasswordTextBox;
		private Label strengthLabel;
		private Label newPasswordAgainLabel;
		private TextBox newPasswordAgainTextBox;
		private Label matchesLabel;
		private Button okButton;
		private Button cancelButton;
		private PasswordStrengthLabel passwordStrength;

		public ChangePasswordDialog()
		{
			DotNetUtils.setupForm(this);
			InitializeComponent();
			// Built after InitializeComponent because it needs the text boxes and labels created
			// there; it rates the new password against AccountService.MinPasswordLength.
			passwordStrength = new PasswordStrengthLabel(newPasswordTextBox, newPasswordAgainTextBox, strengthLabel, matchesLabel, AccountService.MinPasswordLength);
		}

		private unsafe void okButton_Click(object sender, EventArgs e)
		{
			// If checkMatches reports the two new-password boxes as not matching, the click does
			// nothing and no request is sent.
			if (!passwordStrength.checkMatches())
			{
				return;
			}
			// userName is read once so the same name goes to the service and to SetCredentials.
			string userName = Engine.Instance.UserName;
			AccountResult result = AccountService.ChangePassword(userName, oldPasswordTextBox.Text, newPasswordTextBox.Text);
			if (result == AccountResult.OK)
			{
				// The engine gets the new password only after the service accepts the change; on
				// any failure its credentials stay as they were.
				Engine.Instance.SetCredentials(userName, newPasswordTextBox.Text);
				Module1.ShowPasswordChangedMessage(Module1.windowsInterface);
				// Closes the dialog; every failure branch leaves it open for another try.
				DialogResult = DialogResult.OK;
			}
			else if (result == AccountResult.INCORRECT_PASSWORD)
			{
				Module1.ShowIncorrectPasswordMessage(Module1.windowsInterface);
			}
			else if (result == AccountResult.PASSWORD_TOO_SHORT)
			{
				Module1.ShowPasswordTooShortError(Module1.windowsInterface);
			}
			else
			{
				// Any other result, including a failed connection, shows the cannot-connect dialog
				// owned by this form.
				Module1.ShowCannotConnectDialog(Module1.windowsInterface, this);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// passwordStrength is disposed only on an explicit Dispose, not from a finalizer.
				passwordStrength.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.oldPasswordLabel = new System.Windows.Forms.Label();
			this.oldPasswordTextBox = new System.Windows.Forms.TextBox();
			this.newPasswordLabel = new System.Windows.Forms.Label();
			this.newPasswordTextBox = new System.Windows.Forms.TextBox();
			this.strengthLabel = new System.Windows.Forms.Label();
			this.newPasswordAgainLabel = new System.Windows.Forms.Label();
			this.newPasswordAgainTextBox = new System.Windows.Forms.TextBox();
			this.matchesLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// oldPasswordLabel
			// 
			this.oldPasswordLabel.AutoSize = true;
			this.oldPasswordLabel.Location = new System.Drawing.Point(12, 15);
			this.oldPasswordLabel.Name = "oldPasswordLabel";
			this.oldPasswordLabel.Size = new System.Drawing.Size(93, 13);
			this.oldPasswordLabel.TabIndex = 5;
			this.oldPasswordLabel.Text = "Current password:";
			// 
			// oldPasswordTextBox
			// 
			this.oldPasswordTextBox.Location = new System.Drawing.Point(172, 12);
			this.oldPasswordTextBox.Name = "oldPasswordTextBox";
			this.oldPasswordTextBox.Size = new System.Drawing.Size(160, 20);
			this.oldPasswordTextBox.TabIndex = 0;
			this.oldPasswordTextBox.UseSystemPasswordChar = true;
			// 
			// newPasswordLabel
			// 
			this.newPasswordLabel.AutoSize = true;
			this.newPasswordLabel.Location = new System.Drawing.Point(12, 45);
			this.newPasswordLabel.Name = "newPasswordLabel";
			this.newPasswordLabel.Size = new System.Drawing.Size(80, 13);
			this.newPasswordLabel.TabIndex = 6;
			this.newPasswordLabel.Text = "New password:";
			// 
			// newPasswordTextBox
			// 
			this.newPasswordTextBox.Location = new System.Drawing.Point(172, 42);
			this.newPasswordTextBox.Name = "newPasswordTextBox";
			this.newPasswordTextBox.Size = new System.Drawing.Size(160, 20);
			this.newPasswordTextBox.TabIndex = 1;
			this.newPasswordTextBox.UseSystemPasswordChar = true;
			// 
			// strengthLabel
			// 
			this.strengthLabel.AutoSize = true;
			this.strengthLabel.Location = new System.Drawing.Point(338, 45);
			this.strengthLabel.Name = "strengthLabel";
			this.strengthLabel.Size = new System.Drawing.Size(0, 13);
			this.strengthLabel.TabIndex = 7;
			// 
			// newPasswordAgainLabel
			// 
			this.newPasswordAgainLabel.AutoSize = true;
			this.newPasswordAgainLabel.Location = new System.Drawing.Point(12, 75);
			this.newPasswordAgainLabel.Name = "newPasswordAgainLabel";
			this.newPasswordAgainLabel.Size = new System.Drawing.Size(108, 13);
			this.newPasswordAgainLabel.TabIndex = 8;
			this.newPasswordAgainLabel.Text = "New password again:";
			// 
			// newPasswordAgainTextBox
			// 
			this.newPasswordAgainTextBox.Location = new System.Drawing.Point(172, 72);
			this.newPasswordAgainTextBox.Name = "newPasswordAgainTextBox";
			this.newPasswordAgainTextBox.Size = new System.Drawing.Size(160, 20);
			this.newPasswordAgainTextBox.TabIndex = 2;
			this.newPasswordAgainTextBox.UseSystemPasswordChar = true;
			// 
			// matchesLabel
			// 
			this.matchesLabel.AutoSize = true;
			this.matchesLabel.Location = new System.Drawing.Point(338, 75);
			this.matchesLabel.Name = "matchesLabel";
			this.matchesLabel.Size = new System.Drawing.Size(0, 13);
			this.matchesLabel.TabIndex = 9;
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(256, 108);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(337, 108);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// ChangePasswordDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(432, 143);
			this.Controls.Add(this.oldPasswordLabel);
			this.Controls.Add(this.oldPasswordTextBox);
			this.Controls.Add(this.newPasswordLabel);
			this.Controls.Add(this.newPasswordTextBox);
			this.Controls.Add(this.strengthLabel);
			this.Controls.Add(this.newPasswordAgainLabel);
			this.Controls.Add(this.newPasswordAgainTextBox);
			this.Controls.Add(this.matchesLabel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChangePasswordDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Change Password";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
