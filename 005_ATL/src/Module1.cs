internal partial class Module1
{

#region Implementation

/// <summary>
/// Copies rectangle a into b, puts each axis in order so left &lt;= right and top &lt;= bottom,
/// then shifts b by minus dPoint. The four doubles sit at offsets 0, 8, 16 and 24 as left, top,
/// right and bottom. For example, a = (10, 20, 2, 5) with dPoint = (1, 1) first becomes (2, 5, 10,
/// 20) and then (1, 4, 9, 19). a is only read, and b is returned.
/// </summary>
internal unsafe static CDoubleRect *SubtractPoint (CDoubleRect *a, CDoubleRect *b, CDoublePoint *dPoint)
{
  // All four source edges are read into locals before anything is written, so the result is still
  // correct when b and a point to the same rectangle.
  double left = *(double*)a;
  double top = *(double*)((nint)a + 8);
  double right = *(double*)((nint)a + 16);
  double bottom = *(double*)((nint)a + 24);
  *(double*)b = left;
  *(double*)((nint)b + 8) = top;
  *(double*)((nint)b + 16) = right;
  *(double*)((nint)b + 24) = bottom;
  // The swaps write only into b, and each axis is ordered on its own.
  if (left > right) {
    *(double*)b = right;
    *(double*)((nint)b + 16) = left;
  }
  if (top > bottom) {
    *(double*)((nint)b + 8) = bottom;
    *(double*)((nint)b + 24) = top;
  }
  // The offset is negated once and added to both edges of each axis, so the width and height of
  // the ordered rectangle stay the same.
  double dx = -*(double*)dPoint;
  double dy = -*(double*)((nint)dPoint + 8);
  *(double*)b = *(double*)b + dx;
  *(double*)((nint)b + 8) = *(double*)((nint)b + 8) + dy;
  *(double*)((nint)b + 16) = *(double*)((nint)b + 16) + dx;
  *(double*)((nint)b + 24) = *(double*)((nint)b + 24) + dy;
  return b;
}

/// <summary>
/// Orders the rectangle in place, the same way SubtractPoint orders its copy but with no shift. For
/// example, (5, 0, 1, 3) becomes (1, 0, 5, 3). Each axis is swapped only when its first edge is
/// strictly greater, so equal edges are left alone.
/// </summary>
internal unsafe static void NormalizeRect (CDoubleRect *a)
{
  double swap;
  if (*(double*)a > *(double*)((nint)a + 16)) {
    swap = *(double*)a;
    *(double*)a = *(double*)((nint)a + 16);
    *(double*)((nint)a + 16) = swap;
  }
  if (*(double*)((nint)a + 8) > *(double*)((nint)a + 24)) {
    swap = *(double*)((nint)a + 8);
    *(double*)((nint)a + 8) = *(double*)((nint)a + 24);
    *(double*)((nint)a + 24) = swap;
  }
}

/// <summary>
/// Returns true when double rectangle a lies inside integer rectangle b, with touching edges
/// counting as inside. b holds four 32-bit ints at offsets 0, 4, 8 and 12, which are widened to
/// double for the comparison. For example, a = (1.5, 2, 9, 9) is inside b = (1, 2, 10, 10). Neither
/// rectangle is ordered first.
/// </summary>
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
internal unsafe static bool IsInside (CDoubleRect *a, CRect *b)
{
  return *(double*)a >= *(int*)b
    && *(double*)((nint)a + 8) >= *(int*)((nint)b + 4)
    && *(double*)((nint)a + 16) <= *(int*)((nint)b + 8)
    && *(double*)((nint)a + 24) <= *(int*)((nint)b + 12);
}

/// <summary>
/// Same inclusive containment test as the CRect overload, but b is a double rectangle read at the
/// same 8-byte offsets as a.
/// </summary>
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
internal unsafe static bool IsInside (CDoubleRect *a, CDoubleRect *b)
{
  return *(double*)a >= *(double*)b
    && *(double*)((nint)a + 8) >= *(double*)((nint)b + 8)
    && *(double*)((nint)a + 16) <= *(double*)((nint)b + 16)
    && *(double*)((nint)a + 24) <= *(double*)((nint)b + 24);
}

/// <summary>
/// Writes into a the smallest rectangle that covers dr1 and dr2: the smaller left and top and the
/// larger right and bottom. For example, (0, 0, 5, 5) and (3, -2, 8, 4) give (0, -2, 8, 5). Each
/// output edge depends only on the matching input edge, so a may be the same rectangle as dr1 or
/// dr2. An all-zero input is not skipped, so it stretches the result to reach the origin.
/// </summary>
internal unsafe static void UnionRect (CDoubleRect *a, CDoubleRect *dr1, CDoubleRect *dr2)
{
  *(double*)a = *(double*)dr1 < *(double*)dr2 ? *(double*)dr1 : *(double*)dr2;
  *(double*)((nint)a + 8) = *(double*)((nint)dr1 + 8) < *(double*)((nint)dr2 + 8) ? *(double*)((nint)dr1 + 8) : *(double*)((nint)dr2 + 8);
  *(double*)((nint)a + 16) = *(double*)((nint)dr1 + 16) > *(double*)((nint)dr2 + 16) ? *(double*)((nint)dr1 + 16) : *(double*)((nint)dr2 + 16);
  *(double*)((nint)a + 24) = *(double*)((nint)dr1 + 24) > *(double*)((nint)dr2 + 24) ? *(double*)((nint)dr1 + 24) : *(double*)((nint)dr2 + 24);
}

/// <summary>
/// Writes into a the overlap of b and c: the larger left and top and the smaller right and bottom.
/// For example, (0, 0, 5, 5) and (3, 2, 8, 9) give (3, 2, 5, 5). When the overlap is empty on
/// either axis, all four edges of a are set to zero.
/// </summary>
internal unsafe static void IntersectRect (CDoubleRect *a, CDoubleRect *b, CDoubleRect *c)
{
  double left = *(double*)b > *(double*)c ? *(double*)b : *(double*)c;
  *(double*)a = left;
  *(double*)((nint)a + 8) = *(double*)((nint)b + 8) > *(double*)((nint)c + 8) ? *(double*)((nint)b + 8) : *(double*)((nint)c + 8);
  double right = *(double*)((nint)b + 16) < *(double*)((nint)c + 16) ? *(double*)((nint)b + 16) : *(double*)((nint)c + 16);
  *(double*)((nint)a + 16) = right;
  *(double*)((nint)a + 24) = *(double*)((nint)b + 24) < *(double*)((nint)c + 24) ? *(double*)((nint)b + 24) : *(double*)((nint)c + 24);
  // The horizontal test uses the locals. For example, (0, 0, 2, 2) and (3, 0, 5, 2) give left 3 >
  // right 2, so a is zeroed. Edges that only touch (left == right) are kept as a zero-width
  // rectangle.
  if (left > right) {
    *(double*)((nint)a + 24) = 0d;
    *(double*)((nint)a + 8) = 0d;
    *(double*)((nint)a + 16) = 0d;
    *(double*)a = 0d;
  }
  // The vertical test reads a again. If the horizontal test has already zeroed a, it sees 0 > 0
  // and does nothing.
  if (*(double*)((nint)a + 8) > *(double*)((nint)a + 24)) {
    *(double*)((nint)a + 24) = 0d;
    *(double*)((nint)a + 8) = 0d;
    *(double*)((nint)a + 16) = 0d;
    *(double*)a = 0d;
  }
}

/// <summary>
/// Stores the four edges exactly as given. They are not ordered, so GetWidth and GetHeight can come
/// out negative.
/// </summary>
internal unsafe static void SetRect (CDoubleRect *a, double dleft, double dtop, double dright, double dbottom)
{
  *(double*)a = dleft;
  *(double*)((nint)a + 8) = dtop;
  *(double*)((nint)a + 16) = dright;
  *(double*)((nint)a + 24) = dbottom;
}

/// <summary>
/// Bottom minus top. This is negative for a rectangle that has not been put in order.
/// </summary>
internal unsafe static double GetHeight (CDoubleRect *a)
{
  return *(double*)((nint)a + 24) - *(double*)((nint)a + 8);
}

/// <summary>
/// Right minus left, with the same sign rule as GetHeight.
/// </summary>
internal unsafe static double GetWidth (CDoubleRect *a)
{
  return *(double*)((nint)a + 16) - *(double*)a;
}

/// <summary>
/// Returns ar so that calls can be chained.
/// </summary>
internal unsafe static CArchive *WriteRect (CArchive *ar, CDoubleRect *dr)
{
  // The four doubles go to CArchiveWriteDouble in storage order: left, top, right, bottom.
  CArchiveWriteDouble(ar, (double*)dr);
  CArchiveWriteDouble(ar, (double*)((nint)dr + 8));
  CArchiveWriteDouble(ar, (double*)((nint)dr + 16));
  CArchiveWriteDouble(ar, (double*)((nint)dr + 24));
  return ar;
}

/// <summary>
/// Fills a CRect with four 32-bit ints in left, top, right, bottom order. This is the layout the
/// CRect overload of IsInside reads, and the method returns a.
/// </summary>
internal unsafe static CRect *InitRect (CRect *a, int l, int t, int r, int b)
{
  *(int*)a = l;
  *(int*)((nint)a + 4) = t;
  *(int*)((nint)a + 8) = r;
  *(int*)((nint)a + 12) = b;
  return a;
}

/// <summary>
/// Shows the message string stored at offset 8 of the exception in an MFC message box, using nType
/// as the box style and 0 as the help context. nMessageID is not used. The box's return value is
/// passed back to the caller.
/// </summary>
internal unsafe static int ReportError (CMessageException *a, uint nType, uint nMessageID)
{
  return AfxMessageBox(CSimpleStringGetString((ATL.CSimpleStringT *)((nint)a + 8)), nType, 0u);
}

/// <summary>
/// The method bodies here and in the next four methods are empty, so calling them has no effect.
/// </summary>
internal unsafe static void DumpObject (CObject *a, CDumpContext *dc)
{
}

internal unsafe static void AssertValidObject (CObject *a)
{
}

internal unsafe static void SerializeObject (CObject *a, CArchive *ar)
{
}

internal unsafe static void ReleaseException (CException *a)
{
}

internal unsafe static void DestroyObject (CObject *a)
{
}

internal unsafe static void FreeMemory (void *p)
{
  delete(p);
}

internal unsafe static void *AllocateMemory (uint nSize)
{
  return @new(nSize);
}

/// <summary>
/// Converts a failing HRESULT into an MFC exception. E_OUTOFMEMORY becomes a memory exception, and
/// any other value becomes an OLE exception carrying hr. No value returns normally, so callers
/// check for failure before calling, as CopyVariant does with hRes &lt; 0.
/// </summary>
internal static void ThrowHResult (int hr)
{
  const int e_outofmemory = unchecked((int)0x8007000E);
  {
    // AfxThrowMemoryException throws, so the OLE throw below is never reached for out-of-memory.
    if (hr == e_outofmemory) {
      AfxThrowMemoryException();
    }
    AfxThrowOleException(hr);
  }
}

/// <summary>
/// Copies the BSTR held in src's first 32-bit slot into a new allocation and stores it in a. A null
/// source gives a null result. The copy has the same byte length as the source, so embedded nulls
/// are kept.
/// </summary>
internal unsafe static ATL.CComBSTR *CopyBstr (ATL.CComBSTR *a, ATL.CComBSTR *src)
{
  {
    System.IntPtr bstr;
    // nLen holds the source BSTR pointer as an unsigned value, and zero means a null string.
    uint nLen = (uint)(*(int*)src);
    if (nLen == 0) {
      bstr = (System.IntPtr)0;
    } else {
      bstr = (System.IntPtr)SysAllocStringByteLen(*(int*)src, SysStringByteLen(nLen));
    }
    *(int*)a = (int)bstr.ToPointer();
    // a is written before this check, so when allocation fails a holds null at the moment the
    // out-of-memory exception propagates. A null source never throws.
    if (*(int*)src != 0 && bstr == (System.IntPtr)0) {
      const int e_outofmemory = unchecked((int)0x8007000E);
      ThrowHResult(e_outofmemory);
    }
    return a;
  }
}

/// <summary>
/// Returns a fresh copy of the BSTR in a with the same byte length, and the caller owns the copy.
/// Unlike CopyBstr, a failed allocation returns null here instead of throwing, so null can mean
/// either a null source or a failure.
/// </summary>
internal unsafe static char *DuplicateBstr (ATL.CComBSTR *a)
{
  {
    System.IntPtr bstrSrc;
    uint nLen = (uint)(*(int*)a);
    if (nLen == 0) {
      bstrSrc = (System.IntPtr)0;
    } else {
      bstrSrc = (System.IntPtr)SysAllocStringByteLen(*(int*)a, SysStringByteLen(nLen));
    }
    return (char*)bstrSrc.ToPointer();
  }
}

/// <summary>
/// True only for a null BSTR pointer. A non-null string of length zero counts as not empty.
/// </summary>
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
internal unsafe static bool IsBstrEmpty (ATL.CComBSTR *a)
{
  return *(int*)a == 0;
}

/// <summary>
/// Copy-constructs a into a VARIANT copy of varSrc and throws on failure.
/// </summary>
internal unsafe static ATL.CComVariant *CopyVariant (ATL.CComVariant *a, ATL.CComVariant *varSrc)
{
  {
    *(short*)a = 0;
    // VariantCopy clears its destination first, so vt was set to VT_EMPTY (0) just above to keep
    // that clear from acting on uninitialized memory.
    int hRes = VariantCopy((tagVARIANT *)a, (tagVARIANT *)varSrc);
    // On failure, vt becomes VT_ERROR (10) and the scode field at offset 8 gets the failing
    // HRESULT before the throw, so a is left holding a well-formed error variant.
    if (hRes < 0) {
      *(short*)a = 10;
      *(int*)((nint)a + (nint)8) = hRes;
      ThrowHResult(hRes);
    }
    return a;
  }
}

/// <summary>
/// Returns VariantCopy's HRESULT without throwing. vt is not reset first, so a must already hold a
/// valid VARIANT that VariantCopy can clear.
/// </summary>
internal unsafe static int CopyVariantRaw (ATL.CComVariant *a, tagVARIANT *pSrc)
{
  return VariantCopy((tagVARIANT *)a, pSrc);
}

/// <summary>
/// Throws like CopyVariant, but does not first reset a to VT_EMPTY. a must therefore already be a
/// valid VARIANT, and on failure it becomes VT_ERROR with the HRESULT in scode.
/// </summary>
internal unsafe static void InternalCopyVariant (ATL.CComVariant *a, tagVARIANT *pSrc)
{
  {
    int hRes = VariantCopy((tagVARIANT *)a, pSrc);
    if (hRes < 0) {
      *(short*)a = 10;
      *(int*)((nint)a + (nint)8) = hRes;
      ThrowHResult(hRes);
    }
  }
}

/// <summary>
/// The span is a single 64-bit value copied as a whole.
/// </summary>
internal unsafe static ATL.CFileTimeSpan *CopyFileTimeSpan (ATL.CFileTimeSpan *a, ATL.CFileTimeSpan *span)
{
  *(long*)a = *(long*)span;
  return a;
}

/// <summary>
/// Does no work and always returns 0.
/// </summary>
internal unsafe static int _AfxInitManaged ()
{
  return 0;
}

/// <summary>
/// Only constructs the string member at offset 20 of a. No field of arSrc is read.
/// </summary>
internal unsafe static CArchive *CopyArchive (CArchive *a, CArchive *arSrc)
{
  CStringConstruct((ATL.CStringT *)((nint)a + 20));
  return a;
}

internal unsafe static CDumpContext *CopyDumpContext (CDumpContext *a, CDumpContext *dcSrc)
{
  return a;
}

/// <summary>
/// Allocates a 4-byte wrapper, which is one 32-bit slot, the same slot
/// ReleaseEventLogManagerWrapper reads as a GC handle. The method constructs the wrapper and stores
/// its pointer in a's first slot. DestroyEventLogManager undoes this.
/// </summary>
internal unsafe static CEventLogManager *CreateEventLogManager (CEventLogManager *a)
{
  {
    CEventLogManager_wrapper* pWrapper = (CEventLogManager_wrapper*) @new(unchecked((uint)4));
    bool constructed = false;
    CEventLogManager_wrapper* result;
    try {
      if (pWrapper != null) {
        result = CEventLogManagerWrapperConstruct(pWrapper);
      } else {
        result = null;
      }
      // Set only after CEventLogManagerWrapperConstruct returns. If construction throws, the
      // finally block frees the raw memory so nothing leaks. A null allocation stores a null slot.
      constructed = true;
    } finally {
      if (!constructed) delete((void*)pWrapper);
    }
    *(int*)a = (int)result;
    return a;
  }
}

/// <summary>
/// Tears down the wrapper in a's slot: it frees the wrapper's GC handle first and then the
/// wrapper's memory. A null slot is skipped.
/// </summary>
internal unsafe static void DestroyEventLogManager (CEventLogManager *a)
{
  {
    CEventLogManager_wrapper* pWrapper;
    pWrapper = (CEventLogManager_wrapper*)*(int*)a;
    if (pWrapper != null) {
      ReleaseEventLogManagerWrapper(pWrapper);
      delete((void*)pWrapper);
    }
  }
}

/// <summary>
/// The low bit of b chooses the mode. The GC handle is always released, but the wrapper memory is
/// deleted only when bit 0 is set. a is dereferenced at once, so it must not be null.
/// </summary>
internal unsafe static void *DeleteEventLogManagerWrapper (CEventLogManager_wrapper* a, uint b)
{
  ReleaseEventLogManagerWrapper(a);
  if ((b & 1) != 0) {
    delete((void*)a);
  }
  // Both branches of the conditional give a, so the input pointer is always returned.
  return (a != null ? a : null);
}

/// <summary>
/// Reads the wrapper pointer stored in a's first 32-bit slot without checking it.
/// </summary>
internal unsafe static CEventLogManager_wrapper *GetEventLogManagerWrapper (CEventLogManager *a)
{
  return (CEventLogManager_wrapper*)*(int*)a;
}

/// <summary>
/// The slot's int is turned back into a GCHandle, freed, and then zeroed.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static void FreeEventLogManagerHandle (gcroot_EventLogManager *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  // Converting a zero IntPtr to GCHandle throws InvalidOperationException, so once the slot is
  // zeroed any later Get, Set or Free on it throws instead of using the freed handle.
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Free();
  *(int*)a = 0;
}

