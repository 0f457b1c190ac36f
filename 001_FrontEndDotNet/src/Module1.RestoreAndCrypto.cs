/*
 * Helpers that reach native memory at fixed byte offsets. The message-box helpers read a GCHandle
 * stored as a 32-bit value at offset 328 of a WindowsInterface and call genericMessageBox on its
 * WindowsInterfaceHelper target. The container helpers treat vectors as first, last and end
 * pointers at offsets 12, 16 and 20, and checked iterators as an owner word at offset 0 and a
 * position at offset 4. AssignVector uses AllocateVector, CopyRecoveredProblems,
 * UninitializedCopyRecoveredProblems and ReleaseRecoveredProblem to copy 56-byte elements. The
 * remaining methods convert wide strings, notify the shell, or forward to or stand in for crypto
 * teardown.
 */
using System;
using System.Runtime.InteropServices;
using FrontEnd_DotNet;

internal partial class Module1
{
	internal static unsafe void ShowSelectItemError(FrontEnd_DotNet.WindowsInterface* _this)
	{
		GCHandle h;
		string s;

		s = "Please select an item and try again";
		// The stored word is turned back into a GCHandle; a Target that is not a
		// WindowsInterfaceHelper makes the cast throw InvalidCastException.
		h = (GCHandle)new IntPtr(*(int*)((byte*)_this + 328));
		((FrontEnd_DotNet.WindowsInterfaceHelper)h.Target).genericMessageBox(s, false, false, true);
	}

	internal static unsafe void ShowRestoreFileError(FrontEnd_DotNet.WindowsInterface* _this, string file, [MarshalAs(UnmanagedType.U1)] bool fileProblem)
	{
		GCHandle h;
		string s;

		// For file a.txt with fileProblem true the text is the first sentence plus the destination
		// and permission hint; with false only the first sentence is shown.
		s = "A problem occurred while trying to restore the file \"" + file + "\".";
		if (fileProblem)
		{
			s = s + " Please make sure that the target destination is correct and you have permission to save there.";
		}
		h = (GCHandle)new IntPtr(*(int*)((byte*)_this + 328));
		((FrontEnd_DotNet.WindowsInterfaceHelper)h.Target).genericMessageBox(s, false, false, true);
	}

