/*
 * Part of the stand-in of the backup engine ("SafetyNet"): the background worker. It walks the
 * backup sets, copies new and changed files to the online local locations until each has as many
 * copies as the "backup copies" setting, and tells the user through Module1 what the engine meets:
 * changed files, large files, too few buddies, little space left.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace SafetyNet
{
	internal class ScannedFile
	{
		public long Size;
		public DateTime Time;
	}

	public unsafe partial class Engine
	{
		internal Dictionary<string, ScannedFile> scanned = new Dictionary<string, ScannedFile>();
		private readonly AutoResetEvent wake = new AutoResetEvent(false);
		private Thread worker;
		private volatile bool stopping;
		internal volatile bool workPaused;
		internal List<string> pausedGroups = new List<string>();
		private bool firstScanDone, warnedNotEnoughBuddies, warnedLowSpace;
		private readonly Dictionary<string, bool> largeFileAnswers = new Dictionary<string, bool>();

		/// <summary>
		/// True while the worker copies files.
		/// </summary>
		public bool Busy { get; private set; }

		/// <summary>
		/// True once the worker has looked at every backup set.
		/// </summary>
		public bool Scanned
		{
			get { return firstScanDone; }
		}

		private static string ProcessFile
		{
			get { return Path.Combine(DataFolder, "engine.pid"); }
		}

		/// <summary>
		/// The engine of another client runs on this data folder: the process that started its
		/// work, named in engine.pid, still runs.
		/// </summary>
		public bool RunningElsewhere
		{
			get
			{
				int other;
				if (!File.Exists(ProcessFile) || !int.TryParse(File.ReadAllText(ProcessFile), out other) || other == Process.GetCurrentProcess().Id)
					return false;
				try
				{
					return !Process.GetProcessById(other).HasExited;
				}
				catch (ArgumentException)
				{
					return false;
				}
			}
		}

		public void Start()
		{
			if (GuestMode || worker != null)
				return;
			stopping = false;
			worker = new Thread(work);
			worker.IsBackground = true;
			worker.Start();
			File.WriteAllText(ProcessFile, Process.GetCurrentProcess().Id.ToString());
		}

		public void Stop()
		{
			if (worker == null)
				return;
			stopping = true;
			wake.Set();
			// The worker may be waiting for the user's answer, asked on the thread that stops it
			worker.Join(10000);
			worker = null;
			if (File.Exists(ProcessFile))
				File.Delete(ProcessFile);
		}

		/// <summary>
		/// Makes the worker look at the backup sets again now.
		/// </summary>
		public void Rescan()
		{
			wake.Set();
		}

		private void work()
		{
			while (!stopping)
			{
				if (!workPaused)
					scan();
				wake.WaitOne(30000);
			}
		}

		/// <summary>
		/// A file as the worker sees it, its time to the millisecond, as its versions keep it.
		/// </summary>
		private static ScannedFile scannedFile(FileInfo info)
		{
			long ticks = info.LastWriteTime.Ticks;
			return new ScannedFile { Size = info.Length, Time = new DateTime(ticks - ticks % TimeSpan.TicksPerMillisecond) };
		}

		private void enumerate(string folder, BackupSetData set, Dictionary<string, ScannedFile> found)
		{
			bool hidden = Settings.GetBool("hiddenFiles");
			try
			{
				foreach (string file in Directory.GetFiles(folder))
				{
					FileInfo info = new FileInfo(file);
					if (set.Exclusions.Contains(file) || isIgnored(file) || !hidden && (info.Attributes & FileAttributes.Hidden) != 0)
						continue;
					found[file] = scannedFile(info);
				}
				foreach (string sub in Directory.GetDirectories(folder))
				{
					if (!set.Exclusions.Contains(sub) && !isBackupLocation(sub)
						&& (hidden || (new DirectoryInfo(sub).Attributes & FileAttributes.Hidden) == 0))
						enumerate(sub, set, found);
				}
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (IOException)
			{
			}
		}

		private void scan()
		{
			Dictionary<string, ScannedFile> found = new Dictionary<string, ScannedFile>();
			foreach (BackupSetData set in BackupSets)
			{
				if (File.Exists(set.Path))
					found[set.Path] = scannedFile(new FileInfo(set.Path));
				else if (Directory.Exists(set.Path))
					enumerate(set.Path, set, found);
			}
			List<string> changed = new List<string>();
			lock (sync)
			{
				foreach (KeyValuePair<string, ScannedFile> file in found)
				{
					ScannedFile before;
					if (firstScanDone && (!scanned.TryGetValue(file.Key, out before) || before.Time != file.Value.Time || before.Size != file.Value.Size))
						changed.Add(file.Key);
				}
				scanned = found;
			}
			foreach (string file in changed)
				withFilePath(file, path => Module1.RegisterFileChange(path));
			raiseChanged();

			List<LocationData> targets;
			int locationCount;
			lock (sync)
			{
				locationCount = data.Locations.Count;
				targets = data.Locations.FindAll(l => isOnline(l) && !l.Paused && freeSpace(l.Folder) >= FullBelow);
			}
			int copiesWanted = Settings.GetInt("backupCopies");
			if (found.Count > 0 && locationCount < copiesWanted && !warnedNotEnoughBuddies && Module1.windowsInterface != null)
			{
				warnedNotEnoughBuddies = true;
				Module1.ShowNotEnoughBuddiesWarning(Module1.windowsInterface);
			}
			Busy = true;
			foreach (KeyValuePair<string, ScannedFile> file in found)
			{
				if (workPaused || stopping)
					break;
				Figures figures = Figures();
				if (figures.SpaceUsed + file.Value.Size > figures.SpaceAllowed)
				{
					if (!warnedLowSpace && Module1.windowsInterface != null)
						Module1.ShowLowSpaceBalloonTip(Module1.windowsInterface);
					warnedLowSpace = true;
					break;
				}
				if (isPausedGroup(file.Key))
					continue;
				backUp(file.Key, file.Value, targets, copiesWanted);
			}
			cleanHistory();
			Busy = false;
			firstScanDone = true;
			raiseChanged();
		}

		private bool isPausedGroup(string file)
		{
			lock (sync)
			{
				foreach (BackupSetData set in data.BackupSets)
				{
					GroupData group = data.Groups.Find(g => g.Id == set.Group);
					if (IsUnder(file, set.Path) && group != null && pausedGroups.Contains(group.Name))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Brings the copies of a file up to date, in the locations that hold it first.
		/// </summary>
		private void backUp(string file, ScannedFile info, List<LocationData> locations, int copiesWanted)
		{
			List<BackupVersion> versions = Versions(file);
			List<LocationData> targets = locations.FindAll(l => versions.Exists(v => v.Location == l.Id));
			foreach (LocationData location in locations)
			{
				if (targets.Count >= copiesWanted)
					break;
				if (!targets.Contains(location))
					targets.Add(location);
			}
			targets.RemoveAll(l => versions.Exists(v => v.Location == l.Id && v.Time >= info.Time));
			if (Settings.GetBool("keepLocalCopy") && !versions.Exists(v => v.Location == LocalCopyId && v.Time >= info.Time)
				&& !Settings.GetList("localCopyExcluded").Exists(f => IsUnder(file, f)))
				targets.Add(new LocationData { Id = LocalCopyId, Folder = DataFolder });
			if (targets.Count == 0 || !mayBackUpLargeFile(file, info.Size))
				return;
			foreach (LocationData location in targets)
			{
				DateTime time = info.Time;
				string stored = StoredPath(UserBackupsFolder(location.Folder, data.UserName), file, time);
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(stored));
					using (FileStream source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					using (FileStream target = new FileStream(stored, FileMode.Create))
					{
						source.CopyTo(target);
						target.Flush(Settings.GetBool("hardFlushes"));
					}
					addVersion(file, new BackupVersion { Location = location.Id, Time = time, Size = info.Size, StoredPath = stored });
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
			withFilePath(file, path => Module1.NotifyItemChanged((NativeCollections.WideString*)path));
			raiseChanged();
		}

		/// <summary>
		/// Over the size set, the user is asked once whether the file is to be backed up.
		/// </summary>
		private bool mayBackUpLargeFile(string file, long size)
		{
			if (!Settings.GetBool("warnLargeFiles") || size <= Settings.GetInt("warnLargeFilesMB") * 1048576L || Module1.windowsInterface == null)
				return true;
			bool answer;
			string key = file + "|" + size;
			if (!largeFileAnswers.TryGetValue(key, out answer))
			{
				withFilePath(file, path => answer = Module1.ShowLargeFileWarning(Module1.windowsInterface, path, (ulong)size));
				largeFileAnswers[key] = answer;
			}
			return answer;
		}

		/// <summary>
		/// With auto-clean on, versions older than the days set go, but the newest of each file.
		/// </summary>
		private void cleanHistory()
		{
			if (!Settings.GetBool("autoCleanHistory"))
				return;
			DateTime limit = DateTime.Now.AddDays(-Settings.GetInt("autoCleanDays"));
			List<BackupVersion> old = new List<BackupVersion>();
			lock (sync)
			{
				foreach (List<BackupVersion> versions in index.Values)
				{
					DateTime newest = DateTime.MinValue;
					foreach (BackupVersion version in versions)
					{
						if (version.Time > newest)
							newest = version.Time;
					}
					old.AddRange(versions.FindAll(v => v.Time < limit && v.Time < newest));
					versions.RemoveAll(v => v.Time < limit && v.Time < newest);
				}
			}
			foreach (BackupVersion version in old)
				File.Delete(version.StoredPath);
		}

		/// <summary>
		/// Hands a path to native code as a FilePath, for as long as the call lasts.
		/// </summary>
		private delegate void FilePathCall(FilePath* path);

		private static void withFilePath(string file, FilePathCall call)
		{
			FilePath* path = (FilePath*)NativeHeap.Allocate(28);
			try
			{
				NativeString.Assign((NativeCollections.WideString*)path, file);
				call(path);
			}
			finally
			{
				Module1.DestroyWideString((NativeCollections.WideString*)path);
				NativeHeap.Free(path);
			}
		}
	}
}
