// Stand-in of the MFC and ATL library code that Module1 calls: CString (a pointer in word 0 to a
// null-terminated UTF-16 buffer on the stand-in heap, 0 for the empty string), CArray::SetSize,
// CStringArray::SetAtGrow, CArchive over a memory buffer, the Afx exceptions (thrown as the
// exceptions below) and AfxMessageBox.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ATL;

/// <summary>MFC's CMemoryException.</summary>
internal class CMemoryException : OutOfMemoryException
{
}

/// <summary>MFC's CInvalidArgException.</summary>
internal class CInvalidArgException : ArgumentException
{
}

/// <summary>MFC's COleException, with its SCODE.</summary>
internal class COleException : ExternalException
{
  internal COleException(int sc)
    : base("OLE error 0x" + sc.ToString("X8"), sc)
  {
  }
}

/// <summary>MFC's CArchiveException, with its cause (2 read-only, 3 end of file, 4 write-only).</summary>
internal class CArchiveException : IOException
{
  internal readonly int m_cause;

  internal CArchiveException(int cause)
    : base("Archive error " + cause)
  {
    m_cause = cause;
  }
}

internal unsafe partial class Module1
{
  static char* emptyString;
  static IAtlStringMgr* stringManager;

  internal static void AfxThrowMemoryException()
  {
    throw new CMemoryException();
  }

  internal static void AfxThrowOleException(int sc)
  {
    throw new COleException(sc);
  }

  internal static void AfxThrowInvalidArgException()
  {
    throw new CInvalidArgException();
  }

  internal static void AfxThrowArchiveException(int cause, int lpszArchiveName)
  {
    throw new CArchiveException(cause);
  }

  internal static int AfxMessageBox(char* text, uint nType, uint nIDHelp)
  {
    return (int)MessageBox.Show(new string(text), Application.ProductName, (MessageBoxButtons)(nType & 0xF), (MessageBoxIcon)(nType & 0xF0));
  }

  internal static IAtlStringMgr* AfxGetStringManager()
  {
    if (stringManager == null)
      stringManager = (IAtlStringMgr*)@new((uint)sizeof(IAtlStringMgr));
    return stringManager;
  }

  #region CString

  /// <summary>A copy of the text on the stand-in heap (its 32-bit address), or 0 for an empty text.</summary>
  static int CopyText(char* text)
  {
    if (text == null || *text == '\0')
      return 0;
    int length = 0;
    while (text[length] != '\0')
      length++;
    char* copy = (char*)@new((uint)(length + 1) * 2);
    Buffer.MemoryCopy(text, copy, length * 2, length * 2);
    return (int)copy;
  }

  /// <summary>CStringT(PCXSTR), for the host: the CString holds a copy of value.</summary>
  internal static void CStringSet(CStringT* a, string value)
  {
    fixed (char* text = value)
      *(int*)a = CopyText(text);
  }

  /// <summary>CSimpleStringT::GetString.</summary>
  internal static char* CSimpleStringGetString(CSimpleStringT* a)
  {
    if (*(int*)a != 0)
      return (char*)*(int*)a;
    if (emptyString == null)
      emptyString = (char*)@new(2);
    return emptyString;
  }

  /// <summary>CStringT(): empty.</summary>
  internal static CStringT* CStringConstruct(CStringT* a)
  {
    *(int*)a = 0;
    return a;
  }

  /// <summary>CStringT(const CStringT&amp;).</summary>
  internal static CStringT* CStringConstruct(CStringT* a, CStringT* b)
  {
    *(int*)a = CopyText(CSimpleStringGetString((CSimpleStringT*)b));
    return a;
  }

  /// <summary>~CStringT.</summary>
  internal static void CStringDestroy(CStringT* a)
  {
    delete((void*)*(int*)a);
    *(int*)a = 0;
  }

