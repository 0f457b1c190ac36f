/*
 * Presents a two-pane browser of backed-up data: a folder tree on the left and the current
 * folder's contents on the right, with a status panel summarising how well the selection is backed
 * up. All movement goes through navigate. It records history in navHistory and navHistoryPtr, sets
 * currentDir, fills the list and expands the tree to match; back, forward and up are built on top
 * of it. Menu items, toolbar buttons and status links lead to shared static helpers that ask the
 * user to confirm, run delete or restore work behind a busy dialog, and then refresh both panes.
 * Guest mode opens the file lists in restore mode and hides the progress panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;
using System;
using System.IO;
using System.Threading;
using System.Globalization;

namespace FrontEnd_DotNet {
  unsafe public partial class BackupsView : System.Windows.Forms.UserControl {

    /// <summary>
    /// Bundles the arguments of a delete run so they can be passed as the single state object that
    /// BusyDialog hands to deleteFileRunsAsync.
    /// </summary>
    protected class DeleteItems {
      public List<string> files;
      public List<string> directories;
      /// <summary>
      /// Comes from getWFT for the instance overload, or from the caller of the static overload.
      /// </summary>
      public SafetyNet._WatchedFilesType watchedFilesType;
    }

    /// <summary>
    /// Guest mode picks the RESTORE list mode; otherwise the lists are built in BACKUPS_VIEW_ALL
    /// mode.
    /// </summary>
    public BackupsView(Form parentForm, [MarshalAs(UnmanagedType.U1)] bool guestMode) {
      this.guestMode = guestMode;
      // The finally block disposes the base control if any step below throws, so a partly built
      // control is not left undisposed.
      bool completed = false;
      try {
        FileSystemList.Mode mode;
        if(guestMode) {
          mode = FileSystemList.Mode.RESTORE;
        } else {
          mode = FileSystemList.Mode.BACKUPS_VIEW_ALL;
        }
        // Set true here, so getWFT answers WATCHED_TYPE_ALL and up() checks for currentRoot.
        this.showAllFiles = true;

        // The list pane uses this instance.
        fsListFiles = new FileSystemList(
          mode,
          false,
          null);
        // The tree pane uses this instance, built with the extra flag set to true; refreshTreeView
        // and the BeforeExpand handler call it.
        fsListFoldersOnly = new FileSystemList(
          mode,
          true,
          null);

        this.parentForm = parentForm;

        DotNetUtils.setupControl(this);

        // The controls exist only after this call, so the font, scaling and list setup below must
        // come after it.
        this.InitializeComponent();

        // Set the toolbar items to appear automatically bold
        DotNetUtils.fontMakeBold(openToolStripMenuItem);
        DotNetUtils.fontMakeBold(titleLabel);

        // Scales the tree's indent and row height by the DPI ratio. At a ratio of 1.5 the indent
        // goes from 19 to 28 (the cast truncates 28.5) and the row height from 16 to 24.
        SizeF scaleRatio = DotNetUtils.getScaleRatio(this);
        treeView1.Indent = (int)(treeView1.Indent * scaleRatio.Width);
        treeView1.ItemHeight = (int)(treeView1.ItemHeight * scaleRatio.Height);

        // Keeps label1's designer font and text so that showStatusPanel can switch between the
        // regular and bold fonts. disposeResources disposes only the bold font, because it is
        // created here.
        this.statusRegularFont = label1.Font;
        this.statusBoldFont = new Font(label1.Font, FontStyle.Bold);
        this.defaultLabel1Value = label1.Text;

        listView1.SmallImageList = SystemIconList.Instance.getImageList();
        listView1.LargeImageList = SystemIconList.Instance.getLargeImageList();

        // Removes the sample nodes and items that InitializeComponent adds.
        listView1.Items.Clear();
        treeView1.Nodes.Clear();
        navHistory = new List<string>();
        navHistoryPtr = -1;
        currentRoot = null;
        // Starts with a value that is not "", so the already-here check in navigate does not
        // swallow the first navigate("") below.
        currentDir = "dummy";

        // Enters the top level and records it as history entry 0 (pointer 0), without filling
        // either view yet. Because the pointer is 0, Back starts disabled.
        navigate("", true, false, false);

        this.selectedItemMinimallyIcon.Image = BBIcons.statusIconMinimally16;
        this.selectedItemFullyIcon.Image = BBIcons.statusIconFully16;

        treeView1.ImageList = SystemIconList.Instance.getImageListForDPI(this);
        treeView1.CheckBoxes = false;

        // Passing showTilesBut as the sender selects the large-icon view, which overrides the
        // Details view set by the designer.
        showTilesBut_Click(showTilesBut, null);


        // Initialize the list sorter
        Sorter listSorter = new Sorter();
        // Initial sort is by column 0, ascending, so folders come before files from the start.
        listSorter.column = 0;
        listSorter.bAscending = true;
        this.listView1.ListViewItemSorter = listSorter;
        this.listView1.Sorting = SortOrder.Ascending;
        this.listView1.Sort();
        ShowHeaderIcon(this.listView1, 0, SortOrder.Ascending);

        DotNetUtils.fixToolStripScaling(parentForm, toolStrip1);

        completed = true;
      } finally {
        // completed is still false only when an exception escaped the try block.
        if(!(completed))
          base.Dispose(true);
      }
    }

    /// <summary>
    /// Refreshes at most once, and only if some changed folder starts with currentDir (ordinal
    /// prefix). When currentDir is "" (the top level), every folder matches.
    /// </summary>
    public void directoriesChanged(ICollection<string> folders) {
      foreach(string folder in folders) {
        if(folder.StartsWith(currentDir, StringComparison.Ordinal)) {
          refresh();
          break;
        }
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool ignoreExtension(string extensionIncludingDot) {
      bool ret;
      // Adds the leading dot if it is missing, so "txt" becomes ".txt" before it reaches the
      // confirmation and the delete.
      if(!(extensionIncludingDot.StartsWith(".", StringComparison.Ordinal)))
        extensionIncludingDot = "." + extensionIncludingDot;
      if(Module1.ConfirmRemoveBackupsByExtension(Module1.windowsInterface, extensionIncludingDot)) {
        BusyDialog.ShowBusyDialog(deleteExtensionAsync, extensionIncludingDot, parentForm, "Deleting backups");
        refresh();
        ret = true;
      } else {
        ret = false;
      }
      
      return ret;
    }

    /// <summary>
    /// Instance form: uses this control's parent form and current watched-files type, and never
    /// shows the confirmation topmost.
    /// </summary>
    public void deleteFilesAndDirs(List<string> files, List<string> dirs) {
      deleteFilesAndDirs(files, dirs, parentForm, getWFT(), false);
    }


    public static void deleteFilesAndDirs(List<String> files, List<String> dirs, Form parentForm, SafetyNet._WatchedFilesType wft, [MarshalAs(UnmanagedType.U1)] bool topMost) {
      try {
        // A shared counter keeps two operations from running at once. The decrement in finally
        // runs on every path, including the early returns. From 0, the first caller raises it to 1
        // and goes ahead; an overlapping caller sees 2, gets the message, and drops it back to 1.
        if(Interlocked.Increment(ref Module1.anotherOperationBeingProcessed) > 1) {
          WindowsInterfaceHelper.instance().genericMessageBox("Work already in progress. Please try again later.", false, false, true);
          return;
        }
        DeleteItems items = new DeleteItems();
        items.files = files;
        items.directories = dirs;
        items.watchedFilesType = wft;

        // The confirmation happens before any work starts; declining returns through the finally
        // block, which still decrements the counter.
        if(!WindowsInterfaceHelper.instance().confirmDeleteBackupFilesQuestion(topMost)) {
          return;
        }
        BusyDialog.ShowBusyDialog(deleteFileRunsAsync, items, parentForm, "Deleting files");
      } finally {
        Interlocked.Decrement(ref Module1.anotherOperationBeingProcessed);
      }
    }


    /// <summary>
    /// Restores the given files and folders relative to rootDir. The user is asked for a target and
    /// a point in time first; any errors are then shown in a text dialog.
    /// </summary>
    public unsafe static void restoreFilesAndDirs(List<string> files, List<string> dirs, Form parentForm, string rootDir, [MarshalAs(UnmanagedType.U1)] bool topMost) {

      RestoreFiles.RecoverFilesThreadDetails recoverParams = new RestoreFiles.RecoverFilesThreadDetails();
      recoverParams.parentForm = parentForm;
      recoverParams.rootDir = rootDir;
      recoverParams.files = files;
      recoverParams.directories = dirs;

      // Goes ahead if the backup locations can be read. Because of short-circuiting, the user is
      // asked to recover anyway only when that read fails.
      if(Module1.TryGetBackupLocations(Module1.backupLocations, null) || Module1.ConfirmRecoverAnyway(Module1.windowsInterface)) {
        using(RestoreFilesOptionsDialog dlogOptions = new RestoreFilesOptionsDialog()) {
          // With no owner form, the options dialog is centred on the screen instead.
          if(parentForm == null) {
            dlogOptions.StartPosition = FormStartPosition.CenterScreen;
          }
          dlogOptions.TopMost = topMost;
          // Cancelling the options dialog skips the restore entirely.
          if(dlogOptions.ShowDialog(parentForm) == DialogResult.OK) {
            recoverParams.recoverTo = dlogOptions.Options.RestoreTo;
            recoverParams.date = dlogOptions.Options.RestoreWhen;

            // A non-null result is treated as error text and shown to the user; null means nothing
            // is reported.
            string errors = RestoreFiles.DoRestore(recoverParams);
            if(errors != null) {
              using(DialogWithTextBox frm = new DialogWithTextBox("Not all files were restored. Please view errors below.", errors)) {
                frm.ShowDialog(parentForm);
              }
            }
          }
        }
      }
    }


    /// <summary>
    /// Turns an add result into a message box. ADDED, ALREADY_EXISTS and any value not listed here
    /// show nothing.
    /// </summary>
    public unsafe static void checkAddBackupSetResult(SafetyNet.BackupSets.AddResult result, String path) {
      switch(result) {
        case SafetyNet.BackupSets.AddResult.ADDED:
          break;
        case SafetyNet.BackupSets.AddResult.DOESNT_EXIST:
          WindowsInterfaceHelper.instance().genericMessageBox("Couldn't add \"" + path + "\" as it no longer exists", false, false, true);
          break;
        case SafetyNet.BackupSets.AddResult.NOT_READABLE:
          WindowsInterfaceHelper.instance().genericMessageBox("Couldn't add \"" + path + "\" as you don't have permission to read it", false, false, true);
          break;
        case SafetyNet.BackupSets.AddResult.PROTECTED_PATH:
          WindowsInterfaceHelper.instance().genericMessageBox("Couldn't add \"" + path + "\" as it is a hidden or system file", false, false, true);
          break;
        case SafetyNet.BackupSets.AddResult.ALREADY_EXISTS:
          break;
        case SafetyNet.BackupSets.AddResult.PARENT_FOLDER_NOT_IN_BACKUP_SETS:
          WindowsInterfaceHelper.instance().genericMessageBox("Couldn't add this item because a parent folder isn't added. Please add the parent folder first.", false, false, true);
          break;
        case SafetyNet.BackupSets.AddResult.DUPLICATE_BACKING_UP_LOCATION:
          WindowsInterfaceHelper.instance().genericMessageBox("Couldn't add this item because there is another backup set in control of it. Please edit the settings for that backup set instead.", false, false, true);
          break;
      }
    }

    // Add either folders or files to the backup sets
    public unsafe static void backupSelectedItems(List<String> fileOrDirsPaths, [MarshalAs(UnmanagedType.U1)] bool showDialogTopmost) {
      BVItem item = null;
      List<BVItem> itemsToAdd = new List<BVItem>();

      // Builds one BVItem per path, marked as not yet backed up. Paths that are neither an
      // existing directory nor an existing file are dropped without a message.
      foreach(string curPath in fileOrDirsPaths) {
        string path = curPath;
        item = new BVItem();

        // The directory test comes first, so a path that exists as a folder is always treated as a
        // folder.
        if(Directory.Exists(path)) {
          item.isFolder = true;
        } else if(File.Exists(path)) {
          item.isFolder = false;
        } else {
          item = null;
        }
        if(item != null) {
          item.setBackedUp(false);
          item.path = path;
          itemsToAdd.Add(item);
        }
      }

      // Hands the built items to the BVItem-list overload, which does the actual adding.
      backupSelectedItems(itemsToAdd, showDialogTopmost);
    }


    /// <summary>
    /// Reloads the list pane first and then rebuilds the tree.
    /// </summary>
    public void refresh() {
      _updateListView();
      refreshTreeView();
    }
    
    /// <summary>
    /// Adds the path only when it is non-empty; GetFolderPath returns an empty string for a folder
    /// that is unavailable on this machine.
    /// </summary>
    private static void addSystemFolderPath(Environment.SpecialFolder folder, List<String> paths) {
      string path = Environment.GetFolderPath(folder);
      if(path != null && path != "")
        paths.Add(path);
    }

    /// <summary>
    /// Can be called from any thread. Invoke marshals the call onto the UI thread and waits for it
    /// to finish.
    /// </summary>
    protected void refreshTreeView() {
      if(this.InvokeRequired) {
        this.Invoke(new DelClass.NoArgsDelegate(refreshTreeView));
      } else {
        
        Cursor = Cursors.WaitCursor;
        bool repopulateRoot = true;
        // While the user is working in the tree, its root nodes are kept. The flag makes
        // treeView1_Leave run the full rebuild once focus moves away.
        if(treeView1.Focused) {
          // Don't refresh the root of the TreeView is the user is using it!
          this.fullRefreshTreeViewOnLoseFocus = true;
          repopulateRoot = false;
        }

        treeView1.BeginUpdate();
        if(repopulateRoot)
          treeView1.Nodes.Clear();
        // Fills either the freshly cleared collection or the existing root nodes, depending on
        // repopulateRoot.
        this.fsListFoldersOnly.refreshRootItems(treeView1.Nodes);

        // Re-expands and reselects the path to currentDir, since clearing the nodes loses both.
        expandTreeViewToCurrentDir();

        treeView1.EndUpdate();
        Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// Works from whatever getSelectedItems returns, so the result depends on which pane has focus.
    /// </summary>
    protected void updateStatusPanel() {
      List<BVItem> items = getSelectedItems();
      updateStatusPanel(items);
    }

    /// <summary>
    /// Percentages are integer-divided, which rounds them down. With 3 full, 2 minimal and 5 not
    /// backed up, the total is 10, 5 are backed up at least minimally (50%) and 3 fully (30%).
    /// </summary>
    protected void updateStatusPanelProgress(uint full, uint min, uint not) {
      fullLabel.Text = "Backed up to ideal number of buddies";

      uint total = full + min + not;
      uint backedUpMinimally = full + min;
      selectedItemCount.Text = string.Format(CultureInfo.CurrentCulture, "{0:#,0} files", new object[] { total });

      int percmin = 100;
      int percfull = 100;
      // An empty selection shows 100% for both and avoids dividing by zero.
      if(total == 0) {
        percmin = 100;
        percfull = 100;
      } else {
        percmin = (int) ((backedUpMinimally * 100) / total);
        percfull = (int)((full * 100) / total);
        if(percmin > 100)
          percmin = 100;
        if(percfull > 100)
          percfull = 100;
      }

      minimalPercent.Text = String.Format(CultureInfo.CurrentCulture, "{0:#,0}/{1:#,0} ({2}%)", new object[] { backedUpMinimally, total, percmin });
      fullPercent.Text = String.Format(CultureInfo.CurrentCulture, "{0:#,0}/{1:#,0} ({2}%)", new object[] { full, total, percfull });

      // I don't want the user being misled to believe we are fully backed up until we really are
      if(percmin > 80 && percmin < 100)
        percmin = 80;
      // The bars stop at 80 for anything between 80 and 99, while the text keeps the real figure.
      // 199 of 200 shows "(99%)" but the bar is drawn at 80.
      if(percfull > 80 && percfull < 100)
        percfull = 80;

      fullProgress.Value = percfull;
      minimalProgress.Value = percmin;
    }

    /// <summary>
    /// show 1 shows the normal status, show 2 shows only the bold message with the add-to-backups
    /// link, and any other value hides the panel. In guest mode the inner progress panel stays
    /// hidden in every case.
    /// </summary>
    protected void showStatusPanel(int show) {
      this.addToBackupsLink.Visible = false;
      this.label1.Font = statusRegularFont;
      bool toShow = (show == 1 || show == 2);
      selectedItemImage.Visible = toShow;
      selectedItemName.Visible = toShow;
      selectedItemCount.Visible = toShow;
      this.statusInnerPanel.Visible = toShow && (!this.guestMode);
      selectedItemMinimallyIcon.Visible = toShow;
      selectedItemFullyIcon.Visible = toShow;
      this.fullLabel.Visible = toShow;
      this.minimalProgress.Visible = toShow;
      this.fullProgress.Visible = toShow;
      this.minimalPercent.Visible = toShow;
      this.fullPercent.Visible = toShow;
      deleteBackupsLink.Visible = toShow;
      restoreBackupsLink.Visible = toShow;

      if(show == 2) {
        // Catchup
        label1.Font = statusBoldFont;

        selectedItemMinimallyIcon.Visible = false;
        selectedItemFullyIcon.Visible = false;
        fullLabel.Visible = false;
        minimalProgress.Visible = false;
        fullProgress.Visible = false;
        minimalPercent.Visible = false;
        fullPercent.Visible = false;
        deleteBackupsLink.Visible = false;
        restoreBackupsLink.Visible = false;
        selectedItemCount.Visible = false;
        addToBackupsLink.Visible = true;
      }
    }

    /// <summary>
    /// Short form for user-driven moves: records history and updates both panes.
    /// </summary>
    protected void navigate(string newDir) { navigate(newDir, true, true, true); }

    /// <summary>
    /// Central navigation step. The other navigation methods decide whether history, the list or
    /// the tree take part.
    /// </summary>
    protected void navigate(string newDir, [MarshalAs(UnmanagedType.U1)] bool addToHistory, [MarshalAs(UnmanagedType.U1)] bool updateListView, [MarshalAs(UnmanagedType.U1)] bool updateTreeView) {
      // Turns a bare drive such as "C:" into "C:\", so both forms compare equal below and match
      // tree paths.
      if(newDir.Length == 2 && newDir[1] == ':')
        newDir = newDir + "\\";
      // Already here, don't re-navigate
      if(currentDir.Equals(newDir))
        return;

      // With history [A, B, C] and the pointer at 0, going to D removes B and C. The result is [A,
      // D] with the pointer at 1.
      if(addToHistory) {
        // Remove any 'forwards' navigation if we are navigating (chaning) otherwise than using back/forward buttons
        if(isForwardNavHistory()) {
          navHistory.RemoveRange(navHistoryPtr + 1, navHistory.Count - (navHistoryPtr + 1));
          // After the truncation the pointer has to be the last index; anything else throws.
          if(navHistoryPtr != navHistory.Count - 1)
            throw new Exception("Unexpected value");
        }
        navHistory.Add(newDir);
        navHistoryPtr = navHistory.Count - 1;
      }

      currentDir = newDir;

      if(updateListView)
        _updateListView();
      
      // Refreshed after every navigation so the buttons match the new history pointer and folder.
      backButton.Enabled = isBackNavHistory();
      forwardButton.Enabled = isForwardNavHistory();
      upButton.Enabled = isUpPossible();
      
      // Calls from tree clicks pass false here, so the tree the user is clicking in is not
      // re-expanded.
      if(updateTreeView) {
        // Make sure the treeView is expanded to show the current directory
        treeView1.BeginUpdate();
        expandTreeViewToCurrentDir();
        treeView1.EndUpdate();
      }
    }

    /// <summary>
    /// Expands the tree to currentDir in two stages. First it takes the first child of the top node
    /// whose path is an ordinal prefix of currentDir and strips that prefix. Then it walks the
    /// remaining segments down by node text. For "C:\Users\me" below a child with path "C:\", the
    /// remainder is "Users\me", so the walk matches Users and then me, and stops at the first
    /// segment that has no node.
    /// </summary>
    protected void expandTreeViewToCurrentDir() {
      string path;
      TreeNode node, child = null;
      BVItem tag;

      IEnumerator enum1 = null;
      IEnumerator enum2 = null;
      IEnumerator enum3 = null;
      char[] separators = null;
      string[] folderNames;
      List<string> list;
      // Nothing to do while the tree is empty or no folder is current.
      if(treeView1.Nodes.Count == 0 || currentDir == null)
        return;

      TreeNodeCollection actualChildren = null;
      enum1 = treeView1.Nodes[0].Nodes.GetEnumerator();
      path = currentDir;
      while(enum1.MoveNext()) {
        child = (TreeNode)enum1.Current;
        tag = (BVItem)child.Tag;
        if(tag != null && path.StartsWith(tag.path, StringComparison.Ordinal)) {
          path = path.Substring(tag.path.Length);
          if(path.StartsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)) {
            path = path.Substring(1);
          }
          treeView1.SelectedNode = child;
          // Expand raises BeforeExpand, which calls fsListFoldersOnly.expandTree for this node
          // before its child nodes are searched below.
          child.Expand();
          child.EnsureVisible();
          actualChildren = child.Nodes;
          break;
        }
      }
      
      // Return if we aren't up to the subfolders in our selected path yet, or if there are no actual subfolders (children to the TreeNode we just found)
      if(path == "" || actualChildren == null)
        return;

      // Split it up into elements and then expand the matching children of the TreeNode found above
      separators = new char[1];
      separators[0] = Path.DirectorySeparatorChar;
      // Empty entries are removed, so doubled or trailing separators add no segments.
      folderNames = path.Split(separators, StringSplitOptions.RemoveEmptyEntries);
      list = new List<string>(folderNames);
      enum2 = list.GetEnumerator();
      while(enum2.MoveNext()) {
        string folder = (string)enum2.Current;
        enum3 = actualChildren.GetEnumerator();
        bool found = false;
        while(enum3.MoveNext()) {
          node = (TreeNode)enum3.Current;
          // The match is exact and case-sensitive against the node text.
          if(node.Text == folder) {
            treeView1.SelectedNode = node;
            node.Expand();
            node.EnsureVisible();
            actualChildren = node.Nodes;
            found = true;
            break;
          }
        }
        if(!found) {
          break;
        }
      }
    }

    /// <summary>
    /// statusRegularFont is not disposed here, because it belongs to label1.
    /// </summary>
    private void disposeResources() {
      if(this.statusBoldFont != null) {
        this.statusBoldFont.Dispose();
      }
      if(this.components != null) {
        this.components.Dispose();
      }
    }

    /// <summary>
    /// Maps a backup level to a text colour. Backups pending deletion still count as green, and any
    /// other value is black.
    /// </summary>
    protected Color getColour(SafetyNet.BackedUpLevel level) {
      switch(level) {
        case SafetyNet.BackedUpLevel.NOT_BACKED_UP:
          return Color.Red;
        case SafetyNet.BackedUpLevel.MINIMALLY_BACKED_UP:
          return Color.Orange;
        case SafetyNet.BackedUpLevel.FULLY_BACKED_UP:
        case SafetyNet.BackedUpLevel.BACKUPS_PENDING_DELETION:
          return Color.Green;
        default:
          return Color.Black;
      }
    }


    /// <summary>
    /// Moves the pointer first and then navigates without adding to history, so the entries stay
    /// intact for forward.
    /// </summary>
    protected void back() {
      if(isBackNavHistory()) {
        navHistoryPtr = navHistoryPtr - 1;
        navigate(navHistory[navHistoryPtr], false, true, true);
      }
    }

    protected void forward() {
      if(isForwardNavHistory()) {
        navHistoryPtr = navHistoryPtr + 1;
        navigate(navHistory[navHistoryPtr], false, true, true);
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected bool isForwardNavHistory() {
      bool ret;
      // A forward entry exists whenever the pointer is not on the last entry.
      if(navHistoryPtr + 1 < navHistory.Count) {
        ret = true;
      } else {
        ret = false;
      }
      return ret;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected bool isBackNavHistory() {
      bool ret;
      // Entry 0 is the starting point, so going back is possible only from index 1 or above.
      if(navHistoryPtr > 0) {
        ret = true;
      } else {
        ret = false;
      }
      return ret;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected bool isUpPossible() {
      bool ret;

      // Only the top level ("") has nothing above it.
      ret = (currentDir != "");
      return ret;
    }

    /// <summary>
    /// Chooses the parent folder by cases. At currentRoot, at a bare UNC server such as "\\server"
    /// (its last backslash is at index 1), or at a drive root where GetParent returns null, it goes
    /// to the top level. Otherwise "C:\Users" becomes "C:\" through GetParent.
    /// </summary>
    protected void up() {
      DirectoryInfo parent = null;
      if(isUpPossible()) {
        if(showAllFiles && currentDir.Equals(currentRoot)) {
          // Navigate up from the drivename to My Computer
          navigate("");
        } else if(currentDir.Contains(Path.DirectorySeparatorChar.ToString())) {
          if(currentDir.StartsWith("\\\\", StringComparison.Ordinal) && currentDir.LastIndexOf('\\') == 1) {
            navigate("");
          } else {
            // Otherwise use the real '.Parent'
            parent = Directory.GetParent(currentDir);
            if(parent == null)
              navigate("");
            else
              navigate(parent.FullName);
          }
        } else {
          // It's not a full path so we must have been on the 'My Computer' folder
          navigate("");
        }
      }
    }

    /// <summary>
    /// The "all" type goes with showAllFiles; otherwise only originals.
    /// </summary>
    private SafetyNet._WatchedFilesType getWFT() {
      SafetyNet._WatchedFilesType wft;
      if(showAllFiles) {
        wft = SafetyNet._WatchedFilesType.WATCHED_TYPE_ALL;
      } else {
        wft = SafetyNet._WatchedFilesType.WATCHED_TYPE_ORIGINALS;
      }
      return wft;
    }

    /// <summary>
    /// Designer layout. The sample nodes and items added here are cleared by the constructor. Both
    /// view buttons share one click handler, and the list and the tree share one context menu.
    /// </summary>
    private void InitializeComponent() {
      ToolStripItem[] toolStripItems1;
      ToolStripItem[] toolStripItems2;
      ComponentResourceManager resources = null;
      ColumnHeader[] columnHeaders1;
      ListViewItem[] listViewItems1;
      string[] subItems1, subItems2;
      ListViewItem listViewItem1, listViewItem2;
      TreeNode node27, node28, node29, node30;
      TreeNode[] treeNodes3, treeNodes4, treeNodes5;
      this.components = new System.ComponentModel.Container();
      resources = new ComponentResourceManager(typeof(BackupsView));
      subItems1 = new string[] {
        "My file.dat"};
      subItems2 = new string[] {
        "My subfolder"};
      listViewItem1 = new ListViewItem(subItems1, -1, Color.Black, SystemColors.Window, null);
      listViewItem2 = new ListViewItem(subItems2, -1, Color.Empty, Color.Empty, null);
      node30 = new TreeNode("[Sample]My Documents");
      node29 = new TreeNode("Node4");
      treeNodes3 = new TreeNode[] {
        node30,
        node29};
      node28 = new TreeNode("Foo", treeNodes3);
      treeNodes4 = new TreeNode[] {
        node28};
      node27 = new TreeNode("My Computer", treeNodes4);
      treeNodes5 = new TreeNode[] {
        node27};
      this.listViewContextMenu = new ContextMenuStrip(this.components);
      this.openToolStripMenuItem = new ToolStripMenuItem();
      this.backupToolStripMenuItem = new ToolStripMenuItem();
      this.recoverFilesToolStripMenuItem1 = new ToolStripMenuItem();
      this.deleteBackupsContext = new ToolStripMenuItem();
      this.toolStripSeparator1 = new ToolStripSeparator();
      this.ignoreExtensionContext = new ToolStripMenuItem();
      this.toolStrip1 = new ToolStrip();
      this.showTilesBut = new ToolStripButton();
      this.showDetailsBut = new ToolStripButton();
      this.backButton = new ToolStripButton();
      this.forwardButton = new ToolStripButton();
      this.upButton = new ToolStripButton();
      this.refreshButton = new ToolStripButton();
      this.listView1 = new ListView();
      this.columnHeader1 = new ColumnHeader();
      this.columnHeader4 = new ColumnHeader();
      this.columnHeader2 = new ColumnHeader();
      this.columnHeader5 = new ColumnHeader();
      this.panel1 = new Panel();
      this.statusInnerPanel = new Panel();
      this.selectedItemMinimallyIcon = new PictureBox();
      this.addToBackupsLink = new LinkLabel();
      this.minimalProgress = new ProgressBar();
      this.fullLabel = new Label();
      this.selectedItemFullyIcon = new PictureBox();
      this.fullProgress = new ProgressBar();
      this.fullPercent = new Label();
      this.label1 = new Label();
      this.minimalPercent = new Label();
      this.restoreBackupsLink = new LinkLabel();
      this.deleteBackupsLink = new LinkLabel();
      this.selectedItemCount = new Label();
      this.selectedItemImage = new PictureBox();
      this.selectedItemName = new Label();
      this.treeView1 = new TreeView();
      this.splitContainer1 = new SplitContainer();
      this.titleLabel = new Label();
      this.listViewContextMenu.SuspendLayout();
      this.toolStrip1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.statusInnerPanel.SuspendLayout();
      ((ISupportInitialize)this.selectedItemMinimallyIcon).BeginInit();
      ((ISupportInitialize)this.selectedItemFullyIcon).BeginInit();
      ((ISupportInitialize)this.selectedItemImage).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      toolStripItems1 = new ToolStripItem[] {
            this.openToolStripMenuItem,
            this.backupToolStripMenuItem,
            this.recoverFilesToolStripMenuItem1,
            this.deleteBackupsContext,
            this.toolStripSeparator1,
            this.ignoreExtensionContext};
      this.listViewContextMenu.Items.AddRange(toolStripItems1);
      this.listViewContextMenu.Name = "listViewContextMenu";
      this.listViewContextMenu.ShowImageMargin = false;
      this.listViewContextMenu.Size = new System.Drawing.Size(153, 120);
      this.listViewContextMenu.Opening += new CancelEventHandler(this.listViewContextMenu_Opening);
      this.openToolStripMenuItem.Name = "openToolStripMenuItem";
      this.openToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
      this.openToolStripMenuItem.Text = "Open";
      this.openToolStripMenuItem.Click += new EventHandler(this.openToolStripMenuItem_Click);
      this.backupToolStripMenuItem.Name = "backupToolStripMenuItem";
      this.backupToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
      this.backupToolStripMenuItem.Text = "Backup";
      this.backupToolStripMenuItem.Click += new EventHandler(this.backupToolStripMenuItem_Click);
      this.recoverFilesToolStripMenuItem1.Name = "recoverFilesToolStripMenuItem1";
      this.recoverFilesToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
      this.recoverFilesToolStripMenuItem1.Text = "Restore";
      this.recoverFilesToolStripMenuItem1.Click += new EventHandler(this.recoverFilesToolStripMenuItem1_Click);
      this.deleteBackupsContext.Name = "deleteBackupsContext";
      this.deleteBackupsContext.Size = new System.Drawing.Size(152, 22);
      this.deleteBackupsContext.Text = "Remove backups";
      this.deleteBackupsContext.Click += new EventHandler(deleteBackupsContext_Click);
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
      this.ignoreExtensionContext.Name = "ignoreExtensionContext";
      this.ignoreExtensionContext.Size = new System.Drawing.Size(152, 22);
      this.ignoreExtensionContext.Text = "IgnoreExt[dynamic]";
      this.ignoreExtensionContext.Click += new EventHandler(ignoreExtensionContext_Click);
      this.toolStrip1.AllowMerge = false;
      this.toolStrip1.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.toolStrip1.AutoSize = false;
      this.toolStrip1.BackColor = Color.Transparent;
      this.toolStrip1.CanOverflow = false;
      this.toolStrip1.Dock = DockStyle.None;
      this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
      toolStripItems2 = new ToolStripItem[] {
        this.showTilesBut,
        this.showDetailsBut,
        this.backButton,
        this.forwardButton,
        this.upButton,
        this.refreshButton};
      this.toolStrip1.Items.AddRange(toolStripItems2);
      this.toolStrip1.Location = new Point(576, 4);
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.RenderMode = ToolStripRenderMode.System;
      this.toolStrip1.Size = new Size(140, 29);
      this.toolStrip1.TabIndex = 2;
      this.toolStrip1.Text = "toolStrip1";
      this.showTilesBut.Checked = true;
      this.showTilesBut.CheckState = CheckState.Checked;
      this.showTilesBut.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.showTilesBut.Image = resources.GetObject("showTilesBut.Image") as Image;
      this.showTilesBut.ImageTransparentColor = Color.Magenta;
      this.showTilesBut.Name = "showTilesBut";
      this.showTilesBut.Size = new Size(23, 26);
      this.showTilesBut.Text = "Icons View";
      this.showTilesBut.Click += new EventHandler(this.showTilesBut_Click);
      this.showDetailsBut.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.showDetailsBut.Image = resources.GetObject("showDetailsBut.Image") as Image;
      this.showDetailsBut.ImageTransparentColor = Color.Magenta;
      this.showDetailsBut.Name = "showDetailsBut";
      this.showDetailsBut.Size = new Size(23, 26);
      this.showDetailsBut.Text = "Details View";
      this.showDetailsBut.Click += new EventHandler(this.showTilesBut_Click);
      this.backButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.backButton.Image = resources.GetObject("backButton.Image") as Image;
      this.backButton.ImageTransparentColor = Color.Magenta;
      this.backButton.Name = "backButton";
      this.backButton.Overflow = ToolStripItemOverflow.Never;
      this.backButton.Size = new Size(23, 26);
      this.backButton.Text = "Back";
      this.backButton.Click += new EventHandler(this.backButton_Click);
      this.forwardButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.forwardButton.Image = resources.GetObject("forwardButton.Image") as Image;
      this.forwardButton.ImageTransparentColor = Color.Magenta;
      this.forwardButton.Name = "forwardButton";
      this.forwardButton.Overflow = ToolStripItemOverflow.Never;
      this.forwardButton.Size = new Size(23, 26);
      this.forwardButton.Text = "Forward";
      this.forwardButton.Click += new EventHandler(this.forwardButton_Click);
      this.upButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.upButton.Image = resources.GetObject("upButton.Image") as Image;
      this.upButton.ImageTransparentColor = Color.Magenta;
      this.upButton.Name = "upButton";
      this.upButton.Overflow = ToolStripItemOverflow.Never;
      this.upButton.Size = new Size(23, 26);
      this.upButton.Text = "Up";
      this.upButton.Click += new EventHandler(this.upButton_Click);
      this.refreshButton.BackgroundImageLayout = ImageLayout.Center;
      this.refreshButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.refreshButton.Image = resources.GetObject("refreshButton.Image") as Image;
      this.refreshButton.ImageScaling = ToolStripItemImageScaling.None;
      this.refreshButton.ImageTransparentColor = Color.Magenta;
      this.refreshButton.Name = "refreshButton";
      this.refreshButton.Overflow = ToolStripItemOverflow.Never;
      this.refreshButton.Size = new Size(23, 26);
      this.refreshButton.Text = "Refresh";
      this.refreshButton.Click += new EventHandler(this.refreshButton_Click);
      columnHeaders1 = new ColumnHeader[] {
        this.columnHeader1,
        this.columnHeader4,
        this.columnHeader2,
        this.columnHeader5};
      this.listView1.Columns.AddRange(columnHeaders1);
      this.listView1.ContextMenuStrip = this.listViewContextMenu;
      this.listView1.Dock = DockStyle.Fill;
      this.listView1.FullRowSelect = true;
      this.listView1.HideSelection = false;
      listViewItem1.UseItemStyleForSubItems = false;
      listViewItem2.UseItemStyleForSubItems = false;
      listViewItems1 = new ListViewItem[] {
            listViewItem1,
            listViewItem2};
      this.listView1.Items.AddRange(listViewItems1);
      this.listView1.Location = new Point(0, 0);
      this.listView1.Name = "listView1";
      this.listView1.Size = new Size(502, 296);
      this.listView1.Sorting = SortOrder.Ascending;
      this.listView1.TabIndex = 3;
      this.listView1.TileSize = new Size(140, 45);
      this.listView1.UseCompatibleStateImageBehavior = false;
      this.listView1.View = View.Details;
      this.listView1.DoubleClick += new EventHandler(this.listView1_DoubleClick_1);
      this.listView1.ColumnClick += new ColumnClickEventHandler(this.listView1_ColumnClick);
      this.listView1.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.listView1_ItemSelectionChanged);
      this.columnHeader1.Text = "Name";
      this.columnHeader1.Width = 206;
      this.columnHeader4.Text = "To be Backed Up";
      this.columnHeader4.Width = 112;
      this.columnHeader2.Text = "Backed Up";
      this.columnHeader2.Width = 83;
      this.columnHeader5.Text = "Original Deleted";
      this.columnHeader5.Width = 93;
      this.panel1.Anchor = (((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
      this.panel1.BackColor = Color.Transparent;
      this.panel1.Controls.Add(this.statusInnerPanel);
      this.panel1.Controls.Add(this.restoreBackupsLink);
      this.panel1.Controls.Add(this.deleteBackupsLink);
      this.panel1.Controls.Add(this.selectedItemCount);
      this.panel1.Controls.Add(this.selectedItemImage);
      this.panel1.Controls.Add(this.selectedItemName);
      this.panel1.Location = new Point(10, 328);
      this.panel1.Margin = new Padding(3, 3, 3, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new Size(706, 49);
      this.panel1.TabIndex = 4;
      this.statusInnerPanel.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.statusInnerPanel.Controls.Add(this.selectedItemMinimallyIcon);
      this.statusInnerPanel.Controls.Add(this.addToBackupsLink);
      this.statusInnerPanel.Controls.Add(this.minimalProgress);
      this.statusInnerPanel.Controls.Add(this.fullLabel);
      this.statusInnerPanel.Controls.Add(this.selectedItemFullyIcon);
      this.statusInnerPanel.Controls.Add(this.fullProgress);
      this.statusInnerPanel.Controls.Add(this.fullPercent);
      this.statusInnerPanel.Controls.Add(this.label1);
      this.statusInnerPanel.Controls.Add(this.minimalPercent);
      this.statusInnerPanel.Location = new Point(272, 0);
      this.statusInnerPanel.Name = "statusInnerPanel";
      this.statusInnerPanel.Size = new Size(434, 49);
      this.statusInnerPanel.TabIndex = 22;
      this.selectedItemMinimallyIcon.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.selectedItemMinimallyIcon.Location = new Point(14, 0);
      this.selectedItemMinimallyIcon.Name = "selectedItemMinimallyIcon";
      this.selectedItemMinimallyIcon.Size = new Size(16, 16);
      this.selectedItemMinimallyIcon.SizeMode = PictureBoxSizeMode.StretchImage;
      this.selectedItemMinimallyIcon.TabIndex = 7;
      this.selectedItemMinimallyIcon.TabStop = false;
      this.addToBackupsLink.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.addToBackupsLink.AutoSize = true;
      this.addToBackupsLink.Location = new Point(36, 21);
      this.addToBackupsLink.Name = "addToBackupsLink";
      this.addToBackupsLink.Size = new Size(82, 13);
      this.addToBackupsLink.TabIndex = 18;
      this.addToBackupsLink.TabStop = true;
      this.addToBackupsLink.Text = "Add to backups";
      this.addToBackupsLink.Visible = false;
      this.addToBackupsLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.addToBackupsLink_LinkClicked);
      this.minimalProgress.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.minimalProgress.Location = new Point(205, 1);
      this.minimalProgress.Name = "minimalProgress";
      this.minimalProgress.Size = new Size(98, 13);
      this.minimalProgress.TabIndex = 6;
      this.minimalProgress.Value = 5;
      this.fullLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.fullLabel.Location = new Point(34, 18);
      this.fullLabel.Name = "fullLabel";
      this.fullLabel.Size = new Size(129, 32);
      this.fullLabel.TabIndex = 15;
      this.fullLabel.Text = "Backed up to ideal number of buddies:";
      this.selectedItemFullyIcon.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.selectedItemFullyIcon.Location = new Point(14, 22);
      this.selectedItemFullyIcon.Name = "selectedItemFullyIcon";
      this.selectedItemFullyIcon.Size = new Size(16, 16);
      this.selectedItemFullyIcon.SizeMode = PictureBoxSizeMode.StretchImage;
      this.selectedItemFullyIcon.TabIndex = 11;
      this.selectedItemFullyIcon.TabStop = false;
      this.fullProgress.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.fullProgress.Location = new Point(205, 23);
      this.fullProgress.Name = "fullProgress";
      this.fullProgress.Size = new Size(98, 13);
      this.fullProgress.TabIndex = 13;
      this.fullProgress.Value = 5;
      this.fullPercent.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.fullPercent.AutoSize = true;
      this.fullPercent.Location = new Point(309, 23);
      this.fullPercent.Name = "fullPercent";
      this.fullPercent.Size = new Size(119, 13);
      this.fullPercent.TabIndex = 17;
      this.fullPercent.Text = "999,999/999,999 (99%)";
      this.label1.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.label1.AutoSize = true;
      this.label1.Location = new Point(34, 2);
      this.label1.Name = "label1";
      this.label1.Size = new Size(152, 13);
      this.label1.TabIndex = 14;
      this.label1.Text = "Backed up to at least 1 buddy:";
      this.minimalPercent.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.minimalPercent.AutoSize = true;
      this.minimalPercent.Location = new Point(309, 1);
      this.minimalPercent.Name = "minimalPercent";
      this.minimalPercent.Size = new Size(119, 13);
      this.minimalPercent.TabIndex = 16;
      this.minimalPercent.Text = "999,999/999,999 (99%)";
      this.restoreBackupsLink.AutoSize = true;
      this.restoreBackupsLink.Location = new Point(99, 33);
      this.restoreBackupsLink.Name = "restoreBackupsLink";
      this.restoreBackupsLink.Size = new Size(44, 13);
      this.restoreBackupsLink.TabIndex = 21;
      this.restoreBackupsLink.TabStop = true;
      this.restoreBackupsLink.Text = "Restore";
      this.restoreBackupsLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.restoreBackupsLink_LinkClicked);
      this.deleteBackupsLink.AutoSize = true;
      this.deleteBackupsLink.Location = new Point(-2, 33);
      this.deleteBackupsLink.Name = "deleteBackupsLink";
      this.deleteBackupsLink.Size = new Size(91, 13);
      this.deleteBackupsLink.TabIndex = 20;
      this.deleteBackupsLink.TabStop = true;
      this.deleteBackupsLink.Text = "Remove backups";
      this.deleteBackupsLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.deleteBackupsLink_LinkClicked);
      this.selectedItemCount.AutoSize = true;
      this.selectedItemCount.ForeColor = Color.DarkGray;
      this.selectedItemCount.Location = new Point(38, 19);
      this.selectedItemCount.Margin = new Padding(3);
      this.selectedItemCount.Name = "selectedItemCount";
      this.selectedItemCount.Size = new Size(55, 13);
      this.selectedItemCount.TabIndex = 10;
      this.selectedItemCount.Text = "1,501 files";
      this.selectedItemImage.Location = new Point(0, 0);
      this.selectedItemImage.Name = "selectedItemImage";
      this.selectedItemImage.Size = new Size(32, 32);
      this.selectedItemImage.SizeMode = PictureBoxSizeMode.StretchImage;
      this.selectedItemImage.TabIndex = 2;
      this.selectedItemImage.TabStop = false;
      this.selectedItemName.AutoSize = true;
      this.selectedItemName.Location = new Point(38, 3);
      this.selectedItemName.Margin = new Padding(3);
      this.selectedItemName.Name = "selectedItemName";
      this.selectedItemName.Size = new Size(67, 13);
      this.selectedItemName.TabIndex = 0;
      this.selectedItemName.Text = "My subfolder";
      this.treeView1.ContextMenuStrip = this.listViewContextMenu;
      this.treeView1.Dock = DockStyle.Fill;
      this.treeView1.HideSelection = false;
      this.treeView1.Indent = 19;
      this.treeView1.ItemHeight = 16;
      this.treeView1.Location = new Point(0, 0);
      this.treeView1.Margin = new Padding(10, 3, 3, 3);
      this.treeView1.Name = "treeView1";
      node30.Name = "Node3";
      node30.Text = "[Sample]My Documents";
      node29.Name = "Node4";
      node29.Text = "Node4";
      node28.Name = "Node1";
      node28.Text = "Foo";
      node27.Name = "Node0";
      node27.Text = "My Computer";
      this.treeView1.Nodes.AddRange(treeNodes5);
      this.treeView1.Size = new System.Drawing.Size(200, 296);
      this.treeView1.TabIndex = 5;
      this.treeView1.MouseClick += new MouseEventHandler(this.treeView1_MouseClick);
      this.treeView1.BeforeExpand += new TreeViewCancelEventHandler(this.treeView1_BeforeExpand);
      this.treeView1.AfterSelect += new TreeViewEventHandler(this.treeView1_AfterSelect);
      this.treeView1.Leave += new EventHandler(this.treeView1_Leave);
      this.treeView1.Click += new EventHandler(treeView1_Click);
      this.splitContainer1.Anchor = (((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
      this.splitContainer1.Location = new Point(10, 29);
      this.splitContainer1.Margin = new Padding(0);
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Panel1.Controls.Add(this.treeView1);
      this.splitContainer1.Panel2.Controls.Add(this.listView1);
      this.splitContainer1.Size = new System.Drawing.Size(706, 296);
      this.splitContainer1.SplitterDistance = 200;
      this.splitContainer1.TabIndex = 6;
      this.titleLabel.AutoSize = true;
      this.titleLabel.Location = new Point(10, 10);
      this.titleLabel.Margin = new Padding(0);
      this.titleLabel.Name = "titleLabel";
      this.titleLabel.Size = new Size(280, 13);
      this.titleLabel.TabIndex = 9;
      this.titleLabel.Text = "Select item(s) to get information about their backup status.";
      this.AutoScaleDimensions = new SizeF(96f, 96f);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.Controls.Add(this.splitContainer1);
      this.Controls.Add(this.titleLabel);
      this.Controls.Add(this.toolStrip1);
      this.Controls.Add(this.panel1);
      this.Name = "BackupsView";
      this.Padding = new Padding(10);
      this.Size = new System.Drawing.Size(726, 387);
      this.listViewContextMenu.ResumeLayout(false);
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.statusInnerPanel.ResumeLayout(false);
      this.statusInnerPanel.PerformLayout();
      ((ISupportInitialize)this.selectedItemMinimallyIcon).EndInit();
      ((ISupportInitialize)this.selectedItemFullyIcon).EndInit();
      ((ISupportInitialize)this.selectedItemImage).EndInit();
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private Label label1;
    private Label fullPercent;
    private Label minimalPercent;
    private Label fullLabel;
    private ProgressBar fullProgress;
    private Panel statusInnerPanel;
    private ColumnHeader columnHeader5;
    private ToolStripButton showDetailsBut;
    private ToolStripButton showTilesBut;
    /// <summary>
    /// Feeds the folder tree; it expands nodes on demand through BeforeExpand.
    /// </summary>
    protected FileSystemList fsListFoldersOnly;
    private Label titleLabel;
    private LinkLabel restoreBackupsLink;
    private LinkLabel deleteBackupsLink;
    private LinkLabel addToBackupsLink;
    /// <summary>
    /// Built alongside the tree's list, with the same mode.
    /// </summary>
    protected FileSystemList fsListFiles;
    /// <summary>
    /// When true, the list mode is RESTORE and the progress panel stays hidden.
    /// </summary>
    protected bool guestMode;
    protected System.Drawing.Image fullyIcon;
    protected System.Drawing.Image minimallyIcon;
    protected System.Drawing.Image notIcon;
    protected String defaultLabel1Value;
    protected Form parentForm;

    /// <summary>
    /// Visited folders in order. navHistoryPtr is the index of the current entry, or -1 before the
    /// first navigate.
    /// </summary>
    protected List<string> navHistory;
    protected int navHistoryPtr;
    protected Font statusRegularFont;
    protected Font statusBoldFont;
    /// <summary>
    /// The constructor leaves this null; up() compares it with currentDir.
    /// </summary>
    protected string currentRoot;
    /// <summary>
    /// "" means the top level, above all drives.
    /// </summary>
    protected string currentDir;
    private bool showAllFiles;
    private PictureBox selectedItemMinimallyIcon;
    private ProgressBar minimalProgress;
    private ContextMenuStrip listViewContextMenu;
    private ToolStripMenuItem deleteBackupsContext;
    private ToolStripSeparator toolStripSeparator1;
    private PictureBox selectedItemFullyIcon;
    private TreeView treeView1;
    private SplitContainer splitContainer1;
    private ToolStripMenuItem backupToolStripMenuItem;
    private ToolStripMenuItem ignoreExtensionContext;
    private ListView listView1;
    /// <summary>
    /// Set when a refresh had to keep the root nodes because the tree had focus; cleared and acted
    /// on in treeView1_Leave.
    /// </summary>
    private bool fullRefreshTreeViewOnLoseFocus;
    private ColumnHeader columnHeader1;
    private ColumnHeader columnHeader4;
    private ColumnHeader columnHeader2;
    private Panel panel1;
    private PictureBox selectedItemImage;
    private Label selectedItemName;
    private ToolStripMenuItem openToolStripMenuItem;
    private ToolStripMenuItem recoverFilesToolStripMenuItem1;
    private ToolStrip toolStrip1;
    private ToolStripButton forwardButton;
    private ToolStripButton upButton;
    private ToolStripButton backButton;
    private ToolStripButton refreshButton;
    private Label selectedItemCount;
    private IContainer components;
    /// <summary>
    /// A boxed bool, or null when unset. getSelectedItems uses it only when neither pane has focus.
    /// </summary>
    private ValueType statusPanelItemsFromListView;

    // Opens the first selected item: folders are navigated into, files show their versions
    private void listItemAction() {
      // Only the first selected item is opened. A folder goes through navigate with history; a
      // file opens a modal version dialog with the current watched-files type.
      List<BVItem> items = getSelectedItems();
      if(items.Count > 0) {
        BVItem item = items[0];
        if(item.isFolder) {
          navigate(item.path);
        } else {
          using(RecoverVersion versionDialog = new RecoverVersion()) {
            versionDialog.ShowDialog(this, item.path, getWFT());
          }
        }
      }
    }

    #region Control events
    /// <summary>
    /// Works only if the overload that fills the file and folder lists reports a selection. The
    /// panes are refreshed afterwards even if the user declined the confirmation.
    /// </summary>
    private void deleteBackupsContext_Click(object sender, EventArgs e) {
      List<string> files = new List<String>();
      List<string> dirs = new List<string>();
      if(!(getSelectedItems(files, dirs)))
        return;


      deleteFilesAndDirs(files, dirs);
      this.Cursor = Cursors.WaitCursor;
      refresh();
      this.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Only a file that is the first selected item is handled. The extension is the text from the
    /// last dot in its full path.
    /// </summary>
    private void ignoreExtensionContext_Click(object sender, EventArgs e) {
      List<BVItem> items = getSelectedItems();
      if(items.Count > 0) {
        BVItem item = items[0];

        if(!item.isFolder) {
          int startOfExt = item.path.LastIndexOf(".", StringComparison.Ordinal);
          if(startOfExt != -1) {
            string ext = item.path.Substring(startOfExt);
            ignoreExtension(ext);
          }
        }
      }
    }

    // Returns a list of the selected items in the current list view or tree view, if both are selected then the list view overrides. If none are selected an empty list is returned.
    private List<BVItem> getSelectedItems() {
      // The pane with focus decides the source, and the stored flag is the fallback. Entries
      // without a Tag are skipped, and the tree gives at most one item.
      List<BVItem> items = new List<BVItem>();

      bool fromListView;
      if(listView1.Focused) {
        fromListView = true;
      } else if(treeView1.Focused) {
        fromListView = false;
      } else if(this.statusPanelItemsFromListView != null) {
        fromListView = (bool)statusPanelItemsFromListView;
      } else {
        return items;
      }
      if(fromListView) {
        ListView.SelectedListViewItemCollection col = listView1.SelectedItems;
        for(int i = 0; i < col.Count; i++) {
          if(col[i].Tag != null)
            items.Add((BVItem)col[i].Tag);
        }
      } else {
        TreeNode selNode = treeView1.SelectedNode;
        if(selNode != null)
          if(selNode.Tag != null)
            items.Add((BVItem)selNode.Tag);
      }

      return items;
    }

    private void listView1_DoubleClick(object sender, EventArgs e) {
      listItemAction();
    }

    private void listViewContextMenu_Opening(object sender, CancelEventArgs e) {
      // If the mouse is over the treeView and we right click (and it is enabled) it will generate a popup even when no item at the mouse position is selected.
      List<BVItem> items = getSelectedItems();
      // Cancels the popup when nothing is selected, for example after a right click on an empty
      // part of the tree.
      if(items.Count == 0) {
        e.Cancel = true;
        return;
      }

      BVItem item = items[0];
      
      // Default is they DO have selected item(s)
      toolStripSeparator1.Visible = false;
      ignoreExtensionContext.Visible = false;
      // The ignore-extension item is removed and added back further down only when it applies, so
      // it always sits last, after the separator.
      listViewContextMenu.Items.Remove(this.ignoreExtensionContext);

      openToolStripMenuItem.Visible = true;
      // Restore and delete are offered only when the first item holds backups.
      recoverFilesToolStripMenuItem1.Visible = item.containsBackups();
      deleteBackupsContext.Visible = item.containsBackups();

      if(!item.isBackedUp())
        backupToolStripMenuItem.Visible = true;
      else
        backupToolStripMenuItem.Visible = false;

      // The top-level entry ("") can be neither added to backups nor have its backups removed.
      if(item.path == "") {
        backupToolStripMenuItem.Visible = false;
        deleteBackupsContext.Visible = false;
      }

      if(!item.isFolder) {
        string ext = Path.GetExtension(item.path);
        if(ext != null && ext.Length > 0) {
          ignoreExtensionContext.Text = "Remove backups with extension \"" + ext + "\"";
          ignoreExtensionContext.Visible = true;
          toolStripSeparator1.Visible = true;
          listViewContextMenu.Items.Add(this.ignoreExtensionContext);
        }
      }
      listViewContextMenu.PerformLayout();
    }

    private void openToolStripMenuItem_Click(object sender, EventArgs e) {
      listItemAction();
    }

    private void backButton_Click(object sender, EventArgs e) {
      back();
    }

    private void forwardButton_Click(object sender, EventArgs e) {
      forward();
    }

    private void upButton_Click(object sender, EventArgs e) {
      up();
    }

    private void refreshButton_Click(object sender, EventArgs e) {
      refresh();
    }

    private void listView1_DoubleClick_1(object sender, EventArgs e) {
      listItemAction();
    }

    private void recoverFilesToolStripMenuItem1_Click(object sender, EventArgs e) {
      List<string> files = new List<String>();
      List<string> dirs = new List<string>();
      if(!(getSelectedItems(files, dirs)))
        return;
      // currentDir is passed as the root for restored paths, with the enclosing form as owner.
      restoreFilesAndDirs(files, dirs, this.FindForm(), currentDir, false);
    }

    private void listView1_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
      updateStatusPanel();
    }

    private void treeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e) {
      fsListFoldersOnly.expandTree(e.Node);
    }

    private void treeView1_AfterSelect(object sender, TreeViewEventArgs e) {
      // TreeViewAction.Unknown marks a selection made in code, such as the one in
      // expandTreeViewToCurrentDir. Those are ignored to avoid navigating in a loop.
      if(e.Action != TreeViewAction.Unknown) {
        BVItem item = (BVItem)e.Node.Tag;
        if(item != null) {
          // Passes false for the tree so the pane the user is clicking in is not re-expanded.
          navigate(item.path, true, true, false);
          updateStatusPanel();
        }
      }
    }
    private void treeView1_Click(object sender, EventArgs e) {

    }

    /// <summary>
    /// Adds the selected items and then reloads both panes so their status shows.
    /// </summary>
    private void backupToolStripMenuItem_Click(object sender, EventArgs e) {
      List<BVItem> items = getSelectedItems();
      backupSelectedItems(items, false);
      refresh();
    }

    private void treeView1_MouseClick(object sender, MouseEventArgs e) {
      TreeNode node = null;
      BVItem item = null;

      System.Drawing.Point pos = e.Location;
      // Selects the node under the pointer for any button, so a right click also sets the item the
      // context menu acts on. navigate returns early if the folder is already current.
      node = treeView1.GetNodeAt(pos);
      if(node != null) {
        treeView1.SelectedNode = node;
        item = (BVItem)node.Tag;
        if(item != null) {
          navigate(item.path, true, true, false);
          updateStatusPanel();
        }
      }
    }
    private void treeView1_Leave(object sender, EventArgs e) {
      if(this.fullRefreshTreeViewOnLoseFocus) {
        this.fullRefreshTreeViewOnLoseFocus = false;
        // Runs the deferred full rebuild now that the user has left the tree.
        refreshTreeView();
      }
    }

    private void deleteBackupsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      // The status-panel links reuse the menu handlers, which ignore their sender and arguments.
      deleteBackupsContext_Click(null, null);
    }

    private void restoreBackupsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      recoverFilesToolStripMenuItem1_Click(null, null);
    }

    private void addToBackupsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      backupToolStripMenuItem_Click(null, null);
    }

    private void listView1_ColumnClick(object sender, ColumnClickEventArgs e) {
      Sorter sorter = (Sorter)this.listView1.ListViewItemSorter;
      // Every click flips the order, even on a new column. If the list is ascending, the first
      // click on another column sorts it descending.
      sorter.column = e.Column;
      if(this.listView1.Sorting == SortOrder.Descending)
        this.listView1.Sorting = SortOrder.Ascending;
      else
        this.listView1.Sorting = SortOrder.Descending;
      
      sorter.bAscending = this.listView1.Sorting == SortOrder.Ascending;
      this.listView1.Sort();
      ShowHeaderIcon(this.listView1, e.Column, this.listView1.Sorting);
    }

    private void showTilesBut_Click(object sender, EventArgs e) {
      // The sender decides the view: the tiles button gives large icons, and anything else gives
      // Details.
      if(sender == showTilesBut) {
        this.listView1.View = View.LargeIcon;
        showTilesBut.Checked = true;
        showDetailsBut.Checked = false;
      } else {
        showTilesBut.Checked = false;
        showDetailsBut.Checked = true;
        this.listView1.View = View.Details;
      }
    }

    #endregion



    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      // Releases the bold font and components, and the finally block makes sure the base disposal
      // still runs if that throws.
      if(disposing) {
        try {
          disposeResources();
        } finally {
          base.Dispose(true);
        }
      } else {
        base.Dispose(false);
      }
    }
    /// <summary>
    /// This class is used by the list view control for sorting
    /// </summary>
    public class Sorter : System.Collections.IComparer {

      #region Member variables

      /// <summary>
      /// The number of the column to which to apply the sorting operation (Defaults to '0')
      /// </summary>
      public int column;
      /// <summary>
      /// Ascending or descending sorting (Defaults to true)
      /// </summary>
      public bool bAscending;
      #endregion

      #region Constructors

      /// <summary>
      /// Starts on column 0, ascending.
      /// </summary>
      public Sorter() {
        column = 0;
        bAscending = true;
      }

      #endregion

      /// <summary>
      /// This method is inherited from the IComparer interface.  It compares the two objects passed using a case sensitive comparison.
      /// </summary>
      /// <param name="x">First object to be compared</param>
      /// <param name="y">Second object to be compared</param>
      /// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
      public virtual int Compare(object x, object y) {
        // In column 0, folders come before files, and names containing ":" come after the others;
        // the descending order reverses both. For example, folder "Zeta" against file "alpha"
        // gives -1 when ascending. Items without a Tag skip these rules.
        System.Windows.Forms.ListViewItem itemx = (System.Windows.Forms.ListViewItem)x;
        System.Windows.Forms.ListViewItem itemy = (System.Windows.Forms.ListViewItem)y;
        BVItem a = (BVItem)itemx.Tag;
        BVItem b = (BVItem)itemy.Tag;
        // special sorting for FILES VS FOLDERS
        if(this.column == 0 && a != null && b != null) {
          if(a.isFolder && !(b.isFolder)) {
            if(this.bAscending == true) {
              return -1;
            } else {
              return 1;
            }
          }
          if(!(a.isFolder) && b.isFolder) {
            if(this.bAscending == true) {
              return 1;
            } else {
              return -1;
            }
          }
          // Names containing a drive colon sort after the others
          if(a.name.Contains(":") && !(b.name.Contains(":"))) {
            if(this.bAscending == true) {
              return 1;
            } else {
              return -1;
            }
          }
          if(!(a.name.Contains(":")) && b.name.Contains(":")) {
            if(this.bAscending == true) {
              return -1;
            } else {
              return 1;
            }
          }
        } 
        // Every item needs a subitem at the sorted column index, or the indexer throws. The text
        // comparison is negated for descending order.
        string str = itemx.SubItems[this.column].Text;
        string str2 = (itemy.SubItems[this.column]).Text;
        int rc = string.Compare(str, str2);
        if(this.bAscending == true) {
          return rc;
        } else {
          return -rc;
        }
      }
    }

  }
}
