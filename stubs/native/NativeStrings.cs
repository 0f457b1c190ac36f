/*
 * The strings and string sets of the native layer, for Module1's runtime functions and the engine.
 * std::string (NativeBuffer, UniqueID: UTF-8 bytes) and std::wstring (WideString, FilePath:
 * UTF-16), inside their 28 bytes: +0 int pointer to a NativeHeap buffer ending in a NUL
 * character (0 while empty), +4 int length in characters. All zero is the empty string.
 * std::set<std::string> (StringSet/GroupSet, 32 bytes): +0 int proxy (the set's own address),
 * +4 int head node, +8 int size. Nodes (StringSetNodes._Node): +0 left, +4 parent, +8 right,
 * +12 string, +40 colour, +41 isnil; the head's left, parent and right are the leftmost node,
 * the root and the rightmost node, and every missing child is the head. Not balanced.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NativeCollections;

internal static unsafe class NativeString
{
	private static readonly byte* empty = (byte*)NativeHeap.Allocate(4);

	public static void Assign(WideString* s, string value)
	{
		fixed (char* chars = value)
		{
			Set((byte*)s, (byte*)chars, value.Length, 2);
		}
	}

	public static void Assign(NativeBuffer* s, string value)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(value);
		fixed (byte* chars = bytes)
		{
			Set((byte*)s, chars, bytes.Length, 1);
		}
	}

	public static string Read(NativeBuffer* s)
	{
		return new string((sbyte*)Chars(s), 0, Length(s), Encoding.UTF8);
	}

	internal static int Length(void* s)
	{
		return *(int*)((byte*)s + 4);
	}

	internal static byte* Chars(void* s)
	{
		return *(int*)s == 0 ? empty : (byte*)*(int*)s;
	}

	// Gives a constructed string a copy of count characters (which may be its own).
	internal static void Set(byte* s, byte* chars, int count, int charSize)
	{
		byte* buffer = null;
		if (count != 0)
		{
			buffer = (byte*)NativeHeap.Allocate((uint)((count + 1) * charSize));
			Buffer.MemoryCopy(chars, buffer, count * charSize, count * charSize);
		}
		NativeHeap.Free((void*)*(int*)s);
		*(int*)s = (int)buffer;
		*(int*)(s + 4) = count;
	}

	// Lexicographic order of the bytes, as std::string::compare.
	internal static int Compare(void* a, void* b, int charSize)
	{
		int lengthA = Length(a) * charSize, lengthB = Length(b) * charSize;
		byte* x = Chars(a), y = Chars(b);
		for (int i = 0; i < lengthA && i < lengthB; i++)
		{
			if (x[i] != y[i])
			{
				return x[i] - y[i];
			}
		}
		return lengthA - lengthB;
	}
}

internal static unsafe class NativeStringSet
{
	public static GroupSet* Create(IEnumerable<string> items)
	{
		byte* set = Init((byte*)NativeHeap.Allocate(32));
		NativeBuffer* value = (NativeBuffer*)NativeHeap.Allocate(28);
		foreach (string item in items)
		{
			NativeString.Assign(value, item);
			Insert(set, value);
		}
		Module1.DestroyString(value);
		NativeHeap.Free(value);
		return (GroupSet*)set;
	}

	public static List<string> Read(StringSet* set)
	{
		List<string> items = new List<string>();
		Walk(Link(Link((byte*)set + 4) + 4), items);
		return items;
	}

	public static void Delete(GroupSet* set)
	{
		byte* head = Link((byte*)set + 4);
		Module1.DestroyStringSetTree((StringSet*)set, (StringSetNodes._Node*)Link(head + 4));
		NativeHeap.Free(head);
		NativeHeap.Free(set);
	}

	// Copy-constructs src into the raw 32 bytes at dst (std::set's copy constructor).
	internal static void Copy(byte* dst, byte* src)
	{
		byte* head = Link(Init(dst) + 4);
		byte* root = CopyTree(Link(Link(src + 4) + 4), head, head);
		*(int*)(head + 4) = (int)root;
		*(int*)(dst + 8) = *(int*)(src + 8);
		if (root != head)
		{
			*(int*)head = (int)Extreme(root, 0);
			*(int*)(head + 8) = (int)Extreme(root, 8);
		}
	}

	private static byte* Link(byte* p)
	{
		return (byte*)*(int*)p;
	}

	private static byte* Init(byte* set)
	{
		byte* head = NewNode(null, null);
		*(sbyte*)(head + 41) = 1;
		*(int*)set = (int)set;
		*(int*)(set + 4) = (int)head;
		*(int*)(set + 8) = 0;
		return set;
	}

	private static byte* NewNode(byte* head, byte* parent)
	{
		byte* node = (byte*)NativeHeap.Allocate(42);
		head = head == null ? node : head;
		*(int*)node = (int)head;
		*(int*)(node + 4) = (int)(parent == null ? head : parent);
		*(int*)(node + 8) = (int)head;
		return node;
	}

	private static void Insert(byte* set, NativeBuffer* value)
	{
		byte* head = Link(set + 4), parent = head, node = Link(head + 4);
		int order = -1;
		while (*(sbyte*)(node + 41) == 0)
		{
			order = NativeString.Compare(value, node + 12, 1);
			if (order == 0)
			{
				return;
			}
			parent = node;
			node = Link(node + (order < 0 ? 0 : 8));
		}
		node = NewNode(head, parent);
		Module1.CopyConstructString((NativeBuffer*)(node + 12), value);
		if (parent == head)
		{
			*(int*)(head + 4) = (int)node;
		}
		else
		{
			*(int*)(parent + (order < 0 ? 0 : 8)) = (int)node;
		}
		if (parent == head || (order < 0 && parent == Link(head)))
		{
			*(int*)head = (int)node;
		}
		if (parent == head || (order > 0 && parent == Link(head + 8)))
		{
			*(int*)(head + 8) = (int)node;
		}
		*(int*)(set + 8) += 1;
	}

	private static byte* CopyTree(byte* node, byte* parent, byte* head)
	{
		if (*(sbyte*)(node + 41) != 0)
		{
			return head;
		}
		byte* copy = NewNode(head, parent);
		Module1.CopyConstructString((NativeBuffer*)(copy + 12), (NativeBuffer*)(node + 12));
		*(copy + 40) = *(node + 40);
		*(int*)copy = (int)CopyTree(Link(node), copy, head);
		*(int*)(copy + 8) = (int)CopyTree(Link(node + 8), copy, head);
		return copy;
	}

	private static byte* Extreme(byte* node, int side)
	{
		while (*(sbyte*)(Link(node + side) + 41) == 0)
		{
			node = Link(node + side);
		}
		return node;
	}

	private static void Walk(byte* node, List<string> items)
	{
		if (*(sbyte*)(node + 41) == 0)
		{
			Walk(Link(node), items);
			items.Add(NativeString.Read((NativeBuffer*)(node + 12)));
			Walk(Link(node + 8), items);
		}
	}
}
