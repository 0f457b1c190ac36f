/*
 * The native objects of the engine, the UI glue, boost and Crypto++ that Module1 reaches through
 * pointers (32-bit layouts, read through int offsets; sizes where the code shows them). The
 * engine's own objects (BackupManager, WorkManager, User, ...) are in stubs/engine.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Each type here is an empty struct that gives a native object a name and, where StructLayout sets
/// a Size, that many bytes, so pointers to it can be cast, stepped and allocated in C#. None has
/// fields, so every member of the native object is reached through int offsets from its address.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct GcHandleHolder { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct GcHandleSlot { }

namespace SafetyNet
{
	[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct FilePath { }
	[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct UniqueID { }
	[StructLayout(LayoutKind.Sequential, Size = 128)] internal struct Activity { }
	[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct ActivityID { }
	[StructLayout(LayoutKind.Sequential, Size = 72)] internal struct ActivityProgress { }
	[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct ExceptionWithLine { }
	[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct ThreadInterruptedException { }
	[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct InvalidArgException { }
	[StructLayout(LayoutKind.Sequential, Size = 52)] internal struct IPAddressMultiplePorts { }
	[StructLayout(LayoutKind.Sequential, Size = 48)] internal struct IPAddressesAndPorts { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct Mutex { }
	[StructLayout(LayoutKind.Sequential, Size = 56)] internal struct RecoveredFilesProblem { }
	[StructLayout(LayoutKind.Sequential, Size = 96)] internal struct SavedFolderData { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Version { }
	[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct WatchedFile { internal struct Fields { } }
	[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct WatchedFileVersionPair { }
	internal struct BackupLocation { [StructLayout(LayoutKind.Sequential, Size = 48)] internal struct ListFilesItem { } }
	internal struct _DirectoryStatus { [StructLayout(LayoutKind.Sequential, Size = 44)] internal struct Status { } }
	internal enum ActivityType { }
	internal struct ActivityAndProgressCallback { }
	internal struct BackupLocationSorter { }
	internal struct StatusInfo { }
	internal struct XmlReader { }
	internal struct FileList { }
}

namespace FrontEnd_DotNet
{
	[StructLayout(LayoutKind.Sequential, Size = 332)] internal struct WindowsInterface { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct MyCallback { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CallbackHandleSlot { }
	internal struct ActivitySorter { }
}

namespace boost
{
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SharedPointerEntry { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SharedPointer { }
	namespace detail { [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct shared_count { } }
}

namespace CryptoPP
{
	internal struct NameValuePairs { }
	internal struct NullNameValuePairs { }
	internal struct ASN1Object { }
	internal struct KeyParameters { }
	internal struct GroupParameters { internal struct MultiplicativeGroupT { } }
	internal struct AlgorithmParametersBase { }
	internal struct ParametersA { }
	internal struct ParametersB { }
	internal struct ParametersC { }
	internal struct ParametersD { }
	internal struct ParametersI { }
	internal struct ParametersJ { }
	internal struct ParametersK { }
	internal struct ParametersZ { }
	internal struct BERSequenceDecoder { }
	internal struct BERGeneralDecoder { }
	internal struct DERSequenceEncoder { }
	internal struct DERGeneralEncoder { }
}