/// <summary>
/// Returns the handle's target cast to EventLogManager. An empty target gives null, and a target of
/// another type throws InvalidCastException.
/// </summary>
internal unsafe static PsmLibrary.Monitoring.EventLogManager GetEventLogManager (gcroot_EventLogManager *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  return (PsmLibrary.Monitoring.EventLogManager) ghandle.Target;
}

/// <summary>
/// The wrapper's first 32-bit field holds its GC handle. This frees that handle and zeroes the
/// field but leaves the wrapper memory to the caller.
/// </summary>
internal unsafe static void ReleaseEventLogManagerWrapper (CEventLogManager_wrapper* a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Free();
  *(int*)a = 0;
}

/// <summary>
/// Allocates a normal GC handle with no target and stores it in a's slot. This must run before
/// GetEventLogManager or SetEventLogManager, which set or read the target through the same handle.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_EventLogManager *AllocEventLogManagerHandle (gcroot_EventLogManager *a)
{
  System.IntPtr aptr = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null);
  *(int*)a = (int)aptr.ToPointer();
  return a;
}

/// <summary>
/// Allocates a separate handle that points to the same managed object as r. Afterwards a and r each
/// own their own handle and must each be freed.
/// </summary>
internal unsafe static gcroot_EventLogManager *AllocEventLogManagerHandle (gcroot_EventLogManager *a, gcroot_EventLogManager *r)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)r);
  System.Runtime.InteropServices.GCHandle ghandle0 = ((System.Runtime.InteropServices.GCHandle) aptr);
  System.IntPtr aptr0;
  aptr0 = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(ghandle0.Target);
  *(int*)a = (int)aptr0.ToPointer();
  return a;
}

