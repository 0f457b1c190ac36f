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
			return;
		}

		public SingleInstanceController (bool singleInstance)
		{
			this.IsSingleInstance = singleInstance;
			this.StartupNextInstance += new StartupNextInstanceEventHandler(this.this_StartupNextInstance);
			return;
		}

		public void this_StartupNextInstance (object sender, StartupNextInstanceEventArgs e)
		{
			MainForm mainForm = null;
			mainForm = ((MainForm)this.MainForm);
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
			ShowAndActivateDel showActivateDel = null;
			object[] objArray1 = null;
			if (f != null)
			{
				if (f.InvokeRequired)
				{
					showActivateDel = new ShowAndActivateDel(this.showAndActivate);
					objArray1 = new object[1];
					objArray1[0] = f;
					f.Invoke(showActivateDel, objArray1);
				}
				else
				{
					f.Show();
					f.Activate();
				}
			}
			return;
		}

		protected delegate void ShowAndActivateDel (Form f);
	}
}
