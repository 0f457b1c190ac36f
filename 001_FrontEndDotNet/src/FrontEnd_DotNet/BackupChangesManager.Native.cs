/*
 * The other half of BackupChangesManager: building the native change set and applying it to the
 * engine (run by the busy dialog).
 */
using System.ComponentModel;

namespace FrontEnd_DotNet
{
	public partial class BackupChangesManager
	{
		private unsafe void createChangesObj()
		{
			this._changes = Module1.CreateChanges();
		}

		private unsafe void applyChangesAsync(object sender, DoWorkEventArgs e)
		{
			Module1.ProcessChanges(Changes, false, null);
		}
	}
}