/// <summary>
/// Replaces the target of the existing handle, so the handle value stored in a does not change.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_EventLogManager *SetEventLogManager (gcroot_EventLogManager *a, PsmLibrary.Monitoring.EventLogManager t)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Target = t;
  return a;
}

/// <summary>
/// Stores a wrapper pointer the caller already has in a's slot without allocating. DestroyCompany
/// will later release the wrapper's handle and delete it, so ownership passes to a.
/// </summary>
internal unsafe static CPswCompany *AttachCompany (CPswCompany *a, CPswCompany_wrapper* pWrapper)
{
  *(int*)a = (int)pWrapper;
  return a;
}

/// <summary>
/// Same teardown as DestroyEventLogManager, but for the company wrapper: the handle is released,
/// then the memory is deleted, and a null slot is skipped.
/// </summary>
internal unsafe static void DestroyCompany (CPswCompany *a)
{
  {
    CPswCompany_wrapper* pWrapper;
    pWrapper = (CPswCompany_wrapper*)*(int*)a;
    if (pWrapper != null) {
      ReleaseCompanyWrapper(pWrapper);
      delete((void*)pWrapper);
    }
  }
}

/// <summary>
/// Bit 0 of b decides whether the memory is deleted after the handle is released, and a is returned
/// in either case.
/// </summary>
internal unsafe static void *DeleteCompanyWrapper (CPswCompany_wrapper* a, uint b)
{
  ReleaseCompanyWrapper(a);
  if ((b & 1) != 0) {
    delete((void*)a);
  }
  return (a != null ? a : null);
}

