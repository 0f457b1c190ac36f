/*
 * Part of the stand-in of the backup engine ("SafetyNet"): the types that the client names, and
 * the engine's native objects that Module1 reaches through pointers (32-bit layouts).
 */
using System.Runtime.InteropServices;

namespace SafetyNet
{
	public enum BackedUpLevel
	{
		NOT_BACKED_UP = 0,
		MINIMALLY_BACKED_UP = 1,
		FULLY_BACKED_UP = 2,
		BACKUPS_PENDING_DELETION = 3,
	}

	/// <summary>
	/// Which backed-up files an operation covers: all of them, or only those whose original
	/// still exists.
	/// </summary>
	public enum _WatchedFilesType
	{
		WATCHED_TYPE_ALL,
		WATCHED_TYPE_ORIGINALS,
	}

	public class BackupGroup
	{
		public enum ID
		{
			NON_ID = 0,
		}
	}

	internal struct BuddyBooleanCallBack { }

	/// <summary>
	/// The engine's backup manager: its locations at +16, the pause of its work at +272.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 276)] internal struct BackupManager { }

	/// <summary>
	/// +0: the GCHandle of the engine's worker.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct WorkManager { }

	/// <summary>
	/// +0: the WorkManager paused; +4: the copy of the groups paused.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct PauseAndResumeWork { }

	/// <summary>
	/// +0: the GCHandle of the engine's location list.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct BackupLocationCollection { }

	/// <summary>
	/// The signed-in user: +432 throttled because the user is active, +436 and +440 the upload
	/// and download limits set (kilobits/second).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 444)] internal struct User { }

	/// <summary>
	/// +0: the GCHandle of the object the user interface is for.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct UserInterface { }
}

namespace SafetyNet.BackupSets
{
	public enum AddResult
	{
		ADDED,
		DOESNT_EXIST,
		NOT_READABLE,
		PROTECTED_PATH,
		ALREADY_EXISTS,
		PARENT_FOLDER_NOT_IN_BACKUP_SETS,
		DUPLICATE_BACKING_UP_LOCATION,
	}

	/// <summary>
	/// A change set of the backup sets: +0 is the GCHandle of its SafetyNet.ChangeSet.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)] public struct Changes { }
}
