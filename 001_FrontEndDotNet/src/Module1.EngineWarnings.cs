/*
 * Connects a native engine to managed code. Most methods turn the int stored 328 bytes into a
 * native interface object back into a GCHandle. They read its WindowsInterfaceHelper target and
 * show a balloon tip, message box or two-button prompt, passing any boolean answer back as a
 * single byte. The GC handle slot methods first allocate a handle with no target, then point it at
 * a helper, and finally free it and zero the slot. The remaining methods inspect or tear down
 * native containers through fixed byte offsets: iterators keep an owner word at offset 0 and a
 * position at offset 4, and vectors keep begin, end and capacity-end words at offsets 12, 16 and
 * 20. Owner or bounds mismatches are reported through _invalid_parameter_noinfo.
 */
using System;

internal partial class Module1 {
    /// <summary>
    /// Releases the single node allocation with delete; neither the allocator nor the count
    /// argument is read.
    /// </summary>
    internal static unsafe void FreeMapNode(NativeCollections.MapNodeAllocator* allocator, NativeCollections.MapContainerNodes._Node* _Ptr, uint count) {
        delete(_Ptr);
    }

    internal static unsafe void FreeFactoryNode(NativeCollections.NodeFactory* factory, NativeCollections.FactoryNodes._Node* _Ptr, uint count) {
        delete(_Ptr);
    }

    internal static unsafe void DisposeUserInterface(SafetyNet.UserInterface* userInterface) {
        RefreshUserInterface(userInterface);
    }

    /// <summary>
    /// The int at byte offset 328 is converted back into a GCHandle and its Target cast to the
    /// helper; if the handle has no target yet, the call on helper throws NullReferenceException.
    /// </summary>
    internal static unsafe void ShowLowSpaceBalloonTip(FrontEnd_DotNet.WindowsInterface* windowsInterface) {
        IntPtr handlePtr = new IntPtr(*(int*)((byte*)windowsInterface + 328));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        FrontEnd_DotNet.WindowsInterfaceHelper helper = (FrontEnd_DotNet.WindowsInterfaceHelper)(handle.Target);
        // The EventHandler wraps the helper's own showMainForm handler, so clicking the balloon is
        // handled by the same helper object that showed it.
        helper.notifyBalloonTip("DalnoVan - running out of space", "You are running out of space for backing up onto your buddies. Click here to open DalnoVan.", new System.EventHandler(helper.notifyBalloonTipHandler_showMainForm));
    }

    /// <summary>
    /// Same helper lookup and click handler as ShowLowSpaceBalloonTip; only the title and text
    /// differ.
    /// </summary>
    internal static unsafe void ShowRemoteStorageFullBalloonTip(FrontEnd_DotNet.WindowsInterface* windowsInterface) {
        IntPtr handlePtr = new IntPtr(*(int*)((byte*)windowsInterface + 328));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        FrontEnd_DotNet.WindowsInterfaceHelper helper = (FrontEnd_DotNet.WindowsInterfaceHelper)(handle.Target);
        helper.notifyBalloonTip("DalnoVan - running out of space on storage-service.example", "You are running out of space on your storage-service.example storage. Click here to open DalnoVan", new System.EventHandler(helper.notifyBalloonTipHandler_showMainForm));
    }

    internal static unsafe void ShowNotEnoughBuddiesWarning(FrontEnd_DotNet.WindowsInterface* windowsInterface) {
        // Both numbers are formatted with Convert.ToString and spliced into the text; for example
        // a setting of 3 and a location count of 2 give "...save 3 copies... you only have 2
        // buddies...". The count comes from the collection 16 bytes into the global backupManager,
        // not from windowsInterface.
        string message = "DalnoVan is setup to try and save " + System.Convert.ToString(GetIntSetting(backupCopiesSetting)) + " copies of each file to different buddies. However you only have " + System.Convert.ToString(GetBackupLocationCount((SafetyNet.BackupLocationCollection*)((byte*)backupManager + 16))) + " buddies. Either change the \"Backup Safety\" setting or add some more buddies.";
        IntPtr handlePtr = new IntPtr(*(int*)((byte*)windowsInterface + 328));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        ((FrontEnd_DotNet.WindowsInterfaceHelper)(handle.Target)).showNamedMessageBox("notEnoughBuddiesForBackupCopiesWarning", message, false);
    }

    /// <summary>
    /// Shows a fixed multi-line text; the \n pairs produce blank-line paragraph breaks in the box.
    /// </summary>
    internal static unsafe void ShowLostCredentialsMessage(FrontEnd_DotNet.WindowsInterface* windowsInterface) {
        string message = "DalnoVan has encountered a problem and has lost your login details.\nYou will need to re-enter them.\n\nPlease also check that all the DalnoVan settings in \"Options\" are correct";
        IntPtr handlePtr = new IntPtr(*(int*)((byte*)windowsInterface + 328));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        ((FrontEnd_DotNet.WindowsInterfaceHelper)(handle.Target)).genericMessageBox(message, true, false, true);
    }