	internal static unsafe string ReadWideStringA(NativeCollections.WideString* ss)
	{
		string s;

		// An empty wide string yields "" without touching its character buffer; otherwise
		// PtrToStringUni copies UTF-16 characters up to the first null terminator.
		if (IsWideStringEmpty(ss))
		{
			s = "";
		}
		else
		{
			s = Marshal.PtrToStringUni((IntPtr)(void*)WideStringChars(ss));
		}
		return s;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool BpConstIteratorEquals(NativeCollections.BpAllocator.const_iterator* a, NativeCollections.BpAllocator.const_iterator* _Right)
	{
		bool result;
		// Both iterators must have the same non-zero owner word; otherwise the CRT handler
		// _invalid_parameter_noinfo is called before any comparison.
		if ((*(int*)a == 0) || (*(int*)a != *(int*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		// Equality then rests only on the position word at offset 4.
		if (*(int*)((byte*)a + 4) == *(int*)((byte*)_Right + 4))
		{
			result = true;
		}
		else
		{
			result = false;
		}

		return result;
	}

	internal static unsafe void ReleaseSharedCount(SafetyNet.Version* _this)
	{
		boost.detail.shared_count* count = (boost.detail.shared_count*)((byte*)_this + 4);
		// The count pointer lives at offset 4; a zero word is skipped, so ReleaseCountedBase only
		// ever gets a non-zero value.
		if (*(int*)count != 0)
		{
			ReleaseCountedBase(*(int*)count);
		}
	}

	/// <summary>
	/// Copy-assigns _Right into a, reusing a's storage where it can; element counts are byte
	/// distances divided by the 56-byte element size.
	/// </summary>
	internal static unsafe NativeCollections.RecoveredProblemVector* AssignVector(NativeCollections.RecoveredProblemVector* a, NativeCollections.RecoveredProblemVector* _Right)
	{
		// Assigning a vector to itself returns it unchanged.
		if (a != _Right)
		{
			SafetyNet.RecoveredFilesProblem** myFirst = (SafetyNet.RecoveredFilesProblem**)((byte*)a + 12);
			SafetyNet.RecoveredFilesProblem** myLast = (SafetyNet.RecoveredFilesProblem**)((byte*)a + 16);
			SafetyNet.RecoveredFilesProblem** myEnd = (SafetyNet.RecoveredFilesProblem**)((byte*)a + 20);
			SafetyNet.RecoveredFilesProblem* rightFirst = *(SafetyNet.RecoveredFilesProblem**)((byte*)_Right + 12);
			SafetyNet.RecoveredFilesProblem* rightLast = *(SafetyNet.RecoveredFilesProblem**)((byte*)_Right + 16);
			// For example, first and last 224 bytes apart give rightCount 4.
			int rightCount = (int)(((byte*)rightLast - (byte*)rightFirst) / 56);
			SafetyNet.RecoveredFilesProblem* item;
			SafetyNet.RecoveredFilesProblem* oldLast;

			// An empty source empties a through EraseRecoveredProblems.
			if (rightCount == 0)
			{
				EraseRecoveredProblems(a);
			}
			else if ((uint)rightCount <= (uint)(((byte*)*myLast - (byte*)*myFirst) / 56))
			{
				// The source fits in a's current size: assign over the first rightCount elements,
				// then destroy the leftover tail; size 5 and rightCount 2 destroy elements 2 to 4
				// and set last to first plus 112 bytes.
				SafetyNet.RecoveredFilesProblem* newLast = CopyRecoveredProblems(rightFirst, rightLast, *myFirst);
				oldLast = *myLast;
				for (item = newLast; item != oldLast; item = (SafetyNet.RecoveredFilesProblem*)((byte*)item + 56))
				{
					ReleaseRecoveredProblem(item);
				}
				*myLast = (SafetyNet.RecoveredFilesProblem*)((byte*)*myFirst + rightCount * 56);
			}
			else
			{
				int capacity;
				// A null first pointer means there is no buffer, so capacity counts as 0.
				if (*myFirst == null)
				{
					capacity = 0;
				}
				else
				{
					capacity = (int)(((byte*)*myEnd - (byte*)*myFirst) / 56);
				}
				if ((uint)rightCount <= (uint)capacity)
				{
					// Size below rightCount but within capacity: the first size source elements
					// are assigned over existing ones and the rest are constructed in spare space;
					// size 3, capacity 5, rightCount 4 give middle at rightFirst plus 168 bytes
					// and last at first plus 224 bytes.
					SafetyNet.RecoveredFilesProblem* middle = (SafetyNet.RecoveredFilesProblem*)((byte*)rightFirst + ((byte*)*myLast - (byte*)*myFirst) / 56 * 56);
					CopyRecoveredProblems(rightFirst, middle, *myFirst);
					*myLast = UninitializedCopyRecoveredProblems(a, middle, rightLast, *myLast);
				}
				else
				{
					// No room: every element is destroyed and the old buffer freed, then exactly
					// rightCount elements are allocated, so the new capacity equals the new size.
					if (*myFirst != null)
					{
						oldLast = *myLast;
						for (item = *myFirst; item != oldLast; item = (SafetyNet.RecoveredFilesProblem*)((byte*)item + 56))
						{
							ReleaseRecoveredProblem(item);
						}
						delete((void*)*myFirst);
					}
					// rightCount is non-zero here, so AllocateVector returns true and the copies
					// are built in the fresh buffer.
					if (AllocateVector(a, (uint)rightCount))
					{
						*myLast = UninitializedCopyRecoveredProblems(a, rightFirst, rightLast, *myFirst);
					}
				}
			}
		}
		return a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocateVector(NativeCollections.RecoveredProblemVector* a, uint _Capacity)
	{
		bool result;
		SafetyNet.RecoveredFilesProblem** myFirst = (SafetyNet.RecoveredFilesProblem**)((byte*)a + 12);
		SafetyNet.RecoveredFilesProblem** myLast = (SafetyNet.RecoveredFilesProblem**)((byte*)a + 16);
		SafetyNet.RecoveredFilesProblem** myEnd = (SafetyNet.RecoveredFilesProblem**)((byte*)a + 20);

		*myFirst = null;
		*myLast = null;
		*myEnd = null;
		// The pointers are nulled first, so a zero capacity leaves an empty vector with no buffer
		// and returns false.
		if (_Capacity != 0)
		{
			// 76695844 is 4294967295 / 56 rounded down, the largest count whose byte size still
			// fits in 32 bits; on success last equals first (size 0) and end is first plus
			// capacity * 56.
			if (_Capacity <= 76695844u)
			{
				*myFirst = AllocateRecoveredProblemArray(_Capacity, 0);
				*myLast = *myFirst;
				*myEnd = (SafetyNet.RecoveredFilesProblem*)((byte*)*myFirst + _Capacity * 56);
			}
			else
			{
				ThrowRecoveredProblemVectorTooLong();
			}
			result = true;
		}
		else
		{
			result = false;
		}

		return result;
	}

	internal static unsafe NativeCollections.ProblemIterator* MakeIterator(NativeCollections.ProblemIterator* _this, SafetyNet.RecoveredFilesProblem* _Ptr, NativeCollections._Container_base_aux* _Pvector)
	{
		*(int*)_this = 0;
		// The pointer must lie from the container's first to its last pointer, last included so an
		// end iterator can be made; a null container or a pointer outside that range calls
		// _invalid_parameter_noinfo.
		if ((_Pvector == null) || (*(SafetyNet.RecoveredFilesProblem**)((byte*)_Pvector + 12) > _Ptr) || (_Ptr > *(SafetyNet.RecoveredFilesProblem**)((byte*)_Pvector + 16)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)_this = *(int*)_Pvector;
		*(SafetyNet.RecoveredFilesProblem**)((byte*)_this + 4) = _Ptr;

		return _this;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ProblemIteratorsEqual(NativeCollections.ProblemIterator* a, NativeCollections.ProblemIterator* _Right)
	{
		bool result;
		// Same owner check as the other iterator comparisons, then only the positions at offset 4
		// are compared.
		if ((*(int*)a == 0) || (*(int*)a != *(int*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		if (*(int*)((byte*)a + 4) == *(int*)((byte*)_Right + 4))
		{
			result = true;
		}
		else
		{
			result = false;
		}

		return result;
	}

	internal static unsafe SafetyNet.RecoveredFilesProblem* AssignProblem(SafetyNet.RecoveredFilesProblem* _this, SafetyNet.RecoveredFilesProblem* b)
	{
		// Member-wise copy: the WatchedFile part at offset 0, two 32-bit fields at 16 and 20, and
		// the buffer at 24 through AssignString; returns _this.
		AssignWatchedFile((SafetyNet.WatchedFile*)_this, (SafetyNet.WatchedFile*)b);
		*(int*)((byte*)_this + 16) = *(int*)((byte*)b + 16);
		*(int*)((byte*)_this + 20) = *(int*)((byte*)b + 20);
		AssignString((NativeCollections.NativeBuffer*)((byte*)_this + 24), (NativeCollections.NativeBuffer*)((byte*)b + 24));
		return _this;
	}

	internal static unsafe string ReadWideStringB(NativeCollections.WideString* ss)
	{
		string s;

		// Same conversion as ReadWideStringA: "" for an empty string, otherwise the characters up
		// to the null terminator.
		if (IsWideStringEmpty(ss))
		{
			s = "";
		}
		else
		{
			s = Marshal.PtrToStringUni((IntPtr)(void*)WideStringChars(ss));
		}
		return s;
	}

	internal static unsafe void DestroyTree(NativeCollections.FolderDataMap* a, NativeCollections.FolderTree._Node* _Rootnode)
	{
		NativeCollections.FolderTree._Node* _Next = _Rootnode;

		// The loop stops at a node whose byte at offset 233 is non-zero, which ends every branch.
		while (*(sbyte*)((byte*)_Next + 233) == 0)
		{
			// The subtree at offset 8 is freed by recursion and the link at offset 0 by iteration,
			// so recursion depth grows only along offset-8 links.
			DestroyTree(a, *(NativeCollections.FolderTree._Node**)((byte*)_Next + 8));
			// The next node is read before the current one is freed, since it can't be read
			// afterwards.
			_Next = *(NativeCollections.FolderTree._Node**)_Next;
			// The node's value is destroyed before its memory is released.
			DestroyFolderTreeValue(_Rootnode);
			delete((void*)_Rootnode);
			_Rootnode = _Next;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool FolderDataMapIteratorsEqual(NativeCollections.FolderDataMap.const_iterator* a, NativeCollections.FolderDataMap.const_iterator* _Right)
	{
		bool result;
		// Same owner check and position comparison as BpConstIteratorEquals.
		if ((*(int*)a == 0) || (*(int*)a != *(int*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		if (*(int*)((byte*)a + 4) == *(int*)((byte*)_Right + 4))
		{
			result = true;
		}
		else
		{
			result = false;
		}

		return result;
	}

	internal static unsafe void FreeNode(NativeCollections.FolderNodeAllocator* _this, NativeCollections.FolderTree._Node* _Ptr, uint count)
	{
		// count is ignored; the node is released with delete whatever its value.
		delete((void*)_Ptr);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocateList(NativeCollections.FolderDataList* _this, uint _Capacity)
	{
		bool result;
		SafetyNet.SavedFolderData** myFirst = (SafetyNet.SavedFolderData**)((byte*)_this + 12);
		SafetyNet.SavedFolderData** myLast = (SafetyNet.SavedFolderData**)((byte*)_this + 16);
		SafetyNet.SavedFolderData** myEnd = (SafetyNet.SavedFolderData**)((byte*)_this + 20);

		*myFirst = null;
		*myLast = null;
		*myEnd = null;
		if (_Capacity != 0)
		{
			// 44739242 is 4294967295 / 96 rounded down, the largest count of 96-byte elements
			// whose byte size fits in 32 bits.
			if (_Capacity <= 44739242u)
			{
				*myFirst = AllocateSavedFolderDataArray(_Capacity, 0);
				*myLast = *myFirst;
				*myEnd = (SafetyNet.SavedFolderData*)((byte*)*myFirst + _Capacity * 96);
			}
			else
			{
				ThrowFolderDataListTooLong();
			}
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal static unsafe void ShowCannotConnectDialog(FrontEnd_DotNet.WindowsInterface* _this, System.Windows.Forms.Form form)
	{
		FrontEnd_DotNet.CannotConnectSuperNode cannotConnectSuperNode;
		IDisposable id;
		string s;

		cannotConnectSuperNode = null;
		s = "Cannot connect to accounts.example to create your account. Please check your internet settings and try again.";
		// The dialog is modal and owned by form; it is disposed once ShowDialog returns.
		cannotConnectSuperNode = new FrontEnd_DotNet.CannotConnectSuperNode(s, true);
		cannotConnectSuperNode.ShowDialog(form);
		id = cannotConnectSuperNode;
		if (id != null)
		{
			id.Dispose();
		}
	}

	internal static unsafe void ShowPasswordTooShortError(FrontEnd_DotNet.WindowsInterface* _this)
	{
		GCHandle h;
		string s;
		int minlength = 6;

		// The minimum is fixed at 6 here, so the text ends "at least 6 characters long".
		s = "The password is too short - please give a password which is at least " + minlength.ToString() + " characters long";
		h = (GCHandle)new IntPtr(*(int*)((byte*)_this + 328));
		((FrontEnd_DotNet.WindowsInterfaceHelper)h.Target).genericMessageBox(s, false, false, true);
	}

	internal static unsafe void ShowUsernameInUseError(FrontEnd_DotNet.WindowsInterface* _this, string username)
	{
		GCHandle h;
		string s;

		// The username is shown in quotes, for example "The username "sam" is already in use."
		s = "The username \"" + username + "\" is already in use. Please choose a different username";
		h = (GCHandle)new IntPtr(*(int*)((byte*)_this + 328));
		((FrontEnd_DotNet.WindowsInterfaceHelper)h.Target).genericMessageBox(s, false, false, true);
	}

	internal static unsafe string ReadWideStringC(NativeCollections.WideString* ss)
	{
		string s;

		if (IsWideStringEmpty(ss))
		{
			s = "";
		}
		else
		{
			s = Marshal.PtrToStringUni((IntPtr)(void*)WideStringChars(ss));
		}
		return s;
	}

	internal static unsafe void NotifyItemChanged(NativeCollections.WideString* item)
	{
		// Both shell notifications are skipped when ShouldNotifyShell returns false.
		if (ShouldNotifyShell())
		{
			// Passes the item's wide-character text from WideStringChars as the first item
			// argument of SHChangeNotify.
			SHChangeNotify(0x00002000, 0x00002005, (void*)WideStringChars(item), null);
		}
	}

	internal static unsafe void NotifyAssociationsChanged()
	{
		if (ShouldNotifyShell())
		{
			// SHCNE_ASSOCCHANGED with no item arguments tells the shell that file associations
			// changed.
			SHChangeNotify(0x08000000, 0, null, null);
		}
	}

	/// <summary>
	/// Empty body: a call has no effect.
	/// </summary>
	internal static unsafe void VisitNameValuePairs(CryptoPP.NameValuePairs* _this)
	{
	}

	internal static unsafe void VisitAsn1Object(CryptoPP.ASN1Object* _this)
	{
	}

	/// <summary>
	/// These ResetState methods have empty bodies and change no state.
	/// </summary>
	internal static void ResetStateE()
	{
	}

	internal static void ResetStateF()
	{
	}

	internal static void ResetStateG()
	{
	}

	internal static void ResetStateH()
	{
	}

	internal static void ResetStateI()
	{
	}

	internal static void ResetStateJ()
	{
	}

	internal static void ResetStateK()
	{
	}

	internal static void ResetStateL()
	{
	}

	internal static void ResetStateM()
	{
	}

	internal static unsafe void VisitNullNameValuePairs(CryptoPP.NullNameValuePairs* _this)
	{
	}

	internal static unsafe void DestroyParametersI(CryptoPP.ParametersI* parameters)
	{
		// Only the AlgorithmParametersBase part is destroyed, through a cast of the pointer; each
		// DestroyParameters method here does the same.
		DestroyAlgorithmParametersBase((CryptoPP.AlgorithmParametersBase*)parameters);
	}

	internal static unsafe void DestroyParametersJ(CryptoPP.ParametersJ* parameters)
	{
		DestroyAlgorithmParametersBase((CryptoPP.AlgorithmParametersBase*)parameters);
	}

	internal static unsafe void DestroyParametersK(CryptoPP.ParametersK* parameters)
	{
		DestroyAlgorithmParametersBase((CryptoPP.AlgorithmParametersBase*)parameters);
	}

	internal static unsafe void VisitGroupParameters(CryptoPP.GroupParameters* parameters)
	{
	}

	internal static unsafe void VisitMultiplicativeGroup(CryptoPP.GroupParameters.MultiplicativeGroupT* t)
	{
	}

	internal static unsafe void DestroyBerSequenceDecoder(CryptoPP.BERSequenceDecoder* _this)
	{
		// Forwards to the general BER decoder teardown; DestroyDerSequenceEncoder does the same
		// for the DER encoder.
		DestroyBerGeneralDecoder((CryptoPP.BERGeneralDecoder*)_this);
	}

	internal static unsafe void DestroyDerSequenceEncoder(CryptoPP.DERSequenceEncoder* _this)
	{
		DestroyDerGeneralEncoder((CryptoPP.DERGeneralEncoder*)_this);
	}

	internal static unsafe void DestroyParametersZ(CryptoPP.ParametersZ* parameters)
	{
		DestroyAlgorithmParametersBase((CryptoPP.AlgorithmParametersBase*)parameters);
	}

	internal static unsafe void DestroyParametersA(CryptoPP.ParametersA* parameters)
	{
		DestroyAlgorithmParametersBase((CryptoPP.AlgorithmParametersBase*)parameters);
	}

	internal static unsafe void DestroyParametersB(CryptoPP.ParametersB* parameters)
	{
		DestroyAlgorithmParametersBase((CryptoPP.AlgorithmParametersBase*)parameters);
	}

	internal static unsafe void DestroyParametersC(CryptoPP.ParametersC* parameters)
	{
		DestroyAlgorithmParametersBase((CryptoPP.AlgorithmParametersBase*)parameters);
	}

	internal static unsafe void DestroyParametersD(CryptoPP.ParametersD* parameters)
	{
		DestroyAlgorithmParametersBase((CryptoPP.AlgorithmParametersBase*)parameters);
	}

	internal static unsafe string ReadWideStringD(NativeCollections.WideString* ss)
	{
		string s;

		if (IsWideStringEmpty(ss))
		{
			s = "";
		}
		else
		{
			s = Marshal.PtrToStringUni((IntPtr)(void*)WideStringChars(ss));
		}
		return s;
	}

	internal static unsafe void VisitKeyParameters(CryptoPP.KeyParameters* _this)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ActivityCursorsEqual(NativeCollections.ActivityCursor* a, NativeCollections.ActivityCursor* _Right)
	{
		bool result;
		// Same owner check and position comparison as the other iterator equality helpers.
		if ((*(int*)a == 0) || (*(int*)a != *(int*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		if (*(int*)((byte*)a + 4) == *(int*)((byte*)_Right + 4))
		{
			result = true;
		}
		else
		{
			result = false;
		}

		return result;
	}
}
