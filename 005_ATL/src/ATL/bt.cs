using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace ATL
{
  /// <summary>
  /// Size matches the native 4-byte object. Both members only forward to Module1.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Size=4)]
  [NativeCppClass]
  [MiscellaneousBits(64)]
  [DebugInfoInPDB]
  internal struct bt
  {
    [SpecialName]
    public static unsafe void cdf(bt* a, bt* b)
    {
      Module1.cbx(a, b);
    }

    [SpecialName]
    public static unsafe void cdg(bt* a)
    {
      Module1.cbw(a);
    }
  }
}
