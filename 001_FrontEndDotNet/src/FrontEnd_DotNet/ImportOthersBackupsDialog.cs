/*
 * Lets the user pick backup locations from a checkbox list and import the checked ones, either as
 * their own backups or as another user's backups tagged with an id, as importingOthers decides.
 * Rows enter through addLoc, which drops repeated locations, and Import Backups stays enabled only
 * while some row is checked. On the own-backup path, mineFinish starts one BusyDialog per checked
 * location with a fresh ImportFilesResult, appends each record to importResults and builds the
 * summary from them. The dialog then closes with OK, or with Cancel when nothing was chosen.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Microsoft.Win32;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
#endregion

namespace FrontEnd_DotNet
{
    public partial class ImportOthersBackupsDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Picks the mode: when true, rows show id and location and Import runs othersFinish; when
        /// false, rows show only the location and Import runs mineFinish.
        /// </summary>
        bool importingOthers;
        private System.Windows.Forms.ListView listView1;
        /// <summary>
        /// Locations already listed, so addLoc never adds the same location twice, even under a
        /// different id.
        /// </summary>
        private List<String> alreadyFound;

        /// <summary>
        /// Outcome of one import; both report builders read a null errorMessage as success.
        /// </summary>
        class ImportFilesResult
        {
            public long bytesImported;
            public String errorMessage;
            public String location;
            public String id;
        }
        /// <summary>
        /// Appended by doImportMine and doImportOthers in call order, and read afterwards to build
        /// the summary messages.
        /// </summary>
        List<ImportFilesResult> importResults;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.LinkLabel refreshLink;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.LinkLabel addAnotherLink;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The location, not the id, becomes the row Tag, and is what mineFinish collects from
        /// checked rows; new rows start checked.
        /// </summary>
        private void addLoc(string id, string location)
        {
            if (alreadyFound.Contains(location))
            {
                return;
            }

            ListViewItem lvi = new ListViewItem();

            if (importingOthers)
            {
                lvi.Text = id;
                lvi.SubItems.Add(location);
            }
            else
            {
                lvi.Text = location;
            }
            lvi.Tag = location;
            lvi.Checked = true;
            alreadyFound.Add(location);
            listView1.Items.Add(lvi);
        }

        /// <summary>
        /// Builds one paragraph per result, then picks the heading from the counts: two successes
        /// and one failure give "Imports partially successful", only failures give "Imports
        /// failed", and anything else, including no results, gives "Imports successful".
        /// </summary>
        private void othersReportResults()
        {
            String buffer;
            String s;
            int successes;
            int failures;

            // Starts as null; concatenation treats null as empty, so with no results nothing
            // follows "Details:".
            s = null;
            failures = 0;
            successes = 0;

            foreach (ImportFilesResult ifr in importResults)
            {
                buffer = "";

                buffer += ifr.id + " - ";
                if (ifr.errorMessage != null)
                {
                    failures++;
                    buffer += "Failed: " + ifr.errorMessage + ". ";
                }
                else
                {
                    successes++;
                    buffer += "Success. ";
                }

                buffer += "Imported " + WindowsInterfaceHelper.fileSizeStringShort((ulong)ifr.bytesImported) + " of backups";

                s += buffer + "\n\n";
            }

            if (failures > 0 && successes == 0)
            {
                buffer = "Imports failed";
            }
            else if (failures > 0 && successes > 0)
            {
                buffer = "Imports partially successful";
            }
            else
            {
                buffer = "Imports successful";
            }
            buffer += ".\n\nDetails:\n\n";
            buffer += s;
            WindowsInterfaceHelper.instance().genericMessageBox(buffer, false, false, true);
        }

        /// <summary>
        /// Records the id so each report line can name whose backups it covers;
        /// importOthersFilesAsync is the worker.
        /// </summary>
        private void doImportOthers(String loc, String id, String desc)
        {
            ImportFilesResult ifr = new ImportFilesResult();
            ifr.location = loc;
            ifr.id = id;
            BusyDialog.ShowBusyDialog(new System.ComponentModel.DoWorkEventHandler(importOthersFilesAsync),
                ifr, ActiveForm, desc, true);
            importResults.Add(ifr);
        }

        /// <summary>
        /// Imports the checked locations in list order and shows one message summarising failures;
        /// returns false when nothing was checked.
        /// </summary>
        private bool mineFinish()
        {
            List<String> inDirs = new List<String>();
            String message;
            String desc;
            String buffer;

            message = null;

            int steps = 1;
            //scrape our data for the parameters we need
            foreach (ListViewItem lvi in listView1.Items)
            {
                if (lvi.Checked)
                {
                    inDirs.Add((String)lvi.Tag);
                }
            }

            foreach (String inDir in inDirs)
            {
                desc = "";
                // The prefix appears only for more than one location, e.g. "Step 2 of 3: Importing
                // Backups".
                if (inDirs.Count > 1)
                {
                    desc += "Step " + steps.ToString() + " of " + inDirs.Count.ToString() + ": ";
                }
                desc += "Importing Backups";
                doImportMine(inDir, desc);
                steps++;
            }

            if (inDirs.Count > 0)
            {
                buffer = "";
                // Becomes true once any result succeeded, which separates a partial failure from a
                // total one.
                bool partialSuccess = false;
                foreach (ImportFilesResult ifr in importResults)
                {
                    if (ifr.errorMessage != null)
                    {
                        buffer += "Failed to import data from " + ifr.location + ": " + ifr.errorMessage + "\n\n";
                    }
                    else
                    {
                        partialSuccess = true;
                    }
                }
                if (buffer.Length > 0)
                {
                    if (partialSuccess)
                    {
                        message = "Not all of the locations could be imported. Details:\n\n";
                        message += buffer;
                    }
                    else
                    {
                        message = "The data could not imported. Details:\n\n";
                        message += buffer;
                    }
                }
                else
                {
                    message = "Your backups were successfully reloaded. You can now restore your files as normal.\n\n" +
                        "The backup location will be automatically removed next time you restart DalnoVan";
                }
                WindowsInterfaceHelper.instance().genericMessageBox(message, false, false, true);
            }

            return (inDirs.Count > 0);
        }

        /// <summary>
        /// Passes a new record for loc to the busy dialog with importMyFilesAsync as the worker,
        /// then appends it so mineFinish can read its errorMessage.
        /// </summary>
        private void doImportMine(String loc, String desc)
        {
            ImportFilesResult ifr = new ImportFilesResult();
            ifr.location = loc;
            BusyDialog.ShowBusyDialog(new System.ComponentModel.DoWorkEventHandler(importMyFilesAsync), ifr, 
                ActiveForm, desc, true);
            importResults.Add(ifr);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Builds the layout: a checkbox list with Buddy and Location columns, Import Backups
        /// starting disabled, and Cancel bound to DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent() {
            ColumnHeader[] cols = null;
            label2 = new System.Windows.Forms.Label();
            refreshLink = new System.Windows.Forms.LinkLabel();
            listView1 = new System.Windows.Forms.ListView();
            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            columnHeader2 = new System.Windows.Forms.ColumnHeader();
            button2 = new System.Windows.Forms.Button();
            button3 = new System.Windows.Forms.Button();
            addAnotherLink = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // label2
            // 
            label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            label2.Location = new System.Drawing.Point(12, 9);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(340, 71);
            label2.TabIndex = 4;
            label2.Text = "Please choose the backups to import and press \"Import Backups\".\r\n\r\nPress \"Add Anot" + 
                "her Location\" to find other backups.";
            // 
            // refreshLink
            // 
            refreshLink.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            refreshLink.AutoSize = true;
            refreshLink.Location = new System.Drawing.Point(307, 267);
            refreshLink.Name = "refreshLink";
            refreshLink.Size = new System.Drawing.Size(44, 13);
            refreshLink.TabIndex = 3;
            refreshLink.TabStop = true;
            refreshLink.Text = "Refresh";
            refreshLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(refreshLink_LinkClicked);
            // 
            // listView1
            // 
            listView1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right));
            listView1.CheckBoxes = true;
            cols = new ColumnHeader[2];
            cols[0] = columnHeader1;
            cols[1] = columnHeader2;
            listView1.Columns.AddRange(cols);
            ListViewItem lvi = new ListViewItem(new string[] {
                    "somebuddy",
                    "C:\\some folder"}, -1);
            lvi.StateImageIndex = 0;
            listView1.Items.AddRange(new ListViewItem[] {
                    lvi});
            listView1.Location = new System.Drawing.Point(12, 83);
            listView1.Name = "listView1";
            listView1.Size = new System.Drawing.Size(340, 181);
            listView1.TabIndex = 1;
            listView1.UseCompatibleStateImageBehavior = false;
            listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "Buddy";
            columnHeader1.Width = 91;
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "Location";
            columnHeader2.Width = 240;
            // 
            // button2
            // 
            button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            button2.Enabled = false;
            button2.Location = new System.Drawing.Point(87, 309);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(105, 24);
            button2.TabIndex = 12;
            button2.Text = "Import Backups";
            button2.UseVisualStyleBackColor = true;
            button2.Click += new System.EventHandler(button2_Click);
            // 
            // button3
            // 
            button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            button3.Location = new System.Drawing.Point(198, 309);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(79, 24);
            button3.TabIndex = 13;
            button3.Text = "Cancel";
            button3.UseVisualStyleBackColor = true;
            // 
            // addAnotherLink
            // 
            addAnotherLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            addAnotherLink.AutoSize = true;
            addAnotherLink.Location = new System.Drawing.Point(12, 267);
            addAnotherLink.Name = "addAnotherLink";
            addAnotherLink.Size = new System.Drawing.Size(119, 13);
            addAnotherLink.TabIndex = 14;
            addAnotherLink.TabStop = true;
            addAnotherLink.Text = "Add Another Location...";
            addAnotherLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(addAnotherLink_LinkClicked);
            // 
            // ImportOthersBackupsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(364, 345);
            this.Controls.Add(addAnotherLink);
            this.Controls.Add(button3);
            this.Controls.Add(button2);
            this.Controls.Add(refreshLink);
            this.Controls.Add(label2);
            this.Controls.Add(listView1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportOthersBackupsDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DalnoVan - Import Backups";
            this.Load += new EventHandler(ImportOthersBackupsDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void refreshLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            search();
        }

        /// <summary>
        /// Closes the dialog on either path; when the finish method reports nothing checked, the
        /// user is told and the result is Cancel.
        /// </summary>
        private void button2_Click(object sender, System.EventArgs e) {
            bool success;
            if (importingOthers)
            {
                success = othersFinish();
            }
            else
            {
                success = mineFinish();
            }
            if (!success)
            {
                String buffer = "No backups were chosen to be imported.";
                WindowsInterfaceHelper.instance().genericMessageBox(buffer, false, false, true);
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
            else
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            this.Close();
        }

        /// <summary>
        /// Enables Import Backups only while at least one row is checked; if scanning the rows
        /// throws, the button is left enabled.
        /// </summary>
        private void listView1_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e) {
            bool check;
            try
            {
                check = false;
                foreach (ListViewItem lvi in listView1.Items)
                {
                    if (lvi.Checked)
                    {
                        check = true;
                        break;
                    }
                }
                button2.Enabled = check;
            }
            catch (Exception)
            {
                button2.Enabled = true;
            }
        }

        private void ImportOthersBackupsDialog_Load(object sender, System.EventArgs e) {
            // The direct call passes nulls, which the handler never reads, to set the button state
            // from the rows present at load.
            listView1.ItemChecked += new ItemCheckedEventHandler(listView1_ItemChecked);
            listView1_ItemChecked(null, null);
        }

        /// <summary>
        /// Designer components are released only on explicit disposal; the finally still disposes
        /// the base form if that throws.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                try {
                    if (components != null) 
                {
                        components.Dispose();
                    }
                }
                finally {
                    base.Dispose(disposing);
                }
            }
            else {
                base.Dispose(disposing);
            }
        }
    }
}
