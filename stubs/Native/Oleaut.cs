// Stand-in of OLE Automation's BSTR and VARIANT functions over the stand-in heap: a BSTR is a
// 4-byte byte length, then the characters, then two zero bytes; the BSTR points at the characters.
// A VARIANT is vt (ushort) @0 and its value @8.
using System;

internal unsafe partial class Module1
{
  const int E_OUTOFMEMORY = unchecked((int)0x8007000E);
  const int DISP_E_BADVARTYPE = unchecked((int)0x80020008);
  const short VT_BSTR = 8;

  /// <summary>A new BSTR of len bytes, copied from psz when it is not 0.</summary>
  internal static char* SysAllocStringByteLen(int psz, uint len)
  {
    byte* block = (byte*)@new(len + 6);
    *(uint*)block = len;
    if (psz != 0)
      Buffer.MemoryCopy((void*)psz, block + 4, len, len);
    return (char*)(block + 4);
  }

  internal static uint SysStringByteLen(uint bstr)
  {
    return bstr == 0 ? 0 : *(uint*)(bstr - 4);
  }

  internal static void SysFreeString(char* bstr)
  {
    if (bstr != null)
      delete((byte*)bstr - 4);
  }

  /// <summary>
  /// Frees the destination's BSTR, then copies the source: BSTRs are duplicated, the value types
  /// (VT_EMPTY to VT_UI8, VT_INT, VT_UINT) copied; any other type gives DISP_E_BADVARTYPE.
  /// </summary>
  internal static int VariantCopy(tagVARIANT* pvargDest, tagVARIANT* pvargSrc)
  {
    short vt = *(short*)pvargSrc;
    bool valueType = (vt >= 0 && vt <= 7) || vt == 10 || vt == 11 || (vt >= 14 && vt <= 23) || vt == VT_BSTR;
    if (!valueType)
      return DISP_E_BADVARTYPE;
    if (pvargDest == pvargSrc)
      return 0;
    if (*(short*)pvargDest == VT_BSTR)
      SysFreeString((char*)*(int*)((byte*)pvargDest + 8));
    *pvargDest = *pvargSrc;
    if (vt == VT_BSTR)
    {
      int bstr = *(int*)((byte*)pvargSrc + 8);
      if (bstr != 0)
        *(int*)((byte*)pvargDest + 8) = (int)SysAllocStringByteLen(bstr, SysStringByteLen((uint)bstr));
    }
    return 0;
  }
}
