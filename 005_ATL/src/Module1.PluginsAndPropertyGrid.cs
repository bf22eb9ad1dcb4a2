/*
 * Connects native MFC-style objects to the managed plugin, property grid, separation, system
 * object and TIFF/EPS objects they stand for. A native object keeps a wrapper pointer in its first
 * slot. A wrapper or gcroot slot keeps a GCHandle stored as a pointer-sized value. The Init
 * functions allocate that handle, Set retargets it, Get and Dereference read its target, and Free
 * releases it and clears the slot. Property grid calls reach the managed control through the
 * wrapper's window, the control site at offset 80 and the handle at offset 240. The file also
 * copies native CString arrays into static description arrays and serializes arrays of property
 * pointers through CArchive.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualC.MFC;
using PelmeTec.Netherlands.ComponentModel;
using PelmeTec.Netherlands.Drawing;
using PelmeTec.Netherlands.PrintShopMail60.Plugins;
using PelmeTec.Netherlands.PrintShopMail60.Properties;
using PelmeTec.Netherlands.Windows.Forms;

internal partial class Module1
{
    /// <summary>
    /// Copies the native CString array into a new managed string array and publishes it as
    /// PageSizeDescriptionConverter.Descriptions. The element count is read from offset 8, and the
    /// elements lie 4 bytes apart from the address stored at offset 4. For a count of 3, indexes 0,
    /// 1 and 2 are filled from the characters CSimpleStringGetString returns. A count of zero skips
    /// the loop and publishes an empty array.
    /// </summary>
    internal static unsafe void SetPageSizeDescriptions(CArray_CString* arrDescriptions)
    {
        int num = 0;
        int num2 = *(int*)((byte*)arrDescriptions + 8);
        string[] array = new string[num2];
        if (0 < num2)
        {
            do
            {
                // This is a bounds check in the form CArray element access uses; the break ends
                // the loop if AfxThrowInvalidArgException returns.
                if (num < 0 || num >= num2)
                {
                    AfxThrowInvalidArgException();
                    break;
                }
                ATL.CStringT* pointer = (ATL.CStringT*)(num * 4 + *(int*)((byte*)arrDescriptions + 4));
                array.SetValue(new string(CSimpleStringGetString((ATL.CSimpleStringT*)pointer)), num);
                num = num + 1;
                // The loop condition compares against the count as it stands after each element.
                num2 = *(int*)((byte*)arrDescriptions + 8);
            }
            while (num < num2);
        }
        // The static is assigned only after the loop has filled the array, so readers of
        // Descriptions never see a partly filled array.
        PageSizeDescriptionConverter.Descriptions = array;
    }

    /// <summary>
    /// The copy, construct and destroy functions for the paper tray converter touch no memory, and
    /// each returns the target unchanged where it returns anything.
    /// </summary>
    internal static unsafe CPaperTrayNameConverter* CopyPaperTrayNameConverter(CPaperTrayNameConverter* a, CPaperTrayNameConverter* b)
    {
        return a;
    }

    internal static unsafe CPaperTrayNameConverter* ConstructPaperTrayNameConverter(CPaperTrayNameConverter* a)
    {
        return a;
    }

    internal static unsafe void DestroyPaperTrayNameConverter(CPaperTrayNameConverter* a)
    {
    }

    /// <summary>
    /// This is the same copy as SetPageSizeDescriptions, but the result goes to
    /// PaperTrayNameConverter.Descriptions, so changes to one loop likely belong in both.
    /// </summary>
    internal static unsafe void SetPaperTrayDescriptions(CArray_CString* arrDescriptions)
    {
        int num = 0;
        int num2 = *(int*)((byte*)arrDescriptions + 8);
        string[] array = new string[num2];
        if (0 < num2)
        {
            do
            {
                if (num < 0 || num >= num2)
                {
                    AfxThrowInvalidArgException();
                    break;
                }
                ATL.CStringT* pointer = (ATL.CStringT*)(num * 4 + *(int*)((byte*)arrDescriptions + 4));
                array.SetValue(new string(CSimpleStringGetString((ATL.CSimpleStringT*)pointer)), num);
                num = num + 1;
                num2 = *(int*)((byte*)arrDescriptions + 8);
            }
            while (num < num2);
        }
        PaperTrayNameConverter.Descriptions = array;
    }

    /// <summary>
    /// Copying the callback handler interface copies no fields and just returns the target.
    /// </summary>
    internal static unsafe IPsmPluginCallbackHandler* CopyPsmPluginCallbackHandler(IPsmPluginCallbackHandler* a, IPsmPluginCallbackHandler* b)
    {
        return a;
    }

    /// <summary>
    /// The native plugin library object is a single 4-byte slot holding the wrapper pointer. The
    /// wrapper is owned from here on and is released by DestroyPluginLibrary.
    /// </summary>
    internal static unsafe CPluginLibrary* ConstructPluginLibrary(CPluginLibrary* a, CPluginLibrary_wrapper* pWrapper)
    {
        *((int*)a) = (int)((void*)pWrapper);
        return a;
    }

    /// <summary>
    /// The managed handle is freed before the wrapper memory is deleted, because
    /// FreePluginLibraryWrapper reads the handle from that memory. A null slot leaves nothing to
    /// do.
    /// </summary>
    internal static unsafe void DestroyPluginLibrary(CPluginLibrary* a)
    {
        CPluginLibrary_wrapper* pointer = (CPluginLibrary_wrapper*)*(int*)a;
        if (pointer != null)
        {
            FreePluginLibraryWrapper(pointer);
            delete((void*)pointer);
        }
    }

    /// <summary>
    /// The handle is freed in every call. With bit 0 of flags set (flags 1), the wrapper memory is
    /// deleted as well; with flags 0 it is left to the caller. The pointer is returned either way.
    /// </summary>
    internal static unsafe void* DeletePluginLibraryWrapper(CPluginLibrary_wrapper* a, uint flags)
    {
        FreePluginLibraryWrapper(a);
        if ((flags & 1U) != 0U)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    internal static unsafe CPluginLibrary_wrapper* GetPluginLibraryWrapper(CPluginLibrary* a)
    {
        return (CPluginLibrary_wrapper*)*(int*)a;
    }

    /// <summary>
    /// The stored pointer-sized value is turned back into a GCHandle and freed, then the slot is
    /// cleared so it no longer refers to the freed handle.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static void FreePluginLibraryHandle(gcroot_PluginLibrary* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(void**)a = null;
    }

    /// <summary>
    /// The slot must already hold a handle from InitPluginLibraryHandle. A handle with no target
    /// yields null.
    /// </summary>
    internal unsafe static PluginLibrary GetPluginLibrary(gcroot_PluginLibrary* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        return (PluginLibrary)gchandle.Target;
    }

    /// <summary>
    /// The wrapper's first pointer-sized field holds a GCHandle, just as a gcroot slot does. This
    /// frees the handle and clears the field but leaves the wrapper memory in place.
    /// </summary>
    internal unsafe static void FreePluginLibraryWrapper(CPluginLibrary_wrapper* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(void**)a = null;
    }

    /// <summary>
    /// This allocates a normal handle with no target, so Set and Get work before any object is
    /// assigned. Each call allocates a handle that needs a matching Free.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static gcroot_PluginLibrary* InitPluginLibraryHandle(gcroot_PluginLibrary* a)
    {
        *(void**)a = (void*)((IntPtr)GCHandle.Alloc(null));
        return a;
    }

    /// <summary>
    /// This is the copy-initialisation form. It allocates a new handle to r's target instead of
    /// sharing r's handle, so the two slots can be freed independently.
    /// </summary>
    [SpecialName]
    internal unsafe static gcroot_PluginLibrary* InitPluginLibraryHandle(gcroot_PluginLibrary* a, gcroot_PluginLibrary* r)
    {
        IntPtr value = new IntPtr(*(void**)r);
        GCHandle gchandle = (GCHandle)value;
        *(void**)a = (void*)((IntPtr)GCHandle.Alloc(gchandle.Target));
        return a;
    }

    /// <summary>
    /// The existing handle is retargeted in place; no handle is allocated or freed, so the slot
    /// must already hold one.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static gcroot_PluginLibrary* SetPluginLibrary(gcroot_PluginLibrary* a, PluginLibrary t)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Target = t;
        return a;
    }

    /// <summary>
    /// The plugin manager's copy, construct and destroy functions do nothing. The state that
    /// GetPluginCount and ReloadPlugins use sits in the static PluginManager.
    /// </summary>
    internal unsafe static CPluginManager* CopyPluginManager(CPluginManager* a, CPluginManager* b)
    {
        return a;
    }

    internal unsafe static CPluginManager* ConstructPluginManager(CPluginManager* a)
    {
        return a;
    }

    internal unsafe static void DestroyPluginManager(CPluginManager* a)
    {
    }

    internal static int GetPluginCount()
    {
        return PluginManager.Count;
    }

    internal static void ReloadPlugins()
    {
        PluginManager.Reload();
    }

    /// <summary>
    /// Unlike the other Init functions, this one allocates the handle directly to t instead of
    /// starting with no target.
    /// </summary>
    internal unsafe static gcroot_PluginManager* InitPluginManagerHandle(gcroot_PluginManager* a, PluginManager t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(void**)a = (void*)value;
        return a;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreePluginManagerHandle(gcroot_PluginManager* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(void**)a = null;
    }

    /// <summary>
    /// Both p and e are ignored; only the adjusted site pointer is passed on.
    /// </summary>
    internal unsafe static void ForwardToControlSite(CWinFormsControlSite* a, object p, EventArgs e)
    {
        // The incoming pointer is 236 bytes into the site object. Subtracting 236 gives the start
        // of the object that CWinFormsControlSiteOnHandleCreated expects.
        CWinFormsControlSiteOnHandleCreated((CWinFormsControlSite*)((byte*)a - 236));
    }

    /// <summary>
    /// This takes the same 236-byte step back to the enclosing site and detaches its window; p and
    /// e are unused.
    /// </summary>
    internal unsafe static void ForwardToOleControlSite(CWinFormsControlSite* a, object p, EventArgs e)
    {
        COleControlSiteDetachWindow((COleControlSite*)((byte*)a - 236));
    }

    /// <summary>
    /// CControlCreationInfoEx keeps the handle kind as an int at offset 0 and a GCHandle at offset
    /// 4. This retargets that handle to p and records hk. ConstructCreationInfo must have allocated
    /// the handle first.
    /// </summary>
    internal unsafe static void SetCreationInfoHandle(CControlCreationInfoEx* a, object p, CControlCreationInfo.HandleKind hk)
    {
        GCHandle gchandle = (GCHandle)((IntPtr)(*(int*)((byte*)a + 4)));
        gchandle.Target = p;
        *(int*)a = (int)hk;
    }

    /// <summary>
    /// The site keeps a GCHandle at offset 240 whose target is a CWinFormsEventsHelper, and the
    /// control is taken from its m_pControl field. A null control leads to
    /// AfxThrowInvalidArgException before the return.
    /// </summary>
    internal unsafe static Control GetControl(CWinFormsControlSite* a)
    {
        IntPtr value = new IntPtr(*(int*)((byte*)a + 240));
        GCHandle gchandle = (GCHandle)value;
        Control control = ((CWinFormsEventsHelper)gchandle.Target).m_pControl;
        value = new IntPtr(*(int*)((byte*)a + 240));
        gchandle = (GCHandle)value;
        if (gchandle.Target == null || control == null)
        {
            AfxThrowInvalidArgException();
        }
        return control;
    }

    /// <summary>
    /// The base construction runs first. Then an empty handle is placed at offset 4 for
    /// SetCreationInfoHandle to retarget and DestroyCreationInfo to free.
    /// </summary>
    internal unsafe static CControlCreationInfoEx* ConstructCreationInfo(CControlCreationInfoEx* a)
    {
        CControlCreationInfoConstruct((CControlCreationInfo*)a);
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(int*)((byte*)a + 4) = (int)value;
        return a;
    }

    /// <summary>
    /// Offset 4 is zeroed after the free, so no stale handle value is left in the object.
    /// </summary>
    internal unsafe static void DestroyCreationInfo(CControlCreationInfoEx* a)
    {
        GCHandle gchandle = (GCHandle)((IntPtr)(*(int*)((byte*)a + 4)));
        gchandle.Free();
        *(int*)((byte*)a + 4) = 0;
    }

    /// <summary>
    /// Copying the property grid callback handler interface copies no fields and returns the
    /// target.
    /// </summary>
    internal unsafe static IPropertyGridExCallbackHandler* CopyPropertyGridCallbackHandler(IPropertyGridExCallbackHandler* a, IPropertyGridExCallbackHandler* b)
    {
        return a;
    }

    internal unsafe static CPropertyGridEx* ConstructPropertyGrid(CPropertyGridEx* a)
    {
        // The 8-byte wrapper is allocated first and then initialised by
        // CPropertyGridExWrapperConstruct. The flag is set only after
        // CPropertyGridExWrapperConstruct returns. If CPropertyGridExWrapperConstruct throws, the
        // finally block releases the raw memory, and nothing is stored in the slot.
        CPropertyGridEx_wrapper* ptr = (CPropertyGridEx_wrapper*)@new(8u);
        CPropertyGridEx_wrapper* ptr2;
        bool flag = false;
        try
        {
            if (ptr != null)
            {
                ptr2 = CPropertyGridExWrapperConstruct(ptr);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr);
            }
        }
        *(void**)a = ptr2;
        return a;
    }

    /// <summary>
    /// This is the counterpart of ConstructPropertyGrid: the wrapper it placed in the first slot is
    /// torn down by CPropertyGridExWrapperDestroy and then its memory is deleted.
    /// </summary>
    internal unsafe static void DestroyPropertyGrid(CPropertyGridEx* a)
    {
        CPropertyGridEx_wrapper* ptr = (CPropertyGridEx_wrapper*)*(void**)a;
        if (ptr != null)
        {
            CPropertyGridExWrapperDestroy(ptr);
            delete((void*)ptr);
        }
    }

    /// <summary>
    /// The wrapper's contents are destroyed in every call; bit 0 of flags decides whether its
    /// memory is deleted too.
    /// </summary>
    internal unsafe static void* DeletePropertyGridWrapper(CPropertyGridEx_wrapper* a, uint flags)
    {
        CPropertyGridExWrapperDestroy(a);
        if ((flags & 1U) != 0U)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    /// <summary>
    /// Returns the wrapper pointer that ConstructPropertyGrid stored in the object's first slot.
    /// </summary>
    internal static unsafe CPropertyGridEx_wrapper* GetPropertyGridWrapper(CPropertyGridEx* a)
    {
        return (CPropertyGridEx_wrapper*)*(void**)a;
    }

    /// <summary>
    /// The path to the control runs from the wrapper's first field (the window), to the control
    /// site pointer at offset 80, to GetControl. The result is cast to PropertyGridEx before
    /// Refresh is called.
    /// </summary>
    internal unsafe static void RefreshGrid(CPropertyGridEx* a)
    {
        PropertyGridEx propertyGridEx = null;
        CWinFormsControlSite* ptr = *(CWinFormsControlSite**)((byte*)GetPropertyGridWindow((CPropertyGridEx_wrapper*)*(void**)a) + 80);
        if (ptr != null)
        {
            propertyGridEx = (PropertyGridEx)GetControl(ptr);
        }
        propertyGridEx.Refresh();
    }

    /// <summary>
    /// Any nonzero bShiftDown becomes true; for example, 4 gives true. The managed bool result goes
    /// back to native callers as 1 or 0.
    /// </summary>
    internal unsafe static int ProcessTab(CPropertyGridEx* a, int bShiftDown)
    {
        bool flag = bShiftDown != 0;
        PropertyGridEx propertyGridEx = null;
        CWinFormsControlSite* ptr = *(CWinFormsControlSite**)((byte*)GetPropertyGridWindow((CPropertyGridEx_wrapper*)*(void**)a) + 80);
        if (ptr != null)
        {
            propertyGridEx = (PropertyGridEx)GetControl(ptr);
        }
        return propertyGridEx.ProcessTab(flag) ? 1 : 0;
    }

    /// <summary>
    /// GetEventsHelper and DereferenceEventsHelper have identical bodies; both cast the handle's
    /// target to CWinFormsEventsHelper.
    /// </summary>
    internal unsafe static CWinFormsEventsHelper GetEventsHelper(gcroot_CWinFormsEventsHelper* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        return (CWinFormsEventsHelper)gchandle.Target;
    }

    internal unsafe static CWinFormsEventsHelper DereferenceEventsHelper(gcroot_CWinFormsEventsHelper* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        return (CWinFormsEventsHelper)gchandle.Target;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreePropertyGridDispatcherHandle(gcroot_EventDispatcher_PropertyGridEx* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(void**)a = null;
    }

    /// <summary>
    /// The slot must hold a handle from InitPropertyGridDispatcherHandle; a handle with no target
    /// yields null.
    /// </summary>
    internal unsafe static EventDispatcher_PropertyGridEx GetPropertyGridDispatcher(gcroot_EventDispatcher_PropertyGridEx* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        return (EventDispatcher_PropertyGridEx)gchandle.Target;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreePropertiesHandle(gcroot_PropertiesBase* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(void**)a = null;
    }

    internal unsafe static PropertiesBase GetProperties(gcroot_PropertiesBase* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        return (PropertiesBase)gchandle.Target;
    }

    /// <summary>
    /// Returns null when no site is attached at offset 80; otherwise returns the control found
    /// through GetControl.
    /// </summary>
    internal unsafe static PropertyGridEx GetPropertyGridControl(CWinFormsControl_PropertyGridEx* a)
    {
        PropertyGridEx propertyGridEx = null;
        CWinFormsControlSite* ptr = *(CWinFormsControlSite**)((byte*)a + 80);
        if (ptr != null)
        {
            propertyGridEx = (PropertyGridEx)GetControl(ptr);
        }
        return propertyGridEx;
    }

    /// <summary>
    /// The count lives at offset 8, the same place the CString array loops read it.
    /// </summary>
    internal unsafe static int GetElementCount(CArray_CPropertiesBasePtr* a)
    {
        return *(int*)((byte*)a + 8);
    }

    /// <summary>
    /// Returns the address of element nIndex, with elements 4 bytes apart from the buffer at offset
    /// 4; index 2 with buffer B gives B + 8. Any index outside 0 to count − 1, negative ones
    /// included, goes to AfxThrowInvalidArgException, and the null return is reached only if that
    /// call returns.
    /// </summary>
    internal unsafe static CPropertiesBase** GetElementAt(CArray_CPropertiesBasePtr* a, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((byte*)a + 8))
        {
            return (CPropertiesBase**)(nIndex * 4 + *(int*)((byte*)a + 4));
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// COleControlSiteOrWndDestroy runs in every call; memory is freed only when bit 0 of flags is
    /// set.
    /// </summary>
    internal unsafe static void* DeleteControlSiteOrWnd(COleControlSiteOrWnd* a, uint flags)
    {
        COleControlSiteOrWndDestroy(a);
        if ((flags & 1U) != 0U)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    /// <summary>
    /// The managed control's window handle is cast to the native HWND type. The control is reached
    /// through the same site at offset 80 as GetPropertyGridControl.
    /// </summary>
    internal unsafe static HWND__* GetPropertyGridHandle(CWinFormsControl_PropertyGridEx* a)
    {
        PropertyGridEx propertyGridEx = null;
        CWinFormsControlSite* ptr = *(CWinFormsControlSite**)((byte*)a + 80);
        if (ptr != null)
        {
            propertyGridEx = (PropertyGridEx)GetControl(ptr);
        }
        return (HWND__*)(void*)propertyGridEx.Handle;
    }

    /// <summary>
    /// Passing typeof(PropertyGridEx) makes CreateManagedControl build that control type inside the
    /// native window, and its int result is returned as is.
    /// </summary>
    internal unsafe static int CreatePropertyGridControl(CWinFormsControl_PropertyGridEx* a, uint dwStyle, tagRECT* rect, CWnd* pParentWnd, int nID)
    {
        return CreateManagedControl(a, typeof(PropertyGridEx), dwStyle, rect, pParentWnd, nID);
    }

    /// <summary>
    /// CRect holds left, top, right and bottom at offsets 0, 4, 8 and 12. The size is cx = right −
    /// left and cy = bottom − top, written into b. For example, left 10, top 20, right 110 and
    /// bottom 70 give a size of 100 by 50.
    /// </summary>
    internal unsafe static CSize* GetRectSize(CRect* a, CSize* b)
    {
        *(int*)b = *(int*)((byte*)a + 8) - *(int*)a;
        *(int*)((byte*)b + 4) = *(int*)((byte*)a + 12) - *(int*)((byte*)a + 4);
        return b;
    }

    internal unsafe static CSize* InitSize(CSize* a, int initCX, int initCY)
    {
        *(int*)a = initCX;
        *(int*)((byte*)a + 4) = initCY;
        return a;
    }

    /// <summary>
    /// The top-left point occupies the rect's first 8 bytes, so the rect pointer is reinterpreted
    /// without copying.
    /// </summary>
    internal unsafe static CPoint* GetTopLeft(CRect* a)
    {
        return (CPoint*)a;
    }

    internal unsafe static CSize* ConstructSize(CSize* a)
    {
        return a;
    }

    internal unsafe static CPoint* ConstructPoint(CPoint* a)
    {
        return a;
    }

    /// <summary>
    /// CopyRect fills a from srcRect, and a is returned for chaining.
    /// </summary>
    internal unsafe static CRect* CopyRectFrom(CRect* a, tagRECT* srcRect)
    {
        CopyRect((tagRECT*)a, srcRect);
        return a;
    }

    /// <summary>
    /// Reads the control site pointer at offset 80 of the window, the same offset the property grid
    /// functions use to find their site.
    /// </summary>
    internal unsafe static COleControlSite* GetControlSite(CWnd* a)
    {
        return *(COleControlSite**)((byte*)a + 80);
    }

    internal unsafe static tagRECT* RectAsTagRect(CRect* a)
    {
        return (tagRECT*)a;
    }

    /// <summary>
    /// The window handle sits at offset 32 of CWnd; GetWindowRect fills lpRect in screen
    /// coordinates.
    /// </summary>
    internal unsafe static void GetWindowRectangle(CWnd* a, tagRECT* lpRect)
    {
        GetWindowRect((HWND__*)*(void**)((byte*)a + 32), lpRect);
    }

    internal unsafe static CRect* ConstructRect(CRect* a)
    {
        return a;
    }

    /// <summary>
    /// The wrapper's first field is the pointer to its property grid window.
    /// </summary>
    internal unsafe static CWinFormsControl_PropertyGridEx* GetPropertyGridWindow(CPropertyGridEx_wrapper* a)
    {
        return *(CWinFormsControl_PropertyGridEx**)a;
    }

    [DebuggerStepThrough]
    internal unsafe static gcroot_EventDispatcher_PropertyGridEx* InitPropertyGridDispatcherHandle(gcroot_EventDispatcher_PropertyGridEx* a)
    {
        *(void**)a = (void*)((IntPtr)GCHandle.Alloc(null));
        return a;
    }

    [SpecialName]
    internal unsafe static gcroot_EventDispatcher_PropertyGridEx* InitPropertyGridDispatcherHandle(gcroot_EventDispatcher_PropertyGridEx* a, gcroot_EventDispatcher_PropertyGridEx* r)
    {
        IntPtr value = new IntPtr(*(void**)r);
        GCHandle gchandle = (GCHandle)value;
        *(void**)a = (void*)((IntPtr)GCHandle.Alloc(gchandle.Target));
        return a;
    }

    [DebuggerStepThrough]
    internal unsafe static gcroot_EventDispatcher_PropertyGridEx* SetPropertyGridDispatcher(gcroot_EventDispatcher_PropertyGridEx* a, EventDispatcher_PropertyGridEx t)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Target = t;
        return a;
    }

    /// <summary>
    /// Bit 0 of the archive word at offset 24 tells the direction. When it is clear, the archive is
    /// storing and the current count from offset 8 is written. When it is set, the archive is
    /// loading: the count is read and the array is resized with CPropertiesArraySetSize (grow-by
    /// −1) before any element is read.
    /// </summary>
    internal unsafe static void SerializePropertiesArray(CPropertiesArray* a, CArchive* ar)
    {
        if ((*(uint*)((byte*)ar + 24) & 1U) == 0U)
        {
            CArchiveWriteCount(ar, (uint)*(int*)((byte*)a + 8));
        }
        else
        {
            uint count = CArchiveReadCount(ar);
            CPropertiesArraySetSize(a, (int)count, -1);
        }
        // The buffer and count are read only after a possible resize, so loaded elements land in
        // storage of the new size.
        SerializeElements(ar, *(CPropertiesBase***)((byte*)a + 4), *(int*)((byte*)a + 8));
    }

    internal unsafe static void DestroyPropertyGridWindow(CWinFormsControl_PropertyGridEx* a)
    {
        CWndDestroy((CWnd*)a);
    }

    /// <summary>
    /// Moves the raw 4-byte pointer values in chunks, not the objects they point to. A count of 0
    /// with a null buffer is accepted and transfers nothing.
    /// </summary>
    internal unsafe static void SerializeElements(CArchive* ar, CPropertiesBase** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        if ((*(uint*)((byte*)ar + 24) & 1U) == 0U)
        {
            uint num = (uint)nCount;
            CPropertiesBase** ptr;
            if ((uint)nCount > 0U)
            {
                ptr = pElements;
                do
                {
                    uint num2;
                    // Each chunk holds at most 536870911 elements, so the chunk size times 4 (at
                    // most 2,147,483,644) still fits the int cast in the pointer step. For 5
                    // elements, one chunk of 20 bytes is written.
                    if (num < 536870911U)
                    {
                        num2 = num;
                    }
                    else
                    {
                        num2 = 536870911U;
                    }
                    CArchiveWrite(ar, (void*)ptr, num2 * 4U);
                    num -= num2;
                    ptr = (CPropertiesBase**)((byte*)ptr + (int)(num2 * 4U));
                }
                while (num > 0U);
            }
        }
        else
        {
            uint num = (uint)nCount;
            CPropertiesBase** ptr2 = pElements;
            if ((uint)nCount > 0U)
            {
                do
                {
                    uint num3;
                    if (num < 536870911U)
                    {
                        num3 = num;
                    }
                    else
                    {
                        num3 = 536870911U;
                    }
                    uint num4 = num3 * 4U;
                    // A short read throws an archive exception; the break ends the loop if that
                    // call returns.
                    if (CArchiveRead(ar, (void*)ptr2, num4) != num4)
                    {
                        AfxThrowArchiveException(3, 0);
                        break;
                    }
                    num -= num3;
                    ptr2 = (CPropertiesBase**)((byte*)ptr2 + (int)(num3 * 4U));
                }
                while (num > 0U);
            }
        }
    }

    /// <summary>
    /// Both EnableControl and DisableControl pass the HWND at offset 32 to EnableWindow, with 1 to
    /// enable and 0 to disable.
    /// </summary>
    internal unsafe static void EnableControl(CWnd* a)
    {
        EnableWindow((HWND__*)*(void**)((byte*)a + 32), 1);
    }

    internal unsafe static void DisableControl(CWnd* a)
    {
        EnableWindow((HWND__*)*(void**)((byte*)a + 32), 0);
    }

    /// <summary>
    /// This override exchanges no data with the dialog.
    /// </summary>
    internal unsafe static void DoDataExchange(CWnd* a, CDataExchange* pDX)
    {
    }

    internal unsafe static CObject* ConstructObject(CObject* a)
    {
        return a;
    }

    /// <summary>
    /// Any byte count other than nCount leads to an archive exception. A request for 0 bytes
    /// succeeds when the read returns 0.
    /// </summary>
    internal unsafe static void ReadExact(CArchive* a, void* lpBuf, uint nCount)
    {
        if (CArchiveRead(a, lpBuf, nCount) != nCount)
        {
            AfxThrowArchiveException(3, 0);
        }
    }

    /// <summary>
    /// The wrapper pointer goes into the first slot, and DestroyPsmPlugin later deletes it.
    /// </summary>
    internal unsafe static CPsmPlugin* ConstructPsmPlugin(CPsmPlugin* a, CPsmPlugin_wrapper* pWrapper)
    {
        *(void**)a = pWrapper;
        return a;
    }

    internal unsafe static void DestroyPsmPlugin(CPsmPlugin* a)
    {
        CPsmPlugin_wrapper* ptr = (CPsmPlugin_wrapper*)*(void**)a;
        if (ptr != null)
        {
            // CPsmPluginWrapperDestroy releases the wrapper's contents before its memory is
            // deleted. A null wrapper is skipped.
            CPsmPluginWrapperDestroy(ptr);
            delete((void*)ptr);
        }
    }

    /// <summary>
    /// CPsmPluginWrapperDestroy runs in every call; the memory is deleted only when bit 0 of flags
    /// is set.
    /// </summary>
    internal unsafe static void* DeletePsmPluginWrapper(CPsmPlugin_wrapper* a, uint flags)
    {
        CPsmPluginWrapperDestroy(a);
        if ((flags & 1U) != 0U)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    internal unsafe static CPsmPlugin_wrapper* GetPsmPluginWrapper(CPsmPlugin* a)
    {
        return (CPsmPlugin_wrapper*)*(void**)a;
    }

    /// <summary>
    /// The handler is forwarded to the wrapper in the first slot, so ConstructPsmPlugin must have
    /// run first.
    /// </summary>
    internal unsafe static void SetCallbackHandler(CPsmPlugin* a, IPsmPluginCallbackHandler* pCallbackHandler)
    {
        CPsmPluginWrapperSetCallbackHandler((CPsmPlugin_wrapper*)*(void**)a, pCallbackHandler);
    }

    /// <summary>
    /// Forwards the call to the wrapper stored by ConstructPsmPlugin.
    /// </summary>
    internal unsafe static void CallPsmPluginWrapper(CPsmPlugin* a)
    {
        CPsmPluginWrapperCall((CPsmPlugin_wrapper*)*(void**)a);
    }

    [DebuggerStepThrough]
    internal unsafe static void FreePsmPluginHandle(gcroot_PsmPlugin* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(void**)a = null;
    }

    /// <summary>
    /// GetPsmPlugin and DereferencePsmPlugin share the same body and return the handle's target as
    /// PsmPlugin.
    /// </summary>
    internal unsafe static PsmPlugin GetPsmPlugin(gcroot_PsmPlugin* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        return (PsmPlugin)gchandle.Target;
    }

    internal unsafe static PsmPlugin DereferencePsmPlugin(gcroot_PsmPlugin* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        return (PsmPlugin)gchandle.Target;
    }

    /// <summary>
    /// Width is right − left. An inverted rect gives a negative value; for example, left 50 and
    /// right 20 give −30.
    /// </summary>
    internal unsafe static int GetRectWidth(CRect* a)
    {
        return *(int*)((byte*)a + 8) - *(int*)a;
    }

    /// <summary>
    /// Height is bottom − top, read from offsets 12 and 4.
    /// </summary>
    internal unsafe static int GetRectHeight(CRect* a)
    {
        return *(int*)((byte*)a + 12) - *(int*)((byte*)a + 4);
    }

    [DebuggerStepThrough]
    internal unsafe static gcroot_PsmPlugin* InitPsmPluginHandle(gcroot_PsmPlugin* a)
    {
        *(void**)a = (void*)((IntPtr)GCHandle.Alloc(null));
        return a;
    }

    /// <summary>
    /// The new handle points at r's current target, so each slot must be freed separately.
    /// </summary>
    [SpecialName]
    internal unsafe static gcroot_PsmPlugin* InitPsmPluginHandle(gcroot_PsmPlugin* a, gcroot_PsmPlugin* r)
    {
        IntPtr value = new IntPtr(*(void**)r);
        GCHandle gchandle = (GCHandle)value;
        *(void**)a = (void*)((IntPtr)GCHandle.Alloc(gchandle.Target));
        return a;
    }

    [DebuggerStepThrough]
    internal unsafe static gcroot_PsmPlugin* SetPsmPlugin(gcroot_PsmPlugin* a, PsmPlugin t)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Target = t;
        return a;
    }

    /// <summary>
    /// The dispatcher handle starts with no target until SetPsmPluginDispatcher assigns one.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static gcroot_EventDispatcher_PsmPlugin* InitPsmPluginDispatcherHandle(gcroot_EventDispatcher_PsmPlugin* a)
    {
        *(void**)a = (void*)((IntPtr)GCHandle.Alloc(null));
        return a;
    }

    [SpecialName]
    internal unsafe static gcroot_EventDispatcher_PsmPlugin* InitPsmPluginDispatcherHandle(gcroot_EventDispatcher_PsmPlugin* a, gcroot_EventDispatcher_PsmPlugin* r)
    {
        IntPtr value = new IntPtr(*(void**)r);
        GCHandle gchandle = (GCHandle)value;
        *(void**)a = (void*)((IntPtr)GCHandle.Alloc(gchandle.Target));
        return a;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreePsmPluginDispatcherHandle(gcroot_EventDispatcher_PsmPlugin* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(void**)a = null;
    }

    [DebuggerStepThrough]
    internal unsafe static gcroot_EventDispatcher_PsmPlugin* SetPsmPluginDispatcher(gcroot_EventDispatcher_PsmPlugin* a, EventDispatcher_PsmPlugin t)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Target = t;
        return a;
    }

    internal unsafe static EventDispatcher_PsmPlugin GetPsmPluginDispatcher(gcroot_EventDispatcher_PsmPlugin* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        return (EventDispatcher_PsmPlugin)gchandle.Target;
    }

    /// <summary>
    /// The wrapper's handle is freed in every call; bit 0 of flags decides whether the wrapper
    /// memory is deleted.
    /// </summary>
    internal unsafe static void* DeleteSeperationWrapper(CSeperation_wrapper* a, uint flags)
    {
        FreeSeperationWrapper(a);
        if ((flags & 1U) != 0U)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeSeperationHandle(gcroot_Seperation* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(void**)a = null;
    }

    internal unsafe static Seperation GetSeperation(gcroot_Seperation* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        return (Seperation)gchandle.Target;
    }

    internal unsafe static Seperation DereferenceSeperation(gcroot_Seperation* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        return (Seperation)gchandle.Target;
    }

    /// <summary>
    /// Frees the GCHandle in the wrapper's first field and clears that field; the wrapper memory
    /// itself stays in place.
    /// </summary>
    internal unsafe static void FreeSeperationWrapper(CSeperation_wrapper* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(void**)a = null;
    }

    [DebuggerStepThrough]
    internal unsafe static gcroot_Seperation* InitSeperationHandle(gcroot_Seperation* a)
    {
        *(void**)a = (void*)((IntPtr)GCHandle.Alloc(null));
        return a;
    }

    [SpecialName]
    internal unsafe static gcroot_Seperation* InitSeperationHandle(gcroot_Seperation* a, gcroot_Seperation* r)
    {
        IntPtr value = new IntPtr(*(void**)r);
        GCHandle gchandle = (GCHandle)value;
        *(void**)a = (void*)((IntPtr)GCHandle.Alloc(gchandle.Target));
        return a;
    }

    [DebuggerStepThrough]
    internal unsafe static gcroot_Seperation* SetSeperation(gcroot_Seperation* a, Seperation t)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Target = t;
        return a;
    }

    /// <summary>
    /// Stores the wrapper pointer in the first slot; DestroySystemObject frees its handle and
    /// deletes it.
    /// </summary>
    internal unsafe static CSystemObject* ConstructSystemObject(CSystemObject* a, CSystemObject_wrapper* pWrapper)
    {
        *(void**)a = pWrapper;
        return a;
    }

    /// <summary>
    /// The handle is released before the wrapper memory, because FreeSystemObjectWrapper reads it
    /// from that memory. A null slot is skipped.
    /// </summary>
    internal unsafe static void DestroySystemObject(CSystemObject* a)
    {
        CSystemObject_wrapper* ptr = (CSystemObject_wrapper*)*(void**)a;
        if (ptr != null)
        {
            FreeSystemObjectWrapper(ptr);
            delete((void*)ptr);
        }
    }

    internal unsafe static void* DeleteSystemObjectWrapper(CSystemObject_wrapper* a, uint flags)
    {
        FreeSystemObjectWrapper(a);
        if ((flags & 1U) != 0U)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    internal unsafe static CSystemObject_wrapper* GetSystemObjectWrapper(CSystemObject* a)
    {
        return (CSystemObject_wrapper*)*(void**)a;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeObjectHandle(gcroot_Object* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(void**)a = null;
    }

    /// <summary>
    /// Returns the handle's target as an untyped object, with no cast.
    /// </summary>
    internal unsafe static object GetObject(gcroot_Object* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        return gchandle.Target;
    }

    internal unsafe static void FreeSystemObjectWrapper(CSystemObject_wrapper* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(void**)a = null;
    }

    [DebuggerStepThrough]
    internal unsafe static gcroot_Object* InitObjectHandle(gcroot_Object* a)
    {
        *(void**)a = (void*)((IntPtr)GCHandle.Alloc(null));
        return a;
    }

    [SpecialName]
    internal unsafe static gcroot_Object* InitObjectHandle(gcroot_Object* a, gcroot_Object* r)
    {
        IntPtr value = new IntPtr(*(void**)r);
        GCHandle gchandle = (GCHandle)value;
        *(void**)a = (void*)((IntPtr)GCHandle.Alloc(gchandle.Target));
        return a;
    }

    [DebuggerStepThrough]
    internal unsafe static gcroot_Object* SetObject(gcroot_Object* a, object t)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Target = t;
        return a;
    }

    /// <summary>
    /// Copies only the int at offset 4; everything else in a, including offset 0, is left as it
    /// was.
    /// </summary>
    internal unsafe static CTiffEps* CopyTiffEps(CTiffEps* a, CTiffEps* b)
    {
        *(int*)((byte*)a + 4) = *(int*)((byte*)b + 4);
        return a;
    }

    internal unsafe static void* DeleteTiffEps(CTiffEps* a, uint flags)
    {
        // CTiffEpsDestroy runs the cleanup first. Bit 0 of flags then decides whether the memory is
        // deleted too.
        CTiffEpsDestroy(a);
        if ((flags & 1U) != 0U)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    /// <summary>
    /// FreeTiffEpsWrapper releases the handle; the memory is deleted only when bit 0 of flags is
    /// set.
    /// </summary>
    internal unsafe static void* DeleteTiffEpsWrapper(CTiffEps_wrapper* a, uint flags)
    {
        FreeTiffEpsWrapper(a);
        if ((flags & 1U) != 0U)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeTiffEpsHandle(gcroot_TiffEps* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(void**)a = null;
    }

    internal unsafe static TiffEps GetTiffEps(gcroot_TiffEps* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        return (TiffEps)gchandle.Target;
    }

    /// <summary>
    /// Forwards to the wide-character DeleteFileW; the Win32 result is nonzero on success and zero
    /// on failure.
    /// </summary>
    internal unsafe static int DeleteFile(char* lpFileName)
    {
        return DeleteFileW(lpFileName);
    }

    /// <summary>
    /// Frees the GCHandle in the wrapper's first field and clears it, leaving the wrapper memory
    /// for the caller.
    /// </summary>
    internal unsafe static void FreeTiffEpsWrapper(CTiffEps_wrapper* a)
    {
        IntPtr value = new IntPtr(*(void**)a);
        GCHandle gchandle = (GCHandle)value;
        gchandle.Free();
        *(void**)a = null;
    }

    /// <summary>
    /// Allocates an empty handle for a TIFF/EPS slot; FreeTiffEpsHandle must release it later.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static gcroot_TiffEps* InitTiffEpsHandle(gcroot_TiffEps* a)
    {
        *(void**)a = (void*)((IntPtr)GCHandle.Alloc(null));
        return a;
    }
}
