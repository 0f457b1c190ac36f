/*
 * Starts the client in the test process as its start does, on the UI thread, with a data folder of
 * its own and, unless a test wants a first run, an account already set up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FrontEnd_DotNet;
using SafetyNet;

namespace DalnoVan.Tests
{
	internal static class Client
	{
		public const string User = "alice";
		public const string Password = "secret1";

		public static MainForm Form { get; private set; }

		private static readonly List<System.Windows.Forms.NotifyIcon> trayIcons = new List<System.Windows.Forms.NotifyIcon>();

		public static string DataFolder { get; private set; }

		public static MainForm Start(bool withAccount, params string[] arguments)
		{
			Prepare(withAccount);
			return Run(arguments);
		}

		/// <summary>
		/// A data folder of its own, with an account set up when wanted.
		/// </summary>
		public static void Prepare(bool withAccount)
		{
			Stop();
			DataFolder = Helpers.NewFolder();
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
			Engine engine = Engine.Load(false);
			// One copy, so that a test's one location is enough and the engine doesn't warn
			Settings.SetInt("backupCopies", 1);
			engine.Save();
			if (withAccount)
			{
				AccountService.Create(User, Password, null);
				engine.SetCredentials(User, Password);
			}
		}

		public static MainForm Run(params string[] arguments)
		{
			List<string> commandLine = new List<string>(arguments);
			commandLine.Add("-noupdatecheck");
			Form = Ui.Run(() =>
			{
				MainForm form = new MainForm(commandLine);
				trayIcons.Add(Helpers.Get<System.Windows.Forms.NotifyIcon>(form, "notifyIcon"));
				form.Show();
				return form;
			});
			return Form;
		}

		public static void Stop()
		{
			if (Form == null)
				return;
			Ui.WaitForDialogs();
			Ui.Run(() =>
			{
				Form.actor.Stop();
				// As Exit does; a client left connected tries the chat server until the run ends
				Form.jabberChat.Dispose();
				Form.Dispose();
				// Also the icons of clients that ended by themselves: one left to the finalizer
				// fails at the end of the test run when it still shows a balloon
				foreach (System.Windows.Forms.NotifyIcon icon in trayIcons)
					icon.Dispose();
				trayIcons.Clear();
			});
			Form = null;
		}

		/// <summary>
		/// A folder of files to back up and a folder that serves as a local backup location.
		/// </summary>
		public static string NewFiles(params string[] files)
		{
			string folder = Helpers.NewFolder();
			foreach (string file in files)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, file)));
				File.WriteAllText(Path.Combine(folder, file), "contents of " + file);
			}
			return folder;
		}
	}
}
