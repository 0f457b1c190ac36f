/*
 * Hosts the application as an optionally single-instance program, so a later launch hands its
 * command line to the running instance. Before the main form exists, -exit or -uninstall ends the
 * process, and any other flags bring the setup dialog and the active form forward. Once the main
 * form exists, -exit, -uninstall and -hide map to exiting, uninstalling or leaving it hidden, and
 * anything else shows the form.
 */
namespace FrontEnd_DotNet
{
	using System;
	using System.Windows.Forms;
	using Microsoft.VisualBasic.ApplicationServices;
	using Form = System.Windows.Forms.Form;

	internal partial class SingleInstanceController : WindowsFormsApplicationBase
	{
		public static Form setupDialog;

		static SingleInstanceController ()
		{
			SingleInstanceController.setupDialog = null;
		}

		public SingleInstanceController (bool singleInstance)
		{
			this.IsSingleInstance = singleInstance;
			this.StartupNextInstance += new StartupNextInstanceEventHandler(this.this_StartupNextInstance);
		}

		public void this_StartupNextInstance (object sender, StartupNextInstanceEventArgs e)
		{
			MainForm mainForm = ((MainForm)this.MainForm);
			if (mainForm == null)
			{
				if (e.CommandLine.Contains("-exit") || e.CommandLine.Contains("-uninstall"))
				{
					Environment.Exit(0);
				}
				this.showAndActivate(SingleInstanceController.setupDialog);
				this.showAndActivate(Form.ActiveForm);
			}
			else if (e.CommandLine.Contains("-exit"))
			{
				mainForm.Exit(false);
			}
			else if (e.CommandLine.Contains("-uninstall"))
			{
				mainForm.__Uninstall();
			}
			else if (!e.CommandLine.Contains("-hide"))
			{
				this.showAndActivate(mainForm);
			}
		}

		protected void showAndActivate (Form f)
		{
			if (f != null)
			{
				// Forms may only be touched on their owning thread, so a call from another thread
				// is sent back into this method through Invoke.
				if (f.InvokeRequired)
				{
					f.Invoke(new ShowAndActivateDel(this.showAndActivate), new object[] { f });
				}
				else
				{
					f.Show();
					f.Activate();
				}
			}
		}

		protected delegate void ShowAndActivateDel (Form f);
	}
}
