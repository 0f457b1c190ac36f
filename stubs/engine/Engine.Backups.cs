/*
 * Part of the stand-in of the backup engine ("SafetyNet"): the backups kept in the locations,
 * indexed by original path, their backed-up levels, restore, removal and import.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SafetyNet
{
	public partial class Engine
	{
		private const string LocalCopyId = "*local copy";

		/// <summary>
		/// Reads the versions a location folder holds for this user into the index.
		/// </summary>
		internal void indexLocation(LocationData location)
		{
			if (location.Folder == null || data.UserName == null)
				return;
			string userFolder = UserBackupsFolder(location.Folder, data.UserName);
			if (!Directory.Exists(userFolder))
				return;
			foreach (string stored in Directory.GetFiles(userFolder, "*", SearchOption.AllDirectories))
			{
				int mark = stored.LastIndexOf(VersionMark, StringComparison.Ordinal);
				DateTime time;
				if (mark < 0 || !DateTime.TryParseExact(stored.Substring(mark + VersionMark.Length), TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
					continue;
				string original = Path.DirectorySeparatorChar + stored.Substring(userFolder.Length + 1, mark - userFolder.Length - 1);
				addVersion(original, new BackupVersion { Location = location.Id, Time = time, Size = new FileInfo(stored).Length, StoredPath = stored });
			}
		}

		internal void addVersion(string original, BackupVersion version)
		{
			lock (sync)
			{
				List<BackupVersion> versions;
				if (!index.TryGetValue(original, out versions))
				{
					versions = new List<BackupVersion>();
					index[original] = versions;
				}
				versions.Add(version);
			}
		}

		/// <summary>
		/// The versions of a file, newest first.
		/// </summary>
		public List<BackupVersion> Versions(string path)
		{
			lock (sync)
			{
				List<BackupVersion> versions;
				if (!index.TryGetValue(path, out versions))
					return new List<BackupVersion>();
				List<BackupVersion> result = new List<BackupVersion>(versions);
				result.Sort((a, b) => b.Time.CompareTo(a.Time));
				return result;
			}
		}

		internal int copies(string path)
		{
			lock (sync)
			{
				List<BackupVersion> versions;
				if (!index.TryGetValue(path, out versions))
					return 0;
				List<string> locations = new List<string>();
				foreach (BackupVersion version in versions)
				{
					if (version.Location != LocalCopyId && !locations.Contains(version.Location))
						locations.Add(version.Location);
				}
				return locations.Count;
			}
		}

		private BackedUpLevel fileLevel(string path)
		{
			int count = copies(path);
			if (count == 0)
				return BackedUpLevel.NOT_BACKED_UP;
			return count >= Settings.GetInt("backupCopies") ? BackedUpLevel.FULLY_BACKED_UP : BackedUpLevel.MINIMALLY_BACKED_UP;
		}

		/// <summary>
		/// The files under a path (itself when a file; everything for "") that are to be backed
		/// up or have backups.
		/// </summary>
		private List<string> filesUnder(string path)
		{
			List<string> files = new List<string>();
			lock (sync)
			{
				foreach (string file in scanned.Keys)
				{
					if (path.Length == 0 || IsUnder(file, path))
						files.Add(file);
				}
				foreach (string file in index.Keys)
				{
					if ((path.Length == 0 || IsUnder(file, path)) && !scanned.ContainsKey(file))
						files.Add(file);
				}
			}
			return files;
		}

		/// <summary>
		/// The level of a file, or the lowest level of the files under a folder.
		/// </summary>
		public BackedUpLevel Level(string path)
		{
			List<string> files = filesUnder(path);
			if (files.Count == 0)
				return BackedUpLevel.NOT_BACKED_UP;
			BackedUpLevel level = BackedUpLevel.FULLY_BACKED_UP;
			foreach (string file in files)
			{
				BackedUpLevel fileLevel = this.fileLevel(file);
				if (fileLevel < level)
					level = fileLevel;
			}
			return level;
		}

		/// <summary>
		/// Counts the files under the paths by level: fully, minimally and not backed up.
		/// </summary>
		public void CountLevels(IEnumerable<string> paths, out uint full, out uint minimal, out uint not)
		{
			full = minimal = not = 0;
			List<string> counted = new List<string>();
			foreach (string path in paths)
			{
				foreach (string file in filesUnder(path))
				{
					if (counted.Contains(file))
						continue;
					counted.Add(file);
					switch (fileLevel(file))
					{
						case BackedUpLevel.FULLY_BACKED_UP: full++; break;
						case BackedUpLevel.MINIMALLY_BACKED_UP: minimal++; break;
						default: not++; break;
					}
				}
			}
		}

		public bool ContainsBackups(string path)
		{
			lock (sync)
			{
				foreach (string file in index.Keys)
				{
					if (path.Length == 0 || IsUnder(file, path))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The backed-up files and folders right under a folder whose originals are gone, by name,
		/// true for a folder.
		/// </summary>
		public Dictionary<string, bool> DeletedOriginals(string folder)
		{
			Dictionary<string, bool> children = new Dictionary<string, bool>();
			lock (sync)
			{
				foreach (string file in index.Keys)
				{
					if (file == folder || !IsUnder(file, folder))
						continue;
					string rest = file.Substring(folder.TrimEnd(Path.DirectorySeparatorChar).Length + 1);
					int separator = rest.IndexOf(Path.DirectorySeparatorChar);
					string name = separator < 0 ? rest : rest.Substring(0, separator);
					string child = Path.Combine(folder, name);
					if (!File.Exists(child) && !Directory.Exists(child))
						children[name] = separator >= 0;
				}
			}
			return children;
		}

		/// <summary>
		/// Removes the backups of the files that match, from every location.
		/// </summary>
		internal void RemoveBackups(Predicate<string> which)
		{
			List<BackupVersion> removed = new List<BackupVersion>();
			lock (sync)
			{
				foreach (string file in new List<string>(index.Keys))
				{
					if (which(file))
					{
						removed.AddRange(index[file]);
						index.Remove(file);
					}
				}
			}
			foreach (BackupVersion version in removed)
				File.Delete(version.StoredPath);
			raiseChanged();
		}

		/// <summary>
		/// Removes the backups of the files and of everything under the folders; with
		/// WATCHED_TYPE_ORIGINALS only of the files whose original still exists.
		/// </summary>
		public void RemoveBackups(List<string> files, List<string> folders, _WatchedFilesType type)
		{
			RemoveBackups(file => (files.Contains(file) || folders.Exists(f => IsUnder(file, f)))
				&& (type == _WatchedFilesType.WATCHED_TYPE_ALL || File.Exists(file)));
		}

		/// <summary>
		/// Copies one version back: to the folder given, or over the original when it is null.
		/// </summary>
		public void RestoreVersion(string path, BackupVersion version, string folder)
		{
			string target = folder == null ? path : Path.Combine(folder, Path.GetFileName(path));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(version.StoredPath, target, true);
			File.SetLastWriteTime(target, version.Time);
		}

		/// <summary>
		/// Restores the newest version, as of the date, of the files and of everything under the
		/// folders: to their original place when target is null or empty, otherwise under target
		/// at their path relative to rootDir. Gives the errors, one per line, or null.
		/// </summary>
		public string Restore(List<string> files, List<string> folders, string rootDir, string target, DateTime asOf, Action<long, long> progress)
		{
			List<string> toRestore = new List<string>();
			foreach (string file in filesUnder(""))
			{
				if (files.Contains(file) || folders.Exists(f => IsUnder(file, f)))
					toRestore.Add(file);
			}
			string errors = null;
			long done = 0;
			foreach (string file in toRestore)
			{
				BackupVersion chosen = Versions(file).Find(v => v.Time <= asOf && File.Exists(v.StoredPath));
				try
				{
					if (chosen == null)
						throw new IOException("there is no backup of it from that date");
					string folder = null;
					if (!string.IsNullOrEmpty(target))
					{
						string relative = file.Substring(rootDir != null && rootDir.Length > 0 && IsUnder(file, rootDir) ? rootDir.TrimEnd(Path.DirectorySeparatorChar).Length : 0);
						folder = Path.GetDirectoryName(Path.Combine(target, relative.TrimStart(Path.DirectorySeparatorChar)));
					}
					RestoreVersion(file, chosen, folder);
				}
				catch (Exception e)
				{
					errors += file + ": " + e.Message + Environment.NewLine;
				}
				if (progress != null)
					progress(++done, toRestore.Count);
			}
			return errors;
		}

		#region Import

		/// <summary>
		/// The folders where backups are found, in the locations and the drives' roots: of this
		/// user (the folder holding them, key null), or of other users (each user's own folder,
		/// key the user's id).
		/// </summary>
		public List<KeyValuePair<string, string>> FindBackups(bool others)
		{
			List<string> roots = new List<string>();
			lock (sync)
			{
				foreach (LocationData location in data.Locations)
				{
					if (location.Folder != null)
						roots.Add(location.Folder);
				}
			}
			foreach (DriveInfo drive in DriveInfo.GetDrives())
				roots.Add(drive.Name);
			List<KeyValuePair<string, string>> found = new List<KeyValuePair<string, string>>();
			foreach (string root in roots)
				found.AddRange(FindBackupsIn(root, others));
			return found;
		}

		public List<KeyValuePair<string, string>> FindBackupsIn(string root, bool others)
		{
			List<KeyValuePair<string, string>> found = new List<KeyValuePair<string, string>>();
			string backups = Path.Combine(root, BackupsFolderName);
			try
			{
				if (Directory.Exists(backups))
				{
					foreach (string userFolder in Directory.GetDirectories(backups))
					{
						string user = Path.GetFileName(userFolder);
						if (!others && user == data.UserName)
							found.Add(new KeyValuePair<string, string>(null, root));
						else if (others && user != data.UserName)
							found.Add(new KeyValuePair<string, string>(user, userFolder));
					}
				}
			}
			catch (UnauthorizedAccessException)
			{
			}
			return found;
		}

		/// <summary>
		/// Makes the backups of this user found in a folder browsable and restorable, as a
		/// location that lasts until the program ends. Gives the bytes found.
		/// </summary>
		public long ImportMine(string folder)
		{
			string userFolder = UserBackupsFolder(folder, data.UserName);
			if (!Directory.Exists(userFolder))
				throw new IOException("no backups of " + data.UserName + " were found there");
			LocationData location = new LocationData { Id = folder, Name = Path.GetFileName(folder), Folder = folder, Icon = 43 };
			lock (sync)
			{
				if (!temporaryLocations.Exists(l => l.Folder == folder) && !data.Locations.Exists(l => l.Folder == folder))
				{
					temporaryLocations.Add(location);
					indexLocation(location);
				}
			}
			raiseChanged();
			return folderSize(userFolder);
		}

		/// <summary>
		/// Keeps the backups that another user stored (their folder of backups) as that user's
		/// backups on this computer. Gives the bytes imported.
		/// </summary>
		public long ImportOthers(string source, string user)
		{
			if (data.Blocked.Contains(user))
				throw new IOException(user + " is blocked");
			if (!Directory.Exists(source))
				throw new IOException("no backups were found in " + source);
			string target = Path.Combine(BuddiesBackupFolder, user);
			long bytes = 0;
			foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(target, file.Substring(source.Length + 1));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy, true);
				bytes += new FileInfo(file).Length;
			}
			raiseChanged();
			return bytes;
		}

		#endregion

		/// <summary>
		/// Where the backups that buddies store on this computer are kept.
		/// </summary>
		public static string BuddiesBackupFolder
		{
			get
			{
				string folder = Settings.GetString("backupLocationFolder");
				return folder.Length > 0 ? folder : Path.Combine(DataFolder, "BuddyBackups");
			}
		}

		internal static long folderSize(string folder)
		{
			long size = 0;
			if (Directory.Exists(folder))
			{
				foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
					size += new FileInfo(file).Length;
			}
			return size;
		}

		public Figures Figures()
		{
			Figures figures = new Figures();
			int copiesWanted = Settings.GetInt("backupCopies");
			lock (sync)
			{
				foreach (KeyValuePair<string, ScannedFile> file in scanned)
				{
					int count = copies(file.Key);
					figures.FilesToBackUp++;
					if (count > 0)
						figures.FilesBackedUp++;
					if (count >= copiesWanted)
						figures.FilesFullyBackedUp++;
					else
						figures.Pending.Add(file.Key);
				}
				foreach (List<BackupVersion> versions in index.Values)
				{
					foreach (BackupVersion version in versions)
					{
						if (version.Location != LocalCopyId)
							figures.SpaceUsed += version.Size;
					}
				}
			}
			figures.SpaceAllowed = Settings.GetInt("backupAllowanceGB") * 1073741824L;
			figures.SpaceGiven = folderSize(BuddiesBackupFolder);
			return figures;
		}

		/// <summary>
		/// Removes every backup of this user, in every location.
		/// </summary>
		public void RemoveAllBackups()
		{
			RemoveBackups(file => true);
		}
	}
}
