/*
 * Gives the 4-byte native string value copy and destroy hooks for marshalling, and each hook
 * passes its raw pointers straight to a Module1 helper.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace ATL
{
  [StructLayout(LayoutKind.Sequential, Size=4)]
  [NativeCppClass]
  [MiscellaneousBits(64)]
  [DebugInfoInPDB]
  internal struct CStringT
  {
    [SpecialName]
    public static unsafe void MarshalCopy(CStringT* a, CStringT* b)
    {
      Module1.CStringConstruct(a, b);
    }

    [SpecialName]
    public static unsafe void MarshalDestroy(CStringT* a)
    {
      Module1.CStringDestroy(a);
    }
  }
}
