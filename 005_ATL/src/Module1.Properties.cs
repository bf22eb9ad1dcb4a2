/*
 * Connects native-style structs to managed property objects through GCHandles stored as 32-bit
 * words. Each gcroot_* struct holds one handle word. The Alloc and RootConstruct helpers create a
 * handle and store it, Get casts its Target, Set swaps the Target, and Free releases the handle
 * and zeroes the word, so Free comes last. Each C*Properties struct keeps a wrapper pointer in its
 * first word. The Construct helpers allocate and initialise a 12-byte wrapper and store it through
 * CPropertiesBaseConstruct, and the Destruct helpers destroy and delete it. Inside the wrapper,
 * offset 4 holds the managed properties handle and offset 8 holds the event dispatcher handle; the
 * attach and detach helpers link the two through the PropertyValueChanging and
 * PropertyValueChanged events, and a null dispatcher target means nothing is attached.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ATL;
using PelmeTec.Netherlands.ComponentModel;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.Properties;
using PelmeTec.Netherlands.PrintShopMail60.Properties;

internal partial class Module1
{
/// <summary>
/// Copy construction of a root. It reads the handle stored in r and allocates a second, independent
/// GCHandle to the same target, storing it in a. If r's target is null, a gets a live handle with a
/// null target.
/// </summary>
[SpecialName]
internal unsafe static gcroot_TiffEps* TiffEpsRootConstruct(gcroot_TiffEps* a, gcroot_TiffEps* r)
{
    // The explicit IntPtr-to-GCHandle conversion throws InvalidOperationException on a zero word,
    // such as one left behind by a Free helper, so r must hold a live handle.
    IntPtr intPtr = new IntPtr(*(int*)r);
    GCHandle gCHandle = (GCHandle)intPtr;
    // Allocating a new handle, rather than copying r's word, gives a and r one handle each. Each
    // must then be freed separately, and freeing one leaves the other usable.
    IntPtr ih = (IntPtr)GCHandle.Alloc(gCHandle.Target);
    *(int*)a = (int)ih.ToPointer();
    return a;
}

/// <summary>
/// Replaces the object behind the handle already stored in a. The handle value itself is unchanged,
/// so every slot sharing that word sees the new target, and a must have been allocated or
/// constructed beforehand.
/// </summary>
[DebuggerStepThrough]
internal unsafe static gcroot_TiffEps* TiffEpsRootSet(gcroot_TiffEps* a, PelmeTec.Netherlands.Drawing.TiffEps t)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Target = t;
    return a;
}

internal unsafe static IDataFieldPropertiesCallbackHandler* DataFieldCallbackHandlerAssign(IDataFieldPropertiesCallbackHandler* a, IDataFieldPropertiesCallbackHandler* b)
{
    return a;
}

internal unsafe static CDataFieldProperties* CDataFieldPropertiesConstruct(CDataFieldProperties* a)
{
    CDataFieldProperties_wrapper* ptr = (CDataFieldProperties_wrapper*)@new(12u);
    // flag becomes true only when initialisation returns normally. If
    // CDataFieldPropertiesWrapperConstruct throws, the finally block frees the raw allocation so it
    // does not leak.
    bool flag = false;
    CDataFieldProperties_wrapper* wrapper;

    try
    {
        if (ptr != null)
        {
            wrapper = CDataFieldPropertiesWrapperConstruct(ptr);
        }
        else
        {
            wrapper = null;
        }
        flag = true;
    }
    finally
    {
        if (!flag)
        {
            delete(ptr);
        }
    }
    // This store runs only after the try block finishes normally, so a is untouched when wrapper
    // initialisation throws. The cast is valid because every wrapper pointer is kept in the same
    // first-word slot.
    CPropertiesBaseConstruct((CPropertiesBase*)a, (CPropertiesBase_wrapper*)wrapper);
    return a;
}

/// <summary>
/// The wrapper is destroyed and freed by the shared base routine, so no data-field-specific cleanup
/// happens here.
/// </summary>
internal unsafe static void CDataFieldPropertiesDestruct(CDataFieldProperties* a)
{
    CPropertiesBaseDestruct((CPropertiesBase*)a);
}

/// <summary>
/// Reinterprets a's first word as the wrapper pointer without checking it. The result is null when
/// the wrapper allocation failed in CDataFieldPropertiesConstruct.
/// </summary>
internal unsafe static CDataFieldProperties_wrapper* CDataFieldPropertiesGetWrapper(CDataFieldProperties* a)
{
    return (CDataFieldProperties_wrapper*)(*(int*)a);
}

/// <summary>
/// Forwards the handler to whatever wrapper pointer is stored in a's first word, so a must have
/// been constructed first.
/// </summary>
internal unsafe static void CDataFieldPropertiesSetCallbackHandler(CDataFieldProperties* a, IDataFieldPropertiesCallbackHandler* pCallbackHandler)
{
    CDataFieldPropertiesWrapperSetCallbackHandler((CDataFieldProperties_wrapper*)(*(int*)a), pCallbackHandler);
}
/// <summary>
/// Releases the handle and zeroes the slot. Any later Get, Set or second Free on the same slot then
/// meets a zero word and throws, so each Alloc or Construct pairs with exactly one Free.
/// </summary>
[DebuggerStepThrough]
internal unsafe static void DataFieldPropertiesRootFree(gcroot_DataFieldProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

/// <summary>
/// Casts the handle's Target to DataFieldProperties. A null target returns null, and a target of
/// another type throws InvalidCastException.
/// </summary>
internal unsafe static DataFieldProperties DataFieldPropertiesRootGet(gcroot_DataFieldProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (DataFieldProperties)gCHandle.Target;
}
/// <summary>
/// Fills the dispatcher slot in place. The attach helpers check this target at wrapper offset 8 and
/// do nothing while it is null, so it is set before the events are attached.
/// </summary>
[DebuggerStepThrough]
internal unsafe static gcroot_EventDispatcher_PropertiesBase* PropertiesBaseDispatcherRootSet(gcroot_EventDispatcher_PropertiesBase* a, EventDispatcher_PropertiesBase t)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Target = t;
    return a;
}

internal unsafe static EventDispatcher_PropertiesBase PropertiesBaseDispatcherRootGet(gcroot_EventDispatcher_PropertiesBase* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (EventDispatcher_PropertiesBase)gCHandle.Target;
}

/// <summary>
/// Overwrites a's word with a new Normal handle, which keeps t reachable until freed. A live handle
/// already in the slot is replaced without release, so the slot should be empty or freed first.
/// </summary>
internal unsafe static gcroot_DataFieldProperties* DataFieldPropertiesRootAlloc(gcroot_DataFieldProperties* a, DataFieldProperties t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}

/// <summary>
/// Same allocate-and-store pattern as DataFieldPropertiesRootAlloc, for the data-field event
/// dispatcher. Its counterpart DataFieldDispatcherRootFree releases this handle.
/// </summary>
internal unsafe static gcroot_EventDispatcher_DataFieldProperties* DataFieldDispatcherRootAlloc(gcroot_EventDispatcher_DataFieldProperties* a, EventDispatcher_DataFieldProperties t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}
[DebuggerStepThrough]
internal unsafe static void DataFieldDispatcherRootFree(gcroot_EventDispatcher_DataFieldProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

/// <summary>
/// Returns null while the handle's target is null. A target that is not an
/// EventDispatcher_DataFieldProperties throws InvalidCastException.
/// </summary>
internal unsafe static EventDispatcher_DataFieldProperties DataFieldDispatcherRootGet(gcroot_EventDispatcher_DataFieldProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (EventDispatcher_DataFieldProperties)gCHandle.Target;
}

internal unsafe static ILayoutPropertiesCallbackHandler* LayoutCallbackHandlerAssign(ILayoutPropertiesCallbackHandler* a, ILayoutPropertiesCallbackHandler* b)
{
    return a;
}

/// <summary>
/// Same allocate, initialise and store sequence as CDataFieldPropertiesConstruct, with
/// CLayoutPropertiesWrapperConstruct doing the type-specific setup. The raw block is deleted only
/// if that call throws.
/// </summary>
internal unsafe static CLayoutProperties* CLayoutPropertiesConstruct(CLayoutProperties* a)
{
    CLayoutProperties_wrapper* ptr = (CLayoutProperties_wrapper*)@new(12u);
    bool flag = false;
    CLayoutProperties_wrapper* wrapper;

    try
    {
        if (ptr != null)
        {
            wrapper = CLayoutPropertiesWrapperConstruct(ptr);
        }
        else
        {
            wrapper = null;
        }
        flag = true;
    }
    finally
    {
        if (!flag)
        {
            delete(ptr);
        }
    }
    // Stores a possibly null wrapper pointer, which CPropertiesBaseDestruct tolerates.
    CPropertiesBaseConstruct((CPropertiesBase*)a, (CPropertiesBase_wrapper*)wrapper);
    return a;
}

/// <summary>
/// Destruction goes through the base routine, which destroys and deletes the wrapper read from a's
/// first word.
/// </summary>
internal unsafe static void CLayoutPropertiesDestruct(CLayoutProperties* a)
{
    CPropertiesBaseDestruct((CPropertiesBase*)a);
}

internal unsafe static CLayoutProperties_wrapper* CLayoutPropertiesGetWrapper(CLayoutProperties* a)
{
    return (CLayoutProperties_wrapper*)(*(int*)a);
}

internal unsafe static void CLayoutPropertiesSetCallbackHandler(CLayoutProperties* a, ILayoutPropertiesCallbackHandler* pCallbackHandler)
{
    CLayoutPropertiesWrapperSetCallbackHandler((CLayoutProperties_wrapper*)(*(int*)a), pCallbackHandler);
}
/// <summary>
/// Frees the layout properties handle and zeroes the slot, ending that root's lifetime.
/// </summary>
[DebuggerStepThrough]
internal unsafe static void LayoutPropertiesRootFree(gcroot_LayoutProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

internal unsafe static LayoutProperties LayoutPropertiesRootGet(gcroot_LayoutProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (LayoutProperties)gCHandle.Target;
}

/// <summary>
/// Creates the handle that LayoutPropertiesRootGet later reads. t stays reachable by the garbage
/// collector until LayoutPropertiesRootFree runs.
/// </summary>
internal unsafe static gcroot_LayoutProperties* LayoutPropertiesRootAlloc(gcroot_LayoutProperties* a, LayoutProperties t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}

/// <summary>
/// Allocates the layout dispatcher root, released later by LayoutDispatcherRootFree.
/// </summary>
internal unsafe static gcroot_EventDispatcher_LayoutProperties* LayoutDispatcherRootAlloc(gcroot_EventDispatcher_LayoutProperties* a, EventDispatcher_LayoutProperties t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}
[DebuggerStepThrough]
internal unsafe static void LayoutDispatcherRootFree(gcroot_EventDispatcher_LayoutProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

internal unsafe static EventDispatcher_LayoutProperties LayoutDispatcherRootGet(gcroot_EventDispatcher_LayoutProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (EventDispatcher_LayoutProperties)gCHandle.Target;
}

/// <summary>
/// The single place where a properties object's first word receives its wrapper pointer. Every
/// C*Properties and CPluginPropertiesBase construct routes here, so all GetWrapper helpers can read
/// that word the same way.
/// </summary>
internal unsafe static CPropertiesBase* CPropertiesBaseConstruct(CPropertiesBase* a, CPropertiesBase_wrapper* pWrapper)
{
    *(int*)a = (int)pWrapper;
    return a;
}

/// <summary>
/// Counterpart of CPropertiesBaseConstruct, shared by every C*Properties destruct helper in this
/// class.
/// </summary>
internal unsafe static void CPropertiesBaseDestruct(CPropertiesBase* a)
{
    CPropertiesBase_wrapper* ptr = (CPropertiesBase_wrapper*)(*(int*)a);
    // The null check covers objects whose wrapper allocation failed. CPropertiesBaseWrapperDestroy
    // cleans up the wrapper before its memory is released.
    if (ptr != null)
    {
        // Destroy runs before delete because it works on the wrapper's contents, which are gone
        // once the memory is freed.
        CPropertiesBaseWrapperDestroy(ptr);
        delete(ptr);
    }
}

/// <summary>
/// The low bit of b decides whether storage is freed after cleanup. With b = 1,
/// CPropertiesBaseWrapperDestroy runs and the wrapper is deleted. With b = 0, only
/// CPropertiesBaseWrapperDestroy runs. The pointer is returned either way.
/// </summary>
internal unsafe static void* CPropertiesBaseWrapperDelete(CPropertiesBase_wrapper* a, uint b)
{
    // Cleanup runs whatever b is, so a must point to a constructed wrapper even when the memory is
    // kept.
    CPropertiesBaseWrapperDestroy(a);
    if ((b & 1u) != 0)
    {
        delete(a);
    }
    return a;
}

/// <summary>
/// Same first-word read as the type-specific GetWrapper helpers, typed as the base wrapper.
/// </summary>
internal unsafe static CPropertiesBase_wrapper* CPropertiesBaseGetWrapper(CPropertiesBase* a)
{
    return (CPropertiesBase_wrapper*)(*(int*)a);
}

/// <summary>
/// Reads the managed properties object back from its root. It returns null if the handle's target
/// is null.
/// </summary>
internal unsafe static PropertiesBase PropertiesBaseRootGet(gcroot_PropertiesBase* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (PropertiesBase)gCHandle.Target;
}

/// <summary>
/// Links the managed properties object at wrapper offset 4 to the dispatcher at offset 8. It
/// subscribes the dispatcher's two callbacks to its change events and returns without subscribing
/// while no dispatcher is set.
/// </summary>
internal unsafe static void PropertiesBaseWrapperAttachEvents(CPropertiesBase_wrapper* a)
{
    IntPtr intPtr = new IntPtr(*(int*)((byte*)a + 8));
    GCHandle gCHandle = (GCHandle)intPtr;
    if (gCHandle.Target == null)
    {
        return;
    }
    IntPtr intPtr2 = new IntPtr(*(int*)((byte*)a + 4));
    gCHandle = (GCHandle)intPtr2;
    // If the properties handle at offset 4 has a null target, the subscriptions below throw
    // NullReferenceException, so the properties root is filled before attaching.
    PropertiesBase properties = (PropertiesBase)gCHandle.Target;
    IntPtr intPtr3 = new IntPtr(*(int*)((byte*)a + 8));
    gCHandle = (GCHandle)intPtr3;
    EventDispatcher_PropertiesBase eventDispatcher_PropertiesBase = (EventDispatcher_PropertiesBase)gCHandle.Target;
    // The delegates capture the dispatcher instance, so the properties object keeps the dispatcher
    // reachable while subscribed. Calling this twice subscribes each callback twice, and one
    // detach removes only one of each pair.
    properties.PropertyValueChanging += new PropertyValueChangingEventHandler(eventDispatcher_PropertiesBase.CALLBACK_OnPropertyValueChanging);
    properties.PropertyValueChanged += new PropertyValueChangedEventHandler(eventDispatcher_PropertiesBase.CALLBACK_OnPropertyValueChanged);
}

/// <summary>
/// Detaches only while the dispatcher target at offset 8 is non-null. This skips
/// PropertiesBaseWrapperDetachEvents, which would otherwise build delegates on a null dispatcher,
/// and makes a second call after a detach a no-op.
/// </summary>
internal unsafe static void PropertiesBaseWrapperDetachEventsIfAttached(CPropertiesBase_wrapper* a)
{
    IntPtr intPtr = new IntPtr(*(int*)((byte*)a + 8));
    GCHandle gCHandle = (GCHandle)intPtr;
    if (gCHandle.Target == null)
    {
        return;
    }
    PropertiesBaseWrapperDetachEvents(a);
}

/// <summary>
/// Unsubscribes both callbacks, then clears the dispatcher target. Freshly created delegates remove
/// the earlier subscriptions because delegate equality compares the target object and method, not
/// the delegate instance.
/// </summary>
internal unsafe static void PropertiesBaseWrapperDetachEvents(CPropertiesBase_wrapper* a)
{
    IntPtr intPtr = new IntPtr(*(int*)((byte*)a + 4));
    GCHandle gCHandle = (GCHandle)intPtr;
    PropertiesBase properties = (PropertiesBase)gCHandle.Target;
    IntPtr intPtr2 = new IntPtr(*(int*)((byte*)a + 8));
    gCHandle = (GCHandle)intPtr2;
    EventDispatcher_PropertiesBase eventDispatcher_PropertiesBase = (EventDispatcher_PropertiesBase)gCHandle.Target;
    properties.PropertyValueChanging -= new PropertyValueChangingEventHandler(eventDispatcher_PropertiesBase.CALLBACK_OnPropertyValueChanging);
    properties.PropertyValueChanged -= new PropertyValueChangedEventHandler(eventDispatcher_PropertiesBase.CALLBACK_OnPropertyValueChanged);
    // Only the target is cleared; the handle stays allocated. PropertiesBaseDispatcherRootSet can
    // fill it again, and PropertiesBaseDispatcherRootFree is still needed to release it.
    IntPtr intPtr3 = new IntPtr(*(int*)((byte*)a + 8));
    gCHandle = (GCHandle)intPtr3;
    gCHandle.Target = null;
}
/// <summary>
/// Default construction allocates a live handle with a null target. Set can then fill it in place,
/// and Get returns null until it does.
/// </summary>
[DebuggerStepThrough]
internal unsafe static gcroot_PropertiesBase* PropertiesBaseRootConstruct(gcroot_PropertiesBase* a)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(null);
    *(int*)a = (int)ih.ToPointer();
    return a;
}

/// <summary>
/// Copy construction gives a its own handle to r's target, as in TiffEpsRootConstruct. Freeing
/// either root leaves the other valid.
/// </summary>
[SpecialName]
internal unsafe static gcroot_PropertiesBase* PropertiesBaseRootConstruct(gcroot_PropertiesBase* a, gcroot_PropertiesBase* r)
{
    IntPtr intPtr = new IntPtr(*(int*)r);
    GCHandle gCHandle = (GCHandle)intPtr;
    IntPtr ih = (IntPtr)GCHandle.Alloc(gCHandle.Target);
    *(int*)a = (int)ih.ToPointer();
    return a;
}
[DebuggerStepThrough]
internal unsafe static gcroot_PropertiesBase* PropertiesBaseRootSet(gcroot_PropertiesBase* a, PropertiesBase t)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Target = t;
    return a;
}
/// <summary>
/// Creates the empty dispatcher root that AttachEvents treats as not attached until
/// PropertiesBaseDispatcherRootSet stores a dispatcher.
/// </summary>
[DebuggerStepThrough]
internal unsafe static gcroot_EventDispatcher_PropertiesBase* PropertiesBaseDispatcherRootConstruct(gcroot_EventDispatcher_PropertiesBase* a)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(null);
    *(int*)a = (int)ih.ToPointer();
    return a;
}

[SpecialName]
internal unsafe static gcroot_EventDispatcher_PropertiesBase* PropertiesBaseDispatcherRootConstruct(gcroot_EventDispatcher_PropertiesBase* a, gcroot_EventDispatcher_PropertiesBase* r)
{
    IntPtr intPtr = new IntPtr(*(int*)r);
    GCHandle gCHandle = (GCHandle)intPtr;
    IntPtr ih = (IntPtr)GCHandle.Alloc(gCHandle.Target);
    *(int*)a = (int)ih.ToPointer();
    return a;
}
/// <summary>
/// Releases the dispatcher handle and zeroes the slot. After this, the wrapper's attach and detach
/// helpers would throw on the zero word at offset 8.
/// </summary>
[DebuggerStepThrough]
internal unsafe static void PropertiesBaseDispatcherRootFree(gcroot_EventDispatcher_PropertiesBase* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

internal unsafe static IRegionalSettingsPropertiesCallbackHandler* RegionalSettingsCallbackHandlerAssign(IRegionalSettingsPropertiesCallbackHandler* a, IRegionalSettingsPropertiesCallbackHandler* b)
{
    return a;
}

/// <summary>
/// Regional-settings variant of the wrapper construction sequence, with the same cleanup when
/// CRegionalSettingsPropertiesWrapperConstruct throws and the same tolerance of a null allocation.
/// </summary>
internal unsafe static CRegionalSettingsProperties* CRegionalSettingsPropertiesConstruct(CRegionalSettingsProperties* a)
{
    CRegionalSettingsProperties_wrapper* ptr = (CRegionalSettingsProperties_wrapper*)@new(12u);
    bool flag = false;
    CRegionalSettingsProperties_wrapper* wrapper;

    try
    {
        if (ptr != null)
        {
            wrapper = CRegionalSettingsPropertiesWrapperConstruct(ptr);
        }
        else
        {
            wrapper = null;
        }
        flag = true;
    }
    finally
    {
        if (!flag)
        {
            delete(ptr);
        }
    }
    // The wrapper pointer lands in the shared first-word slot, so
    // CRegionalSettingsPropertiesGetWrapper and CPropertiesBaseGetWrapper read the same value.
    CPropertiesBaseConstruct((CPropertiesBase*)a, (CPropertiesBase_wrapper*)wrapper);
    return a;
}

internal unsafe static void CRegionalSettingsPropertiesDestruct(CRegionalSettingsProperties* a)
{
    CPropertiesBaseDestruct((CPropertiesBase*)a);
}

internal unsafe static CRegionalSettingsProperties_wrapper* CRegionalSettingsPropertiesGetWrapper(CRegionalSettingsProperties* a)
{
    return (CRegionalSettingsProperties_wrapper*)(*(int*)a);
}

internal unsafe static void CRegionalSettingsPropertiesSetCallbackHandler(CRegionalSettingsProperties* a, IRegionalSettingsPropertiesCallbackHandler* pCallbackHandler)
{
    CRegionalSettingsPropertiesWrapperSetCallbackHandler((CRegionalSettingsProperties_wrapper*)(*(int*)a), pCallbackHandler);
}
/// <summary>
/// Ends the regional settings root. The zeroed word makes any later Get on this slot throw instead
/// of reading a released handle.
/// </summary>
[DebuggerStepThrough]
internal unsafe static void RegionalSettingsPropertiesRootFree(gcroot_RegionalSettingsProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

internal unsafe static RegionalSettingsProperties RegionalSettingsPropertiesRootGet(gcroot_RegionalSettingsProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (RegionalSettingsProperties)gCHandle.Target;
}

/// <summary>
/// Allocates the regional settings properties root. It is paired with
/// RegionalSettingsPropertiesRootFree.
/// </summary>
internal unsafe static gcroot_RegionalSettingsProperties* RegionalSettingsPropertiesRootAlloc(gcroot_RegionalSettingsProperties* a, RegionalSettingsProperties t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}

/// <summary>
/// Allocates the regional settings dispatcher root. It is paired with
/// RegionalSettingsDispatcherRootFree.
/// </summary>
internal unsafe static gcroot_EventDispatcher_RegionalSettingsProperties* RegionalSettingsDispatcherRootAlloc(gcroot_EventDispatcher_RegionalSettingsProperties* a, EventDispatcher_RegionalSettingsProperties t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}
[DebuggerStepThrough]
internal unsafe static void RegionalSettingsDispatcherRootFree(gcroot_EventDispatcher_RegionalSettingsProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

internal unsafe static EventDispatcher_RegionalSettingsProperties RegionalSettingsDispatcherRootGet(gcroot_EventDispatcher_RegionalSettingsProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (EventDispatcher_RegionalSettingsProperties)gCHandle.Target;
}

internal unsafe static IImageObjectPropertiesCallbackHandler* ImageObjectCallbackHandlerAssign(IImageObjectPropertiesCallbackHandler* a, IImageObjectPropertiesCallbackHandler* b)
{
    return a;
}

/// <summary>
/// Plugin-based variant: the wrapper is stored through CPluginPropertiesBaseConstruct, which itself
/// defers to CPropertiesBaseConstruct, so the resulting layout matches the non-plugin objects.
/// </summary>
internal unsafe static CImageObjectProperties* CImageObjectPropertiesConstruct(CImageObjectProperties* a)
{
    CImageObjectProperties_wrapper* ptr = (CImageObjectProperties_wrapper*)@new(12u);
    bool flag = false;
    CImageObjectProperties_wrapper* wrapper;

    try
    {
        if (ptr != null)
        {
            wrapper = CImageObjectPropertiesWrapperConstruct(ptr);
        }
        else
        {
            wrapper = null;
        }
        flag = true;
    }
    finally
    {
        if (!flag)
        {
            delete(ptr);
        }
    }
    CPluginPropertiesBaseConstruct((CPluginPropertiesBase*)a, (CPluginPropertiesBase_wrapper*)wrapper);
    return a;
}

/// <summary>
/// Goes through the plugin base destruct, which reaches the same CPropertiesBaseDestruct as every
/// other properties type.
/// </summary>
internal unsafe static void CImageObjectPropertiesDestruct(CImageObjectProperties* a)
{
    CPluginPropertiesBaseDestruct((CPluginPropertiesBase*)a);
}

internal unsafe static CImageObjectProperties_wrapper* CImageObjectPropertiesGetWrapper(CImageObjectProperties* a)
{
    return (CImageObjectProperties_wrapper*)(*(int*)a);
}

/// <summary>
/// Forwards to the image-object wrapper stored in a's first word, so a must already be constructed.
/// </summary>
internal unsafe static void CImageObjectPropertiesSetCallbackHandler(CImageObjectProperties* a, IImageObjectPropertiesCallbackHandler* pCallbackHandler)
{
    CImageObjectPropertiesWrapperSetCallbackHandler((CImageObjectProperties_wrapper*)(*(int*)a), pCallbackHandler);
}
[DebuggerStepThrough]
internal unsafe static void ImageObjectPropertiesRootFree(gcroot_ImageObjectProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

internal unsafe static ImageObjectProperties ImageObjectPropertiesRootGet(gcroot_ImageObjectProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (ImageObjectProperties)gCHandle.Target;
}

/// <summary>
/// Allocates the image object properties root read by ImageObjectPropertiesRootGet.
/// </summary>
internal unsafe static gcroot_ImageObjectProperties* ImageObjectPropertiesRootAlloc(gcroot_ImageObjectProperties* a, ImageObjectProperties t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}

/// <summary>
/// Allocates the image object dispatcher root. ImageObjectDispatcherRootFree releases it.
/// </summary>
internal unsafe static gcroot_EventDispatcher_ImageObjectProperties* ImageObjectDispatcherRootAlloc(gcroot_EventDispatcher_ImageObjectProperties* a, EventDispatcher_ImageObjectProperties t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}
[DebuggerStepThrough]
internal unsafe static void ImageObjectDispatcherRootFree(gcroot_EventDispatcher_ImageObjectProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

internal unsafe static EventDispatcher_ImageObjectProperties ImageObjectDispatcherRootGet(gcroot_EventDispatcher_ImageObjectProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (EventDispatcher_ImageObjectProperties)gCHandle.Target;
}

internal unsafe static IPDFPagePropertiesCallbackHandler* PdfPageCallbackHandlerAssign(IPDFPagePropertiesCallbackHandler* a, IPDFPagePropertiesCallbackHandler* b)
{
    return a;
}

/// <summary>
/// PDF-page variant of the plugin construction sequence. A throw from
/// CPDFPagePropertiesWrapperConstruct frees the 12-byte block and leaves a unwritten.
/// </summary>
internal unsafe static CPDFPageProperties* CPDFPagePropertiesConstruct(CPDFPageProperties* a)
{
    CPDFPageProperties_wrapper* ptr = (CPDFPageProperties_wrapper*)@new(12u);
    bool flag = false;
    CPDFPageProperties_wrapper* wrapper;

    try
    {
        if (ptr != null)
        {
            wrapper = CPDFPagePropertiesWrapperConstruct(ptr);
        }
        else
        {
            wrapper = null;
        }
        flag = true;
    }
    finally
    {
        if (!flag)
        {
            delete(ptr);
        }
    }
    CPluginPropertiesBaseConstruct((CPluginPropertiesBase*)a, (CPluginPropertiesBase_wrapper*)wrapper);
    return a;
}

/// <summary>
/// Wrapper cleanup is shared through CPluginPropertiesBaseDestruct.
/// </summary>
internal unsafe static void CPDFPagePropertiesDestruct(CPDFPageProperties* a)
{
    CPluginPropertiesBaseDestruct((CPluginPropertiesBase*)a);
}

internal unsafe static CPDFPageProperties_wrapper* CPDFPagePropertiesGetWrapper(CPDFPageProperties* a)
{
    return (CPDFPageProperties_wrapper*)(*(int*)a);
}

internal unsafe static void CPDFPagePropertiesSetCallbackHandler(CPDFPageProperties* a, IPDFPagePropertiesCallbackHandler* pCallbackHandler)
{
    CPDFPagePropertiesWrapperSetCallbackHandler((CPDFPageProperties_wrapper*)(*(int*)a), pCallbackHandler);
}
[DebuggerStepThrough]
internal unsafe static void PdfPagePropertiesRootFree(gcroot_PDFPageProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

internal unsafe static PDFPageProperties PdfPagePropertiesRootGet(gcroot_PDFPageProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (PDFPageProperties)gCHandle.Target;
}

/// <summary>
/// Allocates the PDF page properties root. It is paired with PdfPagePropertiesRootFree.
/// </summary>
internal unsafe static gcroot_PDFPageProperties* PdfPagePropertiesRootAlloc(gcroot_PDFPageProperties* a, PDFPageProperties t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}

/// <summary>
/// Allocates the PDF page dispatcher root. It is paired with PdfPageDispatcherRootFree.
/// </summary>
internal unsafe static gcroot_EventDispatcher_PDFPageProperties* PdfPageDispatcherRootAlloc(gcroot_EventDispatcher_PDFPageProperties* a, EventDispatcher_PDFPageProperties t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}
[DebuggerStepThrough]
internal unsafe static void PdfPageDispatcherRootFree(gcroot_EventDispatcher_PDFPageProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

internal unsafe static EventDispatcher_PDFPageProperties PdfPageDispatcherRootGet(gcroot_EventDispatcher_PDFPageProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (EventDispatcher_PDFPageProperties)gCHandle.Target;
}

/// <summary>
/// Adds no state of its own beyond the base slot. A CPluginPropertiesBase can therefore be
/// destructed and unwrapped like any CPropertiesBase.
/// </summary>
internal unsafe static CPluginPropertiesBase* CPluginPropertiesBaseConstruct(CPluginPropertiesBase* a, CPluginPropertiesBase_wrapper* pWrapper)
{
    CPropertiesBaseConstruct((CPropertiesBase*)a, (CPropertiesBase_wrapper*)pWrapper);
    return a;
}

internal unsafe static void CPluginPropertiesBaseDestruct(CPluginPropertiesBase* a)
{
    CPropertiesBaseDestruct((CPropertiesBase*)a);
}

internal unsafe static CPluginPropertiesBase_wrapper* CPluginPropertiesBaseGetWrapper(CPluginPropertiesBase* a)
{
    return (CPluginPropertiesBase_wrapper*)(*(int*)a);
}

/// <summary>
/// Passes the handler to the plugin-base wrapper, using the same first-word lookup as the
/// type-specific SetCallbackHandler helpers.
/// </summary>
internal unsafe static void CPluginPropertiesBaseSetCallbackHandler(CPluginPropertiesBase* a, IPluginPropertiesBaseCallbackHandler* pCallbackHandler)
{
    CPluginPropertiesBaseWrapperSetCallbackHandler((CPluginPropertiesBase_wrapper*)(*(int*)a), pCallbackHandler);
}
[DebuggerStepThrough]
internal unsafe static void PluginPropertiesBaseRootFree(gcroot_PluginPropertiesBase* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

internal unsafe static PluginPropertiesBase PluginPropertiesBaseRootGet(gcroot_PluginPropertiesBase* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (PluginPropertiesBase)gCHandle.Target;
}

/// <summary>
/// Uses the same guard as the PropertiesBase variant and reads the dispatcher handle at offset 8 of
/// the plugin wrapper before calling CPluginPropertiesBaseWrapperDetachEvents.
/// </summary>
internal unsafe static void PluginPropertiesBaseWrapperDetachEventsIfAttached(CPluginPropertiesBase_wrapper* a)
{
    IntPtr intPtr = new IntPtr(*(int*)((byte*)a + 8));
    GCHandle gCHandle = (GCHandle)intPtr;
    if (gCHandle.Target == null)
    {
        return;
    }
    CPluginPropertiesBaseWrapperDetachEvents(a);
}

/// <summary>
/// Allocates the plugin properties root. PluginPropertiesBaseRootFree releases it.
/// </summary>
internal unsafe static gcroot_PluginPropertiesBase* PluginPropertiesBaseRootAlloc(gcroot_PluginPropertiesBase* a, PluginPropertiesBase t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}

/// <summary>
/// Allocates the plugin dispatcher root, the object whose target the plugin detach guard checks at
/// wrapper offset 8.
/// </summary>
internal unsafe static gcroot_EventDispatcher_PluginPropertiesBase* PluginPropertiesBaseDispatcherRootAlloc(gcroot_EventDispatcher_PluginPropertiesBase* a, EventDispatcher_PluginPropertiesBase t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}
[DebuggerStepThrough]
internal unsafe static void PluginPropertiesBaseDispatcherRootFree(gcroot_EventDispatcher_PluginPropertiesBase* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

internal unsafe static EventDispatcher_PluginPropertiesBase PluginPropertiesBaseDispatcherRootGet(gcroot_EventDispatcher_PluginPropertiesBase* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (EventDispatcher_PluginPropertiesBase)gCHandle.Target;
}
internal unsafe static IVariableTextPropertiesCallbackHandler* VariableTextCallbackHandlerAssign(IVariableTextPropertiesCallbackHandler* a, IVariableTextPropertiesCallbackHandler* b)
{
    return a;
}

/// <summary>
/// Variable-text variant of the plugin construction sequence, with the same allocation-failure and
/// exception handling as the other construct helpers.
/// </summary>
internal unsafe static CVariableTextProperties* CVariableTextPropertiesConstruct(CVariableTextProperties* a)
{
    CVariableTextProperties_wrapper* ptr = (CVariableTextProperties_wrapper*)@new(12u);
    bool flag = false;
    CVariableTextProperties_wrapper* wrapper;

    try
    {
        if (ptr != null)
        {
            wrapper = CVariableTextPropertiesWrapperConstruct(ptr);
        }
        else
        {
            wrapper = null;
        }
        flag = true;
    }
    finally
    {
        if (!flag)
        {
            delete(ptr);
        }
    }
    CPluginPropertiesBaseConstruct((CPluginPropertiesBase*)a, (CPluginPropertiesBase_wrapper*)wrapper);
    return a;
}

/// <summary>
/// The wrapper is released by the shared base destruct via the plugin base.
/// </summary>
internal unsafe static void CVariableTextPropertiesDestruct(CVariableTextProperties* a)
{
    CPluginPropertiesBaseDestruct((CPluginPropertiesBase*)a);
}

internal unsafe static CVariableTextProperties_wrapper* CVariableTextPropertiesGetWrapper(CVariableTextProperties* a)
{
    return (CVariableTextProperties_wrapper*)(*(int*)a);
}

internal unsafe static void CVariableTextPropertiesSetCallbackHandler(CVariableTextProperties* a, IVariableTextPropertiesCallbackHandler* pCallbackHandler)
{
    CVariableTextPropertiesWrapperSetCallbackHandler((CVariableTextProperties_wrapper*)(*(int*)a), pCallbackHandler);
}
/// <summary>
/// Reads a static property, so the value is global across all VariableTextProperties instances
/// rather than per object. It is marshalled as a one-byte boolean.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static bool GetCanUseVerticalLayout()
{
    return VariableTextProperties.CanUseVerticalLayout;
}

/// <summary>
/// Changes the static setting for every VariableTextProperties user at once.
/// </summary>
internal static void SetCanUseVerticalLayout([MarshalAs(UnmanagedType.U1)] bool value)
{
    VariableTextProperties.CanUseVerticalLayout = value;
}
/// <summary>
/// Frees the variable text properties handle and zeroes the slot.
/// </summary>
[DebuggerStepThrough]
internal unsafe static void VariableTextPropertiesRootFree(gcroot_VariableTextProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

internal unsafe static VariableTextProperties VariableTextPropertiesRootGet(gcroot_VariableTextProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (VariableTextProperties)gCHandle.Target;
}

/// <summary>
/// Allocates the variable text properties root used by VariableTextPropertiesRootGet.
/// </summary>
internal unsafe static gcroot_VariableTextProperties* VariableTextPropertiesRootAlloc(gcroot_VariableTextProperties* a, VariableTextProperties t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}

/// <summary>
/// Allocates the variable text dispatcher root, released by VariableTextDispatcherRootFree.
/// </summary>
internal unsafe static gcroot_EventDispatcher_VariableTextProperties* VariableTextDispatcherRootAlloc(gcroot_EventDispatcher_VariableTextProperties* a, EventDispatcher_VariableTextProperties t)
{
    IntPtr ih = (IntPtr)GCHandle.Alloc(t);
    *(int*)a = (int)ih.ToPointer();
    return a;
}
[DebuggerStepThrough]
internal unsafe static void VariableTextDispatcherRootFree(gcroot_EventDispatcher_VariableTextProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
}

internal unsafe static EventDispatcher_VariableTextProperties VariableTextDispatcherRootGet(gcroot_EventDispatcher_VariableTextProperties* a)
{
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (EventDispatcher_VariableTextProperties)gCHandle.Target;
}

/// <summary>
/// Only the string member at offset 4 needs destroying. The byte at offset 0 is plain data, and
/// offsets 1 to 3 are skipped to align the string.
/// </summary>
internal unsafe static void CExtendedBooleanDestruct(CExtendedBoolean* a)
{
    CStringDestroy((CStringT*)((byte*)a + 4));
}

/// <summary>
/// Returns a so assignments can be chained. CExtendedBooleanCopyFrom performs the same two steps
/// without a return value.
/// </summary>
internal unsafe static CExtendedBoolean* CExtendedBooleanAssign(CExtendedBoolean* a, CExtendedBoolean* b)
{
    *(byte*)a = *(byte*)b;
    // The first byte is copied directly, while the member at offset 4 is assigned through CStringAssign
    // rather than by raw copy.
    CStringAssign((CStringT*)((byte*)a + 4), (CStringT*)((byte*)b + 4));
    return a;
}

internal unsafe static void CExtendedBooleanCopyFrom(CExtendedBoolean* a, CExtendedBoolean* b)
{
    *(byte*)a = *(byte*)b;
    CStringAssign((CStringT*)((byte*)a + 4), (CStringT*)((byte*)b + 4));
}

/// <summary>
/// A zero wrapper word marks an empty CFileInfo, which CFileInfoDestruct recognises and skips.
/// </summary>
internal unsafe static CFileInfo* CFileInfoConstruct(CFileInfo* a)
{
    *(int*)a = 0;
    return a;
}

/// <summary>
/// Copy construction builds a from b through the assignment helper, so the copy holds whatever
/// CFileInfoOperatorAssign produces.
/// </summary>
[SpecialName]
internal unsafe static CFileInfo* CFileInfoConstruct(CFileInfo* a, CFileInfo* b)
{
    *(int*)a = 0;
    // The wrapper slot is zeroed first so CFileInfoOperatorAssign starts from a null wrapper
    // instead of uninitialised memory.
    CFileInfoOperatorAssign(a, b);
    return a;
}

/// <summary>
/// Stores pWrapper as a's wrapper. CFileInfoDestruct later destroys and deletes whatever pointer is
/// stored, so a takes ownership of the wrapper passed here.
/// </summary>
internal unsafe static CFileInfo* CFileInfoConstruct(CFileInfo* a, CFileInfo_wrapper* pWrapper)
{
    *(int*)a = (int)pWrapper;
    return a;
}

/// <summary>
/// A null wrapper, as left by the default constructor, is skipped. Otherwise the wrapper is
/// destroyed before its memory is freed.
/// </summary>
internal unsafe static void CFileInfoDestruct(CFileInfo* a)
{
    CFileInfo_wrapper* ptr = (CFileInfo_wrapper*)(*(int*)a);
    if (ptr != null)
    {
        CFileInfoWrapperDestroy(ptr);
        delete(ptr);
    }
}

/// <summary>
/// Follows the same flag rule as CPropertiesBaseWrapperDelete, so bit 0 set frees the wrapper after
/// CFileInfoWrapperDestroy.
/// </summary>
internal unsafe static void* CFileInfoWrapperDelete(CFileInfo_wrapper* a, uint b)
{
    CFileInfoWrapperDestroy(a);
    if ((b & 1u) != 0)
    {
        delete(a);
    }
    return a;
}

/// <summary>
/// The result crosses to native callers as a single byte, 0 or 1, because of the U1 marshalling.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal unsafe static bool CFileInfoNotEquals(CFileInfo* a, CFileInfo* b)
{
    // Inequality is defined as the negation of CFileInfoEquals, so the two comparisons always agree.
    return !CFileInfoEquals(a, b);
}
}
