/*
 * The native layer under Module1's own code: a progress callback moves its ProgressBar, and the
 * pause command holds the engine's work through CreatePauseAndResumeWork until
 * ReleasePauseAndResumeWork.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SafetyNet;
using Xunit;

namespace DalnoVan.Tests
{
	public unsafe class NativeLayerTests : IDisposable
	{
		public void Dispose()
		{
			Client.Stop();
		}

		/// <summary>
		/// The progress bar is driven through native structures built by hand on the native heap,
		/// all inside one UI-thread call.
		/// </summary>
		[Fact]
		public void UpdateProgressBarShowsTheDonePartOfTheActivity()
		{
			Ui.Run(() =>
			{
				Form form = new Form();
				ProgressBar bar = new ProgressBar();
				form.Controls.Add(bar);
				form.Show();
				// The callback block carries a GCHandle to the bar at offset 4.
				FrontEnd_DotNet.MyCallback* callback = (FrontEnd_DotNet.MyCallback*)NativeHeap.Allocate(8);
				*(int*)((byte*)callback + 4) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(bar));
				ActivityProgress* progress = (ActivityProgress*)NativeHeap.Allocate((uint)sizeof(ActivityProgress));
				*(long*)((byte*)progress + 32) = 30;
				*(long*)((byte*)progress + 40) = 40;

				Module1.UpdateProgressBar(callback, progress);

				// With 30 and 40 written into the activity, the bar is expected at 75, which is 30
				// out of 40 as a percentage.
				Assert.Equal(75, bar.Value);
				// An activity with no work yet
				*(long*)((byte*)progress + 32) = 0;
				*(long*)((byte*)progress + 40) = 0;
				Module1.UpdateProgressBar(callback, progress);
				// A 0-of-0 activity must leave the bar at 0 rather than fail.
				Assert.Equal(0, bar.Value);
				// Clean-up runs inside the same UI call, before the form is disposed.
				Module1.FreeCallbackHandle(callback);
				Module1.delete(progress);
				Module1.delete(callback);
				form.Dispose();
			});
		}

		[Fact]
		public void PausingHoldsTheBackupWorkUntilResumed()
		{
			string files = Client.NewFiles("a.txt");
			Client.Start(true);
			Engine engine = Client.Form.actor;
			Ui.Run(() => Helpers.Get<ToolStripMenuItem>(Client.Form, "pauseMenuItem").PerformClick());
			Assert.True(engine.Paused);
			engine.AddLocalLocation(Helpers.NewFolder(), "Stick", 42, true);
			engine.AddToBackupSets(files);
			// Pumping the UI thread for three seconds gives the engine time to run. While paused,
			// no backup may appear.
			Ui.Pump(3000);
			Assert.False(engine.ContainsBackups(Path.Combine(files, "a.txt")));

			Ui.Run(() => Helpers.Get<ToolStripMenuItem>(Client.Form, "pauseMenuItem").PerformClick());
			Assert.False(engine.Paused);
			// After resuming, the same file's backup must appear within the wait.
			Assert.True(Helpers.WaitFor(() => engine.ContainsBackups(Path.Combine(files, "a.txt")), 30));
		}
	}
}
