/*
 * Owns one natively allocated change set for the user's backup sets, which is built on the first
 * read of Changes. Applying, releasing and resetting each raise a Before event, free the native
 * object with DestructChanges then delete, null the pointer and raise an After event. Only reset
 * rebuilds the object at once. Applying outside setup mode stops early if the user declines
 * deletions, which keeps the edits and raises no After event.
 */
using System;

namespace FrontEnd_DotNet
{
	public partial class BackupChangesManager : IDisposable
	{
		public unsafe BackupChangesManager(System.Windows.Forms.Form form, string rootDir)
		{
			this._changes = null;
			this.form = form;
			this.rootDir = rootDir;
		}

		// private backing store for the property Changes
		private unsafe SafetyNet.BackupSets.Changes *_changes;
		private System.Windows.Forms.Form form;
		private string rootDir;
		public event DelClass.NoArgsDelegate BeforeApplyChanges;

		protected void raise_BeforeApplyChanges() 
		{
			// Copying the event to a local first means a handler removed between the check and the
			// call cannot cause a null invocation.
			DelClass.NoArgsDelegate h = BeforeApplyChanges;
			if (h != null)
			{
				h();
			}
		}
		public event DelClass.NoArgsDelegate AfterApplyChanges;

		protected void raise_AfterApplyChanges() 
		{
			DelClass.NoArgsDelegate h = AfterApplyChanges;
			if (h != null)
			{
				h();
			}
		}
		public event DelClass.NoArgsDelegate BeforeRelease;

		protected void raise_BeforeRelease() 
		{
			DelClass.NoArgsDelegate h = BeforeRelease;
			if (h != null)
			{
				h();
			}
		}
		public event DelClass.NoArgsDelegate AfterRelease;

		protected void raise_AfterRelease() 
		{
			DelClass.NoArgsDelegate h = AfterRelease;
			if (h != null)
			{
				h();
			}
		}
		public event DelClass.NoArgsDelegate BeforeReset;

		protected void raise_BeforeReset() 
		{
			DelClass.NoArgsDelegate h = BeforeReset;
			if (h != null)
			{
				h();
			}
		}
		public event DelClass.NoArgsDelegate AfterReset;

		protected void raise_AfterReset() 
		{
			DelClass.NoArgsDelegate h = AfterReset;
			if (h != null)
			{
				h();
			}
		}

		public unsafe void applyChanges(bool setupMode)
		{
			SafetyNet.BackupSets.Changes* oldChanges;
			DelClass.NoArgsDelegate h = BeforeApplyChanges;
			if (h != null)
			{
				h();
			}
			// Setup mode processes the edits directly on this thread, with no confirmation, busy
			// dialog or notice.
			if (setupMode)
			{
				Module1.ProcessChanges(Changes, false, null);
			}
			else
			{
				if (Module1.HasDeletions(Changes) && !WindowsInterfaceHelper.instance().confirmBackupChangesWhichHaveDeletions())
				{
					// don't apply the changes
					return;
				}
				// This is read before the busy dialog runs applyChangesAsync, so it reflects the
				// change set as it stood before applying.
				bool newBackupsAdded = Module1.HasAdditions(Changes);
    
				BusyDialog.ShowBusyDialog(new System.ComponentModel.DoWorkEventHandler(applyChangesAsync), null, form, "Applying changes");
                
				if (newBackupsAdded)
				{
					WindowsInterfaceHelper.instance().showNamedMessageBox("newBackupsAdded", null, false);
				}
			}
			if (this._changes != null)
			{
				oldChanges = this._changes;
				if (oldChanges != null)
				{
					Module1.DestructChanges(oldChanges);
					Module1.delete(oldChanges);
				}
			}
			this._changes = null;
			h = AfterApplyChanges;
			if (h != null)
			{
				h();
			}
		}


		public unsafe void release()
		{
			SafetyNet.BackupSets.Changes* oldChanges;
			DelClass.NoArgsDelegate h = BeforeRelease;
			if (h != null)
			{
				h();
			}

			if (this._changes != null)
			{
				oldChanges = this._changes;
				if (oldChanges != null)
				{
					Module1.DestructChanges(oldChanges);
					Module1.delete(oldChanges);
				}
			}
			this._changes = null;
			h = AfterRelease;
			if (h != null)
			{
				h();
			}
		}

		public unsafe void reset()
		{
			SafetyNet.BackupSets.Changes* oldChanges;
			DelClass.NoArgsDelegate h = BeforeReset;
			if (h != null)
			{
				h();
			}
			if (this._changes != null)
			{
				oldChanges = this._changes;
				if (oldChanges != null)
				{
					Module1.DestructChanges(oldChanges);
					Module1.delete(oldChanges);
				}
			}
			this._changes = null;

			// recreate the changes object
			createChangesObj();

			h = AfterReset;
			if (h != null)
			{
				h();
			}
		}

		public unsafe SafetyNet.BackupSets.Changes *Changes
		{
			get
			{
				// Builds the object on demand, so reading Changes after apply or release gives a
				// fresh, separate change set.
				if (this._changes == null)
				{
					createChangesObj();
				}
				return this._changes;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			// The disposing flag is ignored, so every Dispose call runs release and raises
			// BeforeRelease and AfterRelease again, even when nothing is left to free.
			release();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