  /// <summary>CStringT::operator=(const CStringT&amp;).</summary>
  internal static CStringT* CStringAssign(CStringT* a, CStringT* b)
  {
    if (a != b)
    {
      int copy = CopyText(CSimpleStringGetString((CSimpleStringT*)b));
      CStringDestroy(a);
      *(int*)a = copy;
    }
    return a;
  }

  /// <summary>CStringT::Compare: negative, 0 or positive, ordinal as wcscmp.</summary>
  internal static int CStringCompare(CStringT* a, char* psz)
  {
    return Math.Sign(string.CompareOrdinal(new string(CSimpleStringGetString((CSimpleStringT*)a)), new string(psz)));
  }

  #endregion

  #region CArray

  /// <summary>
  /// CArray::SetSize for elements of elementSize bytes: a new buffer of exactly nNewSize elements,
  /// the kept ones copied, new ones zero (constructed), removed ones destroyed by destroy.
  /// </summary>
  static void ArraySetSize(void* a, int nNewSize, int elementSize, delegate*<void*, void> destroy)
  {
    if (nNewSize < 0)
      AfxThrowInvalidArgException();
    byte* data = (byte*)*((int*)a + 1);
    int size = *((int*)a + 2);
    for (int i = nNewSize; i < size && destroy != null; i++)
      destroy(data + i * elementSize);
    byte* grown = nNewSize == 0 ? null : (byte*)@new((uint)(nNewSize * elementSize));
    if (grown != null && data != null)
      Buffer.MemoryCopy(data, grown, nNewSize * elementSize, Math.Min(size, nNewSize) * elementSize);
    delete(data);
    *((int*)a + 1) = (int)grown;
    *((int*)a + 2) = nNewSize;
    *((int*)a + 3) = nNewSize;
  }

  static void DestroyNotification(void* element)
  {
    CNotificationDestroy((CNotification*)element);
  }

  static void DestroyColorSpace(void* element)
  {
    CColorSpace_wrapper* wrapper = CColorSpaceGetWrapper((CColorSpace*)element);
    if (wrapper != null)
      CColorSpaceWrapperScalarDelete(wrapper, 1);
  }

  /// <summary>CArray&lt;CNotification&gt;::SetSize.</summary>
  internal static void CNotificationArraySetSize(CArray_CNotification* a, int nNewSize, int nGrowBy)
  {
    ArraySetSize(a, nNewSize, 4, &DestroyNotification);
  }

  /// <summary>CArray&lt;CColorSpace&gt;::SetSize.</summary>
  internal static void CColorSpaceArraySetSize(CArray_CColorSpace* a, int nNewSize, int nGrowBy)
  {
    ArraySetSize(a, nNewSize, 8, &DestroyColorSpace);
  }

  /// <summary>CArray&lt;CPropertiesBase*&gt;::SetSize.</summary>
  internal static void CPropertiesArraySetSize(CPropertiesArray* a, int nNewSize, int nGrowBy)
  {
    ArraySetSize(a, nNewSize, 4, null);
  }

  static void DestroyString(void* element)
  {
    CStringDestroy((CStringT*)element);
  }

  /// <summary>CStringArray::SetAtGrow.</summary>
  internal static void CStringArraySetAtGrow(CStringArray* a, int nIndex, CStringT* newElement)
  {
    if (nIndex < 0)
      AfxThrowInvalidArgException();
    if (nIndex >= *((int*)a + 2))
      ArraySetSize(a, nIndex + 1, 4, &DestroyString);
    CStringAssign((CStringT*)(nIndex * 4 + *((int*)a + 1)), newElement);
  }

  #endregion

  #region CArchive

