/*
 * Part of the stand-in of the backup engine ("SafetyNet"): the backup locations and buddies. A
 * local disk or folder stores real copies; a buddy added by id is kept and listed, but offline,
 * since there is no network. Buddies who may back up here (permitted, or whose backups are kept
 * here) are listed as incoming-only partners until they are made full buddies.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SafetyNet
{
	public partial class Engine
	{
		/// <summary>
		/// Below this much free space a local location counts as full.
		/// </summary>
		private const long FullBelow = 10L << 20;

		private LocationData findLocation(string id)
		{
			LocationData location = data.Locations.Find(l => l.Id == id);
			return location ?? temporaryLocations.Find(l => l.Id == id);
		}

		internal static bool isOnline(LocationData location)
		{
			return location.Folder != null && Directory.Exists(location.Folder);
		}

		internal static long freeSpace(string folder)
		{
			try
			{
				return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(folder))).AvailableFreeSpace;
			}
			catch (Exception)
			{
				return -1;
			}
		}

		public List<LocationInfo> Locations()
		{
			List<LocationInfo> list = new List<LocationInfo>();
			lock (sync)
			{
				List<LocationData> all = new List<LocationData>(data.Locations);
				all.AddRange(temporaryLocations);
				foreach (LocationData location in all)
				{
					bool online = isOnline(location);
					long space = online ? freeSpace(location.Folder) : -1;
					list.Add(new LocationInfo
					{
						Id = location.Id, Name = location.Name, Folder = location.Folder, Icon = location.Icon,
						Local = location.Folder != null, Disk = location.Disk, Online = online, Paused = location.Paused,
						Full = online && space < FullBelow, Synced = online, SpaceLeft = space,
					});
				}
				foreach (string id in incoming())
					list.Add(new LocationInfo { Id = id, Name = id, Icon = 0, IncomingOnly = true, SpaceLeft = -1 });
			}
			return list;
		}

		private List<string> incoming()
		{
			List<string> ids = new List<string>(data.Permitted);
			if (Directory.Exists(BuddiesBackupFolder))
			{
				foreach (string folder in Directory.GetDirectories(BuddiesBackupFolder))
				{
					if (!ids.Contains(Path.GetFileName(folder)))
						ids.Add(Path.GetFileName(folder));
				}
			}
			ids.RemoveAll(id => findLocation(id) != null || data.Blocked.Contains(id));
			return ids;
		}

		/// <summary>
		/// True when every location is online, so the backups known are all there are.
		/// </summary>
		public bool AllLocationsKnown
		{
			get { return Locations().TrueForAll(l => l.Online || l.IncomingOnly); }
		}

		internal bool isBackupLocation(string path)
		{
			lock (sync)
			{
				if (IsUnder(path, BuddiesBackupFolder))
					return true;
				foreach (LocationData location in data.Locations)
				{
					if (location.Folder != null && IsUnder(path, Path.Combine(location.Folder, BackupsFolderName)))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Adds a buddy by id. Gives the reason when it can't be added, otherwise null.
		/// </summary>
		public string AddBuddy(string id, string name, int icon)
		{
			lock (sync)
			{
				if (id.Length == 0)
					return "Please enter the ID of your buddy.";
				if (id == data.UserName)
					return "You can't add yourself as a buddy.";
				if (findLocation(id) != null)
					return "\"" + id + "\" is already one of your buddies.";
				data.Permitted.Remove(id);
				data.Locations.Add(new LocationData { Id = id, Name = name, Icon = icon });
			}
			Save();
			return null;
		}

		/// <summary>
		/// Adds a local disk or folder as a backup location. Gives the reason when it can't be
		/// added, otherwise null.
		/// </summary>
		public string AddLocalLocation(string folder, string name, int icon, bool disk)
		{
			lock (sync)
			{
				if (!Directory.Exists(folder))
					return "The folder \"" + folder + "\" doesn't exist.";
				if (data.Locations.Exists(l => l.Folder == folder))
					return "\"" + folder + "\" is already a backup location.";
				if (Includes(data.BackupSets, folder))
					return "\"" + folder + "\" is backed up itself, so it can't hold backups.";
				LocationData location = new LocationData { Id = folder, Name = name, Folder = folder, Icon = icon, Disk = disk };
				temporaryLocations.RemoveAll(l => l.Folder == folder);
				data.Locations.Add(location);
			}
			Save();
			Rescan();
			return null;
		}

		/// <summary>
		/// Removes a location or buddy and the backups it holds.
		/// </summary>
		public void RemoveLocation(string id)
		{
			LocationData location;
			lock (sync)
			{
				location = findLocation(id);
				if (location == null)
					return;
				data.Locations.Remove(location);
				temporaryLocations.Remove(location);
				foreach (KeyValuePair<string, List<BackupVersion>> file in new List<KeyValuePair<string, List<BackupVersion>>>(index))
				{
					file.Value.RemoveAll(v => v.Location == id);
					if (file.Value.Count == 0)
						index.Remove(file.Key);
				}
			}
			if (isOnline(location) && data.UserName != null)
			{
				string userFolder = UserBackupsFolder(location.Folder, data.UserName);
				if (Directory.Exists(userFolder))
					Directory.Delete(userFolder, true);
			}
			Save();
			Rescan();
		}

		public void SetLocationPaused(string id, bool paused)
		{
			lock (sync)
			{
				LocationData location = findLocation(id);
				if (location != null)
					location.Paused = paused;
			}
			Save();
			Rescan();
		}

		public void SetLocationDetails(string id, string name, int icon)
		{
			lock (sync)
			{
				LocationData location = findLocation(id);
				if (location != null)
				{
					location.Name = name;
					location.Icon = icon;
				}
			}
			Save();
		}

		/// <summary>
		/// An incoming-only partner becomes a buddy that this computer backs up to as well.
		/// </summary>
		public void MakeFullBuddy(string id)
		{
			AddBuddy(id, id, 0);
		}

		public List<string> Blocked
		{
			get { lock (sync) { return new List<string>(data.Blocked); } }
		}

		public List<string> Permitted
		{
			get { lock (sync) { return new List<string>(data.Permitted); } }
		}

		/// <summary>
		/// Lets the buddy back up here. True when that changed anything.
		/// </summary>
		public bool Permit(string id)
		{
			lock (sync)
			{
				if (id.Length == 0 || data.Permitted.Contains(id))
					return false;
				data.Blocked.Remove(id);
				data.Permitted.Add(id);
			}
			Save();
			return true;
		}

		/// <summary>
		/// Blocks the buddy and removes the backups it keeps here. False when the buddy can't be
		/// blocked, being one of this computer's backup buddies.
		/// </summary>
		public bool Block(string id)
		{
			lock (sync)
			{
				if (findLocation(id) != null)
					return false;
				data.Permitted.Remove(id);
				if (!data.Blocked.Contains(id))
					data.Blocked.Add(id);
			}
			string kept = Path.Combine(BuddiesBackupFolder, id);
			if (id.Length > 0 && Directory.Exists(kept))
				Directory.Delete(kept, true);
			Save();
			return true;
		}
	}
}
