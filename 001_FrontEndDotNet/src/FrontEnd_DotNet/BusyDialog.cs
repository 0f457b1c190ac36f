/*
 * A modal "busy" dialog that runs a piece of work on a BackgroundWorker and closes when it is
 * done. ShowBusyDialog returns after the work, rethrowing an exception of the work on the caller's
 * thread. With showProgress the work reports its progress through its sender, the worker.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace FrontEnd_DotNet
{
	public class BusyDialog : Form
	{
		private BusyPanel busyPanel;
		private BackgroundWorker worker;
		private object argument;
		private Exception error;
		private bool done;

		public BusyDialog(string text, bool showProgress)
		{
			DotNetUtils.setupForm(this);
			InitializeComponent();
			busyPanel.messageLabel.Text = text;
			if (showProgress)
			{
				busyPanel.progressBar.Style = ProgressBarStyle.Continuous;
				worker.WorkerReportsProgress = true;
			}
		}

		public static void ShowBusyDialog(DoWorkEventHandler work, object argument, Form parent, string text)
		{
			ShowBusyDialog(work, argument, parent, text, false);
		}

		public static void ShowBusyDialog(DoWorkEventHandler work, object argument, Form parent, string text, bool showProgress)
		{
			Exception error;
			using (BusyDialog dialog = new BusyDialog(text, showProgress))
			{
				dialog.worker.DoWork += work;
				dialog.argument = argument;
				if (parent == null)
				{
					dialog.StartPosition = FormStartPosition.CenterScreen;
				}
				dialog.ShowDialog(parent);
				error = dialog.error;
			}
			if (error != null)
			{
				ExceptionDispatchInfo.Capture(error).Throw();
			}
		}

		private void BusyDialog_Shown(object sender, EventArgs e)
		{
			worker.RunWorkerAsync(argument);
		}

		private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			busyPanel.progressBar.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
		}

		private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			error = e.Error;
			done = true;
			// Started where no message loop's context was current, the worker reports on its own thread
			if (InvokeRequired)
				BeginInvoke(new MethodInvoker(Close));
			else
				Close();
		}

		/// <summary>
		/// The dialog stays until the work is done.
		/// </summary>
		private void BusyDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!done)
			{
				e.Cancel = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				worker.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.busyPanel = new FrontEnd_DotNet.BusyPanel();
			this.worker = new System.ComponentModel.BackgroundWorker();
			this.SuspendLayout();
			// 
			// busyPanel
			// 
			this.busyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.busyPanel.Location = new System.Drawing.Point(0, 0);
			this.busyPanel.Name = "busyPanel";
			this.busyPanel.Size = new System.Drawing.Size(320, 74);
			this.busyPanel.TabIndex = 0;
			// 
			// worker
			// 
			this.worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.worker_ProgressChanged);
			this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);
			// 
			// BusyDialog
			// 
			// The caption comes before the size: without a control box, only the text gives the
			// form its title bar.
			this.Text = "DalnoVan";
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(320, 74);
			this.ControlBox = false;
			this.Controls.Add(this.busyPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BusyDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BusyDialog_FormClosing);
			this.Shown += new System.EventHandler(this.BusyDialog_Shown);
			this.ResumeLayout(false);
		}
	}
}
