/*
 * Part of the stand-in of the backup engine ("SafetyNet"): the engine's native objects and the
 * engine functions that Module1 and the client call. The objects live in the native layer's heap
 * and reach the managed engine through GCHandles kept in their first four bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using NativeCollections;
using SafetyNet;

namespace SafetyNet
{
	public unsafe partial class Engine
	{
		internal BackupManager* backupManager;
		internal WorkManager* workManager;
		internal User* user;

		internal static Engine of(void* handleSlot)
		{
			return (Engine)GCHandle.FromIntPtr(new IntPtr(*(int*)handleSlot)).Target;
		}

		private void createNatives()
		{
			int handle = (int)GCHandle.ToIntPtr(GCHandle.Alloc(this));
			backupManager = (BackupManager*)NativeHeap.Allocate(276);
			*(int*)((byte*)backupManager + 16) = handle;
			workManager = (WorkManager*)NativeHeap.Allocate(4);
			*(int*)workManager = handle;
			user = (User*)NativeHeap.Allocate(444);
			Module1.backupManager = backupManager;
			Module1.backupLocations = (BackupLocationCollection*)((byte*)backupManager + 16);
			if (Settings.GetBool("paused"))
				Pause();
		}

		/// <summary>
		/// The user's limits set, kept where the native code reads them.
		/// </summary>
		internal void updateUser()
		{
			*(uint*)((byte*)user + 436) = (uint)Settings.GetInt("limitUploadKbps");
			*(uint*)((byte*)user + 440) = (uint)Settings.GetInt("limitDownloadKbps");
		}

		public bool Paused
		{
			get { return *(int*)((byte*)backupManager + 272) != 0; }
		}

		/// <summary>
		/// Pauses all backup work, interrupting what runs, until Resume.
		/// </summary>
		public void Pause()
		{
			lock (sync)
			{
				if (Paused)
					return;
				PauseAndResumeWork* work = (PauseAndResumeWork*)NativeHeap.Allocate(8);
				GroupSet* allGroups = NativeStringSet.Create(new string[0]);
				Module1.CreatePauseAndResumeWork(work, workManager, true, allGroups);
				NativeStringSet.Delete(allGroups);
				*(int*)((byte*)backupManager + 272) = (int)work;
			}
			Settings.SetBool("paused", true);
			Save();
		}

		public void Resume()
		{
			lock (sync)
			{
				Module1.ReleasePauseAndResumeWork(backupManager);
			}
			Settings.SetBool("paused", false);
			Save();
		}
	}

	/// <summary>
	/// The engine's network side as the client sees it: it maps the ports on the UPnP router.
	/// </summary>
	public class BackgroundNet
	{
		public bool Running { get; private set; }

		public void StartBackupManager()
		{
			Running = true;
		}

		public void ReleaseBackupManager()
		{
			Running = false;
		}
	}
}

internal unsafe partial class Module1
{
	/// <summary>
	/// The engine's backup manager, its locations and the name of the "backup copies" setting.
	/// </summary>
	internal static BackupManager* backupManager;
	internal static BackupLocationCollection* backupLocations;
	internal static string backupCopiesSetting = "backupCopies";

	/// <summary>
	/// The client never runs beside a DalnoVan service here.
	/// </summary>
	internal static bool otherInstanceIsService;

	internal static int GetIntSetting(string setting)
	{
		return Settings.GetInt(setting);
	}

	internal static bool GetBoolSetting(string setting)
	{
		return Settings.GetBool(setting);
	}

	internal static bool ShouldNotifyShell()
	{
		return Settings.GetBool("explorerIntegration");
	}

	internal static int GetBackupLocationCount(BackupLocationCollection* locations)
	{
		return Engine.of(locations).Locations().FindAll(l => !l.IncomingOnly).Count;
	}

	/// <summary>
	/// True when every backup location is known, so every backup is; fills the list when given.
	/// </summary>
	internal static bool TryGetBackupLocations(BackupLocationCollection* locations, BackupLocationPointerVector* list)
	{
		return Engine.of(locations).AllLocationsKnown;
	}

	internal static void TryDequeueWork(WorkManager* manager, bool interrupt, int timeout, GroupSet* groups)
	{
		Engine engine = Engine.of(manager);
		engine.pausedGroups = NativeStringSet.Read((StringSet*)groups);
		if (engine.pausedGroups.Count == 0)
			engine.workPaused = true;
	}

	/// <summary>
	/// ~PauseAndResumeWork: the work goes on, and the groups' copy is freed.
	/// </summary>
	internal static void DestroyPauseAndResumeWork(PauseAndResumeWork* work)
	{
		WorkManager* manager = (WorkManager*)*(int*)work;
		if (manager != null)
		{
			Engine engine = Engine.of(manager);
			engine.workPaused = false;
			engine.pausedGroups = new List<string>();
			engine.Rescan();
		}
		if (*(int*)((byte*)work + 4) != 0)
			NativeStringSet.Delete((GroupSet*)*(int*)((byte*)work + 4));
	}

	/// <summary>
	/// Finds the user or buddy with the id; without findOnly, brings the backups it holds up to
	/// date, reporting progress to the callback when there is one.
	/// </summary>
	internal static bool SyncUserBackup(User* user, UniqueID* id, bool findOnly, ActivityAndProgressCallback* callback)
	{
		string name = NativeString.Read((NativeBuffer*)id);
		LocationInfo location = Engine.Instance.Locations().Find(l => l.Id == name);
		if (location == null || findOnly)
			return location != null;
		if (!location.Online)
			return false;
		ActivityProgress* progress = (ActivityProgress*)NativeHeap.Allocate(72);
		*(long*)((byte*)progress + 40) = 1;
		Engine.Instance.Rescan();
		*(long*)((byte*)progress + 32) = 1;
		if (callback != null)
			UpdateProgressBar((FrontEnd_DotNet.MyCallback*)callback, progress);
		ReleaseActivityProgress(progress);
		NativeHeap.Free(progress);
		return true;
	}

	/// <summary>
	/// The limit in force for the one set: none (0) when limits are off, or when they are only for
	/// while the user uses the computer and the user doesn't.
	/// </summary>
	internal static uint GetUserQuota(User* user, uint configured)
	{
		switch (Settings.GetInt("limitMode"))
		{
			case 0: return *(int*)((byte*)user + 432) != 0 ? configured : 0;
			case 1: return configured;
			default: return 0;
		}
	}

	internal static void RefreshUserInterface(UserInterface* userInterface)
	{
		if (*(int*)userInterface != 0)
			GCHandle.FromIntPtr(new IntPtr(*(int*)userInterface)).Free();
		*(int*)userInterface = 0;
	}

	/// <summary>
	/// The last step of an engine exception: it is logged with where it was raised.
	/// </summary>
	internal static void LogException(ExceptionWithLine* exception, int severity)
	{
		string logs = Path.Combine(Engine.DataFolder, "Logs");
		Directory.CreateDirectory(logs);
		File.AppendAllText(Path.Combine(logs, "engine.log"), DateTime.Now.ToString("u") + " exception (" + severity + ") at "
			+ NativeString.Read((NativeBuffer*)((byte*)exception + 12)) + ":" + *(int*)((byte*)exception + 40) + Environment.NewLine);
	}

	private static ChangeSet changeSet(SafetyNet.BackupSets.Changes* changes)
	{
		return (ChangeSet)GCHandle.FromIntPtr(new IntPtr(*(int*)changes)).Target;
	}

	/// <summary>
	/// A new change set of the backup sets, for the client to edit.
	/// </summary>
	internal static SafetyNet.BackupSets.Changes* CreateChanges()
	{
		SafetyNet.BackupSets.Changes* changes = (SafetyNet.BackupSets.Changes*)NativeHeap.Allocate(4);
		*(int*)changes = (int)GCHandle.ToIntPtr(GCHandle.Alloc(new ChangeSet(Engine.Instance)));
		return changes;
	}

	internal static ChangeSet ChangesOf(SafetyNet.BackupSets.Changes* changes)
	{
		return changeSet(changes);
	}

	internal static void ProcessChanges(SafetyNet.BackupSets.Changes* changes, bool interrupt, ActivityAndProgressCallback* progress)
	{
		changeSet(changes).Apply();
	}

	internal static bool HasDeletions(SafetyNet.BackupSets.Changes* changes)
	{
		return changeSet(changes).HasDeletions;
	}

	internal static bool HasAdditions(SafetyNet.BackupSets.Changes* changes)
	{
		return changeSet(changes).HasAdditions;
	}

	internal static void DestructChanges(SafetyNet.BackupSets.Changes* changes)
	{
		GCHandle.FromIntPtr(new IntPtr(*(int*)changes)).Free();
		*(int*)changes = 0;
	}
}
