/*
 * Hides a TreeView behind a light grey copy of the same size and placement, with a marquee
 * progress bar on top, while asyncWork fills it on a separate thread started by DoWork. The worker
 * hands each node to AddTreeNodeThreadSafe, which moves the add onto the UI thread, and it can
 * poll Cancelled to stop early. FinishedAddingTreeItems then swaps the real tree back in. Cancel,
 * and therefore Dispose, waits while pumping messages until running becomes false.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace FrontEnd_DotNet
{
	/// <summary>
	/// Use an asynchronous TreeView load, still providing some async event thread
	/// updates for those that want to preload treeview childs asynchronously as
	/// the UI is still (unfortunately) single threaded.
	/// Not smooth, but works OK.  Mask over the window with a dummy while populating
	/// so the user doesn't notice stuff being added in the treeview.
	/// </summary>
	public partial class AsyncUITreeView : IDisposable
	{
		private delegate void AddTreeNodeThreadSafeDelegate(TreeNodeCollection collection, TreeNode node);
		public delegate void UpdateTreeDelegate();
		private UpdateTreeDelegate _UpdateTree;
		public event UpdateTreeDelegate UpdateTree
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _UpdateTree += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _UpdateTree -= value; }
		}
		protected void raise_UpdateTree()
		{
			// Copying the delegate first means that a handler removed on another thread after the
			// null check cannot make the call fail.
			UpdateTreeDelegate updateTree = this._UpdateTree;
			if (updateTree != null)
				updateTree();
		}

		private bool cancel = false;
		private bool running = false;
		private IntPtr treeViewHandle;
		private ProgressBar progressBar;
		private TreeView dummyTreeView;
		private TreeView treeView;
		private Thread thread;

		public AsyncUITreeView(TreeView treeView, ProgressBar progressBar)
		{
			this.treeView = treeView;
			this.progressBar = progressBar;
			this.dummyTreeView = new TreeView();
			this.dummyTreeView.Size = treeView.Size;
			this.dummyTreeView.Dock = treeView.Dock;
			this.dummyTreeView.Location = treeView.Location;
			this.dummyTreeView.BackColor = System.Drawing.Color.LightGray;
			this.dummyTreeView.Anchor = treeView.Anchor;
			this.treeView.Parent.Controls.Add(dummyTreeView);
			// Reading Handle forces the window handle to be created now, so Invoke can carry calls
			// over from the worker even while the tree is hidden.
			treeViewHandle = treeView.Handle;
			treeView.Visible = false;
			progressBar.Visible = true;
			progressBar.Style = ProgressBarStyle.Marquee;
			progressBar.BringToFront();
			cancel = false;
		}

		public void DoWork()
		{
			running = true;
			thread = new Thread(new ThreadStart(this.asyncWork));
			thread.Start();
		}
		
		public void Cancel()
		{
			this.cancel = true;
			// Block until the thread has finished...
			while (running)
			{
				Thread.Sleep(1);
				// Pumping messages lets a worker that is blocked in treeView.Invoke finish its
				// add, and without it this loop could wait forever.
				Application.DoEvents();
			}
		}
		
		public bool Cancelled()
		{
			// A disposed tree, such as after its form has closed, also counts as cancelled.
			return cancel || treeView.IsDisposed;
		}

		public void AddTreeNodeThreadSafe(TreeNodeCollection collection, TreeNode node)
		{
			if (treeView.InvokeRequired)
			{
				object[] args = new object[] { collection, node };
				// Invoke blocks until the UI thread runs this same method, where InvokeRequired is
				// false, so the node is added there.
				treeView.Invoke(new AddTreeNodeThreadSafeDelegate(this.AddTreeNodeThreadSafe), args);
				return;
			}
			collection.Add(node);
		}

		private void FinishedAddingTreeItems()
		{
			treeView.Visible = true;
			dummyTreeView.Visible = false;
			progressBar.Visible = false;
			if (dummyTreeView != null)
				dummyTreeView.Dispose();
			dummyTreeView = null;
		}

		private void CleanUp()
		{
			Cancel();
			if (dummyTreeView != null)
				dummyTreeView.Dispose();
		}
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				CleanUp();
		}
		public void Dispose()
		{
            Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