internal unsafe static CPswCompany_wrapper *GetCompanyWrapper (CPswCompany *a)
{
  return (CPswCompany_wrapper*)*(int*)a;
}

/// <summary>
/// Frees the handle and zeroes the slot, so that later use throws.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static void FreeCompanyHandle (gcroot_PswCompany *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Free();
  *(int*)a = 0;
}

/// <summary>
/// Returns the handle target cast to PswCompany, or null when no target is set.
/// </summary>
internal unsafe static PsmLibrary.Runtime.Remoting.PswCompany GetCompany (gcroot_PswCompany *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  return (PsmLibrary.Runtime.Remoting.PswCompany) ghandle.Target;
}

/// <summary>
/// Returns MFC's string manager cast to the ATL interface.
/// </summary>
internal unsafe static ATL.IAtlStringMgr *GetStringManager ()
{
  return (ATL.IAtlStringMgr *) AfxGetStringManager();
}

/// <summary>
/// Frees the GC handle in the wrapper's first field and zeroes that field.
/// </summary>
internal unsafe static void ReleaseCompanyWrapper (CPswCompany_wrapper* a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Free();
  *(int*)a = 0;
}

/// <summary>
/// Creates an empty normal handle that SetCompany can fill later.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_PswCompany *AllocCompanyHandle (gcroot_PswCompany *a)
{
  System.IntPtr aptr = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null);
  *(int*)a = (int)aptr.ToPointer();
  return a;
}