  /// <summary>For the host: an archive over a memory buffer, loading data when it is given, else storing.</summary>
  internal static void ArchiveOpen(CArchive* ar, byte[] data)
  {
    for (int i = 0; i < sizeof(CArchive); i++)
      ((byte*)ar)[i] = 0;
    int capacity = Math.Max(64, data == null ? 0 : data.Length);
    byte* buffer = (byte*)@new((uint)capacity);
    if (data != null)
      Marshal.Copy(data, 0, (IntPtr)buffer, data.Length);
    *(int*)((byte*)ar + 24) = data == null ? 0 : 1;
    *(int*)((byte*)ar + 28) = (int)buffer;
    *(int*)((byte*)ar + 32) = capacity;
    *(int*)((byte*)ar + 40) = data == null ? 0 : data.Length;
  }

  /// <summary>For the host: the bytes an archive holds.</summary>
  internal static byte[] ArchiveData(CArchive* ar)
  {
    byte[] data = new byte[*(int*)((byte*)ar + 40)];
    Marshal.Copy((IntPtr)(*(int*)((byte*)ar + 28)), data, 0, data.Length);
    return data;
  }

  internal static void ArchiveClose(CArchive* ar)
  {
    delete((void*)*(int*)((byte*)ar + 28));
    CStringDestroy((CStringT*)((byte*)ar + 20));
    *(int*)((byte*)ar + 28) = 0;
  }

  /// <summary>CArchive::Write.</summary>
  internal static void CArchiveWrite(CArchive* ar, void* lpBuf, uint nMax)
  {
    if ((*(uint*)((byte*)ar + 24) & 1) != 0)
      AfxThrowArchiveException(2, 0);
    int length = *(int*)((byte*)ar + 40);
    int capacity = *(int*)((byte*)ar + 32);
    if (length + nMax > capacity)
    {
      int grown = Math.Max(capacity * 2, length + (int)nMax);
      byte* buffer = (byte*)@new((uint)grown);
      Buffer.MemoryCopy((void*)*(int*)((byte*)ar + 28), buffer, grown, length);
      delete((void*)*(int*)((byte*)ar + 28));
      *(int*)((byte*)ar + 28) = (int)buffer;
      *(int*)((byte*)ar + 32) = grown;
    }
    Buffer.MemoryCopy(lpBuf, (byte*)*(int*)((byte*)ar + 28) + length, nMax, nMax);
    *(int*)((byte*)ar + 40) = length + (int)nMax;
  }

  /// <summary>CArchive::Read: the bytes read, fewer at the end of the data.</summary>
  internal static uint CArchiveRead(CArchive* ar, void* lpBuf, uint nMax)
  {
    if ((*(uint*)((byte*)ar + 24) & 1) == 0)
      AfxThrowArchiveException(4, 0);
    int position = *(int*)((byte*)ar + 36);
    uint count = Math.Min(nMax, (uint)(*(int*)((byte*)ar + 40) - position));
    Buffer.MemoryCopy((byte*)*(int*)((byte*)ar + 28) + position, lpBuf, nMax, count);
    *(int*)((byte*)ar + 36) = position + (int)count;
    return count;
  }

  /// <summary>CArchive::operator&lt;&lt;(double).</summary>
  internal static CArchive* CArchiveWriteDouble(CArchive* ar, double* d)
  {
    CArchiveWrite(ar, d, 8);
    return ar;
  }

  /// <summary>CArchive::WriteCount: a WORD, or 0xFFFF and a DWORD.</summary>
  internal static void CArchiveWriteCount(CArchive* ar, uint dwCount)
  {
    ushort word = dwCount < 0xFFFF ? (ushort)dwCount : (ushort)0xFFFF;
    CArchiveWrite(ar, &word, 2);
    if (word == 0xFFFF)
      CArchiveWrite(ar, &dwCount, 4);
  }

  /// <summary>CArchive::ReadCount.</summary>
  internal static uint CArchiveReadCount(CArchive* ar)
  {
    ushort word;
    ReadExact(ar, &word, 2);
    if (word != 0xFFFF)
      return word;
    uint dword;
    ReadExact(ar, &dword, 4);
    return dword;
  }

  #endregion
}
