/*
 * Gives the 8-byte native color value copy and destroy hooks for marshalling, and each hook passes
 * its raw pointers directly to a matching Module1 helper.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct CCMColor
{
  [SpecialName]
  public static unsafe void MarshalCopy(CCMColor* a, CCMColor* b)
  {
    Module1.CCMColorCopyConstruct(a, b);
  }

  [SpecialName]
  public static unsafe void MarshalDestroy(CCMColor* a)
  {
    Module1.CCMColorDestroy(a);
  }
}
