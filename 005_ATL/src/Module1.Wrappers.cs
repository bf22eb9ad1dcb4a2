/*
 * Builds, copies, compares and frees the native objects of the bridge. A native object keeps a
 * pointer to a wrapper block in an int slot, at offset 0 or 4 depending on the class. The wrapper
 * block holds gcroot handles that keep the managed object alive. Copy constructors and assignments
 * allocate a fresh wrapper with its own handle to the same managed object, so each native object
 * frees only its own wrapper. Destructors skip zero slots, and most zero the slot afterwards.
 * Property wrappers keep the properties handle at offset 4 and the dispatcher handle at offset 8.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using PelmeTec.Netherlands.Drawing;
using PelmeTec.Netherlands.PrintShopMail60.Plugins;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.Properties;
using PelmeTec.Netherlands.PrintShopMail60.Properties;
using PsmLibrary.Monitoring;
using PsmLibrary.Runtime.Remoting;

/// <summary>
/// The bridge's own wrapper code: the constructors, destructors, assignments and comparisons of
/// the native classes and their wrappers. A wrapper holds GCHandles (gcroots) to its managed
/// objects; the native object holds the wrapper's address in a 32-bit slot.
/// </summary>
internal unsafe partial class Module1
{
  /// <summary>The module's colour manager, holding the host's colour-management workspace.</summary>
  internal static CColorManager* colorManager = CreateColorManager();

  /// <summary>
  /// Runs once, from the field initializer. The wrapper's address goes into the second int of the
  /// manager, bytes 4 to 7. The first int is not set here.
  /// </summary>
  static CColorManager* CreateColorManager()
  {
    CColorManager* manager = (CColorManager*)@new(8u);
    CColorManager_wrapper* wrapper = (CColorManager_wrapper*)@new(8u);
    // The handle is constructed before Assign gives it a target.
    GcRootColorManager_Construct((gcroot_ColorManager*)wrapper);
    GcRootColorManager_Assign((gcroot_ColorManager*)wrapper, ColorManager.workspace);
    *((int*)manager + 1) = (int)wrapper;
    return manager;
  }

  /// <summary>CEventLogManager_wrapper(): a new event log manager.</summary>
  internal static CEventLogManager_wrapper* CEventLogManagerWrapperConstruct(CEventLogManager_wrapper* a)
  {
    // The handle is allocated before a new EventLogManager is stored in it.
    AllocEventLogManagerHandle((gcroot_EventLogManager*)a);
    SetEventLogManager((gcroot_EventLogManager*)a, new EventLogManager());
    return a;
  }

  /// <summary>CPswPublisher_wrapper(): a new publisher.</summary>
  internal static CPswPublisher_wrapper* CPswPublisherWrapperConstruct(CPswPublisher_wrapper* a)
  {
    AllocPublisherHandle((gcroot_PswPublisher*)a);
    SetPublisher((gcroot_PswPublisher*)a, new PswPublisher());
    return a;
  }

  /// <summary>~CPswTemplate_wrapper: frees the template's handle (@0) and its dispatcher's (@8).</summary>
  internal static void CPswTemplateWrapperDestroy(CPswTemplate_wrapper* a)
  {
    // A zero slot means the handle was never allocated, so there is nothing to free.
    if (*(int*)a != 0)
      FreeTemplateHandle((gcroot_PswTemplate*)a);
    if (*(int*)((byte*)a + 8) != 0)
      FreeDispatcherHandle((gcroot_EventDispatcher_PswTemplate*)((byte*)a + 8));
  }

  /// <summary>CPswTemplate_wrapper::SetCallbackHandler: a dispatcher for the handler.</summary>
  internal static void CPswTemplateWrapperSetCallbackHandler(CPswTemplate_wrapper* a, IPswTemplateCallbackHandler* pCallbackHandler)
  {
    gcroot_EventDispatcher_PswTemplate* dispatcher = (gcroot_EventDispatcher_PswTemplate*)((byte*)a + 8);
    // The handle is allocated only on the first call. Later calls replace its target, so the
    // earlier dispatcher is no longer held by this wrapper.
    if (*(int*)dispatcher == 0)
      AllocDispatcherHandle(dispatcher);
    SetDispatcher(dispatcher, new EventDispatcher_PswTemplate(pCallbackHandler));
  }

  /// <summary>The template wrapper's method that CallTemplateWrapper forwards; the template has no work for it.</summary>
  internal static void CPswTemplateWrapperCall(CPswTemplate_wrapper* a)
  {
  }

  /// <summary>CCMColor(const CCMColor&amp;): its own handle to the same colour.</summary>
  internal static CCMColor* CCMColorCopyConstruct(CCMColor* a, CCMColor* b)
  {
    // When b has no wrapper, a's slot is set to null and a stays empty.
    CCMColor_wrapper* source = GetColorWrapper(b);
    CCMColor_wrapper* wrapper = null;
    if (source != null)
    {
      wrapper = (CCMColor_wrapper*)@new(8u);
      // Constructing from the source's handle gives a second handle to the same managed colour.
      // Destroying either native copy frees only its own wrapper.
      GcRootCMColor_Construct((gcroot_CMColor*)wrapper, (gcroot_CMColor*)source);
    }
    *(int*)((byte*)a + 4) = (int)wrapper;
    return a;
  }

  /// <summary>~CCMColor.</summary>
  internal static void CCMColorDestroy(CCMColor* a)
  {
    CCMColor_wrapper* wrapper = GetColorWrapper(a);
    if (wrapper != null)
      DeleteColorWrapper(wrapper, 1u);
    *(int*)((byte*)a + 4) = 0;
  }

  /// <summary>CCMColor(double r, double g, double b, double alpha).</summary>
  internal static CCMColor* CCMColorConstruct(CCMColor* a, double r, double g, double b, double alpha)
  {
    CCMColor_wrapper* wrapper = (CCMColor_wrapper*)@new(8u);
    GcRootCMColor_Construct((gcroot_CMColor*)wrapper);
    // The four doubles go straight into a new CMColor, which the wrapper's handle then keeps
    // alive.
    GcRootCMColor_Assign((gcroot_CMColor*)wrapper, new CMColor(r, g, b, alpha));
    *(int*)((byte*)a + 4) = (int)wrapper;
    return a;
  }

  static object ColorOf(CCMColor* a)
  {
    CCMColor_wrapper* wrapper = GetColorWrapper(a);
    return wrapper == null ? null : GcRootCMColor_Target((gcroot_CMColor*)wrapper);
  }

  /// <summary>CCMColor::operator==: the same colour values.</summary>
  internal static bool CCMColorEquals(CCMColor* a, CCMColor* b)
  {
    // object.Equals treats two empty colours as equal and an empty one as unequal to any other.
    // Otherwise it calls CMColor's own Equals.
    return object.Equals(ColorOf(a), ColorOf(b));
  }

  /// <summary>~CICCProfile.</summary>
  internal static void CICCProfileDestroy(CICCProfile* a)
  {
    // Same layout as CCMColor: the wrapper pointer sits in the second int, and zeroing it makes a
    // repeated destroy harmless.
    CICCProfile_wrapper* wrapper = (CICCProfile_wrapper*)*((int*)a + 1);
    if (wrapper != null)
      CICCProfileWrapperScalarDelete(wrapper, 1u);
    *((int*)a + 1) = 0;
  }

  /// <summary>~CSeperation.</summary>
  internal static void CSeperationDestroy(CSeperation* a)
  {
    CSeperation_wrapper* wrapper = (CSeperation_wrapper*)*((int*)a + 1);
    if (wrapper != null)
      DeleteSeperationWrapper(wrapper, 1u);
    *((int*)a + 1) = 0;
  }

  /// <summary>~CTiffEps.</summary>
  internal static void CTiffEpsDestroy(CTiffEps* a)
  {
    CTiffEps_wrapper* wrapper = (CTiffEps_wrapper*)*((int*)a + 1);
    if (wrapper != null)
      DeleteTiffEpsWrapper(wrapper, 1u);
    *((int*)a + 1) = 0;
  }

  /// <summary>CColorSpace::operator=: its own handle to the source's colour space.</summary>
  internal static CColorSpace* CColorSpaceOperatorAssign(CColorSpace* a, CColorSpace* b)
  {
    // Without this check, self-assignment would delete the very wrapper it is about to copy from.
    if (a == b)
      return a;
    // a's current wrapper is freed before the new one is made.
    CColorSpace_wrapper* old = CColorSpaceGetWrapper(a);
    if (old != null)
      CColorSpaceWrapperScalarDelete(old, 1u);
    CColorSpace_wrapper* source = CColorSpaceGetWrapper(b);
    CColorSpace_wrapper* wrapper = null;
    if (source != null)
    {
      wrapper = (CColorSpace_wrapper*)@new(8u);
      GcRootColorSpace_Construct((gcroot_ColorSpace*)wrapper, (gcroot_ColorSpace*)source);
    }
    *(int*)a = *(int*)b;
    *((int*)a + 1) = (int)wrapper;
    return a;
  }

  /// <summary>CLibraryPSMailAPI_wrapper(handler): a dispatcher that forwards the scripting API's requests to the handler.</summary>
  internal static CLibraryPSMailAPI_wrapper* CLibraryPSMailAPIWrapperConstruct(CLibraryPSMailAPI_wrapper* a, ILibraryPSMailAPICallbackHandler* pCallbackHandler)
  {
    GcRootEventDispatcher_Construct((gcroot_EventDispatcher_LibraryPSMailAPI*)a);
    GcRootEventDispatcher_Assign((gcroot_EventDispatcher_LibraryPSMailAPI*)a, new EventDispatcher_LibraryPSMailAPI(pCallbackHandler));
    return a;
  }

  /// <summary>CNotification::operator=: its own handle to the source's notification.</summary>
  internal static CNotification* CNotificationOperatorAssign(CNotification* a, CNotification* b)
  {
    if (a == b)
      return a;
    // Frees a's current wrapper; the check above keeps b's wrapper from being the one destroyed.
    CNotificationDestroy(a);
    CNotification_wrapper* source = CNotificationGetWrapper(b);
    CNotification_wrapper* wrapper = null;
    if (source != null)
    {
      wrapper = (CNotification_wrapper*)@new(8u);
      GcRootNotification_Construct((gcroot_Notification*)wrapper, (gcroot_Notification*)source);
    }
    *(int*)a = (int)wrapper;
    return a;
  }

  /// <summary>CNotification::operator==: the same notification.</summary>
  internal static bool CNotificationEquals(CNotification* a, CNotification* b)
  {
    CNotification_wrapper* wa = CNotificationGetWrapper(a);
    CNotification_wrapper* wb = CNotificationGetWrapper(b);
    // ReferenceEquals compares identity, not values: two notifications are equal only when both
    // wrap the same managed object, or when both are empty.
    return object.ReferenceEquals(wa == null ? null : GcRootNotification_Target((gcroot_Notification*)wa), wb == null ? null : GcRootNotification_Target((gcroot_Notification*)wb));
  }

  /// <summary>CPropertyGridEx_wrapper(): the grid's window object, whose control is made by CreatePropertyGridControl.</summary>
  internal static CPropertyGridEx_wrapper* CPropertyGridExWrapperConstruct(CPropertyGridEx_wrapper* a)
  {
    *(CWinFormsControl_PropertyGridEx**)a = (CWinFormsControl_PropertyGridEx*)@new((uint)sizeof(CWinFormsControl_PropertyGridEx));
    return a;
  }

  /// <summary>~CPropertyGridEx_wrapper: destroys the grid window.</summary>
  internal static void CPropertyGridExWrapperDestroy(CPropertyGridEx_wrapper* a)
  {
    CWinFormsControl_PropertyGridEx* window = *(CWinFormsControl_PropertyGridEx**)a;
    if (window != null)
    {
      // The window is destroyed before its memory is freed. The slot is then cleared, so a second
      // destroy does nothing.
      DestroyPropertyGridWindow(window);
      delete(window);
    }
    *(CWinFormsControl_PropertyGridEx**)a = null;
  }

  /// <summary>~CPsmPlugin_wrapper: frees the plug-in's handle (@0) and its dispatcher's (@8).</summary>
  internal static void CPsmPluginWrapperDestroy(CPsmPlugin_wrapper* a)
  {
    // Same layout as the template wrapper: the plug-in handle at 0 and the dispatcher handle at 8.
    // Each is freed only if set.
    if (*(void**)a != null)
      FreePsmPluginHandle((gcroot_PsmPlugin*)a);
    if (*(void**)((byte*)a + 8) != null)
      FreePsmPluginDispatcherHandle((gcroot_EventDispatcher_PsmPlugin*)((byte*)a + 8));
  }

  /// <summary>CPsmPlugin_wrapper::SetCallbackHandler: a dispatcher for the handler.</summary>
  internal static void CPsmPluginWrapperSetCallbackHandler(CPsmPlugin_wrapper* a, IPsmPluginCallbackHandler* pCallbackHandler)
  {
    gcroot_EventDispatcher_PsmPlugin* dispatcher = (gcroot_EventDispatcher_PsmPlugin*)((byte*)a + 8);
    // The dispatcher handle is set up once; later calls only change its target.
    if (*(void**)dispatcher == null)
      InitPsmPluginDispatcherHandle(dispatcher);
    SetPsmPluginDispatcher(dispatcher, new EventDispatcher_PsmPlugin(pCallbackHandler));
  }

  /// <summary>The plug-in wrapper's method that CallPsmPluginWrapper forwards; the plug-in has no work for it.</summary>
  internal static void CPsmPluginWrapperCall(CPsmPlugin_wrapper* a)
  {
  }

  #region Properties wrappers (the properties @4, the dispatcher @8)

  /// <summary>
  /// The shared tail of every properties constructor. It constructs the dispatcher handle at offset
  /// 8, which stays empty until SetCallbackHandler, and returns `a` for the caller's cast.
  /// </summary>
  static void* PropertiesWrapper(void* a)
  {
    PropertiesBaseDispatcherRootConstruct((gcroot_EventDispatcher_PropertiesBase*)((byte*)a + 8));
    return a;
  }

  internal static CDataFieldProperties_wrapper* CDataFieldPropertiesWrapperConstruct(CDataFieldProperties_wrapper* a)
  {
    // The properties handle at offset 4 is created with a fresh DataFieldProperties before the
    // dispatcher handle exists.
    DataFieldPropertiesRootAlloc((gcroot_DataFieldProperties*)((byte*)a + 4), new DataFieldProperties());
    return (CDataFieldProperties_wrapper*)PropertiesWrapper(a);
  }

  internal static CLayoutProperties_wrapper* CLayoutPropertiesWrapperConstruct(CLayoutProperties_wrapper* a)
  {
    LayoutPropertiesRootAlloc((gcroot_LayoutProperties*)((byte*)a + 4), new LayoutProperties());
    return (CLayoutProperties_wrapper*)PropertiesWrapper(a);
  }

  internal static CRegionalSettingsProperties_wrapper* CRegionalSettingsPropertiesWrapperConstruct(CRegionalSettingsProperties_wrapper* a)
  {
    RegionalSettingsPropertiesRootAlloc((gcroot_RegionalSettingsProperties*)((byte*)a + 4), new RegionalSettingsProperties());
    return (CRegionalSettingsProperties_wrapper*)PropertiesWrapper(a);
  }

  internal static CImageObjectProperties_wrapper* CImageObjectPropertiesWrapperConstruct(CImageObjectProperties_wrapper* a)
  {
    ImageObjectPropertiesRootAlloc((gcroot_ImageObjectProperties*)((byte*)a + 4), new ImageObjectProperties());
    return (CImageObjectProperties_wrapper*)PropertiesWrapper(a);
  }

  internal static CPDFPageProperties_wrapper* CPDFPagePropertiesWrapperConstruct(CPDFPageProperties_wrapper* a)
  {
    PdfPagePropertiesRootAlloc((gcroot_PDFPageProperties*)((byte*)a + 4), new PDFPageProperties());
    return (CPDFPageProperties_wrapper*)PropertiesWrapper(a);
  }

  internal static CVariableTextProperties_wrapper* CVariableTextPropertiesWrapperConstruct(CVariableTextProperties_wrapper* a)
  {
    VariableTextPropertiesRootAlloc((gcroot_VariableTextProperties*)((byte*)a + 4), new VariableTextProperties());
    return (CVariableTextProperties_wrapper*)PropertiesWrapper(a);
  }

  /// <summary>SetCallbackHandler: the properties' events go to the new dispatcher, and no longer to the old one.</summary>
  static void SetDispatcher(void* a, EventDispatcher_PropertiesBase dispatcher)
  {
    // The order matters: the old dispatcher is detached first, then replaced, and the events are
    // attached again. This way events go only to the new dispatcher and never reach both.
    PropertiesBaseWrapperDetachEventsIfAttached((CPropertiesBase_wrapper*)a);
    PropertiesBaseDispatcherRootSet((gcroot_EventDispatcher_PropertiesBase*)((byte*)a + 8), dispatcher);
    PropertiesBaseWrapperAttachEvents((CPropertiesBase_wrapper*)a);
  }

  internal static void CDataFieldPropertiesWrapperSetCallbackHandler(CDataFieldProperties_wrapper* a, IDataFieldPropertiesCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_DataFieldProperties(pCallbackHandler));
  }

  internal static void CLayoutPropertiesWrapperSetCallbackHandler(CLayoutProperties_wrapper* a, ILayoutPropertiesCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_LayoutProperties(pCallbackHandler));
  }

  internal static void CRegionalSettingsPropertiesWrapperSetCallbackHandler(CRegionalSettingsProperties_wrapper* a, IRegionalSettingsPropertiesCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_RegionalSettingsProperties(pCallbackHandler));
  }

  internal static void CImageObjectPropertiesWrapperSetCallbackHandler(CImageObjectProperties_wrapper* a, IImageObjectPropertiesCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_ImageObjectProperties(pCallbackHandler));
  }

  internal static void CPDFPagePropertiesWrapperSetCallbackHandler(CPDFPageProperties_wrapper* a, IPDFPagePropertiesCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_PDFPageProperties(pCallbackHandler));
  }

  internal static void CVariableTextPropertiesWrapperSetCallbackHandler(CVariableTextProperties_wrapper* a, IVariableTextPropertiesCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_VariableTextProperties(pCallbackHandler));
  }

  internal static void CPluginPropertiesBaseWrapperSetCallbackHandler(CPluginPropertiesBase_wrapper* a, IPluginPropertiesBaseCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_PluginPropertiesBase(pCallbackHandler));
  }

  /// <summary>CPluginPropertiesBase_wrapper::DetachEvents.</summary>
  internal static void CPluginPropertiesBaseWrapperDetachEvents(CPluginPropertiesBase_wrapper* a)
  {
    PropertiesBaseWrapperDetachEvents((CPropertiesBase_wrapper*)a);
  }

  /// <summary>~CPropertiesBase_wrapper: detaches the events and frees both handles.</summary>
  internal static void CPropertiesBaseWrapperDestroy(CPropertiesBase_wrapper* a)
  {
    // The events are detached before the dispatcher handle is freed, so the properties object
    // cannot call into a freed dispatcher.
    if (*(int*)((byte*)a + 8) != 0)
    {
      PropertiesBaseWrapperDetachEventsIfAttached(a);
      PropertiesBaseDispatcherRootFree((gcroot_EventDispatcher_PropertiesBase*)((byte*)a + 8));
    }
    // The properties handle is freed last, and only if it was allocated.
    if (*(int*)((byte*)a + 4) != 0)
      FreePropertiesHandle((gcroot_PropertiesBase*)((byte*)a + 4));
  }

  #endregion

  #region File info and version

  static FileInfo FileOf(CFileInfo* a)
  {
    CFileInfo_wrapper* wrapper = CFileInfoGetWrapper(a);
    // Gives null when the native object has no wrapper.
    return wrapper == null ? null : FileInfoRootGet((gcroot_FileInfo*)wrapper);
  }

  /// <summary>CFileInfo::operator==: the same file (full name), or both empty.</summary>
  internal static bool CFileInfoEquals(CFileInfo* a, CFileInfo* b)
  {
    FileInfo fa = FileOf(a), fb = FileOf(b);
    // When either side is null, the result is true only if both are null. Otherwise the full names
    // are compared by ordinal, case-sensitive ==, so C:\a.txt and c:\A.txt are unequal.
    return fa == null || fb == null ? fa == fb : fa.FullName == fb.FullName;
  }

  /// <summary>CFileInfo::operator=: its own handle to the source's file.</summary>
  internal static CFileInfo* CFileInfoOperatorAssign(CFileInfo* a, CFileInfo* b)
  {
    if (a == b)
      return a;
    // a's own wrapper is freed first; the check above keeps b's wrapper from being the one freed.
    CFileInfoDestruct(a);
    CFileInfo_wrapper* source = CFileInfoGetWrapper(b);
    CFileInfo_wrapper* wrapper = null;
    if (source != null)
    {
      wrapper = (CFileInfo_wrapper*)@new(8u);
      FileInfoRootInit((gcroot_FileInfo*)wrapper, (gcroot_FileInfo*)source);
    }
    *(int*)a = (int)wrapper;
    return a;
  }

  /// <summary>~CFileInfo_wrapper.</summary>
  internal static void CFileInfoWrapperDestroy(CFileInfo_wrapper* a)
  {
    // A zero slot means no handle was allocated.
    if (*(int*)a != 0)
      FileInfoRootFree((gcroot_FileInfo*)a);
  }

  static Version VersionOf(CVersion* a)
  {
    CVersion_wrapper* wrapper = CVersionGetWrapper(a);
    return wrapper == null ? null : VersionRootGet((gcroot_Version*)wrapper);
  }

  /// <summary>CVersion::operator==: equal versions, or both empty.</summary>
  internal static bool CVersionEquals(CVersion* a, CVersion* b)
  {
    // Version.Equals compares all four parts, so 1.0 (Build -1) and 1.0.0 (Build 0) are unequal.
    // Two empty versions are equal.
    return object.Equals(VersionOf(a), VersionOf(b));
  }

  /// <summary>CVersion::operator=: its own handle to the source's version.</summary>
  internal static CVersion* CVersionOperatorAssign(CVersion* a, CVersion* b)
  {
    if (a == b)
      return a;
    CVersionDestroy(a);
    CVersion_wrapper* source = CVersionGetWrapper(b);
    CVersion_wrapper* wrapper = null;
    if (source != null)
    {
      // A 4-byte block is enough here, because this wrapper holds a single handle.
      wrapper = (CVersion_wrapper*)@new(4u);
      VersionRootInit((gcroot_Version*)wrapper, (gcroot_Version*)source);
    }
    *(CVersion_wrapper**)a = wrapper;
    return a;
  }

  /// <summary>Major; -1 for an empty version, as for each part that a System.Version leaves unset.</summary>
  internal static int CVersionGetMajor(CVersion* a)
  {
    Version v = VersionOf(a);
    return v == null ? -1 : v.Major;
  }

  internal static int CVersionGetMinor(CVersion* a)
  {
    Version v = VersionOf(a);
    return v == null ? -1 : v.Minor;
  }

  internal static int CVersionGetBuild(CVersion* a)
  {
    Version v = VersionOf(a);
    // The default constructor's version 0.0 also reports Build -1 and Revision -1, the same as an
    // empty version.
    return v == null ? -1 : v.Build;
  }

  internal static int CVersionGetRevision(CVersion* a)
  {
    Version v = VersionOf(a);
    return v == null ? -1 : v.Revision;
  }

  /// <summary>CVersion_wrapper(): version 0.0.</summary>
  internal static CVersion_wrapper* CVersionWrapperConstruct(CVersion_wrapper* a)
  {
    VersionRootInit((gcroot_Version*)a);
    // new Version() is 0.0, with Build and Revision left unset.
    VersionRootSet((gcroot_Version*)a, new Version());
    return a;
  }

  internal static CVersion_wrapper* CVersionWrapperConstruct(CVersion_wrapper* a, int major, int minor, int build, int revision)
  {
    VersionRootInit((gcroot_Version*)a);
    // System.Version throws ArgumentOutOfRangeException for any negative part. The handle was
    // already initialized on the line before, so it exists even when this throws.
    VersionRootSet((gcroot_Version*)a, new Version(major, minor, build, revision));
    return a;
  }

  /// <summary>~CVersion_wrapper.</summary>
  internal static void CVersionWrapperDestroy(CVersion_wrapper* a)
  {
    // A zero slot means no handle was allocated.
    if (*(int*)a != 0)
      VersionRootFree((gcroot_Version*)a);
  }

  #endregion
}