/// <summary>
/// Makes a second, independent handle to r's target, which must be freed on its own.
/// </summary>
internal unsafe static gcroot_PswCompany *AllocCompanyHandle (gcroot_PswCompany *a, gcroot_PswCompany *r)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)r);
  System.Runtime.InteropServices.GCHandle ghandle0 = ((System.Runtime.InteropServices.GCHandle) aptr);
  System.IntPtr aptr0;
  aptr0 = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(ghandle0.Target);
  *(int*)a = (int)aptr0.ToPointer();
  return a;
}

/// <summary>
/// Retargets the existing handle in place, so the slot value is unchanged.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_PswCompany *SetCompany (gcroot_PswCompany *a, PsmLibrary.Runtime.Remoting.PswCompany t)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Target = t;
  return a;
}

/// <summary>
/// Takes ownership of wrapper b, which DestroyPrinter later releases and deletes.
/// </summary>
internal unsafe static CPswPrinter *AttachPrinter (CPswPrinter *a, CPswPrinter_wrapper* b)
{
  *(int*)a = (int)b;
  return a;
}

/// <summary>
/// Releases the wrapper's handle, then deletes the wrapper, and skips a null slot.
/// </summary>
internal unsafe static void DestroyPrinter (CPswPrinter *a)
{
  {
    CPswPrinter_wrapper* pWrapper;
    pWrapper = (CPswPrinter_wrapper*)*(int*)a;
    if (pWrapper != null) {
      ReleasePrinterWrapper(pWrapper);
      delete((void*)pWrapper);
    }
  }
}

/// <summary>
/// Deletes the memory only when bit 0 of b is set, and returns a.
/// </summary>
internal unsafe static void *DeletePrinterWrapper (CPswPrinter_wrapper* a, uint b)
{
  ReleasePrinterWrapper(a);
  if ((b & 1) != 0) {
    delete((void*)a);
  }
  return (a != null ? a : null);
}

/// <summary>
/// Freeing zeroes the slot, so that later conversions of it throw.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static void FreePrinterHandle (gcroot_PswPrinter *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Free();
  *(int*)a = 0;
}

/// <summary>
/// Casts the handle target to PswPrinter, giving null when no target is set.
/// </summary>
internal unsafe static PsmLibrary.Runtime.Remoting.PswPrinter GetPrinter (gcroot_PswPrinter *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  return (PsmLibrary.Runtime.Remoting.PswPrinter) ghandle.Target;
}

/// <summary>
/// Frees the handle held in the wrapper's first field and zeroes that field.
/// </summary>
internal unsafe static void ReleasePrinterWrapper (CPswPrinter_wrapper* a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Free();
  *(int*)a = 0;
}

/// <summary>
/// Empty normal handle, to be filled later by SetPrinter.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_PswPrinter *AllocPrinterHandle (gcroot_PswPrinter *a)
{
  System.IntPtr aptr = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null);
  *(int*)a = (int)aptr.ToPointer();
  return a;
}

/// <summary>
/// Separate handle to the same target as r, which needs its own free.
/// </summary>
internal unsafe static gcroot_PswPrinter *AllocPrinterHandle (gcroot_PswPrinter *a, gcroot_PswPrinter *r)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)r);
  System.Runtime.InteropServices.GCHandle ghandle0 = ((System.Runtime.InteropServices.GCHandle) aptr);
  System.IntPtr aptr0;
  aptr0 = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(ghandle0.Target);
  *(int*)a = (int)aptr0.ToPointer();
  return a;
}

/// <summary>
/// Sets the target in place, keeping the same handle value.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_PswPrinter *SetPrinter (gcroot_PswPrinter *a, PsmLibrary.Runtime.Remoting.PswPrinter t)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Target = t;
  return a;
}

/// <summary>
/// Returns a without reading b.
/// </summary>
internal unsafe static IPswTemplateCallbackHandler *AssignCallbackHandler (IPswTemplateCallbackHandler *a, IPswTemplateCallbackHandler *b)
{
  return a;
}

/// <summary>
/// Takes ownership of the wrapper, which DestroyPublicationType later releases and deletes.
/// </summary>
internal unsafe static CPswPublicationType *AttachPublicationType (CPswPublicationType *a, CPswPublicationType_wrapper* pWrapper)
{
  *(int*)a = (int)pWrapper;
  return a;
}

