/*
 * Stand-in of the C++ runtime, STL, boost and Crypto++ functions that Module1 calls, with their
 * plain C++ meaning on the layouts of stubs/native (memory from NativeHeap, strings and string
 * sets as NativeStrings.cs lays them out), and the Module1 fields that the UI uses.
 */
using System;
using NativeCollections;
using SafetyNet;

internal unsafe partial class Module1
{
	// The start points windowsInterface and windowsInterfaceAlias at one WindowsInterface.
	internal static FrontEnd_DotNet.WindowsInterface* windowsInterface;
	internal static FrontEnd_DotNet.WindowsInterface* windowsInterfaceAlias;
	internal static int anotherOperationBeingProcessed;

	internal static void delete(void* p)
	{
		NativeHeap.Free(p);
	}

	internal static void* AllocateMemory(uint size)
	{
		return NativeHeap.Allocate(size);
	}

	// The CRT's default invalid-parameter handler ends the program.
	internal static void _invalid_parameter_noinfo()
	{
		FrontEnd_DotNet.ExceptionHandler.fatalError(null, 0, "Invalid parameter", null, 0);
	}

	internal static void exit(int code)
	{
		Environment.Exit(code);
	}

	internal static bool IsWideStringEmpty(WideString* s)
	{
		return NativeString.Length(s) == 0;
	}

	internal static char* WideStringChars(WideString* s)
	{
		return (char*)NativeString.Chars(s);
	}

	internal static void DestroyWideString(WideString* s)
	{
		NativeString.Set((byte*)s, null, 0, 2);
	}

	internal static string ReadFilePath(FilePath* p)
	{
		return ReadNativeString((WideString*)p);
	}

	internal static void CopyConstructString(NativeBuffer* dst, NativeBuffer* src)
	{
		*(long*)dst = 0;
		AssignString(dst, src);
	}

	internal static void DestroyString(NativeBuffer* s)
	{
		NativeString.Set((byte*)s, null, 0, 1);
	}

	internal static NativeBuffer* AssignString(NativeBuffer* dst, sbyte* src)
	{
		int length = 0;
		while (src[length] != 0)
		{
			length++;
		}
		NativeString.Set((byte*)dst, (byte*)src, length, 1);
		return dst;
	}

	internal static NativeBuffer* AssignString(NativeBuffer* dst, NativeBuffer* src)
	{
		NativeString.Set((byte*)dst, NativeString.Chars(src), NativeString.Length(src), 1);
		return dst;
	}

	internal static bool StringsEqual(NativeBuffer* a, NativeBuffer* b)
	{
		return NativeString.Length(a) == NativeString.Length(b) && NativeString.Compare(a, b, 1) == 0;
	}

	internal static bool StringVectorsEqual(StringVector* a, StringVector* b)
	{
		int count = Count(a, 28);
		bool equal = count == Count(b, 28);
		for (int i = 0; equal && i < count; i++)
		{
			equal = StringsEqual((NativeBuffer*)(First(a) + i * 28), (NativeBuffer*)(First(b) + i * 28));
		}
		return equal;
	}

	internal static bool UIntVectorsEqual(UIntVector* a, UIntVector* b)
	{
		int count = Count(a, 4);
		bool equal = count == Count(b, 4);
		for (int i = 0; equal && i < count; i++)
		{
			equal = ((uint*)First(a))[i] == ((uint*)First(b))[i];
		}
		return equal;
	}

	private static byte* First(void* vector)
	{
		return (byte*)*(int*)((byte*)vector + 12);
	}

	private static int Count(void* vector, int size)
	{
		return (*(int*)((byte*)vector + 16) - *(int*)((byte*)vector + 12)) / size;
	}

	// sp_counted_base::release() on the count at pi: +4 use count, +8 weak count, +12 the owned object.
	internal static void ReleaseCountedBase(int pi)
	{
		byte* count = (byte*)pi;
		// Unlike boost, whose release() calls the virtual dispose() and then weak_release() to
		// reach destroy(), this stub frees the owned object at +12 and the count block with
		// NativeHeap.Free, so no destructor of either runs.
		if (System.Threading.Interlocked.Decrement(ref *(int*)(count + 4)) == 0)
		{
			delete((void*)*(int*)(count + 12));
			if (System.Threading.Interlocked.Decrement(ref *(int*)(count + 8)) == 0)
			{
				delete(count);
			}
		}
	}

