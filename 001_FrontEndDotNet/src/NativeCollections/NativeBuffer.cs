/*
 * Lays out a 28-byte sequential value type marked as a native C++ class. Copying b into a is
 * handed to Module1.CopyConstructString, and releasing resources to Module1.DestroyString.
 */
namespace NativeCollections
{
  using FrontEnd_DotNet;
  using System.Runtime.InteropServices;
  using System.Runtime.CompilerServices;
  using Microsoft.VisualC;


  [StructLayout(LayoutKind.Sequential, Size=28)]
  [DebugInfoInPDB]
  [NativeCppClass]
  [UnsafeValueType]
  [MiscellaneousBits(64)]
  internal struct NativeBuffer
  {
    [SpecialName]
    public static unsafe void AssignFrom(NativeBuffer * a, NativeBuffer * b)
    {
      Module1.CopyConstructString(a, b);
    }

    [SpecialName]
    public static unsafe void ReleaseResources(NativeBuffer * a)
    {
      Module1.DestroyString(a);
    }
  }
}
