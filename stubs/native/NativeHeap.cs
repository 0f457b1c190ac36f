/*
 * Stand-in of the C++ heap (operator new/delete) of the native layer. Module1 keeps native
 * pointers in 32-bit int slots, so all memory is mapped below 2 GB (mmap with
 * MAP_FIXED_NOREPLACE at low addresses; the flag values are the same on x86-64 and arm64).
 * Blocks come in power-of-two classes, each with a 16-byte header holding its class, and freed
 * blocks go back to their class's list.
 */
using System;
using System.Runtime.InteropServices;

internal static unsafe class NativeHeap
{
	private const int PROT_READ_WRITE = 3, MAP_PRIVATE_ANONYMOUS = 0x22, MAP_FIXED_NOREPLACE = 0x100000;
	private const long RegionSize = 64 << 20, Limit = 0x80000000;

	[DllImport("libc")]
	private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

	[DllImport("libc")]
	private static extern int munmap(IntPtr addr, UIntPtr length);

	private static readonly object sync = new object();
	private static readonly byte*[] freeLists = new byte*[33];
	private static long nextAddress = 0x10000000;
	private static byte* current, end;

	public static void* Allocate(uint size)
	{
		int sizeClass = 4;
		while ((1L << sizeClass) < (long)size)
		{
			sizeClass++;
		}
		long blockSize = (1L << sizeClass) + 16;
		lock (sync)
		{
			byte* block = freeLists[sizeClass];
			if (block != null)
			{
				freeLists[sizeClass] = *(byte**)(block + 16);
				for (long* p = (long*)(block + 16), e = (long*)(block + blockSize); p < e; p++)
				{
					*p = 0;
				}
			}
			else
			{
				if (current == null || end - current < blockSize)
				{
					long length = Math.Max(RegionSize, (blockSize + RegionSize - 1) / RegionSize * RegionSize);
					current = Map(length);
					end = current + length;
				}
				block = current;
				current += blockSize;
			}
			*(int*)block = sizeClass;
			return block + 16;
		}
	}

	public static void Free(void* p)
	{
		if (p == null)
		{
			return;
		}
		byte* block = (byte*)p - 16;
		lock (sync)
		{
			*(byte**)p = freeLists[*(int*)block];
			freeLists[*(int*)block] = block;
		}
	}

	private static byte* Map(long length)
	{
		for (; nextAddress + length <= Limit; nextAddress += RegionSize)
		{
			IntPtr result = mmap(new IntPtr(nextAddress), new UIntPtr((ulong)length), PROT_READ_WRITE, MAP_PRIVATE_ANONYMOUS | MAP_FIXED_NOREPLACE, -1, IntPtr.Zero);
			if (result.ToInt64() == nextAddress)
			{
				nextAddress += length;
				return (byte*)result;
			}
			if (result.ToInt64() != -1)
			{
				munmap(result, new UIntPtr((ulong)length));
			}
		}
		throw new OutOfMemoryException("no free address space below 2 GB");
	}
}
