/*
 * Helpers for native color, image and notification objects, kept as blocks of 32-bit words
 * addressed by pointer. A managed object is held through a GCHandle whose value sits in a word. A
 * Construct call allocates that handle, Assign and Target/Deref change and read its target, and
 * Destroy frees it and zeroes the word. Native image, graphics and bitmap objects keep a native
 * pointer plus a last-error word that each wrapped call updates only on failure. The rest covers
 * scalar-delete helpers, grow-on-demand array adds, copying native strings into managed settings,
 * and the library API object that owns a GCHandle wrapper.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using ATL;
using PelmeTec.Netherlands;
using PelmeTec.Netherlands.ComponentModel;
using PelmeTec.Netherlands.Drawing;
using PelmeTec.Netherlands.PrintShopMail60.Plugins;
using PelmeTec.Netherlands.Windows.Forms;

internal unsafe partial class Module1
{
    /// <summary>
    /// The uint packs three 8-bit channels: the lowest byte becomes the first component, the next
    /// byte the second and the third byte the third, each divided by 255.0, and the top byte is
    /// ignored. Example: 0x00FF8000 gives 0.0, 128/255 ≈ 0.502 and 1.0, passed with alpha to the
    /// four-double overload.
    /// </summary>
    unsafe internal static void CCMColorConstruct (CCMColor* a, uint __unnamed000, double alpha)
        { CCMColorConstruct(a, (byte)__unnamed000 / 255.0, 
        (byte)((ushort)__unnamed000 >> 8) / 255.0, 
        (byte)(__unnamed000 >> 16)/255.0, alpha); }

    /// <summary>
    /// Returns the negation of CCMColorEquals, called with the arguments swapped, color first and a
    /// second.
    /// </summary>
    [ return: MarshalAs( UnmanagedType.U1 ) ]
    unsafe internal static bool CCMColorNotEquals (CCMColor* a, CCMColor* color)
        => !CCMColorEquals(color, a);

    /// <summary>
    /// CSimpleStringGetString yields the character buffer of str2, so the comparison runs against
    /// its current text; any non-zero result means not equal.
    /// </summary>
    [ return: MarshalAs( UnmanagedType.U1 ) ]
    unsafe internal static bool StringNotEquals (CStringT* str1, CStringT* str2)
        => CStringCompare(str1, CSimpleStringGetString((CSimpleStringT*)str2)) != 0;

    /// <summary>
    /// Releases the handle stored in word 0 and then zeroes the word, so a later Target read on
    /// this slot has no handle value left to decode.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static void GcRootCMColor_Destroy (gcroot_CMColor* a)
    {
        // Word 0 holds the GCHandle value as a 32-bit int; widening it to IntPtr and casting back
        // recreates the handle struct without allocating a new one.
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Free();
        (*((int*)a)) = 0;
    }

    /// <summary>
    /// Replaces the object the existing handle points at; no handle is allocated here, so the slot
    /// must first go through a Construct overload.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static gcroot_CMColor* GcRootCMColor_Assign (gcroot_CMColor* a, CMColor t)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        // Setting Target keeps the same handle, so every copy of word 0 now sees the new CMColor.
        c.Target = (object)t;
        return a;
    }

    /// <summary>
    /// Target and Deref read the slot the same way; both cast the handle's target to CMColor, so a
    /// null target comes back as null.
    /// </summary>
    unsafe internal static CMColor GcRootCMColor_Target (gcroot_CMColor* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        return (CMColor)c.Target;
    }

    unsafe internal static CMColor GcRootCMColor_Deref (gcroot_CMColor* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        return (CMColor)c.Target;
    }

    /// <summary>
    /// Same release pattern as the gcroot slots: a CCMColor wrapper keeps its handle in word 0,
    /// which is freed and then cleared.
    /// </summary>
    unsafe internal static void CCMColorWrapperDestroy (CCMColor_wrapper* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Free();
        (*((int*)a)) = 0;
    }

    /// <summary>
    /// Allocates a handle with a null target, so Assign can later fill it; the handle value is
    /// stored as an int in word 0.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static gcroot_CMColor* GcRootCMColor_Construct (gcroot_CMColor* a)
    {
        IntPtr b = (IntPtr)GCHandle.Alloc((object)null);
        (*((int*)a)) = (int)b.ToPointer();
        return a;
    }

    /// <summary>
    /// Copy construction makes a second, independent handle to the same managed object held by r,
    /// so a and r can each be destroyed without affecting the other.
    /// </summary>
    unsafe internal static gcroot_CMColor* GcRootCMColor_Construct (gcroot_CMColor* a, gcroot_CMColor* r)
    {
        GCHandle d = (GCHandle)new IntPtr(*((int*)r));
        // GCHandle.Alloc on d.Target roots the object again under a new handle rather than sharing
        // the handle stored in r.
        IntPtr c = (IntPtr)GCHandle.Alloc(d.Target);
        (*((int*)a)) = (int)c.ToPointer();
        return a;
    }

    /// <summary>
    /// Memory freed here must have come from GdiplusNew, since both forward to the paired GDI+
    /// allocator calls.
    /// </summary>
    unsafe internal static void GdiplusDelete (void* in_pVoid)
        => GdipFree(in_pVoid);

    unsafe internal static void* GdiplusNew (uint in_size)
        => GdipAlloc(in_size);

    /// <summary>
    /// Lays the rectangle out as four consecutive ints: x in word 0, y in word 1, width in word 2
    /// and height in word 3.
    /// </summary>
    unsafe internal static Gdiplus.Rect* RectConstruct (Gdiplus.Rect* a, int x, int y, int width, int height)
    {
        (*((int*)a)) = x;
        (*((int*)a + 1)) = y;
        (*((int*)a + 2)) = width;
        (*((int*)a + 3)) = height;
        return a;
    }

    /// <summary>
    /// Image keeps its last error in word 2. Only a non-Ok status is stored, so an Ok call never
    /// clears an earlier failure; the status passed in is returned either way.
    /// </summary>
    unsafe internal static Gdiplus.Status ImageSetStatus (Gdiplus.Image* a, Gdiplus.Status status)
    {
        if (status != Gdiplus.Status.Ok)
        {
            (*((int*)a + 2)) = (int)status;
            return status;
        }
        return Gdiplus.Status.Ok;
    }

    /// <summary>
    /// Word 0 of a Graphics holds the native graphics pointer, which is passed straight to
    /// GdipDeleteGraphics.
    /// </summary>
    unsafe internal static void GraphicsDestroy (Gdiplus.Graphics* a)
        => GdipDeleteGraphics((Gdiplus.GpGraphics*)(*((int*)a)));

    /// <summary>
    /// Stores the native pointer as an int in word 0, the word GraphicsDestroy later hands back to
    /// GDI+.
    /// </summary>
    unsafe internal static void GraphicsConstruct (Gdiplus.Graphics* a, Gdiplus.GpGraphics* graphics)
        => (*((int*)a)) = (int)graphics;

    /// <summary>
    /// Unlike Image, Graphics keeps its last error in word 1, directly after the native pointer in
    /// word 0.
    /// </summary>
    unsafe internal static Gdiplus.Status GraphicsSetStatus (Gdiplus.Graphics* a, Gdiplus.Status status)
    {
        if (status != Gdiplus.Status.Ok)
        {
            (*((int*)a + 1)) = (int)status;
            return status;
        }
        return Gdiplus.Status.Ok;
    }

    /// <summary>
    /// Word 1 of an Image is its native image; the Bitmap helpers below read the native bitmap from
    /// the same word.
    /// </summary>
    unsafe internal static void ImageSetNativeImage (Gdiplus.Image* a, Gdiplus.GpImage* nativeImage)
        => (*((int*)a + 1)) = (int)nativeImage;

    /// <summary>
    /// The native bitmap is taken from word 1; a failed lock records its status in word 2, the
    /// Image last-error word, and returns it, while success leaves word 2 unchanged.
    /// </summary>
    unsafe internal static Gdiplus.Status BitmapLockBits (Gdiplus.Bitmap* a, Gdiplus.Rect* rect, uint flags, int format, Gdiplus.BitmapData* lockedBitmapData)
    {
        Gdiplus.Status b;
        Gdiplus.Status c = GdipBitmapLockBits((Gdiplus.GpBitmap*)(*((int*)a + 1)), rect, flags, format, lockedBitmapData);
        // Only the failure branch writes word 2, so the last-error word keeps any previous failure
        // after a successful lock.
        if (c != Gdiplus.Status.Ok)
        {
            (*((int*)a + 2)) = (int)c;
            b = c;
        }
        else
        {
            b = Gdiplus.Status.Ok;
        }
        return b;
    }

    /// <summary>
    /// Unlocking uses the BitmapData filled by the matching BitmapLockBits call and follows the
    /// same rule of recording only a failing status in word 2.
    /// </summary>
    unsafe internal static Gdiplus.Status BitmapUnlockBits (Gdiplus.Bitmap* a, Gdiplus.BitmapData* lockedBitmapData)
    {
        Gdiplus.Status b;
        Gdiplus.Status c = GdipBitmapUnlockBits((Gdiplus.GpBitmap*)(*((int*)a + 1)), lockedBitmapData);
        if (c != Gdiplus.Status.Ok)
        {
            (*((int*)a + 2)) = (int)c;
            b = c;
        }
        else
        {
            b = Gdiplus.Status.Ok;
        }
        return b;
    }

    /// <summary>
    /// Sets the bitmap's horizontal and vertical resolution through the native bitmap in word 1;
    /// failures are stored in word 2 and returned.
    /// </summary>
    unsafe internal static Gdiplus.Status BitmapSetResolution (Gdiplus.Bitmap* a, float xdpi, float ydpi)
    {
        Gdiplus.Status b;
        Gdiplus.Status c = GdipBitmapSetResolution((Gdiplus.GpBitmap*)(*((int*)a + 1)), xdpi, ydpi);
        if (c != Gdiplus.Status.Ok)
        {
            (*((int*)a + 2)) = (int)c;
            b = c;
        }
        else
        {
            b = Gdiplus.Status.Ok;
        }
        return b;
    }

    /// <summary>
    /// Copies only word 1 from b into a; word 0 of a is not written here.
    /// </summary>
    unsafe internal static CSeperation* CSeperationCopyConstruct (CSeperation* a, CSeperation* b)
    {
        (*((int*)a + 1)) = (*((int*)b + 1));
        return a;
    }

    /// <summary>
    /// Runs the destructor first, then frees the storage only when bit 0 of b is set. Example: b =
    /// 1 destroys and frees, b = 0 only destroys. The same pointer is returned either way.
    /// </summary>
    unsafe internal static void* CSeperationScalarDelete (CSeperation* a, uint b)
    {
        CSeperationDestroy(a);
        if ((b & 1u) != 0u) delete((void*)a);
        return (void*)a;
    }

    /// <summary>
    /// Same shape as the separation copy: only word 1 is copied from b, word 0 of a is left as it
    /// is.
    /// </summary>
    unsafe internal static CICCProfile* CICCProfileCopyConstruct (CICCProfile* a, CICCProfile* b)
    {
        (*((int*)a + 1)) = (*((int*)b + 1));
        return a;
    }

    /// <summary>
    /// Destroys the profile and frees it only when bit 0 of b is set, returning the original
    /// pointer.
    /// </summary>
    unsafe internal static void* CICCProfileScalarDelete (CICCProfile* a, uint b)
    {
        CICCProfileDestroy(a);
        if ((b & 1u) != 0u) delete((void*)a);
        return (void*)a;
    }

    /// <summary>
    /// Word 1 of a color space holds its wrapper pointer, which is returned as-is and may be null.
    /// </summary>
    unsafe internal static CColorSpace_wrapper* CColorSpaceGetWrapper (CColorSpace* a)
        => (CColorSpace_wrapper*)(*((int*)a + 1));

    /// <summary>
    /// Copies the manager's word 1 from b; word 0 of a is not written.
    /// </summary>
    unsafe internal static CColorManager* CColorManagerCopyConstruct (CColorManager* a, CColorManager* b)
    {
        (*((int*)a + 1)) = (*((int*)b + 1));
        return a;
    }

    /// <summary>
    /// Frees the wrapper's handle through CColorManagerWrapperDestroy, then deletes the storage if
    /// bit 0 of b is set.
    /// </summary>
    unsafe internal static void* CColorManagerWrapperScalarDelete (CColorManager_wrapper* a, uint b)
    {
        CColorManagerWrapperDestroy(a);
        if ((b & 1u) != 0u) delete((void*)a);
        return (void*)a;
    }

    /// <summary>
    /// Returns the shared colorManager field, so every caller gets the same pointer.
    /// </summary>
    unsafe internal static CColorManager* GetColorManager ()
        => colorManager;

    /// <summary>
    /// Frees the ColorManager handle and clears word 0 so the slot holds no handle value
    /// afterwards.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static void GcRootColorManager_Destroy (gcroot_ColorManager* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Free();
        (*((int*)a)) = 0;
    }

    /// <summary>
    /// Casts the handle's target to ColorManager; a slot assigned null returns null.
    /// </summary>
    unsafe internal static ColorManager GcRootColorManager_Target (gcroot_ColorManager* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        return (ColorManager)c.Target;
    }

    /// <summary>
    /// Frees the ColorSpace handle in word 0 and zeroes the word.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static void GcRootColorSpace_Destroy (gcroot_ColorSpace* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Free();
        (*((int*)a)) = 0;
    }

    /// <summary>
    /// Reads the handle in word 0 and returns its target cast to ColorSpace.
    /// </summary>
    unsafe internal static ColorSpace GcRootColorSpace_Target (gcroot_ColorSpace* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        return (ColorSpace)c.Target;
    }

    /// <summary>
    /// The count is in word 2 and the element buffer pointer is in word 1; notifications take 4
    /// bytes each. The buffer address is read only after CNotificationArraySetSize grows the array,
    /// because growing may move the buffer. A negative count throws before anything changes.
    /// Example: with count 3, the array grows to 4 and the new element lands at index 3, which is
    /// returned.
    /// </summary>
    unsafe internal static int NotificationArrayAdd (CArray_CNotification* a, CNotification* newElement)
    {
        var _At = (*((int*)a + 2));
        if (_At < 0) AfxThrowInvalidArgException();
        CNotificationArraySetSize(a, ((int)(_At + 1)), -1);
        CNotificationAssign((CNotification*)(_At * 4 + (*((int*)a + 1))), newElement);
        return (int)(_At);
    }

    /// <summary>
    /// Follows the same steps as NotificationArrayAdd, but each color space takes 8 bytes, so
    /// element n starts at buffer + 8n. Example: count 2 grows to 3 and the new color space is
    /// assigned at byte offset 16, and 2 is returned.
    /// </summary>
    unsafe internal static int ColorSpaceArrayAdd (CArray_CColorSpace* a, CColorSpace* newElement)
    {
        var _At = (*((int*)a + 2));
        if (_At < 0) AfxThrowInvalidArgException();
        CColorSpaceArraySetSize(a, ((int)(_At + 1)), -1);
        // The buffer address in word 1 is read after SetSize, because growing can move the buffer.
        CColorSpaceOperatorAssign((CColorSpace*)(_At * 8 + (*((int*)a + 1))), newElement);
        return (int)(_At);
    }

    /// <summary>
    /// Runs CNotificationDestroy, which releases the wrapper, and frees the notification itself
    /// only when bit 0 of b is set.
    /// </summary>
    unsafe internal static void* CNotificationScalarDelete (CNotification* a, uint b)
    {
        CNotificationDestroy(a);
        if ((b & 1u) != 0u) delete((void*)a);
        return (void*)a;
    }

    /// <summary>
    /// A negative index throws; an index at or past the count grows the array to nIndex + 1 first.
    /// Example: count 2 and nIndex 5 give size 6 with slot 5 assigned; nIndex 1 just overwrites
    /// slot 1 with no resize.
    /// </summary>
    unsafe internal static void NotificationArraySetAtGrow (CArray_CNotification* a, int nIndex, CNotification* newElement)
    {
        if (nIndex < 0) AfxThrowInvalidArgException();
        if (nIndex >= (*((int*)a + 2))) CNotificationArraySetSize(a, ((int)(nIndex + 1)), -1);
        // The element address is computed after any resize, since growing can move the
        // 4-byte-per-element buffer held in word 1.
        CNotificationAssign((CNotification*)(nIndex * 4 + (*((int*)a + 1))), newElement);
    }

    /// <summary>
    /// Same grow-then-assign rule for color spaces, with an 8-byte stride when locating element
    /// nIndex.
    /// </summary>
    unsafe internal static void ColorSpaceArraySetAtGrow (CArray_CColorSpace* a, int nIndex, CColorSpace* newElement)
    {
        if (nIndex < 0) AfxThrowInvalidArgException();
        if (nIndex >= (*((int*)a + 2))) CColorSpaceArraySetSize(a, ((int)(nIndex + 1)), -1);
        CColorSpaceOperatorAssign((CColorSpace*)(nIndex * 8 + (*((int*)a + 1))), newElement);
    }

    /// <summary>
    /// Wraps memcpy_s and maps its return code to exceptions: 0 and 80 return normally, 12 calls
    /// the memory-exception thrower first, and 22, 34 and every other code call the
    /// invalid-argument thrower.
    /// </summary>
    unsafe internal static void CheckedMemcpy (void* _S1, uint _S1max, void* _S2, uint _N)
    {
        switch ((memcpy_s(_S1, _S1max, _S2, _N)))
        {
            case 0:
            case 80:
                break;

            case 12:
                AfxThrowMemoryException();
                AfxThrowInvalidArgException();
                AfxThrowInvalidArgException();
                break;

            case 22:
            case 34:
                AfxThrowInvalidArgException();
                AfxThrowInvalidArgException();
                break;

            default:
                AfxThrowInvalidArgException();
                break;
        }
    }

    /// <summary>
    /// Uses the same code mapping as CheckedMemcpy but returns a value: 0 and 80 come back
    /// unchanged, and for codes handled by a throw call the listed return follows that call.
    /// </summary>
    static internal int AfxCrtErrorCheck (int error)
    {
        switch (error)
        {
            case 0:
            case 80:
                return (int)error;

            case 12:
                AfxThrowMemoryException();
                AfxThrowInvalidArgException();
                return (int)error;

            case 22:
            case 34:
                AfxThrowInvalidArgException();
                return (int)error;

            default:
                AfxThrowInvalidArgException();
                return 0;
        }
    }

    unsafe internal static void delete (void* a, void* b)
    {
    }

    /// <summary>
    /// Placement new: no memory is allocated and the given address is returned for construction in
    /// place.
    /// </summary>
    unsafe internal static void* @new (uint __unnamed000, void* _Where)
        => _Where;

    /// <summary>
    /// Frees the ColorManager wrapper's handle from word 0 and clears the word; the wrapper's own
    /// storage is freed by the scalar-delete helper.
    /// </summary>
    unsafe internal static void CColorManagerWrapperDestroy (CColorManager_wrapper* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Free();
        (*((int*)a)) = 0;
    }

    /// <summary>
    /// Starts the slot with a handle whose target is null, ready for GcRootColorManager_Assign.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static gcroot_ColorManager* GcRootColorManager_Construct (gcroot_ColorManager* a)
    {
        IntPtr b = (IntPtr)GCHandle.Alloc((object)null);
        (*((int*)a)) = (int)b.ToPointer();
        return a;
    }

    /// <summary>
    /// Roots the ColorManager already held by r under a fresh handle, so the two slots are freed
    /// separately.
    /// </summary>
    unsafe internal static gcroot_ColorManager* GcRootColorManager_Construct (gcroot_ColorManager* a, gcroot_ColorManager* r)
    {
        GCHandle d = (GCHandle)new IntPtr(*((int*)r));
        IntPtr c = (IntPtr)GCHandle.Alloc(d.Target);
        (*((int*)a)) = (int)c.ToPointer();
        return a;
    }

    /// <summary>
    /// Retargets the existing handle in word 0 to t without allocating; the slot must already be
    /// constructed.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static gcroot_ColorManager* GcRootColorManager_Assign (gcroot_ColorManager* a, ColorManager t)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Target = (object)t;
        return a;
    }

    /// <summary>
    /// Releases the color space wrapper's handle, then frees its storage if bit 0 of b is set.
    /// </summary>
    unsafe internal static void* CColorSpaceWrapperScalarDelete (CColorSpace_wrapper* a, uint b)
    {
        CColorSpaceWrapperDestroy(a);
        if ((b & 1u) != 0u) delete((void*)a);
        return (void*)a;
    }

    unsafe internal static void ReadColorSpacesFromFile (char* pcFilename, CArray_CColorSpace* out_colorspaces)
    {
    }

    /// <summary>
    /// Returns the ColorSpace held by the handle in word 0; Deref and Target behave the same.
    /// </summary>
    unsafe internal static ColorSpace GcRootColorSpace_Deref (gcroot_ColorSpace* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        return (ColorSpace)c.Target;
    }

    /// <summary>
    /// Frees the wrapper's GCHandle from word 0 and then zeroes that word.
    /// </summary>
    unsafe internal static void CColorSpaceWrapperDestroy (CColorSpace_wrapper* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Free();
        (*((int*)a)) = 0;
    }

    /// <summary>
    /// Allocates an empty handle for a ColorSpace slot and stores its value in word 0.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static gcroot_ColorSpace* GcRootColorSpace_Construct (gcroot_ColorSpace* a)
    {
        IntPtr b = (IntPtr)GCHandle.Alloc((object)null);
        (*((int*)a)) = (int)b.ToPointer();
        return a;
    }

    /// <summary>
    /// Gives a its own handle to the ColorSpace referenced by r, independent of r's handle.
    /// </summary>
    unsafe internal static gcroot_ColorSpace* GcRootColorSpace_Construct (gcroot_ColorSpace* a, gcroot_ColorSpace* r)
    {
        GCHandle d = (GCHandle)new IntPtr(*((int*)r));
        IntPtr c = (IntPtr)GCHandle.Alloc(d.Target);
        (*((int*)a)) = (int)c.ToPointer();
        return a;
    }

    /// <summary>
    /// Points the existing ColorSpace handle at t; earlier copies of word 0 also see the change.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static gcroot_ColorSpace* GcRootColorSpace_Assign (gcroot_ColorSpace* a, ColorSpace t)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Target = (object)t;
        return a;
    }

    /// <summary>
    /// Releases the ICC profile wrapper's handle and then frees the wrapper if bit 0 of b is set.
    /// </summary>
    unsafe internal static void* CICCProfileWrapperScalarDelete (CICCProfile_wrapper* a, uint b)
    {
        CICCProfileWrapperDestroy(a);
        if ((b & 1u) != 0u) delete((void*)a);
        return (void*)a;
    }

    /// <summary>
    /// Frees the ICCProfile handle in word 0 and zeroes the word.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static void GcRootICCProfile_Destroy (gcroot_ICCProfile* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Free();
        (*((int*)a)) = 0;
    }

    /// <summary>
    /// Casts the handle's target to ICCProfile; an empty slot yields null.
    /// </summary>
    unsafe internal static ICCProfile GcRootICCProfile_Target (gcroot_ICCProfile* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        return (ICCProfile)c.Target;
    }

    /// <summary>
    /// Appends by using the current count from word 2 as the index, so CStringArraySetAtGrow always
    /// grows by one. Example: count 4 stores the string at index 4 and returns 4.
    /// </summary>
    unsafe internal static int StringArrayAdd (CStringArray* a, CStringT* newElement)
    {
        var _Pos = (*((int*)a + 2));
        CStringArraySetAtGrow(a, ((int)(_Pos)), newElement);
        return (int)(_Pos);
    }

    /// <summary>
    /// Frees the ICC profile wrapper's handle in word 0 and clears the word.
    /// </summary>
    unsafe internal static void CICCProfileWrapperDestroy (CICCProfile_wrapper* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Free();
        (*((int*)a)) = 0;
    }

    /// <summary>
    /// Allocates a handle with a null target for an ICCProfile slot.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static gcroot_ICCProfile* GcRootICCProfile_Construct (gcroot_ICCProfile* a)
    {
        IntPtr b = (IntPtr)GCHandle.Alloc((object)null);
        (*((int*)a)) = (int)b.ToPointer();
        return a;
    }

    /// <summary>
    /// Roots r's ICCProfile again under a new handle stored in a.
    /// </summary>
    unsafe internal static gcroot_ICCProfile* GcRootICCProfile_Construct (gcroot_ICCProfile* a, gcroot_ICCProfile* r)
    {
        GCHandle d = (GCHandle)new IntPtr(*((int*)r));
        IntPtr c = (IntPtr)GCHandle.Alloc(d.Target);
        (*((int*)a)) = (int)c.ToPointer();
        return a;
    }

    /// <summary>
    /// Changes the target of the handle already stored in word 0 to t.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static gcroot_ICCProfile* GcRootICCProfile_Assign (gcroot_ICCProfile* a, ICCProfile t)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Target = (object)t;
        return a;
    }

    /// <summary>
    /// The converter helpers touch no memory: copy and default construction return a, and
    /// destruction does nothing.
    /// </summary>
    unsafe internal static CLayoutSizeDescriptionConverter* CLayoutSizeDescriptionConverterCopyConstruct (CLayoutSizeDescriptionConverter* a, CLayoutSizeDescriptionConverter* b)
        => a;

    unsafe internal static CLayoutSizeDescriptionConverter* CLayoutSizeDescriptionConverterConstruct (CLayoutSizeDescriptionConverter* a)
        => a;

    unsafe internal static void CLayoutSizeDescriptionConverterDestroy (CLayoutSizeDescriptionConverter* a)
    {
    }

    /// <summary>
    /// Copies every native description into a new managed array and installs it in
    /// LayoutSizeDescriptionConverter.Descriptions. Elements are 4 bytes apart from the buffer in
    /// word 1. Example: count 3 converts items 0, 1 and 2; count 0 installs an empty array.
    /// </summary>
    unsafe internal static void SetLayoutSizeDescriptions (CArray_CString* arrDescriptions)
    {
        int _Pos;
        var _Count = (*((int*)arrDescriptions + 2));
        // The managed array is sized from the count read before the loop.
        string[] _LayoutSizeDescriptionConverter_Descriptions_tmp = new string[_Count];
        _Pos = 0;
        if (0 < _Count)
        {
            do
            {
                // Each read is bounds-checked against the current count; an out-of-range position
                // calls the invalid-argument thrower and leaves the loop.
                if (_Pos < 0 || _Pos >= _Count)
                {
                    AfxThrowInvalidArgException();
                    break;
                }
                CStringT* _At = (CStringT*)(_Pos * 4 + (*((int*)arrDescriptions + 1)));
                _LayoutSizeDescriptionConverter_Descriptions_tmp.SetValue((object)(new string(CSimpleStringGetString((CSimpleStringT*)_At))), ((int)(_Pos)));
                ++_Pos;
                // The count is read again after each item, and the loop's end test uses this fresh
                // value.
                _Count = (*((int*)arrDescriptions + 2));
            }
            while (_Pos < _Count);
        }
        // The array replaces the previous descriptions even when the source was empty.
        LayoutSizeDescriptionConverter.Descriptions = _LayoutSizeDescriptionConverter_Descriptions_tmp;
    }

    /// <summary>
    /// Word 2 of the string array holds its element count.
    /// </summary>
    unsafe internal static int DescriptionArrayGetCount (CArray_CString* a)
        => (*((int*)a + 2));

    /// <summary>
    /// Returns a pointer into the 4-byte-per-element buffer only for 0 &lt;= nIndex &lt; count;
    /// other indexes go to the invalid-argument thrower, with null returned after it.
    /// </summary>
    unsafe internal static CStringT* DescriptionArrayGetAt (CArray_CString* a, int nIndex)
    {
        if (nIndex >= 0 && nIndex < (*((int*)a + 2)))
            return (CStringT*)(nIndex * 4 + (*((int*)a + 1)));
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// The callback-handler copy helpers copy nothing and return a.
    /// </summary>
    unsafe internal static IPropertiesBaseCallbackHandler* PropertiesBaseCallbackHandlerCopyConstruct (IPropertiesBaseCallbackHandler* a, IPropertiesBaseCallbackHandler* b)
        => a;

    unsafe internal static IPluginPropertiesBaseCallbackHandler* PluginPropertiesBaseCallbackHandlerCopyConstruct (IPluginPropertiesBaseCallbackHandler* a, IPluginPropertiesBaseCallbackHandler* b)
        => a;

    unsafe internal static ILibraryPSMailAPICallbackHandler* LibraryPSMailAPICallbackHandlerCopyConstruct (ILibraryPSMailAPICallbackHandler* a, ILibraryPSMailAPICallbackHandler* b)
        => a;

    /// <summary>
    /// The wrapper is one word, its GCHandle. If CLibraryPSMailAPIWrapperConstruct throws,
    /// _IgnoredError stays false and the finally frees the raw storage, so nothing leaks. On
    /// success the wrapper is kept and owned by a. A null allocation stores null in a.
    /// </summary>
    unsafe internal static CLibraryPSMailAPI* CLibraryPSMailAPIConstruct (CLibraryPSMailAPI* a, ILibraryPSMailAPICallbackHandler* pCallbackHandler)
    {
        var _Result_tmp = (CLibraryPSMailAPI_wrapper*)@new(4u);
        bool _IgnoredError = false;
        CLibraryPSMailAPI_wrapper* _Result;
        try
        {
            _Result = ((_Result_tmp != null) ? CLibraryPSMailAPIWrapperConstruct(_Result_tmp, pCallbackHandler) : null);
            _IgnoredError = true;
        }
        finally
        {
            if (!_IgnoredError) delete((void*)_Result_tmp);
        }
        (*((int*)a)) = (int)_Result;
        return a;
    }

    /// <summary>
    /// Word 0 holds the wrapper pointer; a null pointer means nothing was constructed, so nothing
    /// is freed. Otherwise the wrapper's handle is released before its storage is deleted.
    /// </summary>
    unsafe internal static void CLibraryPSMailAPIDestroy (CLibraryPSMailAPI* a)
    {
        var _Object = (CLibraryPSMailAPI_wrapper*)(*((int*)a));
        if (_Object != null)
        {
            CLibraryPSMailAPIWrapperDestroy(_Object);
            delete((void*)_Object);
        }
    }

    /// <summary>
    /// Releases the wrapper's handle, then frees its storage if bit 0 of b is set.
    /// </summary>
    unsafe internal static void* CLibraryPSMailAPIWrapperScalarDelete (CLibraryPSMailAPI_wrapper* a, uint b)
    {
        CLibraryPSMailAPIWrapperDestroy(a);
        if ((b & 1u) != 0u) delete((void*)a);
        return (void*)a;
    }

    /// <summary>
    /// Returns the wrapper pointer stored in word 0, null if construction produced none.
    /// </summary>
    unsafe internal static CLibraryPSMailAPI_wrapper* CLibraryPSMailAPIGetWrapper (CLibraryPSMailAPI* a)
        => (CLibraryPSMailAPI_wrapper*)(*((int*)a));

    internal static void InitializeLibrary ()
        => Library_PSMailAPI.Initialize();

    internal static void RefreshPropertyGrid ()
        => PropertyGridEx.RefreshPropertyGrid();

    /// <summary>
    /// The metric unit crosses the native boundary as an int, cast from and back to the MetricUnit
    /// enum.
    /// </summary>
    internal static int GetMetricUnit ()
        => (int)(GLOBALS.MetricUnit);

    internal static void SetMetricUnit (int value)
        => GLOBALS.MetricUnit = (MetricUnit)value;

    /// <summary>
    /// Copies the native characters into a new managed string, so the setting does not point into
    /// native memory.
    /// </summary>
    unsafe internal static void SetLanguageCode (CStringT* strLanguageCode)
        => GLOBALS.LanguageCode = new string(CSimpleStringGetString((CSimpleStringT*)strLanguageCode));

    /// <summary>
    /// Frees the library wrapper's handle in word 0 and zeroes the word before the storage is
    /// released.
    /// </summary>
    unsafe internal static void CLibraryPSMailAPIWrapperDestroy (CLibraryPSMailAPI_wrapper* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Free();
        (*((int*)a)) = 0;
    }

    /// <summary>
    /// Allocates an empty handle for the event dispatcher slot, to be filled by
    /// GcRootEventDispatcher_Assign.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static gcroot_EventDispatcher_LibraryPSMailAPI* GcRootEventDispatcher_Construct (gcroot_EventDispatcher_LibraryPSMailAPI* a)
    {
        IntPtr b = (IntPtr)GCHandle.Alloc((object)null);
        (*((int*)a)) = (int)b.ToPointer();
        return a;
    }

    /// <summary>
    /// Frees the dispatcher handle and clears word 0.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static void GcRootEventDispatcher_Destroy (gcroot_EventDispatcher_LibraryPSMailAPI* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Free();
        (*((int*)a)) = 0;
    }

    /// <summary>
    /// Retargets the existing dispatcher handle to t without allocating a new one.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static gcroot_EventDispatcher_LibraryPSMailAPI* GcRootEventDispatcher_Assign (gcroot_EventDispatcher_LibraryPSMailAPI* a, EventDispatcher_LibraryPSMailAPI t)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Target = (object)t;
        return a;
    }

    /// <summary>
    /// A zero word 0 means no wrapper, so CNotificationDestroy skips this object.
    /// </summary>
    unsafe internal static CNotification* CNotificationConstruct (CNotification* a)
    {
        (*((int*)a)) = (int)(0);
        return a;
    }

    /// <summary>
    /// Word 0 is cleared before CNotificationOperatorAssign runs, so the copy starts from an empty
    /// wrapper pointer rather than uninitialized memory.
    /// </summary>
    unsafe internal static CNotification* CNotificationConstruct (CNotification* a, CNotification* b)
    {
        (*((int*)a)) = 0;
        CNotificationOperatorAssign(a, b);
        return a;
    }

    /// <summary>
    /// Takes over the given wrapper pointer; the notification then owns it and CNotificationDestroy
    /// frees it.
    /// </summary>
    unsafe internal static CNotification* CNotificationConstruct (CNotification* a, CNotification_wrapper* pWrapper)
    {
        (*((int*)a)) = (int)pWrapper;
        return a;
    }

    /// <summary>
    /// Frees the wrapper's handle and then its storage, skipping both when word 0 is zero.
    /// </summary>
    unsafe internal static void CNotificationDestroy (CNotification* a)
    {
        var _Object = (CNotification_wrapper*)(*((int*)a));
        if (_Object != null)
        {
            CNotificationWrapperDestroy(_Object);
            delete((void*)_Object);
        }
    }

    /// <summary>
    /// Releases the notification wrapper's handle, then frees its storage if bit 0 of b is set.
    /// </summary>
    unsafe internal static void* CNotificationWrapperScalarDelete (CNotification_wrapper* a, uint b)
    {
        CNotificationWrapperDestroy(a);
        if ((b & 1u) != 0u) delete((void*)a);
        return (void*)a;
    }

    /// <summary>
    /// Negates CNotificationEquals, with the arguments passed in their given order.
    /// </summary>
    [ return: MarshalAs( UnmanagedType.U1 ) ]
    unsafe internal static bool CNotificationNotEquals (CNotification* a, CNotification* b)
        => !CNotificationEquals(a, b);

    /// <summary>
    /// Delegates the copy to CNotificationOperatorAssign and returns a for chained use.
    /// </summary>
    unsafe internal static CNotification* CNotificationAssign (CNotification* a, CNotification* b)
    {
        CNotificationOperatorAssign(a, b);
        return a;
    }

    /// <summary>
    /// Returns the wrapper pointer in word 0, which is null for a default-constructed notification.
    /// </summary>
    unsafe internal static CNotification_wrapper* CNotificationGetWrapper (CNotification* a)
        => (CNotification_wrapper*)(*((int*)a));

    /// <summary>
    /// CStringCompare returns 0 only when the strings match. StringNotEquals tests the same result for
    /// non-zero.
    /// </summary>
    [ return: MarshalAs( UnmanagedType.U1 ) ]
    unsafe internal static bool StringEquals (CStringT* str1, CStringT* str2)
        => CStringCompare(str1, CSimpleStringGetString((CSimpleStringT*)str2)) == 0;

    /// <summary>
    /// Frees the Notification handle and clears word 0.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static void GcRootNotification_Destroy (gcroot_Notification* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Free();
        (*((int*)a)) = 0;
    }

    /// <summary>
    /// Casts the handle's target to Notification; an unassigned slot yields null.
    /// </summary>
    unsafe internal static Notification GcRootNotification_Target (gcroot_Notification* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        return (Notification)c.Target;
    }

    /// <summary>
    /// Frees the notification wrapper's handle and zeroes word 0; the storage is released
    /// separately.
    /// </summary>
    unsafe internal static void CNotificationWrapperDestroy (CNotification_wrapper* a)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Free();
        (*((int*)a)) = 0;
    }

    /// <summary>
    /// Allocates a null-target handle for a Notification slot.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static gcroot_Notification* GcRootNotification_Construct (gcroot_Notification* a)
    {
        IntPtr b = (IntPtr)GCHandle.Alloc((object)null);
        (*((int*)a)) = (int)b.ToPointer();
        return a;
    }

    /// <summary>
    /// Roots r's Notification under a new handle so each slot owns its own handle.
    /// </summary>
    unsafe internal static gcroot_Notification* GcRootNotification_Construct (gcroot_Notification* a, gcroot_Notification* r)
    {
        GCHandle d = (GCHandle)new IntPtr(*((int*)r));
        IntPtr c = (IntPtr)GCHandle.Alloc(d.Target);
        (*((int*)a)) = (int)c.ToPointer();
        return a;
    }

    /// <summary>
    /// Changes the target of the handle already stored in word 0 to t.
    /// </summary>
    [DebuggerStepThrough]
    unsafe internal static gcroot_Notification* GcRootNotification_Assign (gcroot_Notification* a, Notification t)
    {
        GCHandle c = (GCHandle)new IntPtr(*((int*)a));
        c.Target = (object)t;
        return a;
    }

    /// <summary>
    /// Like the layout converter, the page-size converter helpers copy and construct nothing and
    /// destroy nothing.
    /// </summary>
    unsafe internal static CPageSizeDescriptionConverter* CPageSizeDescriptionConverterCopyConstruct (CPageSizeDescriptionConverter* a, CPageSizeDescriptionConverter* b)
        => a;

    unsafe internal static CPageSizeDescriptionConverter* CPageSizeDescriptionConverterConstruct (CPageSizeDescriptionConverter* a)
        => a;

    unsafe internal static void CPageSizeDescriptionConverterDestroy (CPageSizeDescriptionConverter* a)
    {
    }
}
