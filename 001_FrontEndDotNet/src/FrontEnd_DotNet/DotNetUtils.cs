/*
 * Windows Forms helpers for the front end. DotNetUtils sets up fonts and icons, copies files block
 * by block with an optional source offset for resume, drives progress bars, shows a folder dialog
 * and rescales tool strips by the ratio it derives from the form's auto-scale dimensions. BBIcons
 * loads every icon and image once from the embedded resource set when any of its members is first
 * touched, and setupForm depends on that. BVItem carries per-item backup state that must be set
 * before it is read. FileBasedTreeViewHelper turns full paths into a tree of nodes shared through
 * a key table, and gives back the original paths of checked leaves.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using System.Collections;
using System.IO;
using System.Reflection;

namespace FrontEnd_DotNet
{
    // Contains utility code plus constants that come from DotNet
    public partial class DotNetUtils
    {
        public static void setupControl(Control control)
        {
            // Every control set up here uses the system message-box font, so the UI follows the
            // user's Windows font settings.
            control.Font = System.Drawing.SystemFonts.MessageBoxFont;            
        }

        public static void setupForm(Form form)
        {
            // Reading BBIcons here runs its static constructor the first time, which loads all the
            // resources at once.
            form.Icon = BBIcons.bbIconPlain;
            // The form is set up as a control too, so it gets the same font and its children can
            // inherit it.
            setupControl(form);
        }

        public static void fontMakeBold(ToolStripItem item)
        {
            // A Font is immutable, so the bold variant is built from the current font and assigned
            // back; this drops any other style bits such as italic.
            Font font = new Font(item.Font, FontStyle.Bold);
            item.Font = font;
        }

        public static void fontMakeBold(Control item)
        {
            // Same as the ToolStripItem overload; the new style replaces the old one rather than
            // adding to it.
            Font font = new Font(item.Font, FontStyle.Bold);
            item.Font = font;
        }

        public static void fontMakeItalic(Control item)
        {
            // Replaces the whole style with italic, so a bold control stops being bold.
            Font font = new Font(item.Font, FontStyle.Italic);
            item.Font = font;
        }

        public static void fontChangeSize(Control item, double newSize)
        {
            // Only the size changes; the family name and style are carried over. For example, a
            // 9pt bold font with newSize 12 becomes 12pt bold.
            Font font = new Font(item.Font.Name, (float)newSize, item.Font.Style);
            item.Font = font;
        }

        // Python's equivalent is shutil.copyfile.
        // Overwrite specified to allow resume within to_file   
        // Offset allows for seek from within from_file - for resume.        
        public static void FileCopyShared(string from, string to,
                                          [MarshalAs(UnmanagedType.U1)]bool overwrite, long offset)
        { 
            // m$ suggests declaring streams outside TryFinally so they are guaranteed not null
            FileStream fromStream = null; 
            // The streams are declared before the try so the finally block can close whichever of
            // them actually opened.
            FileStream toStream = null;
            byte[] data;
            int readLen;
            FileMode openMode;
            
            try 
            {
                // FileShare.ReadWrite lets the copy read a source that another process still has
                // open for writing.
                fromStream = new FileStream(from, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                
                // For a resume, the source is read from byte offset onward. For example, after
                // 8192 bytes were copied, pass overwrite false and offset 8192, and the rest is
                // appended.
                if (offset!=0)
	                fromStream.Seek(offset, SeekOrigin.Begin);

                // Overwrite chooses between truncating the destination and appending to it. Append
                // also creates the destination if it is missing.
                if (overwrite)
                    openMode=FileMode.Create; // overwrites destination file
                else
                    openMode=FileMode.Append; // assumes resume, appends to destination file

                toStream = new FileStream(to, openMode, FileAccess.Write);
		        
		        // A single 4096-byte buffer is reused for every block; the last read may fill only
		        // part of it.
		        data = new byte[4096]; // copy in blocks of 4k
		        
		        while(true)
		        {
			        // Read returns 0 only at end of stream, so the loop copies until the source is
			        // exhausted. Only readLen bytes are written each time.
			        readLen = fromStream.Read(data, 0, 4096);
			        if(readLen ==0)
                        break;
                    toStream.Write(data, 0, readLen);
		        }
            } 
            finally 
            {
                // The streams are closed in the finally block, so both handles are released even
                // if an open, read or write throws.
                if (fromStream != null) fromStream.Close();
                if (toStream != null) toStream.Close();
		    }
        }

        /// <summary>
        /// Copies from the start of the source, with no resume offset.
        /// </summary>
        public static void FileCopyShared(string from, string to, [MarshalAs(UnmanagedType.U1)]bool overwrite)
        {
            FileCopyShared(from, to, overwrite, 0);
        }

        public static void SetDoubleBuffered(Control c)
        {
            // DoubleBuffered is a protected property of Control, so it is set through reflection
            // with NonPublic binding to cut flicker on controls that don't expose it.
            PropertyInfo pi = typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(c, true, null);
        } 

        public static int setProgressPercent(long amount, long total, 
                                             ProgressBar progressBar, 
                                             [MarshalAs(UnmanagedType.U1)]bool exaggerateNearFull)
        {
            int percent;

            // A zero total is shown as 0% instead of dividing by zero.
            if (total == 0) 
                percent = 0;
            else
                percent = (int)(amount * 100 / total);                
                
            // Integer division truncates, so 999 of 1000 shows 99. Values above 100 are clamped to
            // the bar's usual maximum.
            if (percent > 100)
                percent = 100;

            // In the 86–99% range the bar is held at 85 when exaggerateNearFull is set. For
            // example, 45 of 50 gives 90: the bar shows 85 but 90 is returned.
            if (exaggerateNearFull && percent < 100 && percent > 85)
            {    
                progressBar.Value = 85;
            } 
            else
            {
                progressBar.Value = percent;
            }
   
            // The caller gets the true clamped percentage, not what the bar displays.
            return percent;
        }

        // New style folder picker has OK and Cancel but doesn't allow typing of path
        // The control can't be given a start folder that doesn't exist (even though the user
        // can browse folders that don't exist in the brwoser itself). It ignores the value supplied
        // or just goes to the parent folder of it.                
        public static string ChooseFolder(string message, Form form, 
                                          [MarshalAs(UnmanagedType.U1)]bool showNewFolderButton)
        {
            FolderBrowserDialog folder;
            String res = null;

            // The dialog is created fresh for each call and disposed before returning.
            folder = new FolderBrowserDialog();
            folder.Description = message;
            folder.ShowNewFolderButton = showNewFolderButton;
            // Browsing is rooted at the Desktop, so every drive and user folder can be reached
            // under it.
            folder.RootFolder = Environment.SpecialFolder.Desktop;
	        
            // Only OK yields a path; Cancel or closing the dialog returns null.
            if (folder.ShowDialog() == DialogResult.OK)
                res = folder.SelectedPath;
            
	        
            if (folder != null)
            {
                folder.Dispose(); 
            }
	        
            return res;
        }
        
        // without "showNewFolderButton" no new folder button is shown
        public static string ChooseFolder(string message, Form form)
        {
            // Calls the three-argument overload with showNewFolderButton false.
            return ChooseFolder(message, form, false);
        }

        public static SizeF getScaleRatio(ContainerControl c)
        {
            // The ratio is the current auto-scale dimensions over 96, the standard 100% dpi. For
            // example, 144 by 144 gives 1.5 by 1.5.
            SizeF orig = c.CurrentAutoScaleDimensions;

            return new SizeF((float)(c.CurrentAutoScaleDimensions.Width / 96.0),
                             (float)(orig.Height / 96.0));
        }

        public static void fixToolStripScaling(Form owner, ToolStrip ts)
        {
            
            Size size;
            
            // The ratio comes from the owner form, not the tool strip, so the strip follows the
            // form's DPI.
            SizeF ratio = DotNetUtils.getScaleRatio(owner);
            
            Size s=ts.ImageScalingSize;
            // Casting to int truncates. A 16x16 image size at ratio 1.5 becomes 24x24, and at 1.25
            // it becomes 20x20.
            size = new Size((int)(s.Width * ratio.Width), (int)(s.Height * ratio.Height));
            ts.ImageScalingSize = size;
            
            IEnumerator tsiEnum = ts.Items.GetEnumerator();
            
            while(tsiEnum.MoveNext())
            {
                // Items are walked through the non-generic enumerator, so each one is cast back to
                // ToolStripItem.
                ToolStripItem tsi=(ToolStripItem)tsiEnum.Current;
                
                // Since .Net Magic interferes with changing the image size from code
                // set .ImageScaling=ToolStripItemImageScaling.SizeToFit affects it
                // i.e. setting the toolstrip to use large images shouldn't mean
                // you end up with a button with a small part of a large image on it
                tsi.ImageScaling = ToolStripItemImageScaling.SizeToFit;
                
                // Each item's current width and height are multiplied by the same ratio as the
                // image size, so buttons grow with their images.
                size = new Size((int)(tsi.Width * ratio.Width), (int)(tsi.Height * ratio.Height));
                tsi.Size = size;
            }
        }        
    }
    // End of DotNetUtils class
    
    public class HelpURLs
    {
        /// <summary>
        /// Holds only static strings, so callers read them as HelpURLs members without creating an
        /// instance.
        /// </summary>
        public HelpURLs() { }
        // The official URLs:
        public static string BackupSpace = "http://www.helpcentre.example/support/backupspace";
        public static string LocalCopy = "http://www.helpcentre.example/support/localcopy";
        public static string BackupLevels = "http://www.helpcentre.example/support/backuplevels";
        public static string FullSync = "http://www.helpcentre.example/support/fullsync";
        public static string PasswordSecurity = "http://www.helpcentre.example/support/passwordsecurity";
        public static string ConnectionHelp = "http://www.helpcentre.example/support/connectionissues";
        public static string Help = "http://www.helpcentre.example/support";
        public static string Root = "http://www.helpcentre.example";
    }

    // Retrieves "embedded" resources compiled into the file (and IDE on the "Resources tab #if using VS)
    public class BBIcons
    {
        /// <summary>
        /// Each field is filled once by the static constructor and shared by all forms. A name
        /// missing from the resources leaves its field null.
        /// </summary>
        public static Icon bbIconPlain;
        public static Icon systrayBBIconBackedUp;
        public static Icon systrayBBIconNotBackedUp;
        public static Icon systrayBBIconOffline;
        public static Icon systrayBBIconPaused;

        public static Image warningImage;
        public static Image informationImage;
        public static Image offlineBuddySmall;
        // Disk overlays:
        public static Image overlayMinimally16;
        public static Image overlayMinimally32;
        public static Image overlayFully16;
        public static Image overlayFully32;
        public static Image overlayNot16;
        public static Image overlayNot32;
        // Status icons:
        public static Image statusIconFully16;
        public static Image statusIconMinimally16;
        public static Image statusIconNot16;
        // used to drawn in friend list rows:
        public static Image clock16;
        public static Image clock24;
        public static Image clockRun24;
        public static Image tick16;
        public static Image tickPlus16;
        public static Image tick24;
        public static Image warning24;
        public static Image info24;
        public static Image spinnerImage;

        // Useful for iterating, perhaps, or generally
        public static System.Resources.ResourceManager GetResourceManager()
        {
            // A new ResourceManager is built on every call, bound to the same resource set and
            // assembly as the static constructor.
            return new System.Resources.ResourceManager("FrontEnd_DotNet.Resources", typeof(BBIcons).Assembly);
        }

        // Retrieves an image from the resource library based upon the supplied name.
        public static Image GetNamedImage(string name)
        {
            // GetObject returns null for an unknown name, so callers may get null back. The cast
            // throws if the resource is not an Image.
            return (Image)GetResourceManager().GetObject(name);
        }
        
        // Since these are static, the first time any member is accessed this constructor is called
        // to perform any "initialization required at the class level." 
        static BBIcons()
        {
            // The names below must match the entries in the embedded resource set exactly; each
            // cast throws if an entry has another type.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FrontEnd_DotNet.Resources", typeof(BBIcons).Assembly);
         
            //Initializing reference image variables
            bbIconPlain = (Icon)rm.GetObject("bb.Icon");
            systrayBBIconBackedUp = (Icon)rm.GetObject("systrayIconGreen16.Icon");
            systrayBBIconNotBackedUp = (Icon)rm.GetObject("systrayIconRed16.Icon");
            systrayBBIconOffline = (Icon)rm.GetObject("systrayIconGrey16.Icon");
            systrayBBIconPaused = (Icon)rm.GetObject("systrayIconPause16.Icon");
            overlayMinimally16 = (Image)rm.GetObject("overlayMinimally16.Image");
            overlayMinimally32 = (Image)rm.GetObject("overlayMinimally32.Image");
            overlayFully16 = (Image)rm.GetObject("overlayFully16.Image");
            overlayFully32 = (Image)rm.GetObject("overlayFully32.Image");
            overlayNot16 = (Image)rm.GetObject("overlayNot16.Image");
            overlayNot32 = (Image)rm.GetObject("overlayNot32.Image");
            warningImage = (Image)rm.GetObject("warning.Image");
            informationImage = (Image)rm.GetObject("information.Image");
            offlineBuddySmall = (Image)rm.GetObject("buddyOfflineSmall.Image");
            spinnerImage = (Image)rm.GetObject("spinner.Image");
            clock24 = (Image)rm.GetObject("clock24.Image");
            clockRun24 = (Image)rm.GetObject("clockRun24.Image");
            tick16 = (Image)rm.GetObject("tick16.Image");
            tick24 = (Image)rm.GetObject("tick24.Image");
            tickPlus16 = (Image)rm.GetObject("tickPlus16.Image");
            info24 = (Image)rm.GetObject("information24.Image");
            warning24 = (Image)rm.GetObject("warning24.Image");
            clock16 = (Image)rm.GetObject("clock16.Image");
            statusIconFully16 = (Image)rm.GetObject("statusIconFully16.Image");
            statusIconMinimally16 = (Image)rm.GetObject("statusIconMinimally16.Image");
            statusIconNot16 = (Image)rm.GetObject("statusIconNot16.Image");
        }
    }
    
    // Simple struct to record various info about internal BackupViews
    // Makes it easier to develop features that depend upon knowing that the tree item was
    // backed up, or that it was a root item.
    public class BVItem
    {
        /// <summary>
        /// The public fields can be set freely. The backup state fields below are read only through
        /// methods that insist they were set first.
        /// </summary>
        public Boolean isFolder;
        public String path;
        public String name;
        public ValueType iconOverlay;
        public ValueType iconIndex;
        /// <summary>
        /// These boxed values use null to mean "not set yet", which a plain bool or int could not
        /// express.
        /// </summary>
        private ValueType _isBackedUp = null;
        private ValueType _backupLevelInt = null;
        private ValueType _containsBackups = null;
        
        [return: MarshalAs(UnmanagedType.U1)]        
        public Boolean isBackedUp() {
            // Reading before setBackedUp has been called throws, rather than quietly defaulting to
            // false.
            if (_isBackedUp == null)
                throw new Exception("isBackedUp not set");
            return (Boolean)_isBackedUp;
        }
        
        public void setBackedUp(ValueType val) {
            _isBackedUp = val;
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean containsBackups() {
            if (_containsBackups == null)
                throw new Exception("containsBackups not set");
            return (Boolean)_containsBackups;
        }
        
        public void setContainsBackups(ValueType val) {
            _containsBackups = val;
        }
        
        public SafetyNet.BackedUpLevel backupLevel() {
            if (_backupLevelInt == null)
                throw new Exception("Backup level not set");
            // The stored value is unboxed as int and then converted to the enum. Passing a boxed
            // value of another type, such as a long, throws InvalidCastException.
            return (SafetyNet.BackedUpLevel)(int)_backupLevelInt;
        }
        
        /// <summary>
        /// Any boxed value is accepted here; a wrong type only fails later, when backupLevel reads
        /// it.
        /// </summary>
        public void setBackupLevel(ValueType level) {
            _backupLevelInt = level;
        }
    }
    
    // Helper class for logic for trees populated with the display names of files:
    // Does the mundane logic of walking tree views to find parents when adding items
    // by their full paths.
    public class FileBasedTreeViewHelper
    {
        /// <summary>
        /// Maps each backslash-joined path key to its TreeNode, so a folder node is created once
        /// and shared by every file beneath it.
        /// </summary>
        private Hashtable nodeTable;
        private TreeView treeView;
        /// <summary>
        /// Matches addFile(string, string) so the call can be passed to Control.Invoke.
        /// </summary>
        private delegate void AddFileDelegate(string path, string comment);
        
        public FileBasedTreeViewHelper(TreeView treeView, ContainerControl c)
        {
            this.treeView = treeView;
            this.nodeTable = new Hashtable();
            
            // Use dpi-scaled images:
            treeView.ImageList = SystemIconList.Instance.getImageListForDPI(c);
        }
        
        // Get checked items from the specified tree node
        private void getCheckedFiles(TreeNodeCollection col, List<string> @checked, List<string>unChecked)
        {
            foreach(TreeNode item in col)
            {
                // Only nodes carrying a Tag (the original full path) are collected. Folders
                // created implicitly as parents have none and are skipped.
                if (item.Tag != null)
                {
                    if (item.Checked) 
                        @checked.Add((String)item.Tag);
                    else
                        if (unChecked != null)
                            unChecked.Add((String)item.Tag);
                }
                // The recursion goes into children whatever the parent's check state, so a checked
                // file under an unchecked folder is still found. The lists fill in depth-first
                // tree order.
                getCheckedFiles(item.Nodes, @checked, unChecked);
            }    
        }
        
        public List<string> getCheckedFiles()
        {
            List<string> list = new List<string>();
            // A null unchecked list makes the helper collect checked paths only.
            getCheckedFiles(list, null);
            
            return list;    
        }
        
        public void getCheckedFiles(List<string> @checked, List<string> unChecked)
        {
            getCheckedFiles(treeView.Nodes, @checked, unChecked);        
        }
        
        // Add items by specification of the full path - and also creates parent folder nodes.
        public void addFile(String path)
        {
            // Same as addFile with no comment, so the node text is just the file or folder name.
            addFile(path, null);
        }

        public void addFile(String path, String comment)
        {
            List<String> stack;
            int i;
            String pathEntry, key, parentKey, parentPath;
            TreeNode item, parentNode, childItem = null;
            object[] invokeArgs = null;
            
            // Calls after the tree view has been disposed are silently ignored.
            if (treeView == null || treeView.IsDisposed) return;

            if (treeView.InvokeRequired)
            {
                // Marshal the call onto the tree view's own thread
                invokeArgs = new object[] {path, comment};
                // Control.Invoke is synchronous, so the caller's thread waits while addFile runs
                // again on the UI thread, where the else branch does the work.
                treeView.Invoke(new AddFileDelegate(addFile), invokeArgs);                
            }
            else
            {
            
                stack = new List<String>();

                // Strip off each subpath in the full path from the end, pushing it onto the list,
                // until we get to root:
                parentPath = path;
                // Builds the path components from leaf to root. For C:\Docs\a.txt the list becomes
                // a.txt, Docs, then C:\ (the root, whose parent is null).
                while (true)
                {
                    if (Directory.GetParent(parentPath) == null)
                        stack.Add(parentPath); // It's a root
                    else
                        stack.Add(Path.GetFileName(parentPath));
                    if (Directory.GetParent(parentPath) == null)
                        break;
                    // FullName of the parent gives the next path to split. The loop ends once
                    // GetParent returns null at the drive root.
                    parentPath = Directory.GetParent(parentPath).FullName;
                }
                
                // Reversed into root-first order, e.g. C:\, Docs, a.txt, so that parents are
                // always created before their children.
                stack.Reverse();
    
                // Now go back down through the list, ensuring that each required node exists:
                parentKey = "";
                for (i=0; i<stack.Count; i++)
                {
                    pathEntry = stack[i];
                            
                    // The root entry is its own key. Each deeper key is the parent key, a
                    // backslash and the entry, which gives the same key every time for the same
                    // prefix.
                    if (parentKey == "") // Avoid leading slash for first entry
                    {
                        key = pathEntry;
                    }
                    else
                    {
                        key = parentKey+@"\"+pathEntry;
                    }
                              
                    // Existing nodes are reused. Adding a path whose node already exists changes
                    // nothing: no new Tag and no comment.
                    if (!this.nodeTable.ContainsKey(key))
                    {
                        // Every new node starts with the icon that SystemIconList gives for its
                        // own name. A parent is switched to the folder icon only once a child is
                        // added under it.
                        int imageIndex = SystemIconList.Instance.getIconIndex(pathEntry);
                        string text = pathEntry;

                        // The comment is appended only to the final (leaf) entry, and only when
                        // that node is new.
                        if (comment != null && i == (stack.Count - 1))
                            text = text + " " + comment;
                            
                        item = new TreeNode(text, imageIndex, imageIndex);
    
                        if (parentKey == "")
                        {    // Root node
                            treeView.Nodes.Add(item); 
                        }
                        else
                        {
                            // Find parent and add to it.
                            parentNode = (TreeNode)this.nodeTable[parentKey];
                            // The parent is in nodeTable because the earlier iteration either
                            // found or created it under parentKey.
                            parentNode.Nodes.Add(item);
                            parentNode.ImageIndex = SystemIconList.Instance.getFolderIconIndex();
                            parentNode.SelectedImageIndex = SystemIconList.Instance.getFolderIconIndex();
                        }
                        // The node is recorded under its key so later paths sharing this prefix
                        // attach beneath it.
                        this.nodeTable[key] = item;
                        // childItem is set only when the leaf node is newly created; otherwise it
                        // stays null and no Tag is written.
                        if (i == (stack.Count - 1))
                            childItem = item;
                    }
                    // This key becomes the parent key for the next, deeper entry.
                    parentKey = key;
                }
            
                if (childItem != null)
                {
                    // The Tag stores the full original path, which getCheckedFiles later returns
                    // as the file's identity.
                    childItem.Tag = path;
                }
            }
        }

        // Recursive version
        public static void setAllToCheckedState(TreeNode item, [MarshalAs(UnmanagedType.U1)]bool @checked)
        {
            // The node is set before its children, so the whole subtree ends in the same state
            // whatever it was before.
            item.Checked = @checked;
            foreach(TreeNode childItem in item.Nodes)
            {
                setAllToCheckedState(childItem, @checked);
            }
        }
    }
}
