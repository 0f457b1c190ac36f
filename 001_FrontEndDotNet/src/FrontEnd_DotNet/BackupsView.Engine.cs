/*
 * Holds the engine-facing half of BackupsView. Two DoWork handlers forward an extension to ignore,
 * or a DeleteItems batch of files and folders, to the engine on a background worker.
 * backupSelectedItems asks once, then adds each item to the backup sets. _updateListView fills
 * listView1 for currentDir, or for the drive roots when currentDir is empty, and then refreshes
 * the status panel, which sums backup levels for the selected items.
 * checkAndWarnAboutSystemDirectories works on a change set rather than the engine, taking out the
 * system folders the user agrees to leave out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SafetyNet;

namespace FrontEnd_DotNet {
  unsafe public partial class BackupsView {

    private void deleteExtensionAsync(object sender, DoWorkEventArgs e) {
      Engine.Instance.IgnoreExtension((string)e.Argument);
    }

    private static void deleteFileRunsAsync(object sender, DoWorkEventArgs e) {
      // The worker must be started with a DeleteItems argument, or this cast throws.
      DeleteItems items = (DeleteItems)e.Argument;
      Engine.Instance.RemoveBackups(items.files, items.directories, items.watchedFilesType);
    }

    public static void backupSelectedItems(List<BVItem> items, bool showDialogTopmost) {
      bool added = false;
      // An empty list returns before asking. The question is asked once for all items, and
      // declining adds none of them.
      if(items.Count == 0 || !WindowsInterfaceHelper.instance().questionAddBackups(showDialogTopmost))
        return;
      foreach(BVItem item in items) {
        SafetyNet.BackupSets.AddResult result = Engine.Instance.AddToBackupSets(item.path);
        // Each path's result is checked on its own, and the loop goes on after a failure.
        checkAddBackupSetResult(result, item.path);
        // addedBackups runs once, and only if at least one item was actually added.
        added |= result == SafetyNet.BackupSets.AddResult.ADDED;
      }
      if(added)
        WindowsInterfaceHelper.instance().addedBackups();
    }

    private static string levelText(BackedUpLevel level) {
      switch(level) {
        case BackedUpLevel.FULLY_BACKED_UP:
          return "Fully";
        case BackedUpLevel.MINIMALLY_BACKED_UP:
          return "Minimally";
        case BackedUpLevel.BACKUPS_PENDING_DELETION:
          return "Removing";
        // Any other level, including not backed up at all, shows "No".
        default:
          return "No";
      }
    }

    private void _updateListView() {
      List<BVItem> items;
      // An empty currentDir means the drive roots are listed, and then there is no current root.
      if(currentDir == "") {
        items = fsListFiles.listRootContents();
        currentRoot = null;
      } else {
        items = fsListFiles.listFolderContents(currentDir);
        // For example, "C:\Users\x" gives "C:\".
        currentRoot = Path.GetPathRoot(currentDir);
      }
      listView1.BeginUpdate();
      listView1.Items.Clear();
      foreach(BVItem item in items) {
        ListViewItem listItem = new ListViewItem(item.name, (int)item.iconIndex);
        // Without this, the level sub-item would take the item's style and lose the colour from
        // getColour.
        listItem.UseItemStyleForSubItems = false;
        listItem.Tag = item;
        listItem.SubItems.Add(item.isBackedUp() ? "Yes" : "No");
        listItem.SubItems.Add(levelText(item.backupLevel()), getColour(item.backupLevel()), listView1.BackColor, listView1.Font);
        // The last column reads "Yes" when the path no longer exists as a file or a folder.
        listItem.SubItems.Add(File.Exists(item.path) || Directory.Exists(item.path) ? "" : "Yes");
        listView1.Items.Add(listItem);
      }
      listView1.Sort();
      listView1.EndUpdate();
      updateStatusPanel();
    }

    protected void updateStatusPanel(List<BVItem> items) {
      uint full, min, not;
      // Records which view the status describes, but only when one of the two has focus; otherwise
      // the earlier value stays.
      if(listView1.Focused || treeView1.Focused)
        statusPanelItemsFromListView = listView1.Focused;
      if(items.Count == 0) {
        showStatusPanel(0);
        return;
      }
      BVItem first = items[0];
      // Three selected items show "3 items"; the icon is always the first item's.
      selectedItemName.Text = items.Count == 1 ? first.name : items.Count + " items";
      selectedItemImage.Image = SystemIconList.Instance.getLargeImageList().Images[(int)first.iconIndex];
      // In guest mode this test is skipped, so the level counts are always shown.
      if(!guestMode && !items.Exists(item => item.isBackedUp() || item.containsBackups())) {
        // Catch-up: nothing here is backed up yet
        label1.Text = "Not backed up.";
        showStatusPanel(2);
        return;
      }
      label1.Text = defaultLabel1Value;
      // The engine counts fully, minimally and not backed-up items over all the selected paths.
      Engine.Instance.CountLevels(items.ConvertAll(item => item.path), out full, out min, out not);
      updateStatusPanelProgress(full, min, not);
      showStatusPanel(1);
    }

    // The selected items' paths: files in the first list, folders in the second
    private bool getSelectedItems(List<string> files, List<string> dirs) {
      List<BVItem> items = getSelectedItems();
      foreach(BVItem item in items) {
        // Items with an empty path are skipped. The lists passed in are appended to, not cleared.
        if(item.path.Length > 0)
          (item.isFolder ? dirs : files).Add(item.path);
      }
      return files.Count + dirs.Count > 0;
    }

    // There is no header sort arrow to draw here, so the sorted column's title carries it
    private static void ShowHeaderIcon(ListView lv, int column, SortOrder order) {
      foreach(ColumnHeader header in lv.Columns) {
        // Any earlier arrow is stripped from every header first, so arrows never pile up.
        // SortOrder.None leaves all titles plain.
        header.Text = header.Text.TrimEnd(' ', '\u25b2', '\u25bc');
        if(header.Index == column && order != SortOrder.None)
          header.Text += order == SortOrder.Ascending ? " \u25b2" : " \u25bc";
      }
    }

    // System folders under a root just added are taken out of the change set if the user agrees
    public static void checkAndWarnAboutSystemDirectories(string rootDirJustAdded, SafetyNet.BackupSets.Changes* changes) {
      List<string> systemFolders = new List<string>();
      Environment.SpecialFolder[] folders = { Environment.SpecialFolder.Windows, Environment.SpecialFolder.System,
        Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.CommonApplicationData,
        Environment.SpecialFolder.ApplicationData, Environment.SpecialFolder.LocalApplicationData };
      foreach(Environment.SpecialFolder folder in folders)
        addSystemFolderPath(folder, systemFolders);
      ChangeSet changeSet = Module1.ChangesOf(changes);
      foreach(string path in systemFolders) {
        // Only folders that Engine.IsUnder places under the new root and that are not already
        // excluded are offered. Each one asks the user separately.
        if(Engine.IsUnder(path, rootDirJustAdded) && changeSet.State(path) != Inclusion.EXCLUDED
          && WindowsInterfaceHelper.instance().shouldRemoveSpecialFolder(path))
          changeSet.Remove(path);
      }
    }
  }
}
