/*
 * Turns file-system locations into tree items and TreeView nodes for a browse, backup or restore
 * view. getRoot, getFolder, getFile, getSpecialFolder and getDrive each build a BVItem the same
 * way: fill in name and path, call setIconOverlay, then pick a system icon index that depends on
 * the overlay. refreshRootItems seeds the tree either with a My Computer node and its listed
 * children or with a single node for rootDir. expandTree fills a node's children on demand. Folder
 * nodes start with one placeholder child so they show an expand button, and isExpanded and
 * isDummyNode detect that placeholder to tell whether a node has been filled yet.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using SafetyNet;

namespace FrontEnd_DotNet
{
    /// <summary>
    /// Builds file system hierarchy for file tree displays
    /// </summary>
    public partial class FileSystemList
    {
        //
        // Public members
        //
        public enum Mode
        {
            /// <summary>
            /// FILES_ONLY is not handled by showAllFiles, which throws for it; the other three
            /// modes map to true or false there.
            /// </summary>
            FILES_ONLY,
            BACKUPS_VIEW_ALL,
            BACKUPS_VIEW_NONRECONLY,
            RESTORE
        }
        public bool IconsOnlyOnBackedUpItems;

        /// <param name="mode">The mode to display in</param>
        /// <param name="foldersOnly">If true, only folders will be displayed</param>
        /// <param name="rootDir">Root directory of file system display</param>
        public FileSystemList(Mode mode, bool foldersOnly, string rootDir)
        {
            // Set to true whenever an instance is built; callers can change it afterwards.
            IconsOnlyOnBackedUpItems = true;
            this.foldersOnly = foldersOnly;
            this.mode = mode;
            this.rootDir = rootDir;
        }

        /// <summary>
        /// Gets root menu items
        /// </summary>
        public unsafe BVItem getRoot()
        {
            // Get My Computer
            BVItem retVal = new BVItem();
            // The path stays empty because this node stands for My Computer, not a real directory.
            retVal.name = SystemIconList.Instance.getSpecialFolderName(Environment.SpecialFolder.MyComputer);
            retVal.path = "";               // Hack!!!! path means nothing here
            retVal.iconOverlay = null;              // setIconOverlay will set this
            retVal.isFolder = true;
            // Important that setIconOverlay comes first
            setIconOverlay(retVal, null, true);
            // The overlay is passed into the icon lookup, so setIconOverlay must already have
            // filled iconOverlay by this point.
            retVal.iconIndex = SystemIconList.Instance.getSpecialFolderIconIndex(Environment.SpecialFolder.MyComputer, retVal.iconOverlay);
            return retVal;
        }

        /// <summary>
        /// Maps each backup level to a boxed byte: 2 for full, 1 for minimal, 0 for none. Any other
        /// level returns null, so callers must check for null before unboxing.
        /// </summary>
        public ValueType getIconOverlayIndex(BackedUpLevel level)
        {
            switch (level)
            {
                case BackedUpLevel.FULLY_BACKED_UP: return (byte)2; 
                case BackedUpLevel.MINIMALLY_BACKED_UP: return (byte)1; 
                case BackedUpLevel.NOT_BACKED_UP: return (byte)0; 
            }
            return null;
        }

        /// <summary>
        /// With no rootDir, the tree gets a My Computer node whose children come from
        /// listRootContents, and the returned list holds that node followed by whatever
        /// refreshItems returns. With rootDir set, the tree gets one folder node for that path, and
        /// rootNode is cleared.
        /// </summary>
        public List<TreeNode> refreshRootItems(TreeNodeCollection root)
        {
            List<TreeNode> retItems = new List<TreeNode>();
            List<BVItem> rootItems = null;
            // Get My Computer

            if (rootDir == null)
            {
                rootItems = listRootContents();
                // An empty listing adds nothing to the tree and returns an empty list.
                if (rootItems.Count == 0)
                {
                    // Nothing to show
                    // Error occurred
                }
                else
                {
                    // The root node is created only on the first call. Later calls reuse the
                    // rootNode field and refresh its children in place.
                    if (root.Count == 0)
                    {
                        BVItem rootItem = getRoot();

                        rootNode = addTreeNode(root, rootItem, true);
                    }


                    retItems.Add(rootNode);
                    retItems.AddRange(refreshItems(rootNode.Nodes, rootItems));

                    rootNode.Expand();
                }
            }
            else
            {
                // No special folders here, just ones passed in
                BVItem item = getFolder(rootDir);
                // Added as a normal folder rather than as the root, so it gets a placeholder child
                // and is filled lazily by expandTree.
                TreeNode newNode = addTreeNode(root, item, false);
                // Left null so expandTree never mistakes this node for the My Computer root and
                // always lists its contents.
                rootNode = null;
                retItems.Add(newNode);
            }
            return retItems;
        }

        public List<TreeNode> expandTree(TreeNode node)
        {
            List<BVItem> listItems = null;
            List<TreeNode> retItems = new List<TreeNode>();
            // The My Computer node gets its children in refreshRootItems, so expanding it lists
            // nothing more.
            if (node == this.rootNode)
            {
                // We reach here if the user clicked on the expand
                // button (+ sign in Vista) when rootNode is collapsed
                // Nothing to do in this function since the nodes were list
                // all items to begin with
            }
            else
            {
                // Drops the lone placeholder child before the real contents go in. A node that is
                // already filled keeps its children, and refreshItems works on them as they are.
                if (!isExpanded(node))
                {
                    node.Nodes.Clear();
                }
                BVItem item = ((BVItem)node.Tag);
                // This check runs after the placeholder is cleared, so a node without a BVItem
                // ends up empty.
                if (item == null)
                {
                    return retItems;
                }
                listItems = listFolderContents(item.path);
                retItems.AddRange(refreshItems(node.Nodes, listItems));

            }

            return retItems;
        }

        public void asyncCheckTree(TreeView treeView, TreeNode rootNode)
        {
            // asyncCheckTreeWork runs on a worker thread, with both arguments carried in one
            // AsyncCheckTreeWorkDetails object.
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += asyncCheckTreeWork;
            AsyncCheckTreeWorkDetails work = new AsyncCheckTreeWorkDetails();
            work.treeView = treeView;
            work.rootNode = rootNode;
            backgroundWorker.RunWorkerAsync(work);
            return;
        }

        public TreeNode getRootTreeNode()
        {
            return rootNode;
        }

        public bool isExpanded(TreeNode node)
        {
            // Any child count other than one, including zero, counts as already expanded. Only a
            // single placeholder child means "not yet filled".
            if (node.Nodes.Count != 1)
            {
                return true;
            }
            TreeNode subnode = node.Nodes[0];
            if (!isDummyNode(subnode))
            {
                return true;
            }
            return false;
        }

        public bool isDummyNode(TreeNode node)
        {
            // A real node always has a BVItem in its Tag, because addTreeNode sets it. So a folder
            // that happens to be named "dummy" does not match. The text is compared by instance,
            // not by value.
            if (node.Tag == null && object.ReferenceEquals(node.Text, DUMMY_TREEVIEW_NAME))
            {
                return true;
            }
            return false;
        }

        //
        // Private members & private functions
        //
        private static string DUMMY_TREEVIEW_NAME = "dummy";

        private bool foldersOnly;
        private TreeNode rootNode;
        private Mode mode;
        private string rootDir;

        private unsafe BVItem getFolder(string folder, BackedUpLevel* knownBackupLevel, bool lookupBackupLevel)
        {
            BVItem retVal = new BVItem();
            bool isNetworkRootFolder = false;
            // Takes the UNC branch. For example, "\\\\host\\share" splits into "", "", "host",
            // "share", which is two non-empty parts, so it counts as a network root.
            // "\\\\host\\share\\dir" has three parts, so it does not.
            if (folder.StartsWith("\\\\", StringComparison.Ordinal))
            {
                // netType doesn't decide if we should use the full path, so do it here
                uint pathPartCount = 0;
                string[] pathSplit = folder.Split(new char[] { '\\' });
                for (int i = 0; i < pathSplit.Length; i++)
                {
                    if (pathSplit[i].Length > 0)
                    {
                        pathPartCount++;
                    }
                }
                // Expecting \\host\share
                isNetworkRootFolder = (pathPartCount <= 2);
            }
            if (isNetworkRootFolder)
            {
                // A network root keeps the whole path as its display name, rather than just its
                // last segment.
                retVal.name = folder;
            }
            else
            {
                retVal.name = Path.GetFileName(folder);
            }
            retVal.path = folder;
            retVal.iconOverlay = null;              // setIconOverlay will set this
            retVal.isFolder = true;

            // iconIndex must be set last
            setIconOverlay(retVal, knownBackupLevel, lookupBackupLevel);
            retVal.iconIndex = SystemIconList.Instance.getFolderIconIndex(retVal.iconOverlay);
            return retVal;
        }

        /// <summary>
        /// Passes no known level and asks setIconOverlay to look the level up.
        /// </summary>
        private unsafe BVItem getFolder(string folder)
        {
            return getFolder(folder, null, true);
        }

        /// <summary>
        /// Its signature matches addTreeNode, so node creation can be invoked through a delegate.
        /// </summary>
        private delegate TreeNode AddTreeNodeDelegate(TreeNodeCollection col, BVItem item, bool isRoot);

        private TreeNode addTreeNode(TreeNodeCollection col, BVItem item, bool isRoot)
        {
            TreeNode node = col.Add(item.name);
            // The image index is also used as the selected image, so the icon does not change when
            // the node is selected.
            node.ImageIndex = (int)item.iconIndex;
            node.SelectedImageIndex = node.ImageIndex;
            if (isRoot)
            {
                this.rootNode = node;
            }
            else if (item.isFolder)
            {
                // This placeholder is what gives the folder its expand button, and isDummyNode
                // later recognises it. The root gets none because its children are added right
                // away.
                node.Nodes.Add(DUMMY_TREEVIEW_NAME);
            }
            // Fade out items with no file restores
            if (mode == Mode.BACKUPS_VIEW_ALL || mode == Mode.BACKUPS_VIEW_NONRECONLY)
            {
                // In the two backup views, items holding no backups are shown in gray.
                if (!item.containsBackups())
                {
                    node.ForeColor = Color.DarkGray;
                }
            }
            node.Tag = item;
            return node;
        }

        private delegate void TreeViewCheckedDelegate(TreeNode node, bool @checked);

        /// <summary>
        /// Its signature matches TreeViewCheckedDelegate, so the Checked state can be set through
        /// that delegate.
        /// </summary>
        private void checkTreeViewHelper(TreeNode node, bool @checked)
        {
            node.Checked = @checked;
        }

        private unsafe BVItem getFile(string file, BackedUpLevel* knownBackupLevel, bool lookupBackupLevel)
        {
            BVItem retVal = new BVItem();
            retVal.name = Path.GetFileName(file);
            retVal.path = file;
            retVal.iconOverlay = null;              // setIconOverlay will set this
            retVal.isFolder = false;
            setIconOverlay(retVal, knownBackupLevel, lookupBackupLevel);
            // The icon is chosen from the file name, which for a path like "C:\\a\\b.txt" is
            // "b.txt".
            retVal.iconIndex = SystemIconList.Instance.getIconIndex(retVal.name, retVal.iconOverlay);
            return retVal;
        }

        private unsafe BVItem getSpecialFolder(Environment.SpecialFolder folder)
        {
            BVItem retVal = null;
            // GetFolderPath returns an empty string when the folder does not exist on this system,
            // so null is returned and the caller skips it.
            if (Environment.GetFolderPath(folder) == "")
            {
                return null;
            }
            retVal = new BVItem();
            retVal.name = SystemIconList.Instance.getSpecialFolderName(folder);
            retVal.path = Environment.GetFolderPath(folder);
            retVal.iconOverlay = null;              // setIconOverlay will set this
            retVal.isFolder = true;
            // Important that setIconOverlay comes first
            setIconOverlay(retVal, null, true);
            retVal.iconIndex = SystemIconList.Instance.getSpecialFolderIconIndex(folder, retVal.iconOverlay);
            return retVal;
        }

        private unsafe BVItem getDrive(string drive)
        {
            BVItem retVal = new BVItem();
            retVal.name = drive;
            // Makes sure the display name ends with a separator, so "C:" is shown as "C:\\". The
            // path keeps the drive string exactly as it was given.
            if (!retVal.name.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                retVal.name += Path.DirectorySeparatorChar;
            }
            retVal.path = drive;
            retVal.iconOverlay = null;              // setIconOverlay will set this
            retVal.isFolder = true;
            // Important that setIconOverlay comes first
            setIconOverlay(retVal, null, true);
            retVal.iconIndex = SystemIconList.Instance.getDriveIconIndex(retVal.iconOverlay);
            return retVal;
        }

        /// <summary>
        /// Returns false, and leaves the list unchanged, when the special folder is not available.
        /// </summary>
        private bool addSpecialFolderSafe(Environment.SpecialFolder folder, List<BVItem> list)
        {
            BVItem item = getSpecialFolder(folder);
            if (item != null)
            {
                list.Add(item);
                return true;
            }
            return false;
        }

        private string fixDrivePaths(string path)
        {
            string retVal;
            // Removes only one trailing backslash, so "C:\\" becomes "C:" and "C:\\\\" becomes
            // "C:\\".
            if (path.EndsWith("\\", StringComparison.Ordinal))
            {
                retVal = path.Substring(0, path.Length - 1);
            }
            else
            {
                retVal = path;
            }
            return retVal;
        }

        // Checks if show files in the TreeView or not
        private bool showAllFiles()
        {
            switch (mode)
            {
                case Mode.BACKUPS_VIEW_ALL:
                    {
                        return true;
                    }
                case Mode.BACKUPS_VIEW_NONRECONLY:
                    {
                        return false;
                    }
                case Mode.RESTORE:
                    {
                        return true;
                    }
                default:
                    {
                        throw new Exception("Invalid option");
                    }
            }
        }

        /// <summary>
        /// Bundles the tree and its root so the worker can receive both through its single
        /// argument.
        /// </summary>
        private class AsyncCheckTreeWorkDetails
        {
            public TreeView treeView;
            public TreeNode rootNode;
        }

        /// <summary>
        /// A parameterless void delegate, used for clearing nodes through a delegate call.
        /// </summary>
        private delegate void ClearNodeDelegate();

        /// <summary>
        /// Its signature matches listFolderContents, so folder listing can be invoked through a
        /// delegate.
        /// </summary>
        private delegate List<BVItem> ListFolderContentsDelegate(string dirToList);
    }
}
