/*
 * The STL containers, iterators, nodes and allocators of the native layer (32-bit layouts, read
 * by Module1 through int offsets): vectors 24 bytes (+0 proxy, +12 first, +16 last, +20 end),
 * checked iterators 8 bytes (+0 proxy, +4 element or node), tree nodes sized to their isnil
 * byte, owning pointers 4 bytes. Strings are laid out as NativeStrings.cs says.
 */
using System.Runtime.InteropServices;

namespace NativeCollections
{
	/// <summary>
	/// Empty structs stand in for the native layer's containers, iterators, tree nodes and
	/// allocators. Each keeps only a byte size and has no fields or operations, unlike the STL
	/// types, so Module1 reads and writes their contents through raw int offsets.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct WideString { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _Container_base_aux { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ListFilesItemVector { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct BackupLocationPointerVector { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct UIntVector { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct StringVector { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct SharedPointerVector { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct RecoveredProblemVector { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct WatchedFileVector { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct FolderDataList { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct DirectoryStatusVector { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ActivityList { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ListFilesItemIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct BackupLocationIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ActivityCursor { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct BoIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SharedPointerIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct BdIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct UIntIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct WatchedFileIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ProblemIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct StringCursor { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct StatusCursor { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct QoPointerHolder { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct PauseAndResumeWorkAutoPtr { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct TqPointerHolder { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct WatchedFileFieldsAutoPtr { }
	[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct GroupSet { }
	[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct StringSet { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }

	/// <summary>
	/// With no Size given, each of these is a one-byte empty struct, while a real STL tree
	/// container holds at least a head pointer and a size.
	/// </summary>
	internal struct FilePathSet { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct UniqueIdSet { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct SortedTree { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct WideStringSet { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct BxNodeList { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct BpAllocator { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct FolderDataMap { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct ListContainer { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct LinkContainer { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct TreeContainer { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct SetContainer { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct MapContainer { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }

	/// <summary>
	/// A node ends right at its isnil byte, so 42 bytes here, whereas the C++ node, with pointer
	/// members, is padded to a multiple of 4 (44 bytes). The same holds for the 46, 70, 98, 154,
	/// 178 and 234 sizes below.
	/// </summary>
	internal struct FilePathSetNodes { [StructLayout(LayoutKind.Sequential, Size = 42)] internal struct _Node { } }
	internal struct UniqueIdSetNodes { [StructLayout(LayoutKind.Sequential, Size = 42)] internal struct _Node { } }
	internal struct StringSetNodes { [StructLayout(LayoutKind.Sequential, Size = 42)] internal struct _Node { } }
	internal struct WideStringSetNodes { [StructLayout(LayoutKind.Sequential, Size = 42)] internal struct _Node { } }
	internal struct RcNodeList { [StructLayout(LayoutKind.Sequential, Size = 46)] internal struct _Node { } }
	internal struct SlNodeList { [StructLayout(LayoutKind.Sequential, Size = 46)] internal struct _Node { } }
	internal struct ListContainerNodes { [StructLayout(LayoutKind.Sequential, Size = 46)] internal struct _Node { } }
	internal struct LinkContainerNodes { [StructLayout(LayoutKind.Sequential, Size = 70)] internal struct _Node { } }
	internal struct SetContainerNodes { [StructLayout(LayoutKind.Sequential, Size = 70)] internal struct _Node { } }
	internal struct MapContainerNodes { [StructLayout(LayoutKind.Sequential, Size = 98)] internal struct _Node { } }
	internal struct SortedTreeNodes { [StructLayout(LayoutKind.Sequential, Size = 154)] internal struct _Node { } }
	internal struct TreeContainerNodes { [StructLayout(LayoutKind.Sequential, Size = 178)] internal struct _Node { } }
	internal struct FolderTree { [StructLayout(LayoutKind.Sequential, Size = 234)] internal struct _Node { } }
	internal struct FactoryNodes { internal struct _Node { } }
	internal struct TreeContainerMappedValue { }

	internal struct FilePathSetNodeAllocator { }
	internal struct UniqueIdSetNodeAllocator { }
	internal struct SortedTreeNodeAllocator { }
	internal struct StringSetNodeAllocator { }
	internal struct WideStringSetNodeAllocator { }
	internal struct TkAllocator { }
	internal struct FolderNodeAllocator { }
	internal struct NodeFactory { }
	internal struct MapNodeAllocator { }
	internal struct ListNodeAllocator { }
	internal struct LinkNodeAllocator { }
	internal struct TreeNodeAllocator { }
	internal struct SetNodeAllocator { }
	internal struct ActivityAllocator { }
}