/// <summary>
/// Handle release comes before memory delete, and a null slot is skipped.
/// </summary>
internal unsafe static void DestroyPublicationType (CPswPublicationType *a)
{
  {
    CPswPublicationType_wrapper* pWrapper;
    pWrapper = (CPswPublicationType_wrapper*)*(int*)a;
    if (pWrapper != null) {
      ReleasePublicationTypeWrapper(pWrapper);
      delete((void*)pWrapper);
    }
  }
}

/// <summary>
/// Bit 0 of b controls whether the memory is deleted, and a is returned.
/// </summary>
internal unsafe static void *DeletePublicationTypeWrapper (CPswPublicationType_wrapper* a, uint b)
{
  ReleasePublicationTypeWrapper(a);
  if ((b & 1) != 0) {
    delete((void*)a);
  }
  return (a != null ? a : null);
}

/// <summary>
/// Raw read of the wrapper pointer in a's first slot.
/// </summary>
internal unsafe static CPswPublicationType_wrapper *GetPublicationTypeWrapper (CPswPublicationType *a)
{
  return (CPswPublicationType_wrapper*)*(int*)a;
}

/// <summary>
/// Frees the handle and zeroes the slot.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static void FreePublicationTypeHandle (gcroot_PswPublicationType *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Free();
  *(int*)a = 0;
}

/// <summary>
/// Target cast to PswPublicationType, or null when empty.
/// </summary>
internal unsafe static PsmLibrary.Runtime.Remoting.PswPublicationType GetPublicationType (gcroot_PswPublicationType *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  return (PsmLibrary.Runtime.Remoting.PswPublicationType) ghandle.Target;
}

/// <summary>
/// Frees the wrapper's handle field and zeroes it, leaving the memory alone.
/// </summary>
internal unsafe static void ReleasePublicationTypeWrapper (CPswPublicationType_wrapper* a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Free();
  *(int*)a = 0;
}

/// <summary>
/// Empty normal handle for SetPublicationType to fill.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_PswPublicationType *AllocPublicationTypeHandle (gcroot_PswPublicationType *a)
{
  System.IntPtr aptr = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null);
  *(int*)a = (int)aptr.ToPointer();
  return a;
}

/// <summary>
/// Independent handle to r's target.
/// </summary>
internal unsafe static gcroot_PswPublicationType *AllocPublicationTypeHandle (gcroot_PswPublicationType *a, gcroot_PswPublicationType *r)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)r);
  System.Runtime.InteropServices.GCHandle ghandle0 = ((System.Runtime.InteropServices.GCHandle) aptr);
  System.IntPtr aptr0;
  aptr0 = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(ghandle0.Target);
  *(int*)a = (int)aptr0.ToPointer();
  return a;
}

/// <summary>
/// Retargets the handle in place.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_PswPublicationType *SetPublicationType (gcroot_PswPublicationType *a, PsmLibrary.Runtime.Remoting.PswPublicationType t)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Target = t;
  return a;
}

/// <summary>
/// Allocates and constructs a new 4-byte publisher wrapper and stores its pointer in a. A null
/// allocation leaves a null slot, which DestroyPublisher skips.
/// </summary>
internal unsafe static CPswPublisher *InitPublisher (CPswPublisher *a)
{
  {
    // Same guarded construction as CreateEventLogManager: the memory is freed if
    // CPswPublisherWrapperConstruct throws.
    CPswPublisher_wrapper* pWrapper = (CPswPublisher_wrapper*) @new(unchecked((uint)4));
    bool constructed = false;
    CPswPublisher_wrapper* result;
    try {
      if (pWrapper != null) {
        result = CPswPublisherWrapperConstruct(pWrapper);
      } else {
        result = null;
      }
      constructed = true;
    } finally {
      if (!constructed) delete((void*)pWrapper);
    }
    *(int*)a = (int)result;
    return a;
  }
}

/// <summary>
/// Stores an existing wrapper instead of creating one, and DestroyPublisher will later delete it.
/// </summary>
internal unsafe static CPswPublisher *InitPublisher (CPswPublisher *a, CPswPublisher_wrapper* pWrapper)
{
  *(int*)a = (int)pWrapper;
  return a;
}

/// <summary>
/// Releases the handle, then deletes the wrapper, and skips a null slot.
/// </summary>
internal unsafe static void DestroyPublisher (CPswPublisher *a)
{
  {
    CPswPublisher_wrapper* pWrapper;
    pWrapper = (CPswPublisher_wrapper*)*(int*)a;
    if (pWrapper != null) {
      ReleasePublisherWrapper(pWrapper);
      delete((void*)pWrapper);
    }
  }
}

/// <summary>
/// Bit 0 of b decides whether the wrapper memory is deleted.
/// </summary>
internal unsafe static void *DeletePublisherWrapper (CPswPublisher_wrapper* a, uint b)
{
  ReleasePublisherWrapper(a);
  if ((b & 1) != 0) {
    delete((void*)a);
  }
  return (a != null ? a : null);
}

/// <summary>
/// Returns the stored wrapper pointer unchecked.
/// </summary>
internal unsafe static CPswPublisher_wrapper *GetPublisherWrapper (CPswPublisher *a)
{
  return (CPswPublisher_wrapper*)*(int*)a;
}

/// <summary>
/// Frees the handle and zeroes the slot.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static void FreePublisherHandle (gcroot_PswPublisher *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Free();
  *(int*)a = 0;
}

/// <summary>
/// Target cast to PswPublisher, or null when empty.
/// </summary>
internal unsafe static PsmLibrary.Runtime.Remoting.PswPublisher GetPublisher (gcroot_PswPublisher *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  return (PsmLibrary.Runtime.Remoting.PswPublisher) ghandle.Target;
}

