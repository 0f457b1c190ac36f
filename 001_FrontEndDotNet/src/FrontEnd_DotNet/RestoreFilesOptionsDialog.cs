/*
 * Asks where to restore files to (their original location or another folder) and which version
 * (the newest, or as it was at a date and time). Options holds the answer after OK.
 */
using System;
using System.Windows.Forms;

namespace FrontEnd_DotNet
{
	public class RestoreFilesOptionsDialog : Form
	{
		public class RestoreOptions
		{
			// null or empty: the original location
			public string RestoreTo;
			// DateTime.MaxValue: the newest version
			public DateTime RestoreWhen = DateTime.MaxValue;
		}

		/// <summary>
		/// Handed out by Options; it keeps its defaults, original location and newest version,
		/// until OK is pressed.
		/// </summary>
		private RestoreOptions options = new RestoreOptions();
		private GroupBox groupBox1;
		private RadioButton originalRadio;
		private RadioButton folderRadio;
		private TextBox folderTextBox;
		private Button browseButton;
		private GroupBox groupBox2;
		private RadioButton newestRadio;
		private RadioButton dateRadio;
		private DateTimePicker datePicker;
		private Button okButton;
		private Button cancelButton;

		public RestoreFilesOptionsDialog()
		{
			DotNetUtils.setupForm(this);
			InitializeComponent();
			// The picker starts at the current time, and updateControls sets the enabled states to
			// match the designer's default choices.
			datePicker.Value = DateTime.Now;
			updateControls(null, null);
		}

		public RestoreOptions Options
		{
			get { return options; }
		}

		private void updateControls(object sender, EventArgs e)
		{
			folderTextBox.Enabled = folderRadio.Checked;
			browseButton.Enabled = folderRadio.Checked;
			datePicker.Enabled = dateRadio.Checked;
			// OK stays disabled while another folder is chosen and the folder box holds only
			// spaces or nothing.
			okButton.Enabled = !folderRadio.Checked || folderTextBox.Text.Trim().Length > 0;
		}

		private void browseButton_Click(object sender, EventArgs e)
		{
			string folder = DotNetUtils.ChooseFolder("Please choose the folder to restore the files to", this, true);
			if (folder != null)
			{
				folderTextBox.Text = folder;
			}
		}

		/// <summary>
		/// OK carries DialogResult.OK, so the dialog closes after this handler has filled Options;
		/// the folder is trimmed, and a choice that is not selected is written as its default.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			options.RestoreTo = folderRadio.Checked ? folderTextBox.Text.Trim() : null;
			options.RestoreWhen = dateRadio.Checked ? datePicker.Value : DateTime.MaxValue;
		}

		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.originalRadio = new System.Windows.Forms.RadioButton();
			this.folderRadio = new System.Windows.Forms.RadioButton();
			this.folderTextBox = new System.Windows.Forms.TextBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.newestRadio = new System.Windows.Forms.RadioButton();
			this.dateRadio = new System.Windows.Forms.RadioButton();
			this.datePicker = new System.Windows.Forms.DateTimePicker();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.originalRadio);
			this.groupBox1.Controls.Add(this.folderRadio);
			this.groupBox1.Controls.Add(this.folderTextBox);
			this.groupBox1.Controls.Add(this.browseButton);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(343, 100);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Restore the files to";
			// 
			// originalRadio
			// 
			this.originalRadio.AutoSize = true;
			this.originalRadio.Checked = true;
			this.originalRadio.Location = new System.Drawing.Point(12, 20);
			this.originalRadio.Name = "originalRadio";
			this.originalRadio.Size = new System.Drawing.Size(104, 17);
			this.originalRadio.TabIndex = 0;
			this.originalRadio.TabStop = true;
			this.originalRadio.Text = "Original location";
			this.originalRadio.CheckedChanged += new System.EventHandler(this.updateControls);
			// 
			// folderRadio
			// 
			this.folderRadio.AutoSize = true;
			this.folderRadio.Location = new System.Drawing.Point(12, 44);
			this.folderRadio.Name = "folderRadio";
			this.folderRadio.Size = new System.Drawing.Size(98, 17);
			this.folderRadio.TabIndex = 1;
			this.folderRadio.Text = "Another folder:";
			this.folderRadio.CheckedChanged += new System.EventHandler(this.updateControls);
			// 
			// folderTextBox
			// 
			this.folderTextBox.Location = new System.Drawing.Point(30, 67);
			this.folderTextBox.Name = "folderTextBox";
			this.folderTextBox.Size = new System.Drawing.Size(215, 20);
			this.folderTextBox.TabIndex = 2;
			this.folderTextBox.TextChanged += new System.EventHandler(this.updateControls);
			// 
			// browseButton
			// 
			this.browseButton.Location = new System.Drawing.Point(251, 65);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(80, 23);
			this.browseButton.TabIndex = 3;
			this.browseButton.Text = "Browse...";
			this.browseButton.UseVisualStyleBackColor = true;
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.newestRadio);
			this.groupBox2.Controls.Add(this.dateRadio);
			this.groupBox2.Controls.Add(this.datePicker);
			this.groupBox2.Location = new System.Drawing.Point(12, 120);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(343, 74);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Restore the version";
			// 
			// newestRadio
			// 
			this.newestRadio.AutoSize = true;
			this.newestRadio.Checked = true;
			this.newestRadio.Location = new System.Drawing.Point(12, 20);
			this.newestRadio.Name = "newestRadio";
			this.newestRadio.Size = new System.Drawing.Size(98, 17);
			this.newestRadio.TabIndex = 0;
			this.newestRadio.TabStop = true;
			this.newestRadio.Text = "Newest version";
			this.newestRadio.CheckedChanged += new System.EventHandler(this.updateControls);
			// 
			// dateRadio
			// 
			this.dateRadio.AutoSize = true;
			this.dateRadio.Location = new System.Drawing.Point(12, 45);
			this.dateRadio.Name = "dateRadio";
			this.dateRadio.Size = new System.Drawing.Size(86, 17);
			this.dateRadio.TabIndex = 1;
			this.dateRadio.Text = "As it was on:";
			this.dateRadio.CheckedChanged += new System.EventHandler(this.updateControls);
			// 
			// datePicker
			// 
			this.datePicker.CustomFormat = "d MMM yyyy HH:mm";
			this.datePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.datePicker.Location = new System.Drawing.Point(130, 43);
			this.datePicker.Name = "datePicker";
			this.datePicker.Size = new System.Drawing.Size(200, 20);
			this.datePicker.TabIndex = 2;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(199, 204);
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
			this.cancelButton.Location = new System.Drawing.Point(280, 204);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// RestoreFilesOptionsDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(367, 239);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RestoreFilesOptionsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DalnoVan - Restore Files";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
