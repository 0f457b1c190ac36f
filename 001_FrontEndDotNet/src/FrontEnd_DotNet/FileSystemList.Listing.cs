/*
 * Builds what the file system tree shows and keeps its nodes current. listRootContents and
 * listFolderContents turn the user's special folders, the drives, and a folder's subfolders and
 * files into BVItems; where backups are shown, they also add the originals the engine reports as
 * deleted. refreshItems then brings a node collection in line with such a list, reusing nodes by
 * path so their children survive. setIconOverlay asks the engine for an item's level and backup
 * membership and sets its overlay id. checkTree runs on a background worker and sets each node's
 * check through Invoke on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SafetyNet;

namespace FrontEnd_DotNet
{
    public partial class FileSystemList
    {
        /// <summary>
        /// The overlays of the backed-up levels, by the ids getIconOverlayIndex gives.
        /// </summary>
        static FileSystemList()
        {
            // The static constructor runs before the class is first used, so ids 0 to 2 are
            // registered, each with a 16 and a 32 pixel image, before any overlay is set.
            SystemIconList.Instance.registerOverlay(0, BBIcons.overlayNot16, BBIcons.overlayNot32);
            SystemIconList.Instance.registerOverlay(1, BBIcons.overlayMinimally16, BBIcons.overlayMinimally32);
            SystemIconList.Instance.registerOverlay(2, BBIcons.overlayFully16, BBIcons.overlayFully32);
        }

        private unsafe void setIconOverlay(BVItem item, BackedUpLevel* knownLevel, bool lookupBackupLevel)
        {
            Engine engine = Engine.Instance;
            // A given knownLevel wins; the engine is asked only with lookupBackupLevel outside
            // FILES_ONLY mode; otherwise the level stays NOT_BACKED_UP.
            BackedUpLevel level = BackedUpLevel.NOT_BACKED_UP;
            if (knownLevel != null)
                level = *knownLevel;
            else if (lookupBackupLevel && mode != Mode.FILES_ONLY)
                level = engine.Level(item.path);
            // An empty path is never marked backed up, and the engine is not asked about it.
            item.setBackedUp(item.path.Length > 0 && engine.IsInBackupSets(item.path));
            item.setContainsBackups(engine.ContainsBackups(item.path));
            item.setBackupLevel((int)level);
            // The overlay ids are boxed as int, as SystemIconList reads them
            ValueType overlay = getIconOverlayIndex(level);
            // Since && binds tighter than ||, there is no overlay in FILES_ONLY mode, when the
            // level has none, or, with IconsOnlyOnBackedUpItems, on an item that is neither backed
            // up nor contains backups.
            if (mode == Mode.FILES_ONLY || overlay == null || IconsOnlyOnBackedUpItems && !item.isBackedUp() && !item.containsBackups())
                item.iconOverlay = null;
            else
                item.iconOverlay = (int)(byte)overlay;
        }

        /// <summary>
        /// My Computer's contents: the user's special folders, then the drives.
        /// </summary>
        public List<BVItem> listRootContents()
        {
            List<BVItem> items = new List<BVItem>();
            Environment.SpecialFolder[] folders = { Environment.SpecialFolder.Personal, Environment.SpecialFolder.DesktopDirectory,
                Environment.SpecialFolder.MyPictures, Environment.SpecialFolder.MyMusic };
            foreach (Environment.SpecialFolder folder in folders)
            {
                // An unset special folder gives an empty path, which Directory.Exists reports as
                // missing, so it is skipped.
                if (Directory.Exists(Environment.GetFolderPath(folder)))
                    addSpecialFolderSafe(folder, items);
            }
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // Drives that are not ready, such as an empty removable drive, are left out.
                if (drive.IsReady)
                    items.Add(getDrive(drive.Name));
            }
            return items;
        }

        /// <summary>
        /// The subfolders and, unless only folders are wanted, the files of a folder; where the
        /// view shows backups, also the backed-up items whose originals are gone.
        /// </summary>
        public unsafe List<BVItem> listFolderContents(string path)
        {
            List<BVItem> items = new List<BVItem>();
            bool showHidden = Settings.GetBool("hiddenFiles");
            // If reading the folder fails partway, the items gathered so far are kept and the
            // deleted originals are still added.
            try
            {
                foreach (string folder in Directory.GetDirectories(path))
                {
                    if (showHidden || (new DirectoryInfo(folder).Attributes & FileAttributes.Hidden) == 0)
                        items.Add(getFolder(folder));
                }
                if (!foldersOnly)
                {
                    foreach (string file in Directory.GetFiles(path))
                    {
                        if (showHidden || (new FileInfo(file).Attributes & FileAttributes.Hidden) == 0)
                            items.Add(getFile(file, null, true));
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
            if (mode != Mode.FILES_ONLY && showAllFiles())
            {
                // The key is a name joined to path; a true value marks a folder, which is added
                // even when only folders are wanted.
                foreach (KeyValuePair<string, bool> deleted in Engine.Instance.DeletedOriginals(path))
                {
                    string itemPath = Path.Combine(path, deleted.Key);
                    if (deleted.Value)
                        items.Add(getFolder(itemPath));
                    else if (!foldersOnly)
                        items.Add(getFile(itemPath, null, true));
                }
            }
            return items;
        }

        /// <summary>
        /// Brings the nodes in line with the items, keeping the nodes that stay (and what is
        /// expanded under them), and gives the nodes of the items.
        /// </summary>
        private List<TreeNode> refreshItems(TreeNodeCollection nodes, List<BVItem> items)
        {
            Dictionary<string, TreeNode> existing = new Dictionary<string, TreeNode>();
            foreach (TreeNode node in nodes)
            {
                // Nodes without a Tag are neither indexed nor removed, so they stay in the
                // collection.
                if (node.Tag != null)
                    existing[((BVItem)node.Tag).path] = node;
            }
            List<string> paths = items.ConvertAll(item => item.path);
            // The loop walks the dictionary rather than nodes, so removing from nodes inside it is
            // allowed.
            foreach (KeyValuePair<string, TreeNode> node in existing)
            {
                if (!paths.Contains(node.Key))
                    nodes.Remove(node.Value);
            }
            List<TreeNode> result = new List<TreeNode>();
            foreach (BVItem item in items)
            {
                TreeNode node;
                // A reused node gets its text, icon, colour and tag from the new item, and its
                // children are left as they are.
                if (existing.TryGetValue(item.path, out node))
                {
                    node.Text = item.name;
                    node.ImageIndex = node.SelectedImageIndex = (int)item.iconIndex;
                    // Outside FILES_ONLY mode, items that contain no backups are greyed.
                    node.ForeColor = mode != Mode.FILES_ONLY && !item.containsBackups() ? Color.DarkGray : Color.Empty;
                    node.Tag = item;
                }
                else
                {
                    node = addTreeNode(nodes, item, false);
                }
                // Reused nodes are not moved, so the result follows the order of items while the
                // collection's order may differ.
                result.Add(node);
            }
            return result;
        }

        /// <summary>
        /// This runs on a BackgroundWorker thread, so the work comes through e.Argument.
        /// </summary>
        private void asyncCheckTreeWork(object sender, DoWorkEventArgs e)
        {
            AsyncCheckTreeWorkDetails work = (AsyncCheckTreeWorkDetails)e.Argument;
            checkTree(work.treeView, work.rootNode);
        }

        private void checkTree(TreeView treeView, TreeNode node)
        {
            BVItem item = (BVItem)node.Tag;
            // A node without a Tag gets no check of its own, but its children are still visited.
            if (item != null)
            {
                // Invoke waits for the UI thread to apply each check; the engine lookup is made on
                // the worker thread.
                treeView.Invoke(new TreeViewCheckedDelegate(checkTreeViewHelper), node, Engine.Instance.IsInBackupSets(item.path));
            }
            foreach (TreeNode child in node.Nodes)
            {
                checkTree(treeView, child);
            }
        }
    }
}
