/*
 * Part of the stand-in of the backup engine ("SafetyNet"): a change set of the backup sets. It
 * edits a copy of the sets (roots, each with the paths excluded under it) and applies it at once.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SafetyNet
{
	public enum Inclusion
	{
		EXCLUDED,
		INCLUDED,
		PARTLY,
	}

	public class ChangeSet
	{
		private readonly Engine engine;
		private readonly List<BackupSetData> original;
		private readonly List<BackupSetData> sets;

		public ChangeSet(Engine engine)
		{
			this.engine = engine;
			original = engine.BackupSets;
			sets = engine.BackupSets;
		}

		public List<BackupSetData> Sets
		{
			get { return sets; }
		}

		/// <summary>
		/// Whether the path is backed up in this change set: wholly, partly (something under it
		/// is, or something under it is left out), or not.
		/// </summary>
		public Inclusion State(string path)
		{
			bool included = Engine.Includes(sets, path);
			foreach (BackupSetData set in sets)
			{
				if (included && Engine.IsUnder(path, set.Path) && set.Exclusions.Exists(e => e != path && Engine.IsUnder(e, path)))
					return Inclusion.PARTLY;
				if (!included && set.Path != path && Engine.IsUnder(set.Path, path))
					return Inclusion.PARTLY;
			}
			return included ? Inclusion.INCLUDED : Inclusion.EXCLUDED;
		}

		public BackupSets.AddResult Add(string path)
		{
			bool isFolder = Directory.Exists(path);
			if (!isFolder && !File.Exists(path))
				return BackupSets.AddResult.DOESNT_EXIST;
			if (engine.isBackupLocation(path))
				return BackupSets.AddResult.DUPLICATE_BACKING_UP_LOCATION;
			if (!Settings.GetBool("hiddenFiles") && Path.GetDirectoryName(path) != null
				&& (new FileInfo(path).Attributes & (FileAttributes.Hidden | FileAttributes.System)) != 0)
				return BackupSets.AddResult.PROTECTED_PATH;
			try
			{
				if (isFolder)
					Directory.GetFileSystemEntries(path);
				else
					File.OpenRead(path).Close();
			}
			catch (UnauthorizedAccessException)
			{
				return BackupSets.AddResult.NOT_READABLE;
			}
			if (Engine.Includes(sets, path))
				return BackupSets.AddResult.ALREADY_EXISTS;
			foreach (BackupSetData set in sets)
			{
				if (set.Exclusions.Remove(path))
					return BackupSets.AddResult.ADDED;
			}
			if (!isFolder)
				return BackupSets.AddResult.PARENT_FOLDER_NOT_IN_BACKUP_SETS;
			sets.RemoveAll(s => Engine.IsUnder(s.Path, path));
			sets.Add(new BackupSetData { Path = path, Group = (int)BackupGroup.ID.NON_ID });
			return BackupSets.AddResult.ADDED;
		}

		public void Remove(string path)
		{
			sets.RemoveAll(s => Engine.IsUnder(s.Path, path));
			foreach (BackupSetData set in sets)
			{
				if (Engine.IsUnder(path, set.Path))
				{
					set.Exclusions.RemoveAll(e => Engine.IsUnder(e, path));
					set.Exclusions.Add(path);
				}
			}
		}

		/// <summary>
		/// True when something backed up before is not in this change set.
		/// </summary>
		public bool HasDeletions
		{
			get { return leavesOut(original, sets); }
		}

		/// <summary>
		/// True when this change set backs up something that was not backed up before.
		/// </summary>
		public bool HasAdditions
		{
			get { return leavesOut(sets, original); }
		}

		private static bool leavesOut(List<BackupSetData> from, List<BackupSetData> to)
		{
			foreach (BackupSetData set in from)
			{
				if (!Engine.Includes(to, set.Path))
					return true;
			}
			foreach (BackupSetData set in to)
			{
				foreach (string exclusion in set.Exclusions)
				{
					if (Engine.Includes(from, exclusion))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Applies the sets; what they no longer include loses its backups, as the question asked
		/// before a change set with deletions says.
		/// </summary>
		public void Apply()
		{
			engine.setBackupSets(sets.ConvertAll(Engine.copySet));
			engine.RemoveBackups(file => Engine.Includes(original, file) && !Engine.Includes(sets, file));
		}
	}
}
