/*
 * The main window "DalnoVan" with its tray icon. It is the program's main form: the start creates
 * it with the command line, and it joins the pages, menus and the engine together. Closing the
 * window hides it to the tray; Exit ends the program.
 */
namespace FrontEnd_DotNet
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Paths of changed files reported by the engine, also the lock for itself.
		/// </summary>
		public static Dictionary<string, string> fileChanges = new Dictionary<string, string>();

		private static MainForm staticInstance;

		private IContainer components;
		private NotifyIcon notifyIcon;
		private bool hiddenMode;
		private bool exiting;

		public MainForm(ICollection<string> commandLine)
		{
			staticInstance = this;
			this.hiddenMode = commandLine.Contains("-hide");
			DotNetUtils.setupForm(this);
			InitializeComponent();
		}

		public static MainForm instance()
		{
			return staticInstance;
		}

		public void Exit(bool ask)
		{
			Exit(ask, false);
		}

		public void Exit(bool ask, bool runUpdate)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<bool, bool>(Exit), ask, runUpdate);
				return;
			}
			exiting = true;
			notifyIcon.Visible = false;
			Application.Exit();
		}

		public void __Uninstall()
		{
		}

		/// <summary>
		/// Started with -hide, the window stays hidden at first and only the tray icon shows.
		/// </summary>
		protected override void SetVisibleCore(bool value)
		{
			if (hiddenMode && !IsHandleCreated)
			{
				CreateHandle();
				value = false;
			}
			base.SetVisibleCore(value);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (!exiting && e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
				return;
			}
			base.OnFormClosing(e);
		}

		private void notifyIcon_DoubleClick(object sender, EventArgs e)
		{
			Show();
			Activate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.notifyIcon = new NotifyIcon(this.components);
			this.SuspendLayout();
			// 
			// notifyIcon
			// 
			this.notifyIcon.Icon = BBIcons.systrayBBIconBackedUp;
			this.notifyIcon.Text = "DalnoVan";
			this.notifyIcon.Visible = true;
			this.notifyIcon.DoubleClick += new EventHandler(this.notifyIcon_DoubleClick);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size(760, 520);
			this.Name = "MainForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "DalnoVan";
			this.ResumeLayout(false);
		}
	}
}
