/*
 * The STL containers, iterators, nodes and allocators of the native layer (32-bit layouts, read
 * by Module1 through int offsets): vectors 24 bytes (+0 proxy, +12 first, +16 last, +20 end),
 * checked iterators 8 bytes (+0 proxy, +4 element or node), tree nodes sized to their isnil
 * byte, owning pointers 4 bytes. Strings are laid out as NativeStrings.cs says.
 */
using System.Runtime.InteropServices;

namespace NativeCollections
{
	[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct EnWideString { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _Container_base_aux { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct hc { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct jl { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct FpPointerVector { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct EntryBuffer { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct QxPointerVector { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ErProblemVector { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ScWatchedFileVector { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct FolderDataList { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ActivityBuffer { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ActivityList { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jx { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct bv { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ActivityCursor { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct BoIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct QrIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct BdIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct QvIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct TmWatchedFileIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ProblemIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct EntryCursor { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct StatusCursor { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct QoPointerHolder { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct SdHolder { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct TqPointerHolder { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct TtFieldsHolder { }
	[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct QfBuffer { }
	[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct BbBuffer { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }

	internal struct be { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct bs { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct lf { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct QqNodeList { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct BxNodeList { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct BpAllocator { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct FolderDataMap { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct ListContainer { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct LinkContainer { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct TreeContainer { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct SetContainer { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }
	internal struct MapContainer { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct const_iterator { } }

	internal struct je { [StructLayout(LayoutKind.Sequential, Size = 42)] internal struct _Node { } }
	internal struct kr { [StructLayout(LayoutKind.Sequential, Size = 42)] internal struct _Node { } }
	internal struct QgNodeList { [StructLayout(LayoutKind.Sequential, Size = 42)] internal struct _Node { } }
	internal struct RdNodeList { [StructLayout(LayoutKind.Sequential, Size = 42)] internal struct _Node { } }
	internal struct RcNodeList { [StructLayout(LayoutKind.Sequential, Size = 46)] internal struct _Node { } }
	internal struct SlNodeList { [StructLayout(LayoutKind.Sequential, Size = 46)] internal struct _Node { } }
	internal struct lz { [StructLayout(LayoutKind.Sequential, Size = 46)] internal struct _Node { } }
	internal struct nc { [StructLayout(LayoutKind.Sequential, Size = 70)] internal struct _Node { } }
	internal struct np { [StructLayout(LayoutKind.Sequential, Size = 70)] internal struct _Node { } }
	internal struct PpNodeList { [StructLayout(LayoutKind.Sequential, Size = 98)] internal struct _Node { } }
	internal struct lk { [StructLayout(LayoutKind.Sequential, Size = 154)] internal struct _Node { } }
	internal struct ng { [StructLayout(LayoutKind.Sequential, Size = 178)] internal struct _Node { } }
	internal struct FolderTree { [StructLayout(LayoutKind.Sequential, Size = 234)] internal struct _Node { } }
	internal struct PzNodeList { internal struct _Node { } }
	internal struct nh { }

	internal struct jh { }
	internal struct kt { }
	internal struct ln { }
	internal struct QlAllocator { }
	internal struct RmAllocator { }
	internal struct TkAllocator { }
	internal struct FolderNodeAllocator { }
	internal struct NodeFactory { }
	internal struct PoAllocator { }
	internal struct ListNodeAllocator { }
	internal struct LinkNodeAllocator { }
	internal struct TreeNodeAllocator { }
	internal struct SetNodeAllocator { }
	internal struct NativeListNode { }
}
