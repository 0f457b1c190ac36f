/*
 * The other half of ChooseBackupsTreeView: the nodes' check states from the change set (checked:
 * backed up, indeterminate: partly, unchecked: not), checking a node (adds its path) or unchecking
 * it (removes it), the context menu, and the worker that counts the files and bytes chosen.
 * My Computer has no path of its own: it stands for its drives and folders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using SafetyNet;
using SafetyNet.BackupSets;

namespace FrontEnd_DotNet
{
    public partial class ChooseBackupsTreeView
    {
        /// <summary>
        /// Sets each node's check state from the change set; with keepExisting, also those of the
        /// nodes already listed under it.
        /// </summary>
        protected void setChecked(List<TreeNode> nodes, bool keepExisting)
        {
            foreach (TreeNode node in nodes)
            {
                switch (inclusionOf(node))
                {
                    case Inclusion.INCLUDED: treeView1.SetState(node, CheckState.Checked); break;
                    case Inclusion.PARTLY: treeView1.SetState(node, CheckState.Indeterminate); break;
                    default: treeView1.SetState(node, CheckState.Unchecked); break;
                }
                if (keepExisting && fsList.isExpanded(node))
                {
                    List<TreeNode> children = new List<TreeNode>();
                    foreach (TreeNode child in node.Nodes) children.Add(child);
                    setChecked(children, true);
                }
            }
        }

        unsafe Inclusion inclusionOf(TreeNode node)
        {
            ChangeSet changes = Module1.ChangesOf(_backupChanges.Changes);
            if (node != fsList.getRootTreeNode())
                return changes.State(((BVItem)node.Tag).path);
            bool any = false, all = true;
            foreach (TreeNode child in node.Nodes)
            {
                Inclusion state = changes.State(((BVItem)child.Tag).path);
                any |= state != Inclusion.EXCLUDED;
                all &= state == Inclusion.INCLUDED;
            }
            return all ? Inclusion.INCLUDED : any ? Inclusion.PARTLY : Inclusion.EXCLUDED;
        }

        /// <summary>
        /// The user clicked the node's check box: an unchecked node's path is added to the change set,
        /// a checked or partly checked one's removed.
        /// </summary>
        protected unsafe void selectTree(TreeNode node)
        {
            cancelFileSizeWork();
            ChangeSet changes = Module1.ChangesOf(_backupChanges.Changes);
            bool add = inclusionOf(node) == Inclusion.EXCLUDED;
            List<TreeNode> targets = new List<TreeNode>();
            if (node == fsList.getRootTreeNode())
                foreach (TreeNode child in node.Nodes) targets.Add(child);
            else
                targets.Add(node);
            foreach (TreeNode target in targets)
            {
                string path = ((BVItem)target.Tag).path;
                if (!add)
                {
                    changes.Remove(path);
                }
                else if (changes.State(path) != Inclusion.INCLUDED)
                {
                    AddResult result = changes.Add(path);
                    BackupsView.checkAddBackupSetResult(result, path);
                    if (result == AddResult.ADDED)
                        checkAndWarnAboutSystemDirectories(path);
                }
            }
            refreshExisting();
            raise_ChangesMade();
        }

        private unsafe void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            TreeNode selected = treeView1.SelectedNode;
            contextMenuStrip.Items.Clear();
            e.Cancel = selected == null;
            if (e.Cancel) return;
            string path = ((BVItem)selected.Tag).path;
            if (Module1.ChangesOf(_backupChanges.Changes).Sets.Exists(set => set.Path == path))
                contextMenuStrip.Items.Add(propertiesCtx);
            else
                contextMenuStrip.Items.Add(disabledCtx);
        }

        private unsafe void fileSizeAsyncWork()
        {
            SizeBuilder builder = new SizeBuilder(_backupChanges.Changes, this, rootDir);
            builder.SizeChanged += fileSizeChanged;
            builder.build();
            runFileSizeThread = false;
        }

        protected partial class SizeBuilder
        {
            /// <summary>
            /// Counts the files the change set backs up, under rootDir when there is one, raising
            /// SizeChanged as it goes, until done or until the tree view stops the count.
            /// </summary>
            public unsafe void build()
            {
                ChangeSet changeSet = Module1.ChangesOf(changes);
                List<string> starts = new List<string>();
                if (rootDir != null)
                    starts.Add(rootDir);
                else
                    foreach (BackupSetData set in changeSet.Sets) starts.Add(set.Path);
                counted = new Dictionary<string, int>();
                count = 0;
                size = 0;
                raise_SizeChanged(size, count);
                foreach (string start in starts)
                {
                    Inclusion state = changeSet.State(start);
                    if (state == Inclusion.EXCLUDED) continue;
                    if (File.Exists(start))
                        countFile(start);
                    else
                        countFolder(changeSet, start, state == Inclusion.INCLUDED);
                }
            }

            // whole: everything under the folder is backed up, so nothing under it needs looking up.
            // A folder is counted once, though it can be reached from two backup sets.
            void countFolder(ChangeSet changeSet, string folder, bool whole)
            {
                if (!treeView.runFileSizeThread || counted.ContainsKey(folder)) return;
                try
                {
                    long before = count;
                    foreach (string file in Directory.GetFiles(folder))
                    {
                        if (whole || changeSet.State(file) == Inclusion.INCLUDED)
                            countFile(file);
                    }
                    counted[folder] = (int)(count - before);
                    raise_SizeChanged(size, count);
                    foreach (string sub in Directory.GetDirectories(folder))
                    {
                        // Links to folders are not followed: they can lead back up the tree.
                        if ((File.GetAttributes(sub) & FileAttributes.ReparsePoint) != 0) continue;
                        Inclusion state = whole ? Inclusion.INCLUDED : changeSet.State(sub);
                        if (state != Inclusion.EXCLUDED)
                            countFolder(changeSet, sub, state == Inclusion.INCLUDED);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }
            }

            void countFile(string file)
            {
                try
                {
                    size += new FileInfo(file).Length;
                    count++;
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
