/*
 * Low-level helpers that let managed front-end code work on native containers and objects laid out
 * at fixed byte offsets, plus confirmation and warning dialogs. Tree-teardown routines walk node
 * graphs and free each node. The checked-iterator routines store an owner word and a position, and
 * report through _invalid_parameter_noinfo when two iterators are mismatched or a position falls
 * outside its vector. Vector helpers keep a begin/last/end pointer triple at offsets 12, 16 and
 * 20. Heap, median-of-three and insertion-sort helpers order backup-location pointers and 128-byte
 * activity records. Every dialog method reaches the managed WindowsInterfaceHelper through a
 * GCHandle stored as an int at offset 328 of the native WindowsInterface.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Frees the subtree rooted at _Rootnode. It recurses into the pointer at offset 8 and iterates
	/// along the pointer at offset 0, so only one side deepens the call stack. A nonzero byte at
	/// offset 41 ends the walk. Each node's file path at offset 12 is destroyed before the node is
	/// deleted.
	/// </summary>
	internal static unsafe void DestroyTreeNodes(NativeCollections.FilePathSet* tree, NativeCollections.FilePathSetNodes._Node* _Rootnode)
	{
		NativeCollections.FilePathSetNodes._Node* node = _Rootnode;
		while (*(sbyte*)((byte*)node + 41) == 0)
		{
			Module1.DestroyTreeNodes(tree, (NativeCollections.FilePathSetNodes._Node*)(*(int*)((byte*)node + 8)));
			// The next node must be read before _Rootnode is deleted below, because its link words
			// are gone once the node is freed.
			node = (NativeCollections.FilePathSetNodes._Node*)(*(int*)node);
			SafetyNet.FilePath* path = (SafetyNet.FilePath*)((byte*)_Rootnode + 12);
			Module1.DestroyWideString((NativeCollections.WideString*)path);
			Module1.delete((void*)_Rootnode);
			_Rootnode = node;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool FilePathSetIteratorsEqual(NativeCollections.FilePathSet.const_iterator* iterator, NativeCollections.FilePathSet.const_iterator* _Right)
	{
		// The first int is the owning container's word. A zero owner, or iterators from different
		// containers, is reported before the node pointers at offset 4 are compared.
		if (*(int*)iterator == 0 || *(int*)iterator != *(int*)_Right)
		{
			Module1._invalid_parameter_noinfo();
		}
		return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
	}

	/// <summary>
	/// Stores the node pointer first, then copies the owner word from the set. A null set is
	/// reported through _invalid_parameter_noinfo before its owner word is read.
	/// </summary>
	internal unsafe static NativeCollections.FilePathSet.const_iterator* InitFilePathSetIterator(NativeCollections.FilePathSet.const_iterator* iterator, NativeCollections.FilePathSetNodes._Node* _Pnode, NativeCollections.FilePathSet* _Plist)
	{
		*(int*)iterator = 0;
		*(int*)((byte*)iterator + 4) = (int)_Pnode;
		if (_Plist == null)
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)_Plist;
		return iterator;
	}

	/// <summary>
	/// The count argument is ignored: each call frees exactly one node allocation.
	/// </summary>
	internal unsafe static void FreeFilePathSetNode(NativeCollections.FilePathSetNodeAllocator* allocator, NativeCollections.FilePathSetNodes._Node* _Ptr, uint count)
	{
		Module1.delete((void*)_Ptr);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ConfirmRecoverAnyway(FrontEnd_DotNet.WindowsInterface* windowsInterface)
	{
		// The managed helper comes from the GCHandle stored at offset 328. The method returns
		// whatever the two-button dialog reports.
		return ((FrontEnd_DotNet.WindowsInterfaceHelper)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)windowsInterface + 328))).Target).genericMessageBoxBinary("DalnoVan hasn't synchronised with all of your buddies yet. There may be other backups which exist on your buddies which DalnoVan doesn't know about. Would you like to continue?", "Recover Anyway", "Cancel");
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ConfirmRemoveBackupsByExtension(FrontEnd_DotNet.WindowsInterface* windowsInterface, string @extension)
	{
		// The extension is placed between quotes in the prompt text, so an empty extension shows
		// as "".
		string text = string.Concat(new string[]
		{
			"This will remove all backups of files with the extension \"",
			@extension,
			"\". These files will also be ignored in the future. \n\n Do you wish to continue?"
		});
		return ((FrontEnd_DotNet.WindowsInterfaceHelper)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)windowsInterface + 328))).Target).genericMessageBoxBinary(text, "Remove Backups", "Cancel");
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ConfirmRemoveBackupsInFolder(FrontEnd_DotNet.WindowsInterface* windowsInterface, string dirPart)
	{
		// Same dialog shape as the extension variant, but the quoted text is the folder name part.
		string text = string.Concat(new string[]
		{
			"This will remove backups of files in all folders called \"",
			dirPart,
			"\". These files will also be ignored in the future. \n\n Do you wish to continue?"
		});
		return ((FrontEnd_DotNet.WindowsInterfaceHelper)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)windowsInterface + 328))).Target).genericMessageBoxBinary(text, "Remove Backups", "Cancel");
	}

	/// <summary>
	/// A single-message dialog with three flag arguments passed unchanged to the helper.
	/// </summary>
	internal unsafe static void ShowInvalidDirectoryMessage(FrontEnd_DotNet.WindowsInterface* windowsInterface)
	{
		((FrontEnd_DotNet.WindowsInterfaceHelper)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)windowsInterface + 328))).Target).genericMessageBox("This directory isn't allowed: it can't contain \"*\" or \"?\" characters, and can't start or end with \"\\\"", false, false, true);
	}

	/// <summary>
	/// Reserves room for _Capacity 48-byte items. The three pointer words are zeroed up front, so a
	/// zero capacity leaves an empty vector and returns false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AllocateListFilesItems(NativeCollections.ListFilesItemVector* items, uint _Capacity)
	{
		*(int*)((byte*)items + 12) = 0;
		*(int*)((byte*)items + 16) = 0;
		*(int*)((byte*)items + 20) = 0;
		bool result;
		if (_Capacity == 0u)
		{
			result = false;
		}
		else
		{
			// 89478485 × 48 = 4,294,967,280, the largest item count whose byte size still fits in
			// 32 bits.
			uint maxCount = 89478485u;
			uint limit;
			if (0u < maxCount)
			{
				limit = maxCount;
			}
			else
			{
				limit = 1u;
			}
			if (limit < _Capacity)
			{
				Module1.ThrowListFilesItemVectorTooLong();
			}
			else
			{
				*(int*)((byte*)items + 12) = (int)Module1.AllocateListFilesItemArray(_Capacity, 0);
				*(int*)((byte*)items + 16) = *(int*)((byte*)items + 12);
				*(int*)((byte*)items + 20) = *(int*)((byte*)items + 12) + (int)_Capacity * 48;
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Only items from begin up to last are destroyed; slots between last and end were never
	/// filled. A null begin skips all freeing, and the three pointers are zeroed in every case.
	/// </summary>
	internal unsafe static void ClearListFilesItems(NativeCollections.ListFilesItemVector* items)
	{
		if (*(int*)((byte*)items + 12) != 0)
		{
			SafetyNet.BackupLocation.ListFilesItem* last = (SafetyNet.BackupLocation.ListFilesItem*)(*(int*)((byte*)items + 16));
			SafetyNet.BackupLocation.ListFilesItem* item = (SafetyNet.BackupLocation.ListFilesItem*)(*(int*)((byte*)items + 12));
			while (item != last)
			{
				// The item's wide string sits at offset 0, which is why the item pointer can be
				// reused as the string pointer.
				Module1.DestroyWideString((NativeCollections.WideString*)item);
				item = (SafetyNet.BackupLocation.ListFilesItem*)((byte*)item + 48);
			}
			Module1.delete((void*)(*(int*)((byte*)items + 12)));
		}
		*(int*)((byte*)items + 12) = 0;
		*(int*)((byte*)items + 16) = 0;
		*(int*)((byte*)items + 20) = 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool VectorIteratorsEqual(NativeCollections.ListFilesItemIterator* iterator, NativeCollections.ListFilesItemIterator* _Right)
	{
		if (*(int*)iterator == 0 || *(int*)iterator != *(int*)_Right)
		{
			Module1._invalid_parameter_noinfo();
		}
		return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
	}

	/// <summary>
	/// Accepts any position from begin to last inclusive, so the one-past-last position is valid.
	/// Anything outside that range, or a null vector, is reported.
	/// </summary>
	internal unsafe static NativeCollections.ListFilesItemIterator* InitListFilesIterator(NativeCollections.ListFilesItemIterator* iterator, SafetyNet.BackupLocation.ListFilesItem* _Ptr, NativeCollections._Container_base_aux* _Pvector)
	{
		*(int*)iterator = 0;
		if (_Pvector == null || (uint)(*(int*)((byte*)_Pvector + 12)) > (uint)_Ptr || (uint)_Ptr > (uint)(*(int*)((byte*)_Pvector + 16)))
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)_Pvector;
		*(int*)((byte*)iterator + 4) = (int)_Ptr;
		return iterator;
	}

	/// <summary>
	/// An empty string returns "" without reading the buffer. Otherwise the UTF-16 text is copied
	/// up to its first null character.
	/// </summary>
	internal unsafe static string ReadNativeString(NativeCollections.WideString* ss)
	{
		if (Module1.IsWideStringEmpty(ss))
		{
			return "";
		}
		IntPtr ptr = (IntPtr)((void*)Module1.WideStringChars(ss));
		return Marshal.PtrToStringUni(ptr);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BackupLocationIteratorsEqual(NativeCollections.BackupLocationIterator* iterator, NativeCollections.BackupLocationIterator* _Right)
	{
		if (*(int*)iterator == 0 || *(int*)iterator != *(int*)_Right)
		{
			Module1._invalid_parameter_noinfo();
		}
		return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
	}

	/// <summary>
	/// Subtracts the byte positions and shifts right by 2 because each element is a 4-byte pointer.
	/// For example, positions 12 bytes apart give 3; a left iterator that comes before the right
	/// one gives a negative result.
	/// </summary>
	internal unsafe static int BackupLocationIteratorDistance(NativeCollections.BackupLocationIterator* iterator, NativeCollections.BackupLocationIterator* _Right)
	{
		if (*(int*)iterator == 0 || *(int*)iterator != *(int*)_Right)
		{
			Module1._invalid_parameter_noinfo();
		}
		return *(int*)((byte*)iterator + 4) - *(int*)((byte*)_Right + 4) >> 2;
	}

	/// <summary>
	/// Builds a heap in place by sifting down each parent from the last one to index 0. For
	/// example, with 7 elements the holes visited are 2, 1, 0. Ranges of zero or one element are
	/// left untouched.
	/// </summary>
	internal unsafe static void MakeBackupLocationHeap(SafetyNet.BackupLocation** _First, SafetyNet.BackupLocation** _Last, SafetyNet.BackupLocationSorter _Pred)
	{
		if (1L < (long)((int)(_Last - _First)))
		{
			int count = (int)(_Last - _First);
			int hole = count / 2;
			while (0 < hole)
			{
				hole -= 1;
				Module1.AdjustBackupLocationHeap(_First, hole, count, _First[hole], _Pred);
			}
		}
	}

	/// <summary>
	/// When more than 40 slots separate _First and _Last, it takes a median of three medians spaced
	/// step apart. For example, a span of 47 gives step 6. Otherwise it sorts just the first,
	/// middle and last entries.
	/// </summary>
	internal unsafe static void MedianOfThreeBackupLocations(SafetyNet.BackupLocation** _First, SafetyNet.BackupLocation** _Mid, SafetyNet.BackupLocation** _Last, SafetyNet.BackupLocationSorter _Pred)
	{
		if (40L < (long)((int)(_Last - _First)))
		{
			int step = ((int)(_Last - _First) + 1) / 8;
			Module1.SortThreeBackupLocations(_First, _First + step, _First + step * 2, _Pred);
			Module1.SortThreeBackupLocations(_Mid - step, _Mid, _Mid + step, _Pred);
			Module1.SortThreeBackupLocations(_Last - step * 2, _Last - step, _Last, _Pred);
			Module1.SortThreeBackupLocations(_First + step, _Mid, _Last - step, _Pred);
			return;
		}
		Module1.SortThreeBackupLocations(_First, _Mid, _Last, _Pred);
	}

	/// <summary>
	/// Swaps the heap top into the final slot and sifts the old final value down over the remaining
	/// prefix. Afterwards the largest element by _Pred sits at _Last - 1, outside the heap.
	/// </summary>
	internal unsafe static void PopBackupLocationHeap(SafetyNet.BackupLocation** _First, SafetyNet.BackupLocation** _Last, SafetyNet.BackupLocationSorter _Pred)
	{
		if (1L < (long)((int)(_Last - _First)))
		{
			_Last = _Last - 1;
			SafetyNet.BackupLocation* value = *_Last;
			*_Last = *_First;
			Module1.AdjustBackupLocationHeap(_First, 0, (int)(_Last - _First), value, _Pred);
		}
	}

	/// <summary>
	/// Same owner and range check as the list-items iterator, applied to the backup-location
	/// pointer vector.
	/// </summary>
	internal unsafe static NativeCollections.BackupLocationIterator* InitBackupLocationIterator(NativeCollections.BackupLocationIterator* iterator, SafetyNet.BackupLocation** _Ptr, NativeCollections._Container_base_aux* _Pvector)
	{
		*(int*)iterator = 0;
		if (_Pvector == null || (uint)(*(int*)((byte*)_Pvector + 12)) > (uint)_Ptr || (uint)_Ptr > (uint)(*(int*)((byte*)_Pvector + 16)))
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)_Pvector;
		*(int*)((byte*)iterator + 4) = (int)_Ptr;
		return iterator;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ConfirmRemoveDisconnectedLocation(FrontEnd_DotNet.WindowsInterface* windowsInterface, string name)
	{
		// The location name is quoted inside a longer explanation of what removing a disconnected
		// location leaves behind.
		string text = string.Concat(new string[]
		{
			"The backup location \"",
			name,
			"\" isn't connected at the moment.\n\nIf you delete this location now you'll have to manually remove the backups files later on.\n\nIf you want to make sure the files are deleted now, press \"Cancel\" and connect the disk before trying to delete. Or, press \"Remove Anyway\" to remove the location now."
		});
		return ((FrontEnd_DotNet.WindowsInterfaceHelper)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)windowsInterface + 328))).Target).genericMessageBoxBinary(text, "Remove Anyway", "Cancel");
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ConfirmRemoveBuddies(FrontEnd_DotNet.WindowsInterface* windowsInterface, [MarshalAs(UnmanagedType.U1)] bool plural)
	{
		string text = null;
		// plural changes only the title; the message text is the same either way.
		string title = plural ? "Remove Buddies" : "Remove Buddy";
		text = "This will remove all of your backups from this buddy, and then remove the buddy. Are you sure you want to do this?";
		return ((FrontEnd_DotNet.WindowsInterfaceHelper)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)windowsInterface + 328))).Target).genericMessageBoxBinary(text, title, "Cancel");
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ConfirmBlockBuddy(FrontEnd_DotNet.WindowsInterface* windowsInterface, string buddy)
	{
		// The buddy name is quoted and followed by the possessive 's.
		string text = string.Concat(new string[]
		{
			"This will remove all of \"",
			buddy,
			"\"'s backups saved on your PC and will block them from backing up to you in the future. Do you wish to continue?"
		});
		return ((FrontEnd_DotNet.WindowsInterfaceHelper)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)windowsInterface + 328))).Target).genericMessageBoxBinary(text, "Block Buddy", "Cancel");
	}

	/// <summary>
	/// Shown as a plain message with the same flag arguments as the invalid-directory warning.
	/// </summary>
	internal unsafe static void ShowBuddyCannotBeBlocked(FrontEnd_DotNet.WindowsInterface* windowsInterface)
	{
		((FrontEnd_DotNet.WindowsInterfaceHelper)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)windowsInterface + 328))).Target).genericMessageBox("This buddy cannot be added to your blocked list because it is one of your backup buddies. To block them, delete the backup buddy first.", false, false, true);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ReadUserProgress(SafetyNet.User* user, SafetyNet.UniqueID* id, SafetyNet.ActivityAndProgressCallback* progress)
	{
		// Forwards with the flag fixed to false, leaving the choice of that mode to
		// SyncUserBackup.
		return Module1.SyncUserBackup(user, id, false, progress);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AreMultiplePortAddressesEqual(SafetyNet.IPAddressMultiplePorts* address, SafetyNet.IPAddressMultiplePorts* other)
	{
		// Compares the address string at offset 0, then the port list at offset 28. The &&
		// short-circuit skips the port comparison once the strings differ.
		return Module1.StringsEqual((NativeCollections.NativeBuffer*)address, (NativeCollections.NativeBuffer*)other) && Module1.UIntVectorsEqual((NativeCollections.UIntVector*)((byte*)address + 28), (NativeCollections.UIntVector*)((byte*)other + 28));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AreAddressesAndPortsEqual(SafetyNet.IPAddressesAndPorts* addresses, SafetyNet.IPAddressesAndPorts* other)
	{
		// Compares the address list at offset 0 and the port list at offset 24. Both must match,
		// in the same order each comparer uses.
		return Module1.StringVectorsEqual((NativeCollections.StringVector*)addresses, (NativeCollections.StringVector*)other) && Module1.UIntVectorsEqual((NativeCollections.UIntVector*)((byte*)addresses + 24), (NativeCollections.UIntVector*)((byte*)other + 24));
	}

	/// <summary>
	/// Same behaviour as ReadNativeString: an empty string gives "", otherwise the text is read up
	/// to its first null.
	/// </summary>
	internal unsafe static string ReadNativeText(NativeCollections.WideString* ss)
	{
		if (Module1.IsWideStringEmpty(ss))
		{
			return "";
		}
		IntPtr ptr = (IntPtr)((void*)Module1.WideStringChars(ss));
		return Marshal.PtrToStringUni(ptr);
	}

	/// <summary>
	/// Same teardown pattern as DestroyTreeNodes, but each node holds a UniqueID at offset 12,
	/// released with DestroyString.
	/// </summary>
	internal unsafe static void DestroyUniqueIdTreeNodes(NativeCollections.UniqueIdSet* tree, NativeCollections.UniqueIdSetNodes._Node* _Rootnode)
	{
		NativeCollections.UniqueIdSetNodes._Node* node = _Rootnode;
		while (*(sbyte*)((byte*)node + 41) == 0)
		{
			Module1.DestroyUniqueIdTreeNodes(tree, (NativeCollections.UniqueIdSetNodes._Node*)(*(int*)((byte*)node + 8)));
			node = (NativeCollections.UniqueIdSetNodes._Node*)(*(int*)node);
			SafetyNet.UniqueID* id = (SafetyNet.UniqueID*)((byte*)_Rootnode + 12);
			Module1.DestroyString((NativeCollections.NativeBuffer*)id);
			Module1.delete((void*)_Rootnode);
			_Rootnode = node;
		}
	}

	/// <summary>
	/// Owner check, then a comparison of node pointers, exactly as for file-path set iterators.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool UniqueIdIteratorsEqual(NativeCollections.UniqueIdSet.const_iterator* iterator, NativeCollections.UniqueIdSet.const_iterator* _Right)
	{
		if (*(int*)iterator == 0 || *(int*)iterator != *(int*)_Right)
		{
			Module1._invalid_parameter_noinfo();
		}
		return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
	}

	/// <summary>
	/// A null set is reported before its owner word is read; the node pointer is stored regardless.
	/// </summary>
	internal unsafe static NativeCollections.UniqueIdSet.const_iterator* InitUniqueIdIterator(NativeCollections.UniqueIdSet.const_iterator* iterator, NativeCollections.UniqueIdSetNodes._Node* _Pnode, NativeCollections.UniqueIdSet* _Plist)
	{
		*(int*)iterator = 0;
		*(int*)((byte*)iterator + 4) = (int)_Pnode;
		if (_Plist == null)
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)_Plist;
		return iterator;
	}

	/// <summary>
	/// The count argument is ignored; one node is freed per call.
	/// </summary>
	internal unsafe static void FreeUniqueIdNode(NativeCollections.UniqueIdSetNodeAllocator* allocator, NativeCollections.UniqueIdSetNodes._Node* _Ptr, uint count)
	{
		Module1.delete((void*)_Ptr);
	}

	/// <summary>
	/// Frees only the pointer array; the BackupLocation objects it points to are not destroyed
	/// here. The pointers are zeroed even when nothing was allocated.
	/// </summary>
	internal unsafe static void ClearBackupLocationPointers(NativeCollections.BackupLocationPointerVector* pointers)
	{
		if (*(int*)((byte*)pointers + 12) != 0)
		{
			Module1.delete((void*)(*(int*)((byte*)pointers + 12)));
		}
		*(int*)((byte*)pointers + 12) = 0;
		*(int*)((byte*)pointers + 16) = 0;
		*(int*)((byte*)pointers + 20) = 0;
	}

	/// <summary>
	/// Zeroes the triple first, so a zero capacity leaves an empty vector and returns false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AllocateBackupLocationPointers(NativeCollections.BackupLocationPointerVector* _Al, uint _Capacity)
	{
		*(int*)((byte*)_Al + 12) = 0;
		*(int*)((byte*)_Al + 16) = 0;
		*(int*)((byte*)_Al + 20) = 0;
		bool result;
		if (_Capacity == 0u)
		{
			result = false;
		}
		else
		{
			// 1073741823 × 4 = 4,294,967,292, the largest count of 4-byte pointers whose byte size
			// fits in 32 bits.
			uint maxCount = 1073741823u;
			uint limit;
			if (0u < maxCount)
			{
				limit = maxCount;
			}
			else
			{
				limit = 1u;
			}
			if (limit < _Capacity)
			{
				Module1.ThrowBackupLocationPointerVectorTooLong();
			}
			else
			{
				*(int*)((byte*)_Al + 12) = (int)Module1.AllocateBackupLocationPointerArray(_Capacity, 0);
				*(int*)((byte*)_Al + 16) = *(int*)((byte*)_Al + 12);
				*(int*)((byte*)_Al + 20) = *(int*)((byte*)_Al + 12) + (int)_Capacity * 4;
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Re-targets the existing handle in _Target to the panel held by _Right. Both handles stay
	/// allocated, so _Target must already hold a live handle and each handle still needs its own
	/// FreeGcHandle.
	/// </summary>
	internal unsafe static GcHandleHolder* TransferBusyPanelHandle(GcHandleHolder* _Target, GcHandleHolder* _Right)
	{
		FrontEnd_DotNet.BusyPanel busyPanel = (FrontEnd_DotNet.BusyPanel)GCHandle.FromIntPtr(new IntPtr(*(int*)_Right)).Target;
		GCHandle targetHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)_Target));
		targetHandle.Target = busyPanel;
		return _Target;
	}

	/// <summary>
	/// Allocates a new normal GCHandle for the panel and stores its value as a 32-bit int. The
	/// holder owns that handle until FreeGcHandle.
	/// </summary>
	internal unsafe static GcHandleHolder* AllocateBusyPanelHandle(GcHandleHolder* _Target, FrontEnd_DotNet.BusyPanel _Right)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(_Right);
		*(int*)_Target = (int)intPtr.ToPointer();
		return _Target;
	}

	/// <summary>
	/// Has an empty body, so calling it changes nothing.
	/// </summary>
	internal unsafe static void ResetActivityCallback(SafetyNet.ActivityAndProgressCallback* callback)
	{
	}

	/// <summary>
	/// Zeroing the holder after Free keeps it from naming a released handle. Calling this again on
	/// the same holder passes a zero handle to FromIntPtr.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void FreeGcHandle(GcHandleHolder* holder)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)holder));
		handle.Free();
		*(int*)holder = 0;
	}

	/// <summary>
	/// Orders activities by rank: type 1 ranks 0, type 5 ranks 1, types 3, 4 and 6 to 9 rank 2, and
	/// every other type ranks 10. Equal ranks compare false, so this is a strict ordering. For
	/// example, left type 5 and right type 7 give 1 &lt; 2, which is true. The sorter argument is
	/// not read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CompareActivities(FrontEnd_DotNet.ActivitySorter* sorter, SafetyNet.Activity* left, SafetyNet.Activity* right)
	{
		int leftRank;
		switch (*(int*)left)
		{
		case 1:
			leftRank = 0;
			break;
		case 3:
		case 4:
		case 6:
		case 7:
		case 8:
		case 9:
			leftRank = 2;
			break;
		case 5:
			leftRank = 1;
			break;
		default:
			leftRank = 10;
			break;
		}
		int rightRank;
		switch (*(int*)right)
		{
		case 1:
			rightRank = 0;
			break;
		case 3:
		case 4:
		case 6:
		case 7:
		case 8:
		case 9:
			rightRank = 2;
			break;
		case 5:
			rightRank = 1;
			break;
		default:
			rightRank = 10;
			break;
		}
		return leftRank < rightRank;
	}

	/// <summary>
	/// Returns the same rank table used inline by the activity comparers, for a single type value.
	/// </summary>
	internal unsafe static int GetActivityTypeRank(FrontEnd_DotNet.ActivitySorter* sorter, SafetyNet.ActivityType type)
	{
		int result;
		switch ((int)type)
		{
		case 1:
			result = 0;
			break;
		case 3:
		case 4:
		case 6:
		case 7:
		case 8:
		case 9:
			result = 2;
			break;
		case 5:
			result = 1;
			break;
		default:
			result = 10;
			break;
		}
		return result;
	}

	/// <summary>
	/// The count argument is ignored; one node is freed per call.
	/// </summary>
	internal unsafe static void FreeSortedNode(NativeCollections.SortedTreeNodeAllocator* _Al, NativeCollections.SortedTreeNodes._Node* _Ptr, uint count)
	{
		Module1.delete((void*)_Ptr);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SortedIteratorsEqual(NativeCollections.SortedTree.const_iterator* iterator, NativeCollections.SortedTree.const_iterator* _Right)
	{
		if (*(int*)iterator == 0 || *(int*)iterator != *(int*)_Right)
		{
			Module1._invalid_parameter_noinfo();
		}
		return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
	}

	/// <summary>
	/// Same teardown as the other trees, except the end-marker byte sits at offset 153 and the
	/// node's value is released through DestroySortedTreeValue.
	/// </summary>
	internal unsafe static void DestroySortedTreeNodes(NativeCollections.SortedTree* tree, NativeCollections.SortedTreeNodes._Node* _Rootnode)
	{
		NativeCollections.SortedTreeNodes._Node* node = _Rootnode;
		while (*(sbyte*)((byte*)node + 153) == 0)
		{
			Module1.DestroySortedTreeNodes(tree, (NativeCollections.SortedTreeNodes._Node*)(*(int*)((byte*)node + 8)));
			node = (NativeCollections.SortedTreeNodes._Node*)(*(int*)node);
			Module1.DestroySortedTreeValue(_Rootnode, 0u);
			Module1.delete((void*)_Rootnode);
			_Rootnode = node;
		}
	}

	/// <summary>
	/// Records the source text at offset 12 and the line at offset 40 before logging, so the log
	/// sees both. The same pointer is returned for chaining.
	/// </summary>
	internal unsafe static SafetyNet.ThreadInterruptedException* SetExceptionSourceLine(SafetyNet.ThreadInterruptedException* exception, sbyte* source, int line)
	{
		Module1.AssignString((NativeCollections.NativeBuffer*)((byte*)exception + 12), source);
		*(int*)((byte*)exception + 40) = line;
		Module1.LogException((SafetyNet.ExceptionWithLine*)exception, 4);
		return exception;
	}

	/// <summary>
	/// Activity records are 128 bytes, so the byte span shifted right by 7 gives the element count.
	/// For example, a 41-record span exceeds 40, giving step (41 + 1) / 8 = 5 and a median of three
	/// medians.
	/// </summary>
	internal unsafe static void MedianOfThreeActivities(SafetyNet.Activity* _First, SafetyNet.Activity* _Mid, SafetyNet.Activity* _Last, FrontEnd_DotNet.ActivitySorter _Pred)
	{
		int count = (int)(((byte*)_Last - (byte*)_First) >> 7);
		if (40 < count)
		{
			int step = (count + 1) / 8;
			Module1.SortThreeActivities(_First, (SafetyNet.Activity*)((byte*)_First + step * 128), (SafetyNet.Activity*)((byte*)_First + step * 2 * 128), _Pred);
			Module1.SortThreeActivities((SafetyNet.Activity*)((byte*)_Mid - step * 128), _Mid, (SafetyNet.Activity*)((byte*)_Mid + step * 128), _Pred);
			Module1.SortThreeActivities((SafetyNet.Activity*)((byte*)_Last - step * 2 * 128), (SafetyNet.Activity*)((byte*)_Last - step * 128), _Last, _Pred);
			Module1.SortThreeActivities((SafetyNet.Activity*)((byte*)_First + step * 128), _Mid, (SafetyNet.Activity*)((byte*)_Last - step * 128), _Pred);
			return;
		}
		Module1.SortThreeActivities(_First, _Mid, _Last, _Pred);
	}

	/// <summary>
	/// Three compare-and-swap steps, first/mid, then mid/last, then first/mid again, leave the
	/// three ranks in non-decreasing order. Ranks are recomputed after each swap because the
	/// records have moved. _Pred is not read.
	/// </summary>
	internal unsafe static void SortThreeActivities(SafetyNet.Activity* _First, SafetyNet.Activity* _Mid, SafetyNet.Activity* _Last, FrontEnd_DotNet.ActivitySorter _Pred)
	{
		int midRank;
		switch (*(int*)_Mid)
		{
		case 1:
			midRank = 0;
			break;
		case 3:
		case 4:
		case 6:
		case 7:
		case 8:
		case 9:
			midRank = 2;
			break;
		case 5:
			midRank = 1;
			break;
		default:
			midRank = 10;
			break;
		}
		int firstRank;
		switch (*(int*)_First)
		{
		case 1:
			firstRank = 0;
			break;
		case 3:
		case 4:
		case 6:
		case 7:
		case 8:
		case 9:
			firstRank = 2;
			break;
		case 5:
			firstRank = 1;
			break;
		default:
			firstRank = 10;
			break;
		}
		// A strict comparison means equal ranks are never swapped.
		if (midRank < firstRank)
		{
			Module1.SwapActivities(_Mid, _First);
		}
		int lastRank;
		switch (*(int*)_Last)
		{
		case 1:
			lastRank = 0;
			break;
		case 3:
		case 4:
		case 6:
		case 7:
		case 8:
		case 9:
			lastRank = 2;
			break;
		case 5:
			lastRank = 1;
			break;
		default:
			lastRank = 10;
			break;
		}
		int midRank2;
		switch (*(int*)_Mid)
		{
		case 1:
			midRank2 = 0;
			break;
		case 3:
		case 4:
		case 6:
		case 7:
		case 8:
		case 9:
			midRank2 = 2;
			break;
		case 5:
			midRank2 = 1;
			break;
		default:
			midRank2 = 10;
			break;
		}
		if (lastRank < midRank2)
		{
			Module1.SwapActivities(_Last, _Mid);
		}
		int midRank3;
		switch (*(int*)_Mid)
		{
		case 1:
			midRank3 = 0;
			break;
		case 3:
		case 4:
		case 6:
		case 7:
		case 8:
		case 9:
			midRank3 = 2;
			break;
		case 5:
			midRank3 = 1;
			break;
		default:
			midRank3 = 10;
			break;
		}
		int firstRank2;
		switch (*(int*)_First)
		{
		case 1:
			firstRank2 = 0;
			break;
		case 3:
		case 4:
		case 6:
		case 7:
		case 8:
		case 9:
			firstRank2 = 2;
			break;
		case 5:
			firstRank2 = 1;
			break;
		default:
			firstRank2 = 10;
			break;
		}
		if (midRank3 < firstRank2)
		{
			Module1.SwapActivities(_Mid, _First);
		}
	}

	/// <summary>
	/// Runs only when the range holds at least two 128-byte records. Otherwise it hands the whole
	/// range to the insertion sort.
	/// </summary>
	internal unsafe static void SortActivities(SafetyNet.Activity* _First, SafetyNet.Activity* _Last, FrontEnd_DotNet.ActivitySorter _Pred)
	{
		if (1L < (long)(((byte*)_Last - (byte*)_First) >> 7))
		{
			SafetyNet.Activity* ptr = _Last;
			Module1.InsertionSortActivities(_First, ptr, _Pred, 0);
		}
	}

	/// <summary>
	/// Copies the string at offset 0, four 64-bit values at offsets 32 to 56, and one byte at
	/// offset 64. It returns target so calls can be chained.
	/// </summary>
	internal unsafe static SafetyNet.ActivityProgress* CopyActivityProgress(SafetyNet.ActivityProgress* target, SafetyNet.ActivityProgress* source)
	{
		Module1.AssignString((NativeCollections.NativeBuffer*)target, (NativeCollections.NativeBuffer*)source);
		*(long*)((byte*)target + 32) = *(long*)((byte*)source + 32);
		*(long*)((byte*)target + 40) = *(long*)((byte*)source + 40);
		*(long*)((byte*)target + 48) = *(long*)((byte*)source + 48);
		*(long*)((byte*)target + 56) = *(long*)((byte*)source + 56);
		*(sbyte*)((byte*)target + 64) = *(sbyte*)((byte*)source + 64);
		return target;
	}
}