	internal static void ThrowListFilesItemVectorTooLong() { throw VectorTooLong(); }
	internal static void ThrowBackupLocationPointerVectorTooLong() { throw VectorTooLong(); }
	internal static void ThrowDirectoryStatusVectorTooLong() { throw VectorTooLong(); }
	internal static void ThrowActivityListTooLong() { throw VectorTooLong(); }
	internal static void ThrowStringVectorTooLong() { throw VectorTooLong(); }
	internal static void ThrowSharedPointerVectorTooLong() { throw VectorTooLong(); }
	internal static void ThrowWatchedFileVectorTooLong() { throw VectorTooLong(); }
	internal static void ThrowRecoveredProblemVectorTooLong() { throw VectorTooLong(); }
	internal static void ThrowFolderDataListTooLong() { throw VectorTooLong(); }

	// std::length_error
	private static Exception VectorTooLong()
	{
		// Where the C++ library throws std::length_error, this stub returns an
		// ArgumentOutOfRangeException for its callers to throw.
		return new ArgumentOutOfRangeException(null, "vector<T> too long");
	}

	internal static BackupLocation.ListFilesItem* AllocateListFilesItemArray(uint count, int tag) { return (BackupLocation.ListFilesItem*)Allocate(count, 48); }
	internal static BackupLocation** AllocateBackupLocationPointerArray(uint count, int tag) { return (BackupLocation**)Allocate(count, 4); }
	internal static _DirectoryStatus.Status* AllocateDirectoryStatusArray(uint count, int tag) { return (_DirectoryStatus.Status*)Allocate(count, 44); }
	internal static Activity* AllocateActivityArray(uint count, int tag) { return (Activity*)Allocate(count, 128); }
	internal static NativeBuffer* AllocateStringArray(uint count, int tag) { return (NativeBuffer*)Allocate(count, 28); }
	internal static boost.SharedPointerEntry* AllocateSharedPointerArray(uint count, uint tag) { return (boost.SharedPointerEntry*)Allocate(count, 8); }
	internal static WatchedFile* AllocateWatchedFileArray(uint count, uint tag) { return (WatchedFile*)Allocate(count, 16); }
	internal static RecoveredFilesProblem* AllocateRecoveredProblemArray(uint count, int tag) { return (RecoveredFilesProblem*)Allocate(count, 56); }
	internal static SavedFolderData* AllocateSavedFolderDataArray(uint count, int tag) { return (SavedFolderData*)Allocate(count, 96); }
	internal static FactoryNodes._Node* AllocateFactoryNodeArray(uint count, int tag) { return (FactoryNodes._Node*)Allocate(count, (uint)sizeof(FactoryNodes._Node)); }

	// std::_Allocate: operator new of count elements, std::bad_alloc when the size overflows.
	private static void* Allocate(uint count, uint size)
	{
		if (count != 0 && uint.MaxValue / count < size)
		{
			throw new OutOfMemoryException();
		}
		return NativeHeap.Allocate(count * size);
	}

	// The engine's order of backup locations is not visible to the client: they are ordered by address.
	private static bool LocationLess(BackupLocation* a, BackupLocation* b)
	{
		return a < b;
	}

	private static void Swap(BackupLocation** a, BackupLocation** b)
	{
		BackupLocation* value = *a;
		*a = *b;
		*b = value;
	}

	internal static void SortThreeBackupLocations(BackupLocation** a, BackupLocation** b, BackupLocation** c, BackupLocationSorter pred)
	{
		// The pred argument is never used here, unlike the STL's median-of-three, which compares
		// with the predicate, so the three locations end in address order whatever the sorter
		// would say.
		if (LocationLess(*b, *a))
		{
			Swap(a, b);
		}
		if (LocationLess(*c, *b))
		{
			Swap(b, c);
		}
		if (LocationLess(*b, *a))
		{
			Swap(a, b);
		}
	}

	internal static void AdjustBackupLocationHeap(BackupLocation** first, int hole, int bottom, BackupLocation* value, BackupLocationSorter pred)
	{
		// As in SortThreeBackupLocations, pred is ignored and the heap is ordered by address
		// through LocationLess, whereas the STL's heap adjustment compares with the predicate.
		int top = hole, index = 2 * hole + 2;
		for (; index < bottom; index = 2 * index + 2)
		{
			if (LocationLess(first[index], first[index - 1]))
			{
				index--;
			}
			first[hole] = first[index];
			hole = index;
		}
		if (index == bottom)
		{
			first[hole] = first[bottom - 1];
			hole = bottom - 1;
		}
		for (index = (hole - 1) / 2; top < hole && LocationLess(first[index], value); index = (hole - 1) / 2)
		{
			first[hole] = first[index];
			hole = index;
		}
		first[hole] = value;
	}

	internal static void SwapActivities(Activity* a, Activity* b)
	{
		byte* value = stackalloc byte[128];
		Buffer.MemoryCopy(a, value, 128, 128);
		Buffer.MemoryCopy(b, a, 128, 128);
		Buffer.MemoryCopy(value, b, 128, 128);
	}

