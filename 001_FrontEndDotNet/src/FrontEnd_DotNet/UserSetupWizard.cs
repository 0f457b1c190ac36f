/*
 * The first-run account form: the user chooses a user name and a password for the new account.
 * While it shows, it is SingleInstanceController.setupDialog, so starting DalnoVan again brings it
 * to the front.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FrontEnd_DotNet
{
	/// <summary>
	/// RunUserSetupWizard makes a new instance for each attempt, fills both public text boxes
	/// before ShowDialog and reads them afterwards. OK and Cancel close the form through their
	/// DialogResult, and Enter and Esc work as well.
	/// </summary>
	public class UserSetupWizard : Form
	{
		private Label titleLabel;
		private Label introLabel;
		private Label userNameLabel;
		public TextBox userNameTextBox;
		private Label passwordLabel;
		public TextBox passwordTextBox;
		private Button okButton;
		private Button cancelButton;

		public UserSetupWizard()
		{
			DotNetUtils.setupForm(this);
			InitializeComponent();
			DotNetUtils.fontMakeBold(titleLabel);
		}

		private void UserSetupWizard_Load(object sender, EventArgs e)
		{
			SingleInstanceController.setupDialog = this;
		}

		private void UserSetupWizard_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Clears the shared slot only if it still points here, so a newer form that registered
			// itself stays set.
			if (SingleInstanceController.setupDialog == this)
			{
				SingleInstanceController.setupDialog = null;
			}
		}

		private void InitializeComponent()
		{
			this.titleLabel = new System.Windows.Forms.Label();
			this.introLabel = new System.Windows.Forms.Label();
			this.userNameLabel = new System.Windows.Forms.Label();
			this.userNameTextBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.Location = new System.Drawing.Point(12, 12);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(376, 20);
			this.titleLabel.TabIndex = 4;
			this.titleLabel.Text = "Welcome to DalnoVan";
			// 
			// introLabel
			// 
			this.introLabel.Location = new System.Drawing.Point(12, 36);
			this.introLabel.Name = "introLabel";
			this.introLabel.Size = new System.Drawing.Size(376, 38);
			this.introLabel.TabIndex = 5;
			this.introLabel.Text = "Please choose a user name and a password for your DalnoVan account.";
			// 
			// userNameLabel
			// 
			this.userNameLabel.Location = new System.Drawing.Point(12, 89);
			this.userNameLabel.Name = "userNameLabel";
			this.userNameLabel.Size = new System.Drawing.Size(96, 20);
			this.userNameLabel.TabIndex = 6;
			this.userNameLabel.Text = "User name:";
			// 
			// userNameTextBox
			// 
			this.userNameTextBox.Location = new System.Drawing.Point(112, 86);
			this.userNameTextBox.Name = "userNameTextBox";
			this.userNameTextBox.Size = new System.Drawing.Size(276, 20);
			this.userNameTextBox.TabIndex = 0;
			// 
			// passwordLabel
			// 
			this.passwordLabel.Location = new System.Drawing.Point(12, 121);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Size = new System.Drawing.Size(96, 20);
			this.passwordLabel.TabIndex = 7;
			this.passwordLabel.Text = "Password:";
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Location = new System.Drawing.Point(112, 118);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.PasswordChar = '*';
			this.passwordTextBox.Size = new System.Drawing.Size(276, 20);
			this.passwordTextBox.TabIndex = 1;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(232, 160);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(313, 160);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// UserSetupWizard
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(400, 195);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.introLabel);
			this.Controls.Add(this.userNameLabel);
			this.Controls.Add(this.userNameTextBox);
			this.Controls.Add(this.passwordLabel);
			this.Controls.Add(this.passwordTextBox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UserSetupWizard";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DalnoVan Setup";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UserSetupWizard_FormClosed);
			this.Load += new System.EventHandler(this.UserSetupWizard_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