/// <summary>
/// Frees the wrapper's handle field and zeroes it.
/// </summary>
internal unsafe static void ReleasePublisherWrapper (CPswPublisher_wrapper* a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Free();
  *(int*)a = 0;
}

/// <summary>
/// Empty normal handle for SetPublisher.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_PswPublisher *AllocPublisherHandle (gcroot_PswPublisher *a)
{
  System.IntPtr aptr = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null);
  *(int*)a = (int)aptr.ToPointer();
  return a;
}

/// <summary>
/// Independent handle to r's target that must be freed separately.
/// </summary>
internal unsafe static gcroot_PswPublisher *AllocPublisherHandle (gcroot_PswPublisher *a, gcroot_PswPublisher *r)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)r);
  System.Runtime.InteropServices.GCHandle ghandle0 = ((System.Runtime.InteropServices.GCHandle) aptr);
  System.IntPtr aptr0;
  aptr0 = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(ghandle0.Target);
  *(int*)a = (int)aptr0.ToPointer();
  return a;
}

/// <summary>
/// Retargets the handle in place.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_PswPublisher *SetPublisher (gcroot_PswPublisher *a, PsmLibrary.Runtime.Remoting.PswPublisher t)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Target = t;
  return a;
}

/// <summary>
/// Takes ownership of the wrapper for DestroyTemplate to delete.
/// </summary>
internal unsafe static CPswTemplate *AttachTemplate (CPswTemplate *a, CPswTemplate_wrapper* pWrapper)
{
  *(int*)a = (int)pWrapper;
  return a;
}

/// <summary>
/// Unlike the other families, the wrapper is torn down through CPswTemplateWrapperDestroy rather
/// than a release helper in this class, and the memory is deleted afterwards.
/// </summary>
internal unsafe static void DestroyTemplate (CPswTemplate *a)
{
  {
    CPswTemplate_wrapper* pWrapper;
    pWrapper = (CPswTemplate_wrapper*)*(int*)a;
    if (pWrapper != null) {
      CPswTemplateWrapperDestroy(pWrapper);
      delete((void*)pWrapper);
    }
  }
}

/// <summary>
/// Runs CPswTemplateWrapperDestroy, then deletes the memory only when bit 0 of b is set.
/// </summary>
internal unsafe static void *DeleteTemplateWrapper (CPswTemplate_wrapper* a, uint b)
{
  CPswTemplateWrapperDestroy(a);
  if ((b & 1) != 0) {
    delete((void*)a);
  }
  return (a != null ? a : null);
}

/// <summary>
/// Passes the handler to the wrapper stored in a. The slot is not checked, so a must hold a
/// constructed wrapper.
/// </summary>
internal unsafe static void SetTemplateCallbackHandler (CPswTemplate *a, IPswTemplateCallbackHandler *pCallbackHandler)
{
  CPswTemplateWrapperSetCallbackHandler((CPswTemplate_wrapper*)*(int*)a, pCallbackHandler);
}

/// <summary>
/// Forwards the call to the wrapper in a's slot, which, as with the callback setter, is used
/// without a null check.
/// </summary>
internal unsafe static void CallTemplateWrapper (CPswTemplate *a)
{
  CPswTemplateWrapperCall((CPswTemplate_wrapper*)*(int*)a);
}

/// <summary>
/// Frees the handle and zeroes the slot.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static void FreeTemplateHandle (gcroot_PswTemplate *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Free();
  *(int*)a = 0;
}

/// <summary>
/// Target cast to PswTemplate, or null when empty.
/// </summary>
internal unsafe static PsmLibrary.Runtime.Remoting.PswTemplate GetTemplate (gcroot_PswTemplate *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  return (PsmLibrary.Runtime.Remoting.PswTemplate) ghandle.Target;
}

/// <summary>
/// Empty normal handle for SetTemplate.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_PswTemplate *AllocTemplateHandle (gcroot_PswTemplate *a)
{
  System.IntPtr aptr = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null);
  *(int*)a = (int)aptr.ToPointer();
  return a;
}

/// <summary>
/// Independent handle to r's target.
/// </summary>
internal unsafe static gcroot_PswTemplate *AllocTemplateHandle (gcroot_PswTemplate *a, gcroot_PswTemplate *r)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)r);
  System.Runtime.InteropServices.GCHandle ghandle0 = ((System.Runtime.InteropServices.GCHandle) aptr);
  System.IntPtr aptr0;
  aptr0 = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(ghandle0.Target);
  *(int*)a = (int)aptr0.ToPointer();
  return a;
}

/// <summary>
/// Retargets the handle in place.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_PswTemplate *SetTemplate (gcroot_PswTemplate *a, PsmLibrary.Runtime.Remoting.PswTemplate t)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Target = t;
  return a;
}

/// <summary>
/// Empty normal handle that SetDispatcher fills with the dispatcher object.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_EventDispatcher_PswTemplate *AllocDispatcherHandle (gcroot_EventDispatcher_PswTemplate *a)
{
  System.IntPtr aptr = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null);
  *(int*)a = (int)aptr.ToPointer();
  return a;
}

/// <summary>
/// Separate handle to the same dispatcher as r.
/// </summary>
internal unsafe static gcroot_EventDispatcher_PswTemplate *AllocDispatcherHandle (gcroot_EventDispatcher_PswTemplate *a, gcroot_EventDispatcher_PswTemplate *r)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)r);
  System.Runtime.InteropServices.GCHandle ghandle0 = ((System.Runtime.InteropServices.GCHandle) aptr);
  System.IntPtr aptr0;
  aptr0 = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(ghandle0.Target);
  *(int*)a = (int)aptr0.ToPointer();
  return a;
}

