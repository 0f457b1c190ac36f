/*
 * The second half of ImportOthersBackupsDialog: its constructor, the search for backups (the
 * user's own, or other users' kept here), the import of the chosen ones through the engine, and
 * "Add Another Location...".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SafetyNet;

namespace FrontEnd_DotNet
{
    public partial class ImportOthersBackupsDialog
    {
        /// <summary>
        /// Fields are set before search() runs at the end of construction, so the dialog opens
        /// already filled with whatever the engine finds. When importing your own backups
        /// (importingOthers false), columnHeader1 is removed from the list.
        /// </summary>
        public ImportOthersBackupsDialog(bool importingOthers)
        {
            InitializeComponent();
            this.importingOthers = importingOthers;
            alreadyFound = new List<String>();
            importResults = new List<ImportFilesResult>();
            listView1.Items.Clear();
            if (!importingOthers)
            {
                listView1.Columns.Remove(columnHeader1);
            }
            search();
        }

        /// <summary>
        /// Each found pair goes to addLoc as key and value. Afterwards the ItemChecked handler is
        /// called once by hand, so the Import button matches the items just added.
        /// </summary>
        private void search()
        {
            foreach (KeyValuePair<String, String> found in Engine.Instance.FindBackups(importingOthers))
            {
                addLoc(found.Key, found.Value);
            }
            // Adding checked items raises no ItemChecked under Mono, so the Import button is set here
            listView1_ItemChecked(null, null);
        }

        /// <summary>
        /// First collects every checked item, then imports them one at a time in list order. Each
        /// import is labelled with its place in the run: with 3 checked it reads "Step 2 of 3:
        /// Importing Backups", and with only 1 checked it is just "Importing Backups". Results are
        /// reported only when something was chosen, and the return value says whether anything was.
        /// </summary>
        private bool othersFinish()
        {
            List<ListViewItem> chosen = new List<ListViewItem>();
            String desc;
            int steps = 1;

            foreach (ListViewItem lvi in listView1.Items)
            {
                if (lvi.Checked)
                {
                    chosen.Add(lvi);
                }
            }

            foreach (ListViewItem lvi in chosen)
            {
                desc = "";
                if (chosen.Count > 1)
                {
                    desc += "Step " + steps.ToString() + " of " + chosen.Count.ToString() + ": ";
                }
                desc += "Importing Backups";
                // The item's Tag must be a String, because it is cast here, and its Text is passed
                // along with it.
                doImportOthers((String)lvi.Tag, lvi.Text, desc);
                steps++;
            }

            if (chosen.Count > 0)
            {
                othersReportResults();
            }
            return (chosen.Count > 0);
        }

        /// <summary>
        /// A BackgroundWorker DoWork handler, so it runs off the window's thread. e.Argument must
        /// be an ImportFilesResult. Either the byte count or the exception's message is written
        /// back into that same object. Catching here keeps a failure inside the result rather than
        /// in the worker's Error.
        /// </summary>
        private void importOthersFilesAsync(object sender, DoWorkEventArgs e)
        {
            ImportFilesResult ifr = (ImportFilesResult)e.Argument;
            try
            {
                ifr.bytesImported = Engine.Instance.ImportOthers(ifr.location, ifr.id);
            }
            catch (Exception ex)
            {
                ifr.errorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Same as importOthersFilesAsync, but for your own backups. Only the location is passed to
        /// the engine; there is no id.
        /// </summary>
        private void importMyFilesAsync(object sender, DoWorkEventArgs e)
        {
            ImportFilesResult ifr = (ImportFilesResult)e.Argument;
            try
            {
                ifr.bytesImported = Engine.Instance.ImportMine(ifr.location);
            }
            catch (Exception ex)
            {
                ifr.errorMessage = ex.Message;
            }
        }

        private void addAnotherLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A null folder means the chooser was cancelled, and nothing changes.
            String folder = DotNetUtils.ChooseFolder("Please choose the folder that holds the backups to import", this);
            if (folder == null)
            {
                return;
            }
            List<KeyValuePair<String, String>> found = Engine.Instance.FindBackupsIn(folder, importingOthers);
            foreach (KeyValuePair<String, String> loc in found)
            {
                addLoc(loc.Key, loc.Value);
            }
            // An empty folder is still listed, so that importing it says why it fails
            if (found.Count == 0 && !importingOthers)
            {
                // The location is added with a null key and the chosen folder as its value.
                addLoc(null, folder);
            }
            // Called for the same reason as in search(): the Import button has to follow the items
            // that were added.
            listView1_ItemChecked(null, null);
        }
    }
}
