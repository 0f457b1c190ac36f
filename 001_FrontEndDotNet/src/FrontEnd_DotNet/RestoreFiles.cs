/*
 * Restores backed-up files and folders: the engine's restore runs on the caller's (UI) thread
 * behind a small progress window, whose bar the engine's progress moves through the native
 * progress callback (Module1.UpdateProgressBar).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SafetyNet;

namespace FrontEnd_DotNet
{
	public class RestoreFiles
	{
		public class RecoverFilesThreadDetails
		{
			public Form parentForm;
			public string rootDir;
			public List<string> files;
			public List<string> directories;
			public string recoverTo;
			public DateTime date;
		}

		// Longer paths than this fail on Windows
		private const int MaxPath = 259;

		/// <summary>
		/// Restores the files and folders as the details say. Gives the errors, one per line, or null.
		/// </summary>
		public static unsafe string DoRestore(RecoverFilesThreadDetails details)
		{
			// Nothing chosen shows an error and returns null, as does declining the long-path
			// warning. The path check runs only when a target folder is given.
			if (details.files.Count == 0 && details.directories.Count == 0)
			{
				Module1.ShowSelectItemError(Module1.windowsInterface);
				return null;
			}
			if (!string.IsNullOrEmpty(details.recoverTo) && targetTooLong(details)
				&& !WindowsInterfaceHelper.instance().confirmRecoverTooLongPath())
			{
				return null;
			}

			string errors = null;
			using (ProgressWindow window = new ProgressWindow())
			{
				if (details.parentForm == null)
				{
					window.StartPosition = FormStartPosition.CenterScreen;
				}
				// The restore runs in the Shown handler so the window is on screen first, and
				// Refresh paints it before the engine holds the UI thread. The finally closes the
				// window even if the restore throws, which ends ShowDialog; errors is read after
				// it returns.
				window.Shown += delegate
				{
					try
					{
						window.Refresh();
						errors = restore(details, window.progressBar);
					}
					finally
					{
						window.Close();
					}
				};
				window.ShowDialog(details.parentForm);
			}
			return errors;
		}

		/// <summary>
		/// Sets up two native blocks for the progress callback, storing a GCHandle to progressBar
		/// in the callback block that UpdateProgressBar receives. Each progress report writes done
		/// and total into the progress block and passes both blocks to Module1.UpdateProgressBar.
		/// </summary>
		private static unsafe string restore(RecoverFilesThreadDetails details, ProgressBar progressBar)
		{
			MyCallback* callback = (MyCallback*)NativeHeap.Allocate(8);
			ActivityProgress* progress = (ActivityProgress*)NativeHeap.Allocate(72);
			*(int*)((byte*)callback + 4) = GCHandle.ToIntPtr(GCHandle.Alloc(progressBar)).ToInt32();
			IntPtr callbackPtr = (IntPtr)callback, progressPtr = (IntPtr)progress;
			try
			{
				return Engine.Instance.Restore(details.files, details.directories, details.rootDir, details.recoverTo, details.date,
					delegate(long done, long total)
					{
						byte* p = (byte*)progressPtr;
						*(long*)(p + 32) = done;
						*(long*)(p + 40) = total;
						Module1.UpdateProgressBar((MyCallback*)callbackPtr, (ActivityProgress*)p);
					});
			}
			finally
			{
				// Module1 releases what the blocks hold before the blocks themselves are freed,
				// and this runs whether Restore returns or throws.
				Module1.FreeCallbackHandle(callback);
				Module1.ReleaseActivityProgress(progress);
				NativeHeap.Free(progress);
				NativeHeap.Free(callback);
			}
		}

		// True when a chosen item would land at a path too long for Windows
		private static bool targetTooLong(RecoverFilesThreadDetails details)
		{
			// Files and folders are checked alike, and the first one over MaxPath ends the search.
			List<string> items = new List<string>(details.files);
			items.AddRange(details.directories);
			string root = string.IsNullOrEmpty(details.rootDir) ? "" : details.rootDir.TrimEnd(Path.DirectorySeparatorChar);
			foreach (string item in items)
			{
				// An item under rootDir keeps only its part below the root: with root C:\Docs,
				// C:\Docs\a\b.txt becomes a\b.txt and, with recoverTo D:\Out, is measured as
				// D:\Out\a\b.txt, 14 characters against 259. The separator added to root stops
				// C:\Docs2\f from counting as under C:\Docs.
				string relative = root.Length > 0 && item.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? item.Substring(root.Length) : item;
				if (Path.Combine(details.recoverTo, relative.TrimStart(Path.DirectorySeparatorChar)).Length > MaxPath)
				{
					return true;
				}
			}
			return false;
		}

		private class ProgressWindow : Form
		{
			private Label label1;
			public ProgressBar progressBar;

			public ProgressWindow()
			{
				DotNetUtils.setupForm(this);
				InitializeComponent();
			}

			private void InitializeComponent()
			{
				this.label1 = new System.Windows.Forms.Label();
				this.progressBar = new System.Windows.Forms.ProgressBar();
				this.SuspendLayout();
				// 
				// label1
				// 
				this.label1.AutoSize = true;
				this.label1.Location = new System.Drawing.Point(12, 12);
				this.label1.Name = "label1";
				this.label1.Size = new System.Drawing.Size(90, 13);
				this.label1.TabIndex = 0;
				this.label1.Text = "Restoring files...";
				// 
				// progressBar
				// 
				this.progressBar.Location = new System.Drawing.Point(12, 36);
				this.progressBar.Name = "progressBar";
				this.progressBar.Size = new System.Drawing.Size(296, 20);
				this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
				this.progressBar.TabIndex = 1;
				// 
				// ProgressWindow
				// 
				this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
				this.ClientSize = new System.Drawing.Size(320, 70);
				// The border first: Mono takes the title bar out of the client area otherwise
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
				this.ControlBox = false;
				this.Controls.Add(this.label1);
				this.Controls.Add(this.progressBar);
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.Name = "ProgressWindow";
				this.ShowInTaskbar = false;
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
				this.Text = "DalnoVan - Restoring";
				this.ResumeLayout(false);
				this.PerformLayout();
			}
		}
	}
}