/// <summary>
/// Frees the dispatcher handle and zeroes the slot, so that later use throws.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static void FreeDispatcherHandle (gcroot_EventDispatcher_PswTemplate *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Free();
  *(int*)a = 0;
}

/// <summary>
/// Retargets the dispatcher handle without changing the slot value.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
internal unsafe static gcroot_EventDispatcher_PswTemplate *SetDispatcher (gcroot_EventDispatcher_PswTemplate *a, EventDispatcher_PswTemplate t)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  ghandle.Target = t;
  return a;
}

/// <summary>
/// Target cast to EventDispatcher_PswTemplate, or null when empty.
/// </summary>
internal unsafe static EventDispatcher_PswTemplate GetDispatcher (gcroot_EventDispatcher_PswTemplate *a)
{
  System.IntPtr aptr = new System.IntPtr(*(int*)a);
  System.Runtime.InteropServices.GCHandle ghandle = ((System.Runtime.InteropServices.GCHandle) aptr);
  return (EventDispatcher_PswTemplate) ghandle.Target;
}

/// <summary>
/// Copies the two floats of the size and returns a.
/// </summary>
internal unsafe static Gdiplus.SizeF *CopySizeF (Gdiplus.SizeF *a, Gdiplus.SizeF *size)
{
  *(float*)a = *(float*)size;
  *(float*)((nint)a + (nint)sizeof(float)) = *(float*)((nint)size + (nint)sizeof(float));
  return a;
}

/// <summary>
/// Copies the two 32-bit ints field by field.
/// </summary>
internal unsafe static Gdiplus.Size *CopySize (Gdiplus.Size *a, Gdiplus.Size *size)
{
  *(int*)a = *(int*)size;
  *(int*)((nint)a + (nint)sizeof(int)) = *(int*)((nint)size + (nint)sizeof(int));
  return a;
}

/// <summary>
/// Copies the x and y floats.
/// </summary>
internal unsafe static Gdiplus.PointF *CopyPointF (Gdiplus.PointF *a, Gdiplus.PointF *point)
{
  *(float*)a = *(float*)point;
  *(float*)((nint)a + (nint)sizeof(float)) = *(float*)((nint)point + (nint)sizeof(float));
  return a;
}

/// <summary>
/// Copies the x and y ints.
/// </summary>
internal unsafe static Gdiplus.Point *CopyPoint (Gdiplus.Point *a, Gdiplus.Point *point)
{
  *(int*)a = *(int*)point;
  *(int*)((nint)a + (nint)sizeof(int)) = *(int*)((nint)point + (nint)sizeof(int));
  return a;
}

/// <summary>
/// Packs the four bytes into one 32-bit ARGB value with alpha in the top byte. For example, a=255,
/// r=16, g=32, b=48 gives 0xFF102030. Stored as an int, any alpha of 128 or more makes the value
/// negative.
/// </summary>
internal unsafe static Gdiplus.Color *MakeColor (Gdiplus.Color *c, byte a, byte r, byte g, byte b)
{
  *(int*)c = (((((int)a << 8) | r) << 8) | g) << 8 | b;
  return c;
}

/// <summary>
/// Same packing as MakeColor but returned as uint, so 255, 16, 32, 48 gives 0xFF102030 with no sign
/// change.
/// </summary>
internal static uint MakeArgb (byte a, byte r, byte g, byte b)
{
  return (((((uint)a << 8) | r) << 8) | g) << 8 | b;
}

/// <summary>
/// The native pointer in a's first slot is cleared before GdipCloneStringFormat writes the clone
/// there. The returned status goes into the second slot rather than being thrown.
/// </summary>
internal unsafe static Gdiplus.StringFormat *CopyStringFormat (Gdiplus.StringFormat *a, Gdiplus.StringFormat *source)
{
  *(int*)a = 0;
  *(int*)((nint)a + (nint)sizeof(int)) = (int) GdipCloneStringFormat((Gdiplus.GpStringFormat *)*(int*)source, (Gdiplus.GpStringFormat **)a);
  return a;
}

/// <summary>
/// Stores the native path pointer in the first slot without freeing any earlier one.
/// </summary>
internal unsafe static void SetNativePath (Gdiplus.GraphicsPath *a, Gdiplus.GpPath *nativePath)
{
  *(int*)a = (int)nativePath;
}

/// <summary>
/// Records only failures in the status slot at offset 4, so an earlier error stays until a later
/// error replaces it. The status is returned in every case.
/// </summary>
internal unsafe static Gdiplus.Status SetPathStatus (Gdiplus.GraphicsPath *a, Gdiplus.Status status)
{
  if (status != Gdiplus.Status.Ok) {
    *(int*)((nint)a + (nint)4) = (int) status;
    return status;
  }
  return Gdiplus.Status.Ok;
}

/// <summary>
/// The color wrapper pointer is at offset 4 of CCMColor, not in the first slot as in the other
/// wrapper types.
/// </summary>
internal unsafe static CCMColor_wrapper *GetColorWrapper (CCMColor *a)
{
  return (CCMColor_wrapper*)*(int*)((nint)a + (nint)4);
}

/// <summary>
/// Runs CCMColorWrapperDestroy, then deletes the memory only when bit 0 of b is set, and returns a.
/// </summary>
internal unsafe static void *DeleteColorWrapper (CCMColor_wrapper* a, uint b)
{
  CCMColorWrapperDestroy(a);
  if ((b & 1) != 0) {
    delete((void*)a);
  }
  return (a != null ? a : null);
}
#endregion

}