    internal static unsafe void ShowLostBackupDataMessage(FrontEnd_DotNet.WindowsInterface* windowsInterface) {
        string message = "DalnoVan has encountered a problem and has lost your backed up data.\nYou will need to re-add any missing folders.";
        IntPtr handlePtr = new IntPtr(*(int*)((byte*)windowsInterface + 328));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        ((FrontEnd_DotNet.WindowsInterfaceHelper)(handle.Target)).genericMessageBox(message, true, false, true);
    }

    /// <summary>
    /// MarshalAs U1 makes the bool cross to native callers as one byte; the value is the helper's
    /// two-button answer, with the button labels passed as the second and third arguments.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ConfirmRemoveAllBackups(FrontEnd_DotNet.WindowsInterface* windowsInterface) {
        IntPtr handlePtr = new IntPtr(*(int*)((byte*)windowsInterface + 328));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return ((FrontEnd_DotNet.WindowsInterfaceHelper)(handle.Target)).genericMessageBoxBinary("WARNING: this will permanantly destroy all of your backups including local backup files and those saved on your buddies'. This action cannot be undone. \n\nAre you sure you want to remove all your backups?", "Remove all backups", "Cancel");
    }

    /// <summary>
    /// Same two-button prompt as ConfirmRemoveAllBackups; which label corresponds to true is
    /// decided by genericMessageBoxBinary.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ConfirmRetryUninstall(FrontEnd_DotNet.WindowsInterface* windowsInterface) {
        IntPtr handlePtr = new IntPtr(*(int*)((byte*)windowsInterface + 328));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return ((FrontEnd_DotNet.WindowsInterfaceHelper)(handle.Target)).genericMessageBoxBinary("WARNING: DalnoVan can't connect to the main server.\n\nThis means we can't tell your buddies about the uninstall so they won't know to remove your backups, and won't know you don't have their backups.\n\nPlease check your connection then click \"Retry\". Or you can choose to carry on without informing your buddies by clicking \"Uninstall Anyway\"", "Retry", "Uninstall Anyway");
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ShowLargeFileWarning(FrontEnd_DotNet.WindowsInterface* windowsInterface, SafetyNet.FilePath* file, ulong size) {
        IntPtr handlePtr = new IntPtr(*(int*)((byte*)windowsInterface + 328));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        // Bytes are reduced to whole megabytes by two integer divisions, truncating at each step:
        // 5,500,000 bytes gives 5371 and then 5, so the dialog shows 5.
        return ((FrontEnd_DotNet.WindowsInterfaceHelper)(handle.Target)).showLargeFileWarnDialog(ReadFilePath(file), (int)(size / 1024uL / 1024uL));
    }

    internal static unsafe void ReportAlreadyRunningInstance(FrontEnd_DotNet.WindowsInterface* windowsInterface) {
        // Picks the text by whether the other instance is a service; only the service branch
        // checks hiddenMode.
        if (otherInstanceIsService) {
            IntPtr handlePtr = new IntPtr(*(int*)((byte*)windowsInterface + 328));
            System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
            // In hiddenMode the service case shows no box at all.
            if (!((FrontEnd_DotNet.WindowsInterfaceHelper)(handle.Target)).hiddenMode) {
                string message = "DalnoVan is already running as a service and we didn't have permission to stop it. To fix this, either manually stop the service, or run DalnoVan in administrator mode";
                IntPtr handlePtr2 = new IntPtr(*(int*)((byte*)windowsInterface + 328));
                System.Runtime.InteropServices.GCHandle handle2 = (System.Runtime.InteropServices.GCHandle)handlePtr2;
                ((FrontEnd_DotNet.WindowsInterfaceHelper)(handle2.Target)).genericMessageBox(message, false, false, true);
            }
        } else {
            // The non-service case shows its box whatever hiddenMode is.
            string message2 = "DalnoVan is already running but is not responding. To fix this, close the existing DalnoVan process or restart your computer.";
            IntPtr handlePtr3 = new IntPtr(*(int*)((byte*)windowsInterface + 328));
            System.Runtime.InteropServices.GCHandle handle3 = (System.Runtime.InteropServices.GCHandle)handlePtr3;
            ((FrontEnd_DotNet.WindowsInterfaceHelper)(handle3.Target)).genericMessageBox(message2, false, false, true);
        }
        // Runs after either branch, so the tray icon is hidden whether or not a box was shown; the
        // null check covers helpers that have no icon.
        IntPtr handlePtr4 = new IntPtr(*(int*)((byte*)windowsInterface + 328));
        System.Runtime.InteropServices.GCHandle handle4 = (System.Runtime.InteropServices.GCHandle)handlePtr4;
        if (((FrontEnd_DotNet.WindowsInterfaceHelper)(handle4.Target)).notifyIcon != null) {
            IntPtr handlePtr5 = new IntPtr(*(int*)((byte*)windowsInterface + 328));
            System.Runtime.InteropServices.GCHandle handle5 = (System.Runtime.InteropServices.GCHandle)handlePtr5;
            ((FrontEnd_DotNet.WindowsInterfaceHelper)(handle5.Target)).notifyIcon.Visible = false;
        }
    }

    /// <summary>
    /// Shows the account message and then calls exit with status 1, so control does not come back
    /// to the caller through a normal return.
    /// </summary>
    internal static unsafe void ShowAccountProblemAndExit(FrontEnd_DotNet.WindowsInterface* windowsInterface) {
        string message = "There is a problem with your account.\nPlease contact support@storage-service.example for more details.";
        IntPtr handlePtr = new IntPtr(*(int*)((byte*)windowsInterface + 328));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        ((FrontEnd_DotNet.WindowsInterfaceHelper)(handle.Target)).genericMessageBox(message, true, false, true);
        exit(1);
    }

    /// <summary>
    /// Same lookup as the other boxes; the target is held in a local before the cast.
    /// </summary>
    internal static unsafe void ShowDatabaseRepairMessage(FrontEnd_DotNet.WindowsInterface* windowsInterface) {
        string message = "DalnoVan needs to repair its database. This might take several minutes. DalnoVan will start automatically when this is finished.";
        IntPtr handlePtr = new IntPtr(*(int*)((byte*)windowsInterface + 328));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        object target = handle.Target;
        ((FrontEnd_DotNet.WindowsInterfaceHelper)target).genericMessageBox(message, false, false, true);
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static GcHandleSlot* AllocateGcHandleSlot(GcHandleSlot* slot) {
        // GCHandle.Alloc(null) creates a Normal handle with no target; SetGcHandleSlotTarget
        // supplies the object later. The handle's IntPtr is stored as a 32-bit int, the same form
        // that the message methods read back from offset 328.
        IntPtr handlePtr = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)slot = (int)handlePtr.ToPointer();
        return slot;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeGcHandleSlot(GcHandleSlot* slot) {
        IntPtr handlePtr = new IntPtr(*(int*)slot);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        // Freeing the handle lets its target be collected; the slot is then zeroed so the old
        // value is not converted back into a GCHandle later.
        handle.Free();
        *(int*)slot = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static GcHandleSlot* SetGcHandleSlotTarget(GcHandleSlot* slot, FrontEnd_DotNet.WindowsInterfaceHelper t) {
        GcHandleSlot* result;
        IntPtr handlePtr = new IntPtr(*(int*)slot);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        // Only the target changes while the handle value in the slot stays the same, so any code
        // that reads the slot afterwards reaches the new helper.
        handle.Target = t;
        result = slot;
        return result;
    }

    internal unsafe static void ReleasePauseAndResumeWork(SafetyNet.BackupManager* backupManager) {
        // The pointer 272 bytes into the manager is owned here. The work object is destroyed with
        // DestroyPauseAndResumeWork before its memory is deleted, and the slot is zeroed so a
        // second call finds 0 and does nothing.
        if (*(int*)((byte*)backupManager + 272) != 0) {
            SafetyNet.PauseAndResumeWork* work = (SafetyNet.PauseAndResumeWork*)(*(int*)((byte*)backupManager + 272));
            if (work != null) {
                DestroyPauseAndResumeWork(work);
                delete(work);
            }
            *(int*)((byte*)backupManager + 272) = 0;
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsEqualBoIterator(NativeCollections.BoIterator* iterator, NativeCollections.BoIterator* _Right) {
        // Comparing positions only makes sense within one container, so both iterators must carry
        // the same nonzero owner word at offset 0, the word that the Init methods copy from the
        // container. Otherwise the invalid-parameter handler is called before the offset-4
        // positions are compared.
        if (*(int*)iterator == 0 || *(int*)iterator != *(int*)_Right) {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
    }

    /// <summary>
    /// The manager goes into the first word and a private copy of the group set into the second;
    /// the object is later torn down by DestroyPauseAndResumeWork in the release methods.
    /// </summary>
    internal unsafe static SafetyNet.PauseAndResumeWork* CreatePauseAndResumeWork(SafetyNet.PauseAndResumeWork* work, SafetyNet.WorkManager* manager, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool interrupt, NativeCollections.GroupSet* whichGroups) {
        *(int*)work = (int)manager;
        // A raw 32-byte block is allocated and the set is copy-constructed into it, so the work
        // keeps its own copy and does not depend on the caller's whichGroups.
        NativeCollections.GroupSet* groups = (NativeCollections.GroupSet*)AllocateMemory(32u);
        bool constructed = false;
        NativeCollections.GroupSet* result;
        try {
            NativeCollections.GroupSet* copy;
            // A null allocation skips construction and leaves a null group pointer in the work.
            if (groups != null) {
                CopyConstructStringSet((NativeCollections.StringSet*)groups, (NativeCollections.StringSet*)whichGroups);
                copy = groups;
            } else {
                copy = null;
            }
            result = copy;
            constructed = true;
        } finally {
            if (!constructed) {
                delete(groups);
            }
        }
        *(int*)((byte*)work + 4) = (int)result;
        // With a non-null manager, constructing the object immediately calls TryDequeueWork with
        // the interrupt flag, -1 and the stored copy; with a null manager only the two fields are
        // recorded.
        if (manager != null) {
            TryDequeueWork(manager, interrupt, -1, (NativeCollections.GroupSet*)(*(int*)((byte*)work + 4)));
        }
        return work;
    }

    internal unsafe static string ToManagedWideString(NativeCollections.WideString* ss) {
        // An empty string returns "" without touching the character buffer.
        if (IsWideStringEmpty(ss)) {
            return "";
        }
        string text;
        IntPtr textPtr = (System.IntPtr)(void*)WideStringChars(ss);
        // PtrToStringUni copies UTF-16 characters up to the first null, so text after an embedded
        // null character is not included.
        text = System.Runtime.InteropServices.Marshal.PtrToStringUni(textPtr);
        return text;
    }

    /// <summary>
    /// Frees a whole subtree: the child at offset 8 is handled by recursion and the child at offset
    /// 0 by the loop, so recursion depth follows only the offset-8 links.
    /// </summary>
    internal unsafe static void DestroyStringSetTree(NativeCollections.StringSet* tree, NativeCollections.StringSetNodes._Node* _Rootnode) {
        NativeCollections.StringSetNodes._Node* node = _Rootnode;
        // A nonzero byte at offset 41 marks the node where the walk stops, so that node is never
        // freed here.
        while (*(sbyte*)((byte*)node + 41) == 0) {
            DestroyStringSetTree(tree, (NativeCollections.StringSetNodes._Node*)(*(int*)((byte*)node + 8)));
            // The offset-0 child is read before the current node is deleted, because its memory
            // cannot be read afterwards.
            node = (NativeCollections.StringSetNodes._Node*)(*(int*)node);
            // The string payload at offset 12 is destroyed before the node memory itself is
            // released.
            DestroyString((NativeCollections.NativeBuffer*)((byte*)_Rootnode + 12));
            delete(_Rootnode);
            _Rootnode = node;
        }
    }

    /// <summary>
    /// Same owner check and position comparison as IsEqualBoIterator, for string-set iterators.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool StringSetIteratorsEqual(NativeCollections.StringSet.const_iterator* iterator, NativeCollections.StringSet.const_iterator* _Right) {
        if (*(int*)iterator == 0 || *(int*)iterator != *(int*)_Right) {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
    }

    /// <summary>
    /// Stores the node as the position at offset 4 and copies the list's first word into offset 0;
    /// the equality methods compare that word to tell containers apart.
    /// </summary>
    internal unsafe static NativeCollections.StringSet.const_iterator* InitStringSetIterator(NativeCollections.StringSet.const_iterator* iterator, NativeCollections.StringSetNodes._Node* _Pnode, NativeCollections.StringSet* _Plist) {
        *(int*)iterator = 0;
        *(int*)((byte*)iterator + 4) = (int)_Pnode;
        if (_Plist == null) {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)_Plist;
        return iterator;
    }

    internal unsafe static void FreeStringSetNode(NativeCollections.StringSetNodeAllocator* allocator, NativeCollections.StringSetNodes._Node* _Ptr, uint count) {
        delete(_Ptr);
    }

    /// <summary>
    /// Deletes the object whose address is held in the holder's first word.
    /// </summary>
    internal unsafe static void DeleteQoPointer(NativeCollections.QoPointerHolder* holder) {
        delete((void*)(*(int*)holder));
    }

    internal unsafe static void ReleaseMutexHandle(SafetyNet.Mutex* mutex) {
        // A zero word means nothing is held; after release the word is zeroed so a repeat call
        // does nothing.
        if (*(int*)mutex != 0) {
            DeleteFiber((void*)(*(int*)mutex));
            *(int*)mutex = 0;
        }
    }

    internal unsafe static void ReleaseSharedPointerEntry(boost.SharedPointerEntry* entry) {
        boost.detail.shared_count* sharedCount = (boost.detail.shared_count*)((byte*)entry + 4);
        // The boost shared_count object sits 4 bytes into the entry; a zero there means the
        // pointer shares no count, so nothing is released.
        if (*(int*)sharedCount != 0) {
            ReleaseCountedBase(*(int*)sharedCount);
        }
    }

    /// <summary>
    /// Releases each element's count, frees the buffer, and then zeroes begin, end and
    /// capacity-end; an unallocated vector only gets the zeroing.
    /// </summary>
    internal unsafe static void ClearSharedPointerVector(NativeCollections.SharedPointerVector* vector) {
        if (*(int*)((byte*)vector + 12) != 0) {
            boost.SharedPointerEntry* last = (boost.SharedPointerEntry*)(*(int*)((byte*)vector + 16));
            boost.SharedPointerEntry* entry = (boost.SharedPointerEntry*)(*(int*)((byte*)vector + 12));
            if (entry != last) {
                // Elements are 8 bytes apart, and the walk stops at end (offset 16), so slots
                // between end and capacity-end are not touched.
                for (; entry != last; entry = (boost.SharedPointerEntry*)((byte*)entry + 8)) {
                    boost.detail.shared_count* sharedCount = (boost.detail.shared_count*)((byte*)entry + 4);
                    if (*(int*)sharedCount != 0) {
                        ReleaseCountedBase(*(int*)sharedCount);
                    }
                }
            }
            // The buffer is deleted only after every element's count has been released, because
            // the counts live inside it.
            delete((void*)(*(int*)((byte*)vector + 12)));
        }
        *(int*)((byte*)vector + 12) = 0;
        *(int*)((byte*)vector + 16) = 0;
        *(int*)((byte*)vector + 20) = 0;
    }

    internal unsafe static void FreeWideStringSetNode(NativeCollections.WideStringSetNodeAllocator* allocator, NativeCollections.WideStringSetNodes._Node* _Ptr, uint count) {
        delete(_Ptr);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool WideStringSetIteratorsEqual(NativeCollections.WideStringSet.const_iterator* iterator, NativeCollections.WideStringSet.const_iterator* _Right) {
        if (*(int*)iterator == 0 || *(int*)iterator != *(int*)_Right) {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
    }

    /// <summary>
    /// Same traversal and stop byte at offset 41 as DestroyStringSetTree, but each payload at
    /// offset 12 is destroyed as a wide string.
    /// </summary>
    internal unsafe static void DestroyWideStringSetTree(NativeCollections.WideStringSet* tree, NativeCollections.WideStringSetNodes._Node* _Rootnode) {
        NativeCollections.WideStringSetNodes._Node* node = _Rootnode;
        while (*(sbyte*)((byte*)node + 41) == 0) {
            DestroyWideStringSetTree(tree, (NativeCollections.WideStringSetNodes._Node*)(*(int*)((byte*)node + 8)));
            node = (NativeCollections.WideStringSetNodes._Node*)(*(int*)node);
            DestroyWideString((NativeCollections.WideString*)((byte*)_Rootnode + 12));
            delete(_Rootnode);
            _Rootnode = node;
        }
    }

    /// <summary>
    /// Same steps as InitStringSetIterator, for wide-string sets.
    /// </summary>
    internal unsafe static NativeCollections.WideStringSet.const_iterator* InitWideStringSetIterator(NativeCollections.WideStringSet.const_iterator* iterator, NativeCollections.WideStringSetNodes._Node* _Pnode, NativeCollections.WideStringSet* _Plist) {
        *(int*)iterator = 0;
        *(int*)((byte*)iterator + 4) = (int)_Pnode;
        if (_Plist == null) {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)_Plist;
        return iterator;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool SharedPointerIteratorsEqual(NativeCollections.SharedPointerIterator* iterator, NativeCollections.SharedPointerIterator* _Right) {
        if (*(int*)iterator == 0 || *(int*)iterator != *(int*)_Right) {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
    }

    /// <summary>
    /// Builds an iterator at the vector's begin pointer, tagged with the vector's first word as its
    /// owner.
    /// </summary>
    internal unsafe static NativeCollections.SharedPointerIterator* CopyVectorBegin(NativeCollections.SharedPointerVector* vector, NativeCollections.SharedPointerIterator* iterator) {
        boost.SharedPointerEntry* value = (boost.SharedPointerEntry*)(*(int*)((byte*)vector + 12));
        *(int*)iterator = 0;
        // A position is accepted when begin <= value <= end, unsigned, so both begin and
        // one-past-the-last are valid.
        if (vector == null || (uint)(*(int*)((byte*)vector + 12)) > (uint)value || (uint)value > (uint)(*(int*)((byte*)vector + 16))) {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)vector;
        *(int*)((byte*)iterator + 4) = (int)value;
        return iterator;
    }

    /// <summary>
    /// Like CopyVectorBegin, but the position is the end pointer at offset 16, which passes the
    /// same range check at its upper bound.
    /// </summary>
    internal unsafe static NativeCollections.SharedPointerIterator* CopyVectorEnd(NativeCollections.SharedPointerVector* vector, NativeCollections.SharedPointerIterator* iterator) {
        boost.SharedPointerEntry* value = (boost.SharedPointerEntry*)(*(int*)((byte*)vector + 16));
        *(int*)iterator = 0;
        if (vector == null || (uint)(*(int*)((byte*)vector + 12)) > (uint)value || (uint)value > (uint)(*(int*)((byte*)vector + 16))) {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)vector;
        *(int*)((byte*)iterator + 4) = (int)value;
        return iterator;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool ReserveSharedPointerVector(NativeCollections.SharedPointerVector* vector, uint _Capacity) {
        *(int*)((byte*)vector + 12) = 0;
        *(int*)((byte*)vector + 16) = 0;
        *(int*)((byte*)vector + 20) = 0;
        bool result;
        // The three pointer words are zeroed first, so a zero capacity leaves an empty vector and
        // returns false with nothing allocated.
        if (_Capacity == 0u) {
            result = false;
        } else {
            // 536870911 times the 8-byte element size is 4294967288, which still fits below 2^32,
            // so the capacity-end arithmetic stays within 32 bits.
            uint maxSize = 536870911u;
            uint limit;
            if (0u < maxSize) {
                limit = maxSize;
            } else {
                limit = 1u;
            }
            // Capacities above the limit go to ThrowSharedPointerVectorTooLong instead of
            // allocating.
            if (limit < _Capacity) {
                ThrowSharedPointerVectorTooLong();
            } else {
                *(int*)((byte*)vector + 12) = (int)AllocateSharedPointerArray(_Capacity, 0u);
                *(int*)((byte*)vector + 16) = *(int*)((byte*)vector + 12);
                *(int*)((byte*)vector + 20) = *(int*)((byte*)vector + 12) + (int)_Capacity * 8;
            }
            // Any nonzero capacity reaches here; after a request for 4 elements, begin equals end
            // and capacity-end is begin plus 32 bytes.
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Same walk as DestroyStringSetTree, but the stop byte for these nodes is at offset 45.
    /// </summary>
    internal unsafe static void DestroyRcTree(NativeCollections.BxNodeList* tree, NativeCollections.RcNodeList._Node* _Rootnode) {
        NativeCollections.RcNodeList._Node* node = _Rootnode;
        while (*(sbyte*)((byte*)node + 45) == 0) {
            DestroyRcTree(tree, (NativeCollections.RcNodeList._Node*)(*(int*)((byte*)node + 8)));
            node = (NativeCollections.RcNodeList._Node*)(*(int*)node);
            DestroyString((NativeCollections.NativeBuffer*)((byte*)_Rootnode + 12));
            delete(_Rootnode);
            _Rootnode = node;
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsEqualBxConstIterator(NativeCollections.BxNodeList.const_iterator* iterator, NativeCollections.BxNodeList.const_iterator* _Right) {
        if (*(int*)iterator == 0 || *(int*)iterator != *(int*)_Right) {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
    }

    /// <summary>
    /// The buddy name is placed in double quotes inside the question, and the helper's two-button
    /// answer is returned as a one-byte bool.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool ConfirmUnblockBuddy(FrontEnd_DotNet.WindowsInterface* windowsInterface, string buddy) {
        string message = "This will allow \"" + buddy + "\" to be able to backup to you. Do you wish to continue?";
        IntPtr handlePtr = new IntPtr(*(int*)((byte*)windowsInterface + 328));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        return ((FrontEnd_DotNet.WindowsInterfaceHelper)(handle.Target)).genericMessageBoxBinary(message, "Unblock Buddy", "Cancel");
    }

    /// <summary>
    /// Stores the source text at offset 12 and the line number at offset 40, then logs the
    /// exception with level argument 4 before returning it, so logging happens as part of
    /// construction.
    /// </summary>
    internal unsafe static SafetyNet.InvalidArgException* InitInvalidArgException(SafetyNet.InvalidArgException* exception, sbyte* source, int line) {
        AssignString((NativeCollections.NativeBuffer*)((byte*)exception + 12), source);
        *(int*)((byte*)exception + 40) = line;
        LogException((SafetyNet.ExceptionWithLine*)exception, 4);
        return exception;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsEqualBdIterator(NativeCollections.BdIterator* iterator, NativeCollections.BdIterator* _Right) {
        if (*(int*)iterator == 0 || *(int*)iterator != *(int*)_Right) {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
    }

    /// <summary>
    /// Tags the iterator with the vector's first word after the same begin-to-end range check used
    /// by CopyVectorBegin.
    /// </summary>
    internal unsafe static NativeCollections.UIntIterator* CopyUIntVectorEnd(NativeCollections.UIntVector* vector, NativeCollections.UIntIterator* iterator) {
        uint* value = (uint*)(*(int*)((byte*)vector + 12));
        *(int*)iterator = 0;
        if (vector == null || (uint)(*(int*)((byte*)vector + 12)) > (uint)value || (uint)value > (uint)(*(int*)((byte*)vector + 16))) {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)vector;
        *(int*)((byte*)iterator + 4) = (int)value;
        return iterator;
    }

    /// <summary>
    /// Behaves exactly like ToManagedWideString: "" for an empty string, otherwise characters up to
    /// the first null.
    /// </summary>
    internal unsafe static string ToManagedWideStringCopy(NativeCollections.WideString* ss) {
        if (IsWideStringEmpty(ss)) {
            return "";
        }
        string text;
        IntPtr textPtr = (System.IntPtr)(void*)WideStringChars(ss);
        text = System.Runtime.InteropServices.Marshal.PtrToStringUni(textPtr);
        return text;
    }

    /// <summary>
    /// The holder's first word is the owned work object; a null word means nothing is destroyed or
    /// deleted.
    /// </summary>
    internal unsafe static void ReleaseCurrentPauseAndResumeWork(NativeCollections.PauseAndResumeWorkAutoPtr* holder) {
        SafetyNet.PauseAndResumeWork* work = (SafetyNet.PauseAndResumeWork*)(*(int*)holder);
        if (work != null) {
            DestroyPauseAndResumeWork(work);
            delete(work);
        }
    }

    internal unsafe static SafetyNet.RecoveredFilesProblem* GetRecoveredProblemAt(NativeCollections.RecoveredProblemVector* vector, uint _Pos) {
        // The element count is (end - begin) / 56; if end - begin is 168 there are 3 elements, so
        // positions 0 to 2 pass and 3 goes to the invalid-parameter handler.
        if (_Pos >= (uint)((*(int*)((byte*)vector + 16) - *(int*)((byte*)vector + 12)) / 56)) {
            _invalid_parameter_noinfo();
        }
        // The element address is begin plus _Pos * 56, so position 2 lies 112 bytes past begin.
        return (SafetyNet.RecoveredFilesProblem*)(*(int*)((byte*)vector + 12) + (int)(_Pos * 56u));
    }

    /// <summary>
    /// Same steps as ReserveSharedPointerVector with 16-byte elements: zero capacity returns false,
    /// and 4 elements put capacity-end 64 bytes past begin.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool ReserveWatchedFileVector(NativeCollections.WatchedFileVector* vector, uint _Capacity) {
        *(int*)((byte*)vector + 12) = 0;
        *(int*)((byte*)vector + 16) = 0;
        *(int*)((byte*)vector + 20) = 0;
        bool result;
        if (_Capacity == 0u) {
            result = false;
        } else {
            // 268435455 times 16 is 4294967280, still below 2^32, so the capacity-end computation
            // stays within 32 bits.
            uint maxSize = 268435455u;
            uint limit;
            if (0u < maxSize) {
                limit = maxSize;
            } else {
                limit = 1u;
            }
            if (limit < _Capacity) {
                ThrowWatchedFileVectorTooLong();
            } else {
                *(int*)((byte*)vector + 12) = (int)AllocateWatchedFileArray(_Capacity, 0u);
                *(int*)((byte*)vector + 16) = *(int*)((byte*)vector + 12);
                *(int*)((byte*)vector + 20) = *(int*)((byte*)vector + 12) + (int)_Capacity * 16;
            }
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Releases each element's field block, frees the buffer, and then zeroes begin, end and
    /// capacity-end.
    /// </summary>
    internal unsafe static void ClearWatchedFileVector(NativeCollections.WatchedFileVector* vector) {
        if (*(int*)((byte*)vector + 12) != 0) {
            SafetyNet.WatchedFile* last = (SafetyNet.WatchedFile*)(*(int*)((byte*)vector + 16));
            SafetyNet.WatchedFile* file = (SafetyNet.WatchedFile*)(*(int*)((byte*)vector + 12));
            if (file != last) {
                // Elements are 16 bytes apart and each one holds its field holder at offset 12.
                for (; file != last; file = (SafetyNet.WatchedFile*)((byte*)file + 16)) {
                    ReleaseWatchedFileFields((NativeCollections.WatchedFileFieldsAutoPtr*)((byte*)file + 12));
                }
            }
            delete((void*)(*(int*)((byte*)vector + 12)));
        }
        *(int*)((byte*)vector + 12) = 0;
        *(int*)((byte*)vector + 16) = 0;
        *(int*)((byte*)vector + 20) = 0;
    }

    /// <summary>
    /// Same clearing steps for 56-byte elements, each released with ReleaseRecoveredProblem before
    /// the buffer is freed.
    /// </summary>
    internal unsafe static void ClearRecoveredProblemVector(NativeCollections.RecoveredProblemVector* vector) {
        if (*(int*)((byte*)vector + 12) != 0) {
            SafetyNet.RecoveredFilesProblem* last = (SafetyNet.RecoveredFilesProblem*)(*(int*)((byte*)vector + 16));
            SafetyNet.RecoveredFilesProblem* problem = (SafetyNet.RecoveredFilesProblem*)(*(int*)((byte*)vector + 12));
            if (problem != last) {
                for (; problem != last; problem = (SafetyNet.RecoveredFilesProblem*)((byte*)problem + 56)) {
                    ReleaseRecoveredProblem(problem);
                }
            }
            delete((void*)(*(int*)((byte*)vector + 12)));
        }
        *(int*)((byte*)vector + 12) = 0;
        *(int*)((byte*)vector + 16) = 0;
        *(int*)((byte*)vector + 20) = 0;
    }

    /// <summary>
    /// Same walk as DestroyRcTree, with its stop byte at offset 45.
    /// </summary>
    internal unsafe static void DestroySlTree(NativeCollections.BpAllocator* tree, NativeCollections.SlNodeList._Node* _Rootnode) {
        NativeCollections.SlNodeList._Node* node = _Rootnode;
        while (*(sbyte*)((byte*)node + 45) == 0) {
            DestroySlTree(tree, (NativeCollections.SlNodeList._Node*)(*(int*)((byte*)node + 8)));
            node = (NativeCollections.SlNodeList._Node*)(*(int*)node);
            DestroyString((NativeCollections.NativeBuffer*)((byte*)_Rootnode + 12));
            delete(_Rootnode);
            _Rootnode = node;
        }
    }

    /// <summary>
    /// The pair owns a field holder at offset 12, the same offset a WatchedFile uses, so both are
    /// released the same way.
    /// </summary>
    internal unsafe static void ReleaseWatchedFileVersionPair(SafetyNet.WatchedFileVersionPair* pair) {
        ReleaseWatchedFileFields((NativeCollections.WatchedFileFieldsAutoPtr*)((byte*)pair + 12));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool WatchedFileIteratorsEqual(NativeCollections.WatchedFileIterator* iterator, NativeCollections.WatchedFileIterator* _Right) {
        // Same owner check and position comparison as the other iterator equality methods.
        if (*(int*)iterator == 0 || *(int*)iterator != *(int*)_Right) {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
    }

    internal unsafe static NativeCollections.WatchedFileIterator* InitWatchedFileIterator(NativeCollections.WatchedFileIterator* iterator, SafetyNet.WatchedFile* _Ptr, NativeCollections._Container_base_aux* _Pvector) {
        *(int*)iterator = 0;
        // The pointer must lie between the container's begin and end inclusive, so
        // one-past-the-last is accepted; the owner word is copied only after this check.
        if (_Pvector == null || (uint)(*(int*)((byte*)_Pvector + 12)) > (uint)_Ptr || (uint)_Ptr > (uint)(*(int*)((byte*)_Pvector + 16))) {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = *(int*)_Pvector;
        *(int*)((byte*)iterator + 4) = (int)_Ptr;
        return iterator;
    }

    internal unsafe static void ReleaseSharedPointer(boost.SharedPointer* pointer) {
        // Same release as ReleaseSharedPointerEntry: the count at offset 4 is released only when
        // it is nonzero.
        boost.detail.shared_count* sharedCount = (boost.detail.shared_count*)((byte*)pointer + 4);
        if (*(int*)sharedCount != 0) {
            ReleaseCountedBase(*(int*)sharedCount);
        }
    }

    /// <summary>
    /// Deletes the object whose address is stored in the holder's first word.
    /// </summary>
    internal unsafe static void DeleteTqPointer(NativeCollections.TqPointerHolder* holder) {
        delete((void*)(*(int*)holder));
    }

    /// <summary>
    /// A null holder means nothing is released; otherwise the fields are destroyed with
    /// DestroyWatchedFileFields and then deleted.
    /// </summary>
    internal unsafe static void ReleaseWatchedFileFields(NativeCollections.WatchedFileFieldsAutoPtr* holder) {
        SafetyNet.WatchedFile.Fields* fields = (SafetyNet.WatchedFile.Fields*)(*(int*)holder);
        if (fields != null) {
            DestroyWatchedFileFields(fields);
            delete(fields);
        }
    }

    internal unsafe static void ReleaseWatchedFileData(SafetyNet.WatchedFile* file) {
        ReleaseWatchedFileFields((NativeCollections.WatchedFileFieldsAutoPtr*)((byte*)file + 12));
    }

    /// <summary>
    /// Releases one node allocation with delete; the allocator and count arguments are not read.
    /// </summary>
    internal unsafe static void FreeSlNode(NativeCollections.TkAllocator* allocator, NativeCollections.SlNodeList._Node* _Ptr, uint count) {
        delete(_Ptr);
    }
}
