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
	// The start points windowsInterface and cmu at one WindowsInterface.
	internal static FrontEnd_DotNet.WindowsInterface* windowsInterface;
	internal static FrontEnd_DotNet.WindowsInterface* cmu;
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

	internal static bool gcn(EnWideString* s)
	{
		return NativeString.Length(s) == 0;
	}

	internal static char* gco(EnWideString* s)
	{
		return (char*)NativeString.Chars(s);
	}

	internal static void gcc(EnWideString* s)
	{
		NativeString.Set((byte*)s, null, 0, 2);
	}

	internal static string fjl(FilePath* p)
	{
		return ReadNativeString((EnWideString*)p);
	}

	internal static void gbs(NativeBuffer* dst, NativeBuffer* src)
	{
		*(long*)dst = 0;
		gcj(dst, src);
	}

	internal static void gbt(NativeBuffer* s)
	{
		NativeString.Set((byte*)s, null, 0, 1);
	}

	internal static NativeBuffer* gcj(NativeBuffer* dst, sbyte* src)
	{
		int length = 0;
		while (src[length] != 0)
		{
			length++;
		}
		NativeString.Set((byte*)dst, (byte*)src, length, 1);
		return dst;
	}

	internal static NativeBuffer* gcj(NativeBuffer* dst, NativeBuffer* src)
	{
		NativeString.Set((byte*)dst, NativeString.Chars(src), NativeString.Length(src), 1);
		return dst;
	}

	internal static bool gck(NativeBuffer* a, NativeBuffer* b)
	{
		return NativeString.Length(a) == NativeString.Length(b) && NativeString.Compare(a, b, 1) == 0;
	}

	internal static bool etl(EntryBuffer* a, EntryBuffer* b)
	{
		int count = Count(a, 28);
		bool equal = count == Count(b, 28);
		for (int i = 0; equal && i < count; i++)
		{
			equal = gck((NativeBuffer*)(First(a) + i * 28), (NativeBuffer*)(First(b) + i * 28));
		}
		return equal;
	}

	internal static bool eto(FpPointerVector* a, FpPointerVector* b)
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
	internal static void epf(int pi)
	{
		byte* count = (byte*)pi;
		if (System.Threading.Interlocked.Decrement(ref *(int*)(count + 4)) == 0)
		{
			delete((void*)*(int*)(count + 12));
			if (System.Threading.Interlocked.Decrement(ref *(int*)(count + 8)) == 0)
			{
				delete(count);
			}
		}
	}

	internal static void erh() { throw VectorTooLong(); }
	internal static void eus() { throw VectorTooLong(); }
	internal static void eyq() { throw VectorTooLong(); }
	internal static void fcm() { throw VectorTooLong(); }
	internal static void fek() { throw VectorTooLong(); }
	internal static void fnd() { throw VectorTooLong(); }
	internal static void fpl() { throw VectorTooLong(); }
	internal static void fre() { throw VectorTooLong(); }
	internal static void fsw() { throw VectorTooLong(); }

	// std::length_error
	private static Exception VectorTooLong()
	{
		return new ArgumentOutOfRangeException(null, "vector<T> too long");
	}

	internal static BackupLocation.ListFilesItem* erj(uint count, int tag) { return (BackupLocation.ListFilesItem*)Allocate(count, 48); }
	internal static BackupLocation** eut(uint count, int tag) { return (BackupLocation**)Allocate(count, 4); }
	internal static _DirectoryStatus.Status* ezf(uint count, int tag) { return (_DirectoryStatus.Status*)Allocate(count, 44); }
	internal static Activity* fcn(uint count, int tag) { return (Activity*)Allocate(count, 128); }
	internal static NativeBuffer* fel(uint count, int tag) { return (NativeBuffer*)Allocate(count, 28); }
	internal static boost.EqSharedPointerEntry* fng(uint count, uint tag) { return (boost.EqSharedPointerEntry*)Allocate(count, 8); }
	internal static WatchedFile* fps(uint count, uint tag) { return (WatchedFile*)Allocate(count, 16); }
	internal static RecoveredFilesProblem* frk(uint count, int tag) { return (RecoveredFilesProblem*)Allocate(count, 56); }
	internal static SavedFolderData* fsx(uint count, int tag) { return (SavedFolderData*)Allocate(count, 96); }
	internal static PzNodeList._Node* fhb(uint count, int tag) { return (PzNodeList._Node*)Allocate(count, (uint)sizeof(PzNodeList._Node)); }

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

	internal static void esl(BackupLocation** a, BackupLocation** b, BackupLocation** c, BackupLocationSorter pred)
	{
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

	internal static void esm(BackupLocation** first, int hole, int bottom, BackupLocation* value, BackupLocationSorter pred)
	{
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

	internal static void ewl(Activity* a, Activity* b)
	{
		byte* value = stackalloc byte[128];
		Buffer.MemoryCopy(a, value, 128, 128);
		Buffer.MemoryCopy(b, a, 128, 128);
		Buffer.MemoryCopy(value, b, 128, 128);
	}

	internal static void ewq(Activity* first, Activity* last, FrontEnd_DotNet.ActivitySorter pred, int tag)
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
	internal static void ewe(lk._Node* node, uint flags) { }
	internal static void fcu(Activity* activity) { }
	internal static void fea(np._Node* node) { }
	internal static void ffv(nc._Node* node) { }
	internal static void fht(PpNodeList._Node* node) { }
	internal static void fsk(FolderTree._Node* node) { }
	internal static void fbt(nh* value) { }
	internal static void fqd(WatchedFile.Fields* fields) { }
	internal static void fyc(CryptoPP.AlgorithmParametersBase* parameters) { }
	internal static void gom(CryptoPP.BERGeneralDecoder* decoder) { }
	internal static void gnb(CryptoPP.DERGeneralEncoder* encoder) { }

	internal static void enr(ExceptionWithLine* exception)
	{
		gbt((NativeBuffer*)((byte*)exception + 12));
	}

	internal static void fpz(RecoveredFilesProblem* problem)
	{
		ReleaseWatchedFileFields((TtFieldsHolder*)((byte*)problem + 12));
		gbt((NativeBuffer*)((byte*)problem + 24));
	}

	internal static void fra(ErProblemVector* vector)
	{
		for (byte* problem = First(vector); problem != (byte*)*(int*)((byte*)vector + 16); problem += 56)
		{
			fpz((RecoveredFilesProblem*)problem);
		}
		*(int*)((byte*)vector + 16) = *(int*)((byte*)vector + 12);
	}

	internal static RecoveredFilesProblem* fri(RecoveredFilesProblem* first, RecoveredFilesProblem* last, RecoveredFilesProblem* dest)
	{
		for (; first != last; first = (RecoveredFilesProblem*)((byte*)first + 56), dest = (RecoveredFilesProblem*)((byte*)dest + 56))
		{
			AssignProblem(dest, first);
		}
		return dest;
	}

	internal static RecoveredFilesProblem* frj(ErProblemVector* vector, RecoveredFilesProblem* first, RecoveredFilesProblem* last, RecoveredFilesProblem* dest)
	{
		for (; first != last; first = (RecoveredFilesProblem*)((byte*)first + 56), dest = (RecoveredFilesProblem*)((byte*)dest + 56))
		{
			Buffer.MemoryCopy(first, dest, 56, 56);
			*(int*)((byte*)dest + 12) = (int)CopyFields(*(int*)((byte*)first + 12));
			gbs((NativeBuffer*)((byte*)dest + 24), (NativeBuffer*)((byte*)first + 24));
		}
		return dest;
	}

	internal static WatchedFile* gln(WatchedFile* dst, WatchedFile* src)
	{
		if (dst != src)
		{
			Buffer.MemoryCopy(src, dst, 12, 12);
			ReleaseWatchedFileFields((TtFieldsHolder*)((byte*)dst + 12));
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

	internal static void fkb(BbBuffer* dst, BbBuffer* src)
	{
		NativeStringSet.Copy((byte*)dst, (byte*)src);
	}
}
