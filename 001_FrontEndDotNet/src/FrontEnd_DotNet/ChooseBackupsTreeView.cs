/*
 * A WinForms control that shows a lazily loaded, checkbox file-system tree for choosing what to
 * back up, and keeps a running file count and byte total for the choice. The constructor
 * subscribes to the BackupChangesManager. Before apply, reset or release, the size work is
 * cancelled. After apply or reset, the tree is rebuilt through init and the size work restarts.
 * User checks and expansions are intercepted and routed through fsList, warnings and selectTree.
 * Totals land in fileSizeCount and fileSizeBytes, and a 50 ms UI timer copies them into the label
 * until runFileSizeThread is cleared.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SafetyNet.BackupSets;
using DalnoVan.MiscControls;
using System.Threading;
using System.Drawing;

namespace FrontEnd_DotNet
{
    /// <summary>
    /// Use this if you want the super-fast delayed tree-loading.
    /// </summary>
    public partial class ChooseBackupsTreeView : UserControl
    {
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private ToolStripMenuItem canOnlyChangePropertiesOnBackedUpFoldersToolStripMenuItem;
        /// <summary>
        /// These hold the two design-time menu items after the constructor empties the strip.
        /// </summary>
        protected ToolStripItem disabledCtx, propertiesCtx;
        
        // Never create an instance of this object without passing in one of these...
        protected BackupChangesManager _backupChanges; 
        
        // These two fields are set by the background thread, but only read by this one, so no locks or anything
        protected long fileSizeCount, fileSizeBytes;
        protected Label fileSizeLabel;
        protected PictureBox spinner;
        SpecialTreeView treeView1;
        protected System.Windows.Forms.Timer updateFileSizesTimer;
        public delegate void ChangesMadeDelegate();
        public event ChangesMadeDelegate ChangesMade;
        Thread fileSizeThread;
        /// <summary>
        /// This flag is the only stop signal for the worker. cancelFileSizeWork clears it, and each
        /// timer tick stops the timer once it reads false.
        /// </summary>
        bool     runFileSizeThread;
        private System.ComponentModel.IContainer components;
        
        /// <summary>
        /// fileSizeLabel may be null, which turns size counting off entirely: no timer is created
        /// and startFileSizeWork returns at once. spinner is used only when it is non-null.
        /// </summary>
        public ChooseBackupsTreeView(Label fileSizeLabel, PictureBox spinner,
            string rootDir, BackupChangesManager changes) 
        {
             _backupChanges = changes;
            this.fileSizeLabel = fileSizeLabel;
            this.spinner = spinner;
            // If any step throws, base.Dispose(true) releases the half-built control. This skips
            // this class's Dispose override, so no worker wait or event unhooking is attempted.
            bool success = false;
            try
            {

            DotNetUtils.setupControl(this);
            InitializeComponent();
            // After initializecomponent, but before the beforexxxx, so we do it just once
            propertiesCtx = contextMenuStrip.Items[0];
            disabledCtx = contextMenuStrip.Items[1];
            contextMenuStrip.Items.Clear(); 
            // Each of these subscriptions is undone in nonDestructorDispose; otherwise the manager
            // would keep calling into a disposed control.
            _backupChanges.BeforeApplyChanges           += beforeApplyChangesAndReset;
            _backupChanges.AfterApplyChanges            += afterApplyChangesAndReset;
            _backupChanges.BeforeReset                  += beforeApplyChangesAndReset;
            _backupChanges.AfterReset                   += afterApplyChangesAndReset;
            _backupChanges.BeforeRelease                += beforeRelease;

            treeView1.UpdateIntermediates = false;
            this.rootDir = rootDir;
            treeView1.Nodes.Clear();
            SizeF currentScaledRatio = DotNetUtils.getScaleRatio(this);
            treeView1.ImageList = SystemIconList.Instance.getImageListForDPI(this);
            fsList = new FileSystemList(FileSystemList.Mode.FILES_ONLY, false, rootDir);
            
            if (fileSizeLabel != null && spinner != null)
            {
                this.spinner.Image = BBIcons.spinnerImage;
                this.spinner.Visible = false;
            }
            // The timer exists only when there is a label to update. An interval of 50 ms gives
            // about 20 label refreshes per second while the worker runs.
            if (fileSizeLabel != null)
            {
                updateFileSizesTimer = new System.Windows.Forms.Timer();
                updateFileSizesTimer.Interval = 50;
                updateFileSizesTimer.Tick += new EventHandler(updateFileSizesTimerTick);
            }
            runFileSizeThread = false;
            updateFileSizesTimerTick(null, null);

            success = true;
            }
            finally { if (!success) { base.Dispose(true); } }
            
        }
        
        /// <summary>
        /// Rebuilds the tree from the root items, applies check state with false (refreshExisting
        /// passes true), then restarts the size count.
        /// </summary>
        public void init()
        {        
            treeView1.Nodes.Clear();
            List<TreeNode> toCheck = fsList.refreshRootItems(treeView1.Nodes);
            setChecked(toCheck, false);
            startFileSizeWork();            
        }
        protected delegate void SetFileSizeDel(long newSize, long newCount);

        protected void raise_ChangesMade()
        {
            // Copying to a local means a handler removed between the null test and the call cannot
            // cause a null invocation.
            ChangesMadeDelegate handler = ChangesMade;
            if (handler != null)
                handler();
        }

        /// <summary>
        /// Cancels an existing background filesize thread if there is one.
        /// </summary>
        public void cancelFileSizeWork()
        {
            // Order matters: stop the timer, clear the flag, then wait. The wait spins on the
            // calling thread, so the UI blocks until the worker notices runFileSizeThread is
            // false.
            if (updateFileSizesTimer != null)
            {
                updateFileSizesTimer.Stop();
            }
            runFileSizeThread = false;
            updateFileSizesTimerTick(null, null); // to turn off the spinner 
            if (spinner != null) spinner.Visible = false;
            
            if (fileSizeThread != null)
            {
                while (fileSizeThread.IsAlive)
                {
                    Thread.Sleep(1);
                }
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                // Clearing the reference lets a later call skip the wait loop.
                fileSizeThread = null;
            }
        }
        
        /// <summary>
        /// Checks all existing nodes, minimizing the number of extra nodes that have to be added.
        /// gui style checked properties are always /retained/ for existing nodes and do not have to
        /// be retained by the caller.
        /// </summary>     
        public void refreshExisting()
        {
            // Only the root-level nodes are collected, and setChecked is left to handle what lies
            // below them.
            List<TreeNode> toCheck = new List<TreeNode>();
            foreach (TreeNode node in treeView1.Nodes)
            {
                toCheck.Add(node);
            }
            setChecked(toCheck, true);           
            treeView1.Refresh();
            startFileSizeWork();
        }

        protected void startFileSizeWork()
        {
            // Any earlier worker is cancelled first, so at most one size thread runs at a time.
            // The flag is set before Start so the new thread sees true from its first check.
            if (fileSizeLabel == null) return;
            cancelFileSizeWork();
            if (spinner != null) spinner.Visible = true;
            updateFileSizesTimer.Start();
            runFileSizeThread = true;
            fileSizeThread = new Thread(fileSizeAsyncWork);
            fileSizeThread.Start();
            
        }

        protected partial class SizeBuilder
        {
            public long size;
            public long count;
            /// <summary>
            /// A raw pointer into the changes data. It must stay valid while a builder uses it, and
            /// the BeforeRelease handler cancels size work before release.
            /// </summary>
            public unsafe Changes* changes;
            ChooseBackupsTreeView treeView;
            public unsafe SizeBuilder(Changes* changes, ChooseBackupsTreeView treeView, string rootDir)
            {
                size = 0;
                this.changes = changes;
                this.treeView = treeView;
                this.rootDir = rootDir;
            }
            Dictionary<string, int> counted;
            string rootDir;
            public delegate void SizeChangedDel(long newSize, long newCount);
            public event SizeChangedDel SizeChanged;

            protected void raise_SizeChanged(long newSize, long newCount)
            {
                SizeChangedDel handler = SizeChanged;
                if (handler != null)
                    handler(newSize, newCount);
            }
        }

        /// <summary>
        /// Has the SetFileSizeDel signature. It only stores the totals; the label changes on the
        /// next timer tick.
        /// </summary>
        protected void fileSizeChanged(long newSize, long newCount)
        {
            fileSizeCount = newCount;
            fileSizeBytes = newSize;
        }
        private void treeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Expansions reported with an Unknown action are skipped and load nothing.
            if (e.Action != TreeViewAction.Unknown)
            {
                expandTree(e.Node);
            }
        }
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {

        }

        /// <summary>
        /// Things done conditionally after the node is selected in the check boxes.
        /// For potentially dangerous warnings and the like
        /// </summary>
        /// <returns>False if the warnings were cancelled</returns>
        protected bool preCheckWarnings(TreeNode node)
        {
            // Warnings appear only when a node is about to become checked from an unchecked,
            // non-indeterminate state. The root node asks about backing up the whole system. Any
            // node whose text contains "C:" asks about the Windows drive.
            if (!node.Checked && treeView1.GetState(node) != CheckState.Indeterminate)
            {
                if (node == fsList.getRootTreeNode())
                    return WindowsInterfaceHelper.instance().confirmBackingUpWholeSystem();
                else if (node.Text.Contains("C:")) return WindowsInterfaceHelper.instance().confirmBackingUpWindowsDrive();
            }
            
            return true;
        }


        
        protected void expandTree(TreeNode rootNodeIn)
        {
            // The wait cursor covers the synchronous child load done by fsList.expandTree.
            this.Cursor = Cursors.WaitCursor;
            List<TreeNode> toCheck = fsList.expandTree(rootNodeIn);
            setChecked(toCheck, true);
            this.Cursor = Cursors.Default;
        }

        protected void updateFileSizesTimerTick(object o, EventArgs args)
        {
            // If the control is disposed, or the timer is stopped or was never started, the tick
            // changes nothing.
            if (fileSizeLabel == null) return;
            if (this.IsDisposed) return;
            if (!updateFileSizesTimer.Enabled) return;
            if (spinner != null)
                spinner.Visible = runFileSizeThread;
            // When the flag is false, this tick still writes the final totals below and then stops
            // the timer.
            if (!runFileSizeThread) 
                updateFileSizesTimer.Stop();
            if (fileSizeLabel != null)
            {
                // A zero count is special-cased because the "#,#" custom format renders 0 as an
                // empty string. For 12345 files the label reads "12,345" followed by the short
                // size in parentheses.
                if (fileSizeCount == 0)
                    fileSizeLabel.Text = "0";
                else
                    fileSizeLabel.Text = String.Format("{0:#,#} ({1})", fileSizeCount,
                        WindowsInterfaceHelper.fileSizeStringShort((ulong)fileSizeBytes));
            }
        }

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // The disposing path does full cleanup; the finalizer path only unhooks events.
            // base.Dispose runs in finally so base cleanup happens even if ours throws.
            if (disposing)
            {
                try
                {
                    destructorDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    nonDestructorDispose();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        /// <summary>
        /// Stops the timer, cancels the worker (blocking until it exits), disposes designer
        /// components, then unhooks the manager events.
        /// </summary>
        void destructorDispose()
        {
            if (updateFileSizesTimer != null)
                updateFileSizesTimer.Stop();
            cancelFileSizeWork();
            if (components != null)
            {
                components.Dispose();
            }
            nonDestructorDispose();
        }
        void nonDestructorDispose()
        {
            _backupChanges.BeforeApplyChanges           -= beforeApplyChangesAndReset;
            _backupChanges.AfterApplyChanges            -= afterApplyChangesAndReset;
            _backupChanges.BeforeReset                  -= beforeApplyChangesAndReset;
            _backupChanges.AfterReset                   -= afterApplyChangesAndReset;
            _backupChanges.BeforeRelease                -= beforeRelease;
        }
        #endregion
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            TreeNode Node1 = new TreeNode("[Sample]My Documents");
            TreeNode Node2 = new TreeNode("[Sample]My Pictures");
            TreeNode Node4 = new TreeNode("[Sample]Documents and Settings");
            TreeNode Node3 = new TreeNode("C:", new TreeNode[] {
                    Node4});
            TreeNode[] Node0TreeNodeChildren = new TreeNode[] {
            Node1,
            Node2,
            Node3};
            TreeNode Node0 = new TreeNode("My Computer", Node0TreeNodeChildren);
            treeView1 = new SpecialTreeView();
            contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            canOnlyChangePropertiesOnBackedUpFoldersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.CheckBoxes = true;
            this.treeView1.ContextMenuStrip = this.contextMenuStrip;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Margin = new System.Windows.Forms.Padding(8);
            this.treeView1.Name = "treeView1";
            Node1.Name = "Node1";
            Node1.Text = "[Sample]My Documents";
            Node2.Name = "Node2";
            Node2.Text = "[Sample]My Pictures";
            Node4.Name = "Node4";
            Node4.Text = "[Sample]Documents and Settings";
            Node3.Name = "Node3";
            Node3.Text = "C:";
            Node0.Name = "Node0";
            Node0.Text = "My Computer";
            this.treeView1.Nodes.AddRange(new TreeNode[] {
            Node0});
            this.treeView1.Size = new System.Drawing.Size(366, 253);
            this.treeView1.TabIndex = 1;
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
            this.treeView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseClick);
            this.treeView1.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeExpand);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeCheck);
            this.treeView1.Click += new System.EventHandler(this.treeView1_Click);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.propertiesToolStripMenuItem,
            this.canOnlyChangePropertiesOnBackedUpFoldersToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(318, 70);
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(317, 22);
            this.propertiesToolStripMenuItem.Text = "Properties";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // canOnlyChangePropertiesOnBackedUpFoldersToolStripMenuItem
            // 
            this.canOnlyChangePropertiesOnBackedUpFoldersToolStripMenuItem.Enabled = false;
            this.canOnlyChangePropertiesOnBackedUpFoldersToolStripMenuItem.Name = "canOnlyChangePropertiesOnBackedUpFoldersToolStripMenuItem";
            this.canOnlyChangePropertiesOnBackedUpFoldersToolStripMenuItem.Size = new System.Drawing.Size(317, 22);
            this.canOnlyChangePropertiesOnBackedUpFoldersToolStripMenuItem.Text = "(Can only change properties on backed up folders)";
            // 
            // ChooseBackupsTreeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.treeView1);
            this.Name = "ChooseBackupsTreeView";
            this.Size = new System.Drawing.Size(366, 253);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void treeView1_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Action != TreeViewAction.Unknown)
            {
                // Every user-initiated check is cancelled, so the default toggle never happens and
                // selectTree applies the new state instead. Checks reported with an Unknown action
                // pass through unchanged.
                e.Cancel = true;
                // If the user declines a confirmation, the node stays as it was.
                if (!preCheckWarnings(e.Node)) return; // Don't spend time updating the state if they cancel the warning boxes
                selectTree(e.Node);
            }
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }

        unsafe void checkAndWarnAboutSystemDirectories(string rootDirJustAdded)
        {
            BackupsView.checkAndWarnAboutSystemDirectories(rootDirJustAdded, _backupChanges.Changes);
        }


        FileSystemList fsList;
        string rootDir;
        
        void beforeApplyChangesAndReset()
        {
            cancelFileSizeWork();
        }
        void afterApplyChangesAndReset()
        {
            // init already starts size work, so this second call cancels that thread and starts a
            // fresh one.
            init();
            startFileSizeWork();
        }
        void beforeRelease()
        {
            cancelFileSizeWork();
        }


        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode selected = this.treeView1.SelectedNode;
            if (selected == null) return;
            // The Tag is cast directly to BVItem, so a node without one throws here. ChangesMade
            // is raised only when the properties dialog returns true.
            BVItem bvi = (BVItem)selected.Tag;
            if (BackupSetsUI.showBackupProperties(bvi.path, _backupChanges, this.FindForm()))
            {
                raise_ChangesMade();
            }
        }

        private void treeView1_Click(object sender, EventArgs e)
        {
        }

        private void treeView1_MouseClick(object sender, MouseEventArgs e)
        {
            // Set the selected node to the right-click'ed node, which by my lights is natural
            if (e.Button == MouseButtons.Right)
            {
                // A right-click selects the node under the pointer, so the Properties item, which
                // reads SelectedNode, acts on that node. Clicks on empty space leave the selection
                // unchanged.
                Point clickPoint = e.Location;
                TreeViewHitTestInfo info = treeView1.HitTest(clickPoint);
                TreeNode newSelected = info.Node;
                if (newSelected != null)
                    treeView1.SelectedNode = newSelected;

            }
        }
    }
}
