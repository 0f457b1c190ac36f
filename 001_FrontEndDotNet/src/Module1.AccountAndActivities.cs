/*
 * Static helpers that connect native-layout data with the Windows Forms client. Containers and
 * cursors are raw memory read at fixed offsets. Each cursor holds its container's first word plus
 * an element or node pointer, and each array keeps first, last and end pointers at +12, +16 and
 * +20, which the allocate and free routines set and reset together. Dialogs, balloons and message
 * boxes go through the WindowsInterfaceHelper whose GCHandle sits at offset 328 of a
 * WindowsInterface, and callbacks reach their control through a handle at offset 4. Native wide
 * strings become managed strings, and an empty one becomes "".
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using FrontEnd_DotNet;

using SafetyNet;

using NativeCollections;

#pragma warning disable 109

internal unsafe partial class Module1 {
    /// <summary>
    /// Both cursors must carry the same nonzero container word, or _invalid_parameter_noinfo is
    /// called. The byte distance between their pointers is shifted right by 7, which divides it by
    /// the 128-byte stride used in AllocateActivityList, so 384 bytes apart gives 3. The result is
    /// negative when a lies before _Right.
    /// </summary>
    internal static int CountActivitiesBetween(ActivityCursor *a, ActivityCursor *_Right) {
        if (*(int*) a == 0 || *(int*) a != *(int*) _Right)
            _invalid_parameter_noinfo();
        return (*(int*) ((byte*) a + 4) - *(int*) ((byte*) _Right + 4)) >> 7;
    }

    /// <summary>
    /// Only the string at offset 4 is destroyed; the identity's own memory isn't freed here.
    /// </summary>
    internal static void ReleaseActivityIdentity(ActivityID *a) {
        DestroyString((NativeBuffer*) ((byte*) a + 4));
    }

    /// <summary>
    /// Destroys the string at the start of the progress record; the record itself isn't freed.
    /// </summary>
    internal static void ReleaseActivityProgress(ActivityProgress *a) {
        DestroyString((NativeBuffer*) a);
    }

    /// <summary>
    /// The cursor's first word is zeroed and then set to the vector's first word, which the
    /// comparison helpers check. _Ptr must lie between the vector's first (+12) and last (+16)
    /// pointers inclusive, so the one-past-last position is accepted. A null vector or an address
    /// outside that range calls _invalid_parameter_noinfo.
    /// </summary>
    internal static ActivityCursor* MakeActivityCursor(ActivityCursor *a, Activity *_Ptr, _Container_base_aux *_Pvector)
    {
        *(int*) a = 0;
        if (_Pvector == null || (uint) *(int*) ((byte*) _Pvector + 12) > (uint) _Ptr ||
            (uint) _Ptr > (uint) *(int*) ((byte*) _Pvector + 16))
            _invalid_parameter_noinfo();
        *(int*) a = *(int*) _Pvector;
        *(int*) ((byte*) a + 4) = (int) _Ptr;
        return a;
    }

    internal static void ReleaseInterruptedException(SafetyNet.ThreadInterruptedException *a) {
        ReleaseExceptionWithLine((ExceptionWithLine*) a);
    }

    /// <summary>
    /// Stores in a a new GCHandle to the same object that r's handle targets, not r's handle value.
    /// The two handles are therefore separate: each must be freed on its own, and freeing one
    /// leaves the other valid.
    /// </summary>
    [SpecialName]
    internal static GcHandleHolder* CloneGCHandle(GcHandleHolder *a, GcHandleHolder *r) {
        IntPtr target = new IntPtr(*(int*) r);
        GCHandle handle = GCHandle.FromIntPtr(target);
        IntPtr local = (IntPtr) GCHandle.Alloc(handle.Target);
        *(int*) a = (int) local.ToPointer();
        return a;
    }

    /// <summary>
    /// An empty native string gives "" rather than null. Otherwise PtrToStringUni copies UTF-16
    /// characters up to the first null character, so any text after an embedded null is dropped.
    /// </summary>
    internal static string ReadNativeString2(WideString* ss) {
        string str;
        string target = null;
        if (IsWideStringEmpty(ss))
            str = "";
        else {
            IntPtr ptr = (IntPtr) (void*) WideStringChars(ss);
            target = Marshal.PtrToStringUni(ptr);
            str = target;
        }
        return str;
    }

    /// <summary>
    /// Reads the GCHandle stored as an int at offset 328 of the interface, casts its target to
    /// WindowsInterfaceHelper and shows the text in its generic message box. The other message
    /// helpers below reach the helper the same way.
    /// </summary>
    internal static void ShowIncorrectPasswordMessage(WindowsInterface *a) {
        string str = "Your password was incorrect. Please try again.";
        IntPtr target = new IntPtr(*(int*) ((byte*) a + 328));
        ((WindowsInterfaceHelper) GCHandle.FromIntPtr(target).Target).genericMessageBox(str, false, false, true);
    }

    internal static void ShowEmailChangedMessage(WindowsInterface *a) {
        string str = "Email successfully changed.";
        IntPtr target = new IntPtr(*(int*) ((byte*) a + 328));
        ((WindowsInterfaceHelper) GCHandle.FromIntPtr(target).Target).genericMessageBox(str, false, false, true);
    }

    internal static void ShowPasswordChangedMessage(WindowsInterface *a) {
        string str = "Password successfully changed.";
        IntPtr target = new IntPtr(*(int*) ((byte*) a + 328));
        ((WindowsInterfaceHelper) GCHandle.FromIntPtr(target).Target).genericMessageBox(str, false, false, true);
    }

    /// <summary>
    /// Uses the same owner check as CountActivitiesBetween, but divides the distance by 28, the
    /// element size in AllocateStringVector, so 84 bytes apart gives 3.
    /// </summary>
    internal static int CountStringsBetween(StringCursor *a, StringCursor *_Right) {
        if (*(int*) a == 0 || *(int*) a != *(int*) _Right)
            _invalid_parameter_noinfo();
        return (*(int*) ((byte*) a + 4) - *(int*) ((byte*) _Right + 4)) / 28;
    }

    /// <summary>
    /// Converts a native string the same way as ReadNativeString2: empty gives "", otherwise the
    /// text up to the first null character.
    /// </summary>
    internal static string ReadNativeStringCopy(WideString* ss) {
        string str = null;
        string str1;
        if (IsWideStringEmpty(ss))
            str1 = "";
        else {
            IntPtr ptr = (IntPtr) (void*) WideStringChars(ss);
            str = Marshal.PtrToStringUni(ptr);
            str1 = str;
        }
        return str1;
    }

    /// <summary>
    /// Sets up an empty DirectoryStatus array with room for _Capacity elements of 44 bytes. All
    /// three pointers are zeroed first, so a capacity of 0 returns false and leaves the vector with
    /// no block. Otherwise first and last both point at the new block and end is first + _Capacity
    /// * 44; for example, 10 elements give first + 440. No element is constructed here, which is
    /// why last equals first.
    /// </summary>
    internal static bool AllocateDirectoryStatusVector(DirectoryStatusVector* a, uint _Capacity) {
        *(int*) ((byte*) a + 12) = 0;
        *(int*) ((byte*) a + 16) = 0;
        *(int*) ((byte*) a + 20) = 0;
        if (_Capacity == 0u)
            return false;
        // A capacity above this bound goes to the too-long routine instead of being allocated.
        uint num = 97612893u;
        if ((num > 0u ? num : 1u) < _Capacity)
            ThrowDirectoryStatusVectorTooLong();
        else {
            *(int*) ((byte*) a + 12) = (int) AllocateDirectoryStatusArray(_Capacity, 0);
            *(int*) ((byte*) a + 16) = *(int*) ((byte*) a + 12);
            *(int*) ((byte*) a + 20) = *(int*) ((byte*) a + 12) + (int) _Capacity * 44;
        }
        return true;
    }

    /// <summary>
    /// Destroys the wide string at the start of each element from first up to last, in 44-byte
    /// steps, so only the used part of the block is touched; the block is then deleted. Because the
    /// pointers are zeroed afterwards, a second call, or a call on a vector that never allocated,
    /// does nothing.
    /// </summary>
    internal static void FreeDirectoryStatusVector(DirectoryStatusVector *a) {
        if (*(int*) ((byte*) a + 12) != 0) {
            _DirectoryStatus.Status* status = (_DirectoryStatus.Status*) *(int*) ((byte*) a + 12);
            _DirectoryStatus.Status* ptr = (_DirectoryStatus.Status*) *(int*) ((byte*) a + 16);
            for (_DirectoryStatus.Status* ptr1 = status; ptr1 != ptr; ptr1 = (_DirectoryStatus.Status*) ((byte*) ptr1 + 44))
                DestroyWideString((WideString*) ptr1);
            delete((void*) *(int*) ((byte*) a + 12));
        }
        *(int*) ((byte*) a + 12) = 0;
        *(int*) ((byte*) a + 16) = 0;
        *(int*) ((byte*) a + 20) = 0;
    }

    /// <summary>
    /// Both iterators must carry the same nonzero list word, or _invalid_parameter_noinfo is
    /// called. They are equal when their node pointers at +4 match.
    /// </summary>
    internal static bool IsSameListPosition(ListContainer.const_iterator *a, ListContainer.const_iterator *_Right) {
        if (*(int*) a == 0 || *(int*) a != *(int*) _Right)
            _invalid_parameter_noinfo();
        return *(int*) ((byte*) a + 4) == *(int*) ((byte*) _Right + 4);
    }

    /// <summary>
    /// count is not used; one delete frees the node block.
    /// </summary>
    internal static void DeleteListNode(ListNodeAllocator *a, ListContainerNodes._Node* _Ptr, uint count) {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// The node pointer is stored before the list is checked. The owner word is then copied from
    /// the list's first word, which IsSameListPosition compares later.
    /// </summary>
    internal static ListContainer.const_iterator* MakeListIterator(ListContainer.const_iterator *a, ListContainerNodes._Node *_Pnode, ListContainer *_Plist)
    {
        *(int*) a = 0;
        *(int*) ((byte*) a + 4) = (int) _Pnode;
        if (_Plist == null)
            _invalid_parameter_noinfo();
        *(int*) a = *(int*) _Plist;
        return a;
    }

    /// <summary>
    /// Frees a list subtree. For each node it recurses into the node held at +8, destroys the wide
    /// string at +12, deletes the node and moves on to the node held at offset 0. A node whose byte
    /// at +45 is nonzero ends the walk and isn't freed. next must be read before the delete,
    /// because the node's memory is gone afterwards.
    /// </summary>
    internal static void DestroyListTree(ListContainer *a, ListContainerNodes._Node *_Rootnode) {
        ListContainerNodes._Node *ptr = _Rootnode;
        while (*(sbyte*) ((byte*) ptr + 45) == 0)
        {
            DestroyListTree(a, (ListContainerNodes._Node*) *(int*) ((byte*) ptr + 8));
            ListContainerNodes._Node *next = (ListContainerNodes._Node*) *(int*) ptr;
            DestroyWideString((WideString*) ((byte*) ptr + 12));
            delete((void*) ptr);
            ptr = next;
        }
    }

    /// <summary>
    /// Uses the same owner check as the list version; the cursors are equal when their element
    /// pointers at +4 match.
    /// </summary>
    internal static bool IsSameStatusCursor(StatusCursor *a, StatusCursor *_Right) {
        if (*(int*) a == 0 || *(int*) a != *(int*) _Right)
            _invalid_parameter_noinfo();
        return *(int*) ((byte*) a + 4) == *(int*) ((byte*) _Right + 4);
    }

    /// <summary>
    /// Works like MakeActivityCursor, but over DirectoryStatus elements. _Ptr must lie from first
    /// to last of the vector, and the one-past-last position is accepted.
    /// </summary>
    internal static StatusCursor* MakeStatusCursor(StatusCursor *a, _DirectoryStatus.Status *_Ptr, _Container_base_aux *_Pvector) {
        *(int*) a = 0;
        if (_Pvector == null || (uint) *(int*) ((byte*) _Pvector + 12) > (uint) _Ptr ||
            (uint) _Ptr > (uint) *(int*) ((byte*) _Pvector + 16))
            _invalid_parameter_noinfo();
        *(int*) a = *(int*) _Pvector;
        *(int*) ((byte*) a + 4) = (int) _Ptr;
        return a;
    }

    /// <summary>
    /// Converts a native string the same way as ReadNativeString2.
    /// </summary>
    internal static string ReadNativeStringAlt(WideString *ss) {
        string str;
        string target = null;
        if (IsWideStringEmpty(ss))
            str = "";
        else {
            IntPtr ptr = (IntPtr) (void*) WideStringChars(ss);
            target = Marshal.PtrToStringUni(ptr);
            str = target;
        }
        return str;
    }

    internal static void ShowPasswordMismatchMessage(WindowsInterface *a) {
        string str = "The two passwords do not match. Please try again.";
        IntPtr target = new IntPtr(*(int*) ((byte*) a + 328));
        ((WindowsInterfaceHelper) GCHandle.FromIntPtr(target).Target)
        .genericMessageBox(str, false, false, true);
    }

    /// <summary>
    /// Frees the GCHandle held in the slot at offset 4 and zeroes the slot. UpdateProgressBar reads
    /// this same slot, so it must not run after this call, and a second call would pass a zero
    /// value to FromIntPtr.
    /// </summary>
    internal static void FreeCallbackHandle(MyCallback *a) {
        CallbackHandleSlot* slot = (CallbackHandleSlot*) ((byte*) a + 4);
        IntPtr target = new IntPtr(*(int*) slot);
        GCHandle.FromIntPtr(target).Free();
        *(int*) slot = 0;
    }

    /// <summary>
    /// Sets the ProgressBar whose handle sits at offset 4 to the percentage done: the count at +32
    /// times 100, divided by the total at +40. For example, 50 of 200 shows 25, and a total of 0
    /// shows 0 instead of dividing by zero. Nothing is changed when the control is disposed or
    /// hidden.
    /// </summary>
    internal static void UpdateProgressBar(MyCallback *a, ActivityProgress *progress) {
        IntPtr target = new IntPtr(*(int*) ((byte*) a + 4));
        if (((Control) GCHandle.FromIntPtr(target).Target).IsDisposed)
            return;
        target = new IntPtr(*(int*) ((byte*) a + 4));
        if (!((Control) GCHandle.FromIntPtr(target).Target).Visible)
            return;
        target = new IntPtr(*(int*) ((byte*) a + 4));
        long total = *(long*) ((byte*) progress + 40);
        ((ProgressBar) GCHandle.FromIntPtr(target).Target).Value =
        total == 0 ? 0 : (int) ((ulong) (*(long*) ((byte*) progress + 32) * 100L) / (ulong) total);
        // Pumps pending window messages so the bar repaints during long work. This also lets other
        // UI events run before the method returns.
        Application.DoEvents();
    }

    internal static void NoOpCallback(MyCallback *a) {
    }

    internal static void RequireLatestVersionMessage(WindowsInterface *a) {
        IntPtr target = new IntPtr(*(int*) ((byte*) a + 328));
        ((WindowsInterfaceHelper) GCHandle.FromIntPtr(target).Target).needLatestVersionMessageHelper();
    }

    /// <summary>
    /// Forwards to SyncUserBackup with true and a null last argument and returns its result.
    /// </summary>
    internal static bool TryFindUser(SafetyNet.User *a, UniqueID *id) => SyncUserBackup(a, id, true, null);

    /// <summary>
    /// Shows a new wizard for each attempt until an account is set up or the user cancels. Each
    /// round puts back the last user name typed and clears the password. On OK, the name and
    /// password go to Setup.setupUserUI with no email or referrer, not as an existing account, not
    /// quiet, and with the helper's window as owner. That call tells the user about any failure, so
    /// a false result simply loops to a new wizard. Cancel, Esc or closing the form returns false.
    /// </summary>
    internal static bool RunUserSetupWizard(WindowsInterface *a, SafetyNet.User *user) {
        string text = "";
        while (true) {
            UserSetupWizard wizard = new UserSetupWizard();
            wizard.userNameTextBox.Text = text;
            wizard.passwordTextBox.Text = "";
            if (wizard.ShowDialog() == DialogResult.OK) {
                IntPtr target = new IntPtr(*(int*) ((byte*) a + 328));
                WindowsInterfaceHelper helper = (WindowsInterfaceHelper) GCHandle.FromIntPtr(target).Target;
                bool flag = Setup.setupUserUI(wizard.userNameTextBox.Text, wizard.passwordTextBox.Text, null, null, false,
                                              helper.getWindowToShowFrom(), false);
                // The name is read before Dispose because the text box is disposed along with the
                // form.
                text = wizard.userNameTextBox.Text;
                wizard.Dispose();
                if (flag)
                    return true;
            }
            else {
                wizard.Dispose();
                return false;
            }
        }
    }

    internal static string ReadNativeStringSecond(WideString *ss) {
        string str;
        string target = null;
        if (IsWideStringEmpty(ss))
            str = "";
        else {
            IntPtr ptr = (IntPtr) (void*) WideStringChars(ss);
            target = Marshal.PtrToStringUni(ptr);
            str = target;
        }
        return str;
    }

    /// <summary>
    /// Both iterators must carry the same nonzero link-container word; they are equal when their
    /// node pointers at +4 match.
    /// </summary>
    internal static bool IsSameLinkPosition(LinkContainer.const_iterator *a, LinkContainer.const_iterator *_Right) {
        if (*(int*) a == 0 || *(int*) a != *(int*) _Right)
            _invalid_parameter_noinfo();
        return *(int*) ((byte*) a + 4) == *(int*) ((byte*) _Right + 4);
    }

    /// <summary>
    /// Stores the node before checking the container and copies the container's first word as the
    /// owner word.
    /// </summary>
    internal static LinkContainer.const_iterator* MakeLinkIterator(LinkContainer.const_iterator *a, LinkContainerNodes._Node *_Pnode, LinkContainer *_Plist)
    {
        *(int*) a = 0;
        *(int*) ((byte*) a + 4) = (int) _Pnode;
        if (_Plist == null)
            _invalid_parameter_noinfo();
        *(int*) a = *(int*) _Plist;
        return a;
    }

    internal static void ResetStatusInfo(StatusInfo *a) {
    }

    internal static bool TryParseStatusXml(StatusInfo *a, XmlReader *reader) => false;

    internal static string ReadNativeStringThird(WideString *ss) {
        string str;
        string target = null;
        if (IsWideStringEmpty(ss))
            str = "";
        else {
            IntPtr ptr = (IntPtr) (void*) WideStringChars(ss);
            target = Marshal.PtrToStringUni(ptr);
            str = target;
        }
        return str;
    }

    /// <summary>
    /// Uses the same owner check as the other iterator comparisons; equality compares the node
    /// pointers at +4.
    /// </summary>
    internal static bool IsSameTreePosition(TreeContainer.const_iterator *a, TreeContainer.const_iterator *_Right) {
        if (*(int*) a == 0 || *(int*) a != *(int*) _Right)
            _invalid_parameter_noinfo();
        return *(int*) ((byte*) a + 4) == *(int*) ((byte*) _Right + 4);
    }

    internal static void DeleteTreeNode(TreeNodeAllocator *a, TreeContainerNodes._Node* _Ptr, uint count) {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Sets the node first, then takes the owner word from the container's first word, which
    /// IsSameTreePosition compares.
    /// </summary>
    internal static TreeContainer.const_iterator* MakeTreeIterator(TreeContainer.const_iterator *a, TreeContainerNodes._Node *_Pnode, TreeContainer *_Plist) {
        *(int*) a = 0;
        *(int*) ((byte*) a + 4) = (int) _Pnode;
        if (_Plist == null)
            _invalid_parameter_noinfo();
        *(int*) a = *(int*) _Plist;
        return a;
    }

    /// <summary>
    /// Works like AllocateDirectoryStatusVector, but with 128-byte Activity elements. For example,
    /// a capacity of 4 gives end = first + 512, and 0 returns false with all three pointers null.
    /// </summary>
    internal static bool AllocateActivityList(ActivityList* a, uint _Capacity) {
        *(int*) ((byte*) a + 12) = 0;
        *(int*) ((byte*) a + 16) = 0;
        *(int*) ((byte*) a + 20) = 0;
        if (_Capacity == 0u)
            return false;
        uint num = 33554431u;
        if ((num > 0u ? num : 1u) < _Capacity)
            ThrowActivityListTooLong();
        else {
            *(int*) ((byte*) a + 12) = (int) AllocateActivityArray(_Capacity, 0);
            *(int*) ((byte*) a + 16) = *(int*) ((byte*) a + 12);
            *(int*) ((byte*) a + 20) = *(int*) ((byte*) a + 12) + (int) _Capacity * 128;
        }
        return true;
    }

    internal static void DeleteActivity(ActivityAllocator *a, Activity *_Ptr, uint count) {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Releases each Activity from first up to last in 128-byte steps and deletes the block. It
    /// then zeroes the pointers so the list reads as empty and a repeat call does nothing.
    /// </summary>
    internal static void FreeActivityList(ActivityList *a) {
        if (*(int*) ((byte*) a + 12) != 0) {
            Activity* activityPointer = (Activity*) *(int*) ((byte*) a + 12);
            Activity* activityPointer1 = (Activity*) *(int*) ((byte*) a + 16);
            for (Activity* pointer = activityPointer; pointer != activityPointer1; pointer = (Activity*) ((byte*) pointer + 128))
                ReleaseActivity(pointer);
            delete((void*) *(int*) ((byte*) a + 12));
        }
        *(int*) ((byte*) a + 12) = 0;
        *(int*) ((byte*) a + 16) = 0;
        *(int*) ((byte*) a + 20) = 0;
    }

    /// <summary>
    /// Takes the quota ID at +436 for uploads and at +440 otherwise. When GetUserQuota returns 0,
    /// the out flag is cleared and false is returned. Otherwise the flag becomes 1 exactly when the
    /// int at +432 is nonzero, and true is returned.
    /// </summary>
    internal static bool TryGetThrottleState(SafetyNet.User *a, bool upload, bool *throttledBecauseOfUserActivityOut) {
        uint num;
        if (upload)
            num = GetUserQuota(a, (uint) *(int*) ((byte*) a + 436));
        else
            num = GetUserQuota(a, (uint) *(int*) ((byte*) a + 440));
        if (num == 0u) {
            *(sbyte*) (throttledBecauseOfUserActivityOut) = 0;
            return false;
        }

        *(sbyte*) (throttledBecauseOfUserActivityOut) = ((sbyte) ((*(int*) ((byte*) a + 432) == 0 ? 0 : 1)));
        return true;
    }

    /// <summary>
    /// Both iterators must carry the same nonzero set word; they are equal when their node pointers
    /// at +4 match.
    /// </summary>
    internal static bool IsSameSetPosition(SetContainer.const_iterator *a, SetContainer.const_iterator *_Right) {
        if (*(int*) a == 0 || *(int*) a != *(int*) _Right)
            _invalid_parameter_noinfo();
        return *(int*) ((byte*) a + 4) == *(int*) ((byte*) _Right + 4);
    }

    internal static void DeleteSetNode(SetNodeAllocator *a, SetContainerNodes._Node* _Ptr, uint count) {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Walks the tree the same way as DestroyListTree. A nonzero byte at +69 stops the walk, and
    /// DestroySetContainerValue releases each node's value before the node is deleted.
    /// </summary>
    internal static void DestroySetTree(SetContainer *a, SetContainerNodes._Node *_Rootnode) {
        SetContainerNodes._Node* ptr = _Rootnode;
        while (*(sbyte*) ((byte*) ptr + 69) == 0)
        {
            DestroySetTree(a, (SetContainerNodes._Node*) *(int*) ((byte*) ptr + 8));
            SetContainerNodes._Node* next = (SetContainerNodes._Node*) *(int*) ptr;
            DestroySetContainerValue(ptr);
            delete((void*) ptr);
            ptr = next;
        }
    }

    internal static string ReadNativeStringFourth(WideString *ss) {
        string str;
        string target = null;
        if (IsWideStringEmpty(ss))
            str = "";
        else {
            IntPtr ptr = (IntPtr) (void*) WideStringChars(ss);
            target = Marshal.PtrToStringUni(ptr);
            str = target;
        }
        return str;
    }

    /// <summary>
    /// Uses 28-byte elements. For example, a capacity of 3 gives end = first + 84, which matches
    /// the division in CountStringsBetween. A capacity of 0 returns false with no block.
    /// </summary>
    internal static bool AllocateStringVector(StringVector* a, uint _Capacity) {
        *(int*) ((byte*) a + 12) = 0;
        *(int*) ((byte*) a + 16) = 0;
        *(int*) ((byte*) a + 20) = 0;
        if (_Capacity == 0u)
            return false;
        uint num = 153391689u;
        if ((num > 0u ? num : 1u) < _Capacity)
            ThrowStringVectorTooLong();
        else {
            *(int*) ((byte*) a + 12) = (int) AllocateStringArray(_Capacity, 0);
            *(int*) ((byte*) a + 16) = *(int*) ((byte*) a + 12);
            *(int*) ((byte*) a + 20) = *(int*) ((byte*) a + 12) + (int) _Capacity * 28;
        }
        return true;
    }

    internal static string ReadNativeStringFifth(WideString *ss) {
        string str;
        string target = null;
        if (IsWideStringEmpty(ss))
            str = "";
        else {
            IntPtr ptr = (IntPtr) (void*) WideStringChars(ss);
            target = Marshal.PtrToStringUni(ptr);
            str = target;
        }
        return str;
    }

    /// <summary>
    /// Passes only the file list to fatalError, along with a null string, zero, an empty string and
    /// no exception.
    /// </summary>
    internal static void ReportFatalFileError(FileList *files) {
        ExceptionHandler.fatalError((string)null, 0, "", (Exception) null, files);
    }

    internal static string ReadNativeStringSixth(WideString *ss) {
        string str;
        string target = null;
        if (IsWideStringEmpty(ss))
            str = "";
        else {
            IntPtr ptr = (IntPtr) (void*) WideStringChars(ss);
            target = Marshal.PtrToStringUni(ptr);
            str = target;
        }
        return str;
    }

    /// <summary>
    /// Walks the tree like DestroySetTree: a nonzero byte at +69 stops the walk, and each node's
    /// value is destroyed before the node is deleted.
    /// </summary>
    internal static void DestroyLinkTree(LinkContainer *a, LinkContainerNodes._Node *_Rootnode) {
        LinkContainerNodes._Node *ptr = _Rootnode;
        while (*(sbyte*) ((byte*) ptr + 69) == 0) {
            DestroyLinkTree(a, (LinkContainerNodes._Node*) *(int*) ((byte*) ptr + 8));
            LinkContainerNodes._Node *next = (LinkContainerNodes._Node*) *(int*) ptr;
            DestroyLinkContainerValue(ptr);
            delete((void*) ptr);
            ptr = next;
        }
    }

    internal static void DeleteLinkNode(LinkNodeAllocator *a, LinkContainerNodes._Node *_Ptr, uint count) {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Adds up the byte length of every file under info, recursing into each subdirectory. For
    /// example, files of 10 and 20 bytes plus a subdirectory holding a 5-byte file give 35. Any
    /// exception from GetFiles or GetDirectories, such as on a directory that can't be read, ends
    /// this call and every outer call without a result.
    /// </summary>
    internal static ulong dirSize(DirectoryInfo info) {
        ulong num = 0uL;
        FileInfo[] files = info.GetFiles();

        int j;
        for (int i = 0; i < files.Length; i++) {
            FileInfo fileInfo = files[i];
            num = num + (ulong) fileInfo.Length;
        }

        DirectoryInfo[] directories = info.GetDirectories();
        for (j = 0; j < directories.Length; j++) {
            DirectoryInfo dirInfo = directories[j];
            num = num + dirSize(dirInfo);
        }

        return num;
    }

    static internal void callBack_SAFE(int amount, string str)
    {
    }

    /// <summary>
    /// Records the path in MainForm.fileChanges while holding an msclr.@lock built on that
    /// dictionary. A path already present is left as it is, so Add never sees a duplicate key. The
    /// lock object is disposed exactly once: in finally if the body threw before lockTaken was set,
    /// otherwise after the try.
    /// </summary>
    internal static void RegisterFileChange(FilePath *strVal) {
        string str = null;
        msclr.@lock lockObject = null;
        str = null;
        msclr.@lock @lock = new msclr.@lock(MainForm.fileChanges);
        bool lockTaken = false;
        try {
            lockObject = @lock;
            string path = ReadFilePath(strVal);
            str = path;

            if (!MainForm.fileChanges.ContainsKey(str))
                MainForm.fileChanges.Add(str, (string) null);
            lockTaken = true;
        }
        finally {
            if (!lockTaken) {
                ((IDisposable) (lockObject)).Dispose();
            }
        }
        ((IDisposable) (lockObject)).Dispose();
    }

    /// <summary>
    /// The balloon shows only while the dotNetUI_ShowMinimiseWarning setting is true.
    /// </summary>
    internal static void ShowMinimiseBalloon(WindowsInterface *a) {
        string str = null;
        if (!GetBoolSetting("dotNetUI_ShowMinimiseWarning"))
            return;
        str =
        "DalnoVan is still running in the background and protecting your files. Right Click on the icon below if you want to Exit.";
        IntPtr target = new IntPtr(*(int*) ((byte*) a + 328));
        ((WindowsInterfaceHelper) GCHandle.FromIntPtr(target).Target).notifyBalloonTip("DalnoVan is running in background", str, null);
    }

    internal static bool ConfirmExit(WindowsInterface *a) {
        IntPtr target = new IntPtr(*(int*) ((byte*) a + 328));
        return ((WindowsInterfaceHelper) GCHandle.FromIntPtr(target).Target).genericMessageBoxBinary("This will exit DalnoVan.\n\nContinue?", "Exit",
                                                                               "Cancel");
    }

    /// <summary>
    /// Returns true only when the named box answers exactly "Yes", since string.Equals compares
    /// case-sensitively.
    /// </summary>
    internal static bool ConfirmQuitNotification(WindowsInterface *a) {
        IntPtr target = new IntPtr(*(int*) ((byte*) a + 328));
        return ((WindowsInterfaceHelper) GCHandle.FromIntPtr(target).Target).showNamedMessageBox("NotifyAboutQuittingSN", null, false)
               .Equals("Yes");
    }

    /// <summary>
    /// The balloon shows only while the dotNetUI_ShowRunningHiddenMessage setting is true.
    /// </summary>
    internal static void ShowRunningInBackgroundBalloon(WindowsInterface *a) {
        string str = null;
        if (!GetBoolSetting("dotNetUI_ShowRunningHiddenMessage"))
            return;
        str =
        "DalnoVan is running in the background and protecting your files. Right Click the icon below for more options.";
        IntPtr target = new IntPtr(*(int*) ((byte*) a + 328));
        ((WindowsInterfaceHelper) GCHandle.FromIntPtr(target).Target).notifyBalloonTip("DalnoVan is running", str, null);
    }

    internal static void ShowBuddyConnectMessage(WindowsInterface *a) {
        string str =
        "DalnoVan will now try to connect to your buddies to build up a list of your backup files. To speed this process up, you could ask your buddies to come online.";
        IntPtr target = new IntPtr(*(int*) ((byte*) a + 328));
        ((WindowsInterfaceHelper) GCHandle.FromIntPtr(target).Target).genericMessageBox(str, false, false, true);
    }

    internal static void ShowGuestModeMessage(WindowsInterface *a) {
        string str =
        "You are running DalnoVan in a special \"guest\" mode which allows files to be restored from your backup buddies using someone else's computer.\n\nIn this mode you will not be able to backup any files and no buddies will be able to backup to you. All you are able to do is recover your files from your buddies and save them to the local computer.";
        IntPtr target = new IntPtr(*(int*) ((byte*) a + 328));
        ((WindowsInterfaceHelper) GCHandle.FromIntPtr(target).Target).genericMessageBox(str, false, false, false);
    }

    internal static FactoryNodes._Node *AllocateFactoryNode(NodeFactory *a, uint _Count) => AllocateFactoryNodeArray(_Count, 0);

    /// <summary>
    /// Walks the tree like DestroyListTree. A nonzero byte at +177 stops the walk, and the mapped
    /// value at +16 is destroyed before each node is deleted.
    /// </summary>
    internal static void DestroyTreeNodes(TreeContainer *a, TreeContainerNodes._Node *_Rootnode) {
        TreeContainerNodes._Node *ptr = _Rootnode;
        while (*(sbyte*) ((byte*) ptr + 177) == 0) {
            DestroyTreeNodes(a, (TreeContainerNodes._Node*) *(int*) ((byte*) ptr + 8));
            TreeContainerNodes._Node *next = (TreeContainerNodes._Node*) *(int*) ptr;

            DestroyTreeContainerMappedValue((TreeContainerMappedValue*) ((byte*) ptr + 16));
            delete((void*) ptr);
            ptr = next;
        }
    }

    /// <summary>
    /// Walks the tree like the others: a nonzero byte at +97 stops the walk, and
    /// DestroyMapContainerValue runs before each node is deleted.
    /// </summary>
    internal static void DestroyMapTree(MapContainer *a, MapContainerNodes._Node *_Rootnode) {
        MapContainerNodes._Node *ptr = _Rootnode;
        while (*(sbyte*) ((byte*) ptr + 97) == 0) {
            DestroyMapTree(a, (MapContainerNodes._Node*) *(int*) ((byte*) ptr + 8));
            MapContainerNodes._Node *next = (MapContainerNodes._Node*) *(int*) ptr;
            DestroyMapContainerValue(ptr);
            delete((void*) ptr);
            ptr = next;
        }
    }

    /// <summary>
    /// Both iterators must carry the same nonzero map word; they are equal when their node pointers
    /// at +4 match.
    /// </summary>
    internal static bool IsSameMapPosition(MapContainer.const_iterator *a, MapContainer.const_iterator *_Right) {
        if (*(int*) a == 0 || *(int*) a != *(int*) _Right)
            _invalid_parameter_noinfo();
        return *(int*) ((byte*) a + 4) == *(int*) ((byte*) _Right + 4);
    }
}
