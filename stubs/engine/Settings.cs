/*
 * Part of the stand-in of the backup engine ("SafetyNet"): the settings, by name, with their
 * defaults. They are kept with the rest of the engine's data and saved by Engine.Save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SafetyNet
{
	public static class Settings
	{
		private static readonly Dictionary<string, string> defaults = new Dictionary<string, string>
		{
			{ "backupCopies", "2" },
			{ "backupAllowanceGB", "10" },
			{ "warnLargeFiles", "True" },
			{ "warnLargeFilesMB", "100" },
			{ "autoCleanHistory", "False" },
			{ "autoCleanDays", "90" },
			{ "hiddenFiles", "False" },
			{ "usbDriveBackup", "True" },
			{ "explorerIntegration", "True" },
			{ "hardFlushes", "False" },
			{ "keepLocalCopy", "False" },
			{ "localCopyExcluded", "" },
			{ "backupLocationFolder", "" },
			{ "limitMode", "2" },
			{ "limitUploadKbps", "500" },
			{ "limitDownloadKbps", "1000" },
			{ "limitTimeoutMinutes", "5" },
			{ "proxyMode", "0" },
			{ "proxyHost", "" },
			{ "proxyPort", "8080" },
			{ "tcpPort", "4800" },
			{ "udpDefault", "True" },
			{ "udpClientPort", "4801" },
			{ "udpServerPort", "4802" },
			{ "specialPorts", "False" },
			{ "specialPortsUPnP", "False" },
			{ "upnp", "True" },
			{ "proxyPeer", "1" },
			{ "proxyPeerKbpsLimitOn", "False" },
			{ "proxyPeerKbps", "200" },
			{ "proxyPeerMonthlyOn", "False" },
			{ "proxyPeerMonthlyGB", "5" },
			{ "dotNetUI_ShowMinimiseWarning", "True" },
			{ "dotNetUI_ShowRunningHiddenMessage", "True" },
			{ "chatServer", "localhost" },
			{ "accountService", "" },
			{ "userIcon", "36" },
			{ "paused", "False" },
		};

		internal static Dictionary<string, string> values = new Dictionary<string, string>();

		public static string GetString(string name)
		{
			lock (values)
			{
				string value;
				return values.TryGetValue(name, out value) ? value : defaults[name];
			}
		}

		public static void SetString(string name, string value)
		{
			if (!defaults.ContainsKey(name))
				throw new ArgumentException("No such setting: " + name);
			lock (values)
			{
				values[name] = value;
			}
		}

		public static bool GetBool(string name)
		{
			return bool.Parse(GetString(name));
		}

		public static void SetBool(string name, bool value)
		{
			SetString(name, value.ToString());
		}

		public static int GetInt(string name)
		{
			return int.Parse(GetString(name), CultureInfo.InvariantCulture);
		}

		public static void SetInt(string name, int value)
		{
			SetString(name, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// A list setting holds its items one per line.
		/// </summary>
		public static List<string> GetList(string name)
		{
			return new List<string>(GetString(name).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
		}

		public static void SetList(string name, IEnumerable<string> items)
		{
			SetString(name, string.Join("\n", items));
		}
	}
}