	internal static void InsertionSortActivities(Activity* first, Activity* last, FrontEnd_DotNet.ActivitySorter pred, int tag)
	{
		byte* value = stackalloc byte[128];
		for (byte* next = (byte*)first + 128; next < (byte*)last; next += 128)
		{
			Buffer.MemoryCopy(next, value, 128, 128);
			byte* hole = next;
			for (; hole > (byte*)first && CompareActivities(&pred, (Activity*)value, (Activity*)(hole - 128)); hole -= 128)
			{
				Buffer.MemoryCopy(hole - 128, hole, 128, 128);
			}
			Buffer.MemoryCopy(value, hole, 128, 128);
		}
	}

	// Destructors of values that hold nothing allocated in this layer: as ~T() of a trivially destructible T, they do nothing.
	internal static void DestroySortedTreeValue(SortedTreeNodes._Node* node, uint flags) { }
	internal static void ReleaseActivity(Activity* activity) { }
	internal static void DestroySetContainerValue(SetContainerNodes._Node* node) { }
	internal static void DestroyLinkContainerValue(LinkContainerNodes._Node* node) { }
	internal static void DestroyMapContainerValue(MapContainerNodes._Node* node) { }
	internal static void DestroyFolderTreeValue(FolderTree._Node* node) { }
	internal static void DestroyTreeContainerMappedValue(TreeContainerMappedValue* value) { }
	internal static void DestroyWatchedFileFields(WatchedFile.Fields* fields) { }
	internal static void DestroyAlgorithmParametersBase(CryptoPP.AlgorithmParametersBase* parameters) { }
	internal static void DestroyBerGeneralDecoder(CryptoPP.BERGeneralDecoder* decoder) { }
	internal static void DestroyDerGeneralEncoder(CryptoPP.DERGeneralEncoder* encoder) { }

	internal static void ReleaseExceptionWithLine(ExceptionWithLine* exception)
	{
		DestroyString((NativeBuffer*)((byte*)exception + 12));
	}

	internal static void ReleaseRecoveredProblem(RecoveredFilesProblem* problem)
	{
		ReleaseWatchedFileFields((WatchedFileFieldsAutoPtr*)((byte*)problem + 12));
		DestroyString((NativeBuffer*)((byte*)problem + 24));
	}

	internal static void EraseRecoveredProblems(RecoveredProblemVector* vector)
	{
		for (byte* problem = First(vector); problem != (byte*)*(int*)((byte*)vector + 16); problem += 56)
		{
			ReleaseRecoveredProblem((RecoveredFilesProblem*)problem);
		}
		*(int*)((byte*)vector + 16) = *(int*)((byte*)vector + 12);
	}

	internal static RecoveredFilesProblem* CopyRecoveredProblems(RecoveredFilesProblem* first, RecoveredFilesProblem* last, RecoveredFilesProblem* dest)
	{
		for (; first != last; first = (RecoveredFilesProblem*)((byte*)first + 56), dest = (RecoveredFilesProblem*)((byte*)dest + 56))
		{
			AssignProblem(dest, first);
		}
		return dest;
	}

	internal static RecoveredFilesProblem* UninitializedCopyRecoveredProblems(RecoveredProblemVector* vector, RecoveredFilesProblem* first, RecoveredFilesProblem* last, RecoveredFilesProblem* dest)
	{
		for (; first != last; first = (RecoveredFilesProblem*)((byte*)first + 56), dest = (RecoveredFilesProblem*)((byte*)dest + 56))
		{
			Buffer.MemoryCopy(first, dest, 56, 56);
			*(int*)((byte*)dest + 12) = (int)CopyFields(*(int*)((byte*)first + 12));
			CopyConstructString((NativeBuffer*)((byte*)dest + 24), (NativeBuffer*)((byte*)first + 24));
		}
		return dest;
	}

	internal static WatchedFile* AssignWatchedFile(WatchedFile* dst, WatchedFile* src)
	{
		if (dst != src)
		{
			Buffer.MemoryCopy(src, dst, 12, 12);
			ReleaseWatchedFileFields((WatchedFileFieldsAutoPtr*)((byte*)dst + 12));
			*(int*)((byte*)dst + 12) = (int)CopyFields(*(int*)((byte*)src + 12));
		}
		return dst;
	}

	private static void* CopyFields(int fields)
	{
		if (fields == 0)
		{
			return null;
		}
		void* copy = NativeHeap.Allocate((uint)sizeof(WatchedFile.Fields));
		Buffer.MemoryCopy((void*)fields, copy, sizeof(WatchedFile.Fields), sizeof(WatchedFile.Fields));
		return copy;
	}

	internal static void CopyConstructStringSet(StringSet* dst, StringSet* src)
	{
		NativeStringSet.Copy((byte*)dst, (byte*)src);
	}
}
