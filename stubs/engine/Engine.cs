/*
 * The stand-in of the backup engine ("SafetyNet"). The original engine (network, encryption,
 * server protocol) is not rebuilt; this one does the real local work: backup sets, ignored items,
 * backup groups, backup locations (a local disk or folder really stores versions of the backed-up
 * files; a buddy added by id is listed but offline, since there is no network), the backed-up level
 * of any path, restore, removal and import of backups. Its data lives in
 * LocalApplicationData\DalnoVan\engine.xml; the copying is done by the worker (Worker.cs).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace SafetyNet
{
	public class BackupSetData
	{
		public string Path;
		public int Group;
		public List<string> Exclusions = new List<string>();
	}

	public class GroupData
	{
		public int Id;
		public string Name;
	}

	public class LocationData
	{
		public string Id;
		public string Name;
		public int Icon;
		public string Folder;
		public bool Disk;
		public bool Paused;
		public bool Full;
	}

	public class SettingData
	{
		[XmlAttribute] public string Name;
		[XmlText] public string Value;
	}

	public class EngineData
	{
		public string UserName;
		public string Password;
		public List<BackupSetData> BackupSets = new List<BackupSetData>();
		public List<string> IgnoredExtensions = new List<string>();
		public List<string> IgnoredFolders = new List<string>();
		public List<GroupData> Groups = new List<GroupData>();
		public List<LocationData> Locations = new List<LocationData>();
		public List<string> Blocked = new List<string>();
		public List<string> Permitted = new List<string>();
		public List<SettingData> Settings = new List<SettingData>();
	}

	public class BackupVersion
	{
		public string Location;
		public DateTime Time;
		public long Size;
		public string StoredPath;
	}

	/// <summary>
	/// A backup location or buddy as the client lists it.
	/// </summary>
	public class LocationInfo
	{
		public string Id, Name, Folder;
		public int Icon;
		public bool Local, Disk, Online, Paused, Full, IncomingOnly, Synced;
		public long SpaceLeft;
	}

	/// <summary>
	/// The figures of the home page.
	/// </summary>
	public class Figures
	{
		public int FilesToBackUp, FilesBackedUp, FilesFullyBackedUp;
		public long SpaceUsed, SpaceAllowed, SpaceGiven;
		public List<string> Pending = new List<string>();
	}

	public partial class Engine
	{
		public const string BackupsFolderName = "DalnoVan Backups";
		private const string VersionMark = ".dvver-";
		private const string TimeFormat = "yyyyMMddHHmmssfff";

		public static Engine Instance;

		internal readonly object sync = new object();
		internal EngineData data;
		internal readonly SortedDictionary<string, List<BackupVersion>> index = new SortedDictionary<string, List<BackupVersion>>(StringComparer.Ordinal);
		internal readonly List<LocationData> temporaryLocations = new List<LocationData>();
		public readonly bool GuestMode;

		/// <summary>
		/// True when the data was damaged and the engine had to start without it.
		/// </summary>
		public readonly bool Repaired;

		/// <summary>
		/// Raised, on any thread, when the figures, the locations or the backups change.
		/// </summary>
		public event EventHandler Changed;

		public static string DataFolder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DalnoVan"); }
		}

		private static string DataFile
		{
			get { return Path.Combine(DataFolder, "engine.xml"); }
		}

		private Engine(bool guestMode)
		{
			GuestMode = guestMode;
			data = new EngineData();
			try
			{
				if (File.Exists(DataFile))
				{
					using (FileStream stream = File.OpenRead(DataFile))
					{
						data = (EngineData)new XmlSerializer(typeof(EngineData)).Deserialize(stream);
					}
				}
			}
			catch (InvalidOperationException)
			{
				// A damaged database is put aside and the engine starts afresh
				File.Copy(DataFile, DataFile + ".damaged", true);
				Repaired = true;
			}
			lock (Settings.values)
			{
				Settings.values.Clear();
				foreach (SettingData setting in data.Settings)
					Settings.values[setting.Name] = setting.Value ?? "";
			}
			foreach (LocationData location in data.Locations)
				indexLocation(location);
		}

		/// <summary>
		/// Loads the engine's data from the data folder and makes it the one engine.
		/// </summary>
		public static Engine Load(bool guestMode)
		{
			Instance = new Engine(guestMode);
			Instance.createNatives();
			return Instance;
		}

		public void Save()
		{
			lock (sync)
			{
				data.Settings.Clear();
				lock (Settings.values)
				{
					foreach (KeyValuePair<string, string> setting in Settings.values)
						data.Settings.Add(new SettingData { Name = setting.Key, Value = setting.Value });
				}
				Directory.CreateDirectory(DataFolder);
				using (FileStream stream = File.Create(DataFile))
				{
					new XmlSerializer(typeof(EngineData)).Serialize(stream, data);
				}
			}
			raiseChanged();
		}

		internal void raiseChanged()
		{
			EventHandler changed = Changed;
			if (changed != null)
				changed(this, EventArgs.Empty);
		}

		#region Account

		public string UserName
		{
			get { return data.UserName; }
		}

		public string Password
		{
			get { return data.Password; }
		}

		public void SetCredentials(string userName, string password)
		{
			lock (sync)
			{
				data.UserName = userName;
				data.Password = password;
			}
			Save();
		}

		#endregion

		#region Paths

		internal static bool IsUnder(string path, string folder)
		{
			if (path == folder)
				return true;
			string prefix = folder.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) ? folder : folder + Path.DirectorySeparatorChar;
			return path.StartsWith(prefix, StringComparison.Ordinal);
		}

		/// <summary>
		/// Where a location keeps the backups of a user.
		/// </summary>
		internal static string UserBackupsFolder(string locationFolder, string userName)
		{
			return Path.Combine(Path.Combine(locationFolder, BackupsFolderName), userName);
		}

		internal static string StoredPath(string userFolder, string original, DateTime time)
		{
			return Path.Combine(userFolder, original.TrimStart(Path.DirectorySeparatorChar)) + VersionMark + time.ToString(TimeFormat, System.Globalization.CultureInfo.InvariantCulture);
		}

		#endregion

		#region Backup sets

		internal static bool Includes(List<BackupSetData> sets, string path)
		{
			foreach (BackupSetData set in sets)
			{
				if (IsUnder(path, set.Path) && !set.Exclusions.Exists(e => IsUnder(path, e)))
					return true;
			}
			return false;
		}

		public List<BackupSetData> BackupSets
		{
			get
			{
				lock (sync)
				{
					return data.BackupSets.ConvertAll(copySet);
				}
			}
		}

		internal static BackupSetData copySet(BackupSetData set)
		{
			return new BackupSetData { Path = set.Path, Group = set.Group, Exclusions = new List<string>(set.Exclusions) };
		}

		/// <summary>
		/// True when the path is in the backup sets, so it is to be backed up.
		/// </summary>
		public bool IsInBackupSets(string path)
		{
			lock (sync)
			{
				return Includes(data.BackupSets, path);
			}
		}

		internal void setBackupSets(List<BackupSetData> sets)
		{
			lock (sync)
			{
				data.BackupSets = sets;
			}
			Save();
			Rescan();
		}

		/// <summary>
		/// Adds a folder or file to the backup sets at once, as a change set applied.
		/// </summary>
		public BackupSets.AddResult AddToBackupSets(string path)
		{
			ChangeSet changes = new ChangeSet(this);
			BackupSets.AddResult result = changes.Add(path);
			if (result == SafetyNet.BackupSets.AddResult.ADDED)
				changes.Apply();
			return result;
		}

		public List<string> IgnoredExtensions
		{
			get { lock (sync) { return new List<string>(data.IgnoredExtensions); } }
		}

		public List<string> IgnoredFolders
		{
			get { lock (sync) { return new List<string>(data.IgnoredFolders); } }
		}

		/// <summary>
		/// From now on files with the extension (dot included) are ignored, and their backups go.
		/// </summary>
		public void IgnoreExtension(string extension)
		{
			lock (sync)
			{
				if (!data.IgnoredExtensions.Contains(extension))
					data.IgnoredExtensions.Add(extension);
			}
			RemoveBackups(p => p.EndsWith(extension, StringComparison.OrdinalIgnoreCase));
			Save();
		}

		/// <summary>
		/// From now on files in folders with the name are ignored, and their backups go.
		/// </summary>
		public void IgnoreFolder(string name)
		{
			lock (sync)
			{
				if (!data.IgnoredFolders.Contains(name))
					data.IgnoredFolders.Add(name);
			}
			string part = Path.DirectorySeparatorChar + name + Path.DirectorySeparatorChar;
			RemoveBackups(p => p.Contains(part));
			Save();
		}

		public void StopIgnoring(string extensionOrFolder)
		{
			lock (sync)
			{
				data.IgnoredExtensions.Remove(extensionOrFolder);
				data.IgnoredFolders.Remove(extensionOrFolder);
			}
			Save();
			Rescan();
		}

		internal bool isIgnored(string path)
		{
			lock (sync)
			{
				foreach (string extension in data.IgnoredExtensions)
				{
					if (path.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
						return true;
				}
				foreach (string name in data.IgnoredFolders)
				{
					if (path.Contains(Path.DirectorySeparatorChar + name + Path.DirectorySeparatorChar))
						return true;
				}
			}
			return false;
		}

		#endregion

		#region Backup groups

		public List<GroupData> Groups
		{
			get { lock (sync) { return data.Groups.ConvertAll(g => new GroupData { Id = g.Id, Name = g.Name }); } }
		}

		public BackupGroup.ID AddGroup(string name)
		{
			int id;
			lock (sync)
			{
				id = 1;
				foreach (GroupData group in data.Groups)
					id = Math.Max(id, group.Id + 1);
				data.Groups.Add(new GroupData { Id = id, Name = name });
			}
			Save();
			return (BackupGroup.ID)id;
		}

		/// <summary>
		/// The group goes; its backup sets belong to no group from then on.
		/// </summary>
		public void RemoveWatcherGroup(BackupGroup.ID id)
		{
			lock (sync)
			{
				data.Groups.RemoveAll(g => g.Id == (int)id);
				foreach (BackupSetData set in data.BackupSets)
				{
					if (set.Group == (int)id)
						set.Group = (int)BackupGroup.ID.NON_ID;
				}
			}
			Save();
		}

		public void SetGroup(string backupSet, BackupGroup.ID id)
		{
			lock (sync)
			{
				foreach (BackupSetData set in data.BackupSets)
				{
					if (set.Path == backupSet)
						set.Group = (int)id;
				}
			}
			Save();
		}

		/// <summary>
		/// Forgets what the worker knows of the watched folders, so it looks at them all again.
		/// </summary>
		public void ClearWatchedFolders()
		{
			Rescan();
		}

		#endregion
	}
}
