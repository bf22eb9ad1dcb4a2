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
  internal static CColorManager* tl = CreateColorManager();

  static CColorManager* CreateColorManager()
  {
    CColorManager* manager = (CColorManager*)@new(8u);
    CColorManager_wrapper* wrapper = (CColorManager_wrapper*)@new(8u);
    GcRootColorManager_Construct((jj*)wrapper);
    GcRootColorManager_Assign((jj*)wrapper, ColorManager.workspace);
    *((int*)manager + 1) = (int)wrapper;
    return manager;
  }

  /// <summary>CEventLogManager_wrapper(): a new event log manager.</summary>
  internal static CEventLogManager_wrapper* amu(CEventLogManager_wrapper* a)
  {
    AllocEventLogManagerHandle((io*)a);
    SetEventLogManager((io*)a, new EventLogManager());
    return a;
  }

  /// <summary>CPswPublisher_wrapper(): a new publisher.</summary>
  internal static CPswPublisher_wrapper* apv(CPswPublisher_wrapper* a)
  {
    AllocPublisherHandle((iu*)a);
    SetPublisher((iu*)a, new PswPublisher());
    return a;
  }

  /// <summary>~CPswTemplate_wrapper: frees the template's handle (@0) and its dispatcher's (@8).</summary>
  internal static void aqn(CPswTemplate_wrapper* a)
  {
    if (*(int*)a != 0)
      FreeTemplateHandle((iv*)a);
    if (*(int*)((byte*)a + 8) != 0)
      FreeDispatcherHandle((iw*)((byte*)a + 8));
  }

  /// <summary>CPswTemplate_wrapper::SetCallbackHandler: a dispatcher for the handler.</summary>
  internal static void aqq(CPswTemplate_wrapper* a, IPswTemplateCallbackHandler* pCallbackHandler)
  {
    iw* dispatcher = (iw*)((byte*)a + 8);
    if (*(int*)dispatcher == 0)
      AllocDispatcherHandle(dispatcher);
    SetDispatcher(dispatcher, new EventDispatcher_PswTemplate(pCallbackHandler));
  }

  /// <summary>The template wrapper's method that CallTemplateWrapper forwards; the template has no work for it.</summary>
  internal static void aqr(CPswTemplate_wrapper* a)
  {
  }

  /// <summary>CCMColor(const CCMColor&amp;): its own handle to the same colour.</summary>
  internal static CCMColor* arl(CCMColor* a, CCMColor* b)
  {
    CCMColor_wrapper* source = GetColorWrapper(b);
    CCMColor_wrapper* wrapper = null;
    if (source != null)
    {
      wrapper = (CCMColor_wrapper*)@new(8u);
      GcRootCMColor_Construct((iy*)wrapper, (iy*)source);
    }
    *(int*)((byte*)a + 4) = (int)wrapper;
    return a;
  }

  /// <summary>~CCMColor.</summary>
  internal static void arm(CCMColor* a)
  {
    CCMColor_wrapper* wrapper = GetColorWrapper(a);
    if (wrapper != null)
      DeleteColorWrapper(wrapper, 1u);
    *(int*)((byte*)a + 4) = 0;
  }

  /// <summary>CCMColor(double r, double g, double b, double alpha).</summary>
  internal static CCMColor* arv(CCMColor* a, double r, double g, double b, double alpha)
  {
    CCMColor_wrapper* wrapper = (CCMColor_wrapper*)@new(8u);
    GcRootCMColor_Construct((iy*)wrapper);
    GcRootCMColor_Assign((iy*)wrapper, new CMColor(r, g, b, alpha));
    *(int*)((byte*)a + 4) = (int)wrapper;
    return a;
  }

  static object ColorOf(CCMColor* a)
  {
    CCMColor_wrapper* wrapper = GetColorWrapper(a);
    return wrapper == null ? null : GcRootCMColor_Target((iy*)wrapper);
  }

  /// <summary>CCMColor::operator==: the same colour values.</summary>
  internal static bool asq(CCMColor* a, CCMColor* b)
  {
    return object.Equals(ColorOf(a), ColorOf(b));
  }

  /// <summary>~CICCProfile.</summary>
  internal static void axv(CICCProfile* a)
  {
    CICCProfile_wrapper* wrapper = (CICCProfile_wrapper*)*((int*)a + 1);
    if (wrapper != null)
      CICCProfileWrapperScalarDelete(wrapper, 1u);
    *((int*)a + 1) = 0;
  }

  /// <summary>~CSeperation.</summary>
  internal static void bgn(CSeperation* a)
  {
    CSeperation_wrapper* wrapper = (CSeperation_wrapper*)*((int*)a + 1);
    if (wrapper != null)
      DeleteSeperationWrapper(wrapper, 1u);
    *((int*)a + 1) = 0;
  }

  /// <summary>~CTiffEps.</summary>
  internal static void bib(CTiffEps* a)
  {
    CTiffEps_wrapper* wrapper = (CTiffEps_wrapper*)*((int*)a + 1);
    if (wrapper != null)
      DeleteTiffEpsWrapper(wrapper, 1u);
    *((int*)a + 1) = 0;
  }

  /// <summary>CColorSpace::operator=: its own handle to the source's colour space.</summary>
  internal static CColorSpace* awy(CColorSpace* a, CColorSpace* b)
  {
    if (a == b)
      return a;
    CColorSpace_wrapper* old = CColorSpaceGetWrapper(a);
    if (old != null)
      CColorSpaceWrapperScalarDelete(old, 1u);
    CColorSpace_wrapper* source = CColorSpaceGetWrapper(b);
    CColorSpace_wrapper* wrapper = null;
    if (source != null)
    {
      wrapper = (CColorSpace_wrapper*)@new(8u);
      GcRootColorSpace_Construct((jk*)wrapper, (jk*)source);
    }
    *(int*)a = *(int*)b;
    *((int*)a + 1) = (int)wrapper;
    return a;
  }

  /// <summary>CLibraryPSMailAPI_wrapper(handler): a dispatcher that forwards the scripting API's requests to the handler.</summary>
  internal static CLibraryPSMailAPI_wrapper* azo(CLibraryPSMailAPI_wrapper* a, ILibraryPSMailAPICallbackHandler* pCallbackHandler)
  {
    GcRootEventDispatcher_Construct((jx*)a);
    GcRootEventDispatcher_Assign((jx*)a, new EventDispatcher_LibraryPSMailAPI(pCallbackHandler));
    return a;
  }

  /// <summary>CNotification::operator=: its own handle to the source's notification.</summary>
  internal static CNotification* azw(CNotification* a, CNotification* b)
  {
    if (a == b)
      return a;
    CNotificationDestroy(a);
    CNotification_wrapper* source = CNotificationGetWrapper(b);
    CNotification_wrapper* wrapper = null;
    if (source != null)
    {
      wrapper = (CNotification_wrapper*)@new(8u);
      GcRootNotification_Construct((jy*)wrapper, (jy*)source);
    }
    *(int*)a = (int)wrapper;
    return a;
  }

  /// <summary>CNotification::operator==: the same notification.</summary>
  internal static bool azx(CNotification* a, CNotification* b)
  {
    CNotification_wrapper* wa = CNotificationGetWrapper(a);
    CNotification_wrapper* wb = CNotificationGetWrapper(b);
    return object.ReferenceEquals(wa == null ? null : GcRootNotification_Target((jy*)wa), wb == null ? null : GcRootNotification_Target((jy*)wb));
  }

  /// <summary>CPropertyGridEx_wrapper(): the grid's window object, whose control is made by CreatePropertyGridControl.</summary>
  internal static CPropertyGridEx_wrapper* bdt(CPropertyGridEx_wrapper* a)
  {
    *(kj**)a = (kj*)@new((uint)sizeof(kj));
    return a;
  }

  /// <summary>~CPropertyGridEx_wrapper: destroys the grid window.</summary>
  internal static void bdu(CPropertyGridEx_wrapper* a)
  {
    kj* window = *(kj**)a;
    if (window != null)
    {
      DestroyPropertyGridWindow(window);
      delete(window);
    }
    *(kj**)a = null;
  }

  /// <summary>~CPsmPlugin_wrapper: frees the plug-in's handle (@0) and its dispatcher's (@8).</summary>
  internal static void bgc(CPsmPlugin_wrapper* a)
  {
    if (*(void**)a != null)
      FreePsmPluginHandle((kv*)a);
    if (*(void**)((byte*)a + 8) != null)
      FreePsmPluginDispatcherHandle((kw*)((byte*)a + 8));
  }

  /// <summary>CPsmPlugin_wrapper::SetCallbackHandler: a dispatcher for the handler.</summary>
  internal static void bgf(CPsmPlugin_wrapper* a, IPsmPluginCallbackHandler* pCallbackHandler)
  {
    kw* dispatcher = (kw*)((byte*)a + 8);
    if (*(void**)dispatcher == null)
      InitPsmPluginDispatcherHandle(dispatcher);
    SetPsmPluginDispatcher(dispatcher, new EventDispatcher_PsmPlugin(pCallbackHandler));
  }

  /// <summary>The plug-in wrapper's method that CallPsmPluginWrapper forwards; the plug-in has no work for it.</summary>
  internal static void bgg(CPsmPlugin_wrapper* a)
  {
  }

  #region Properties wrappers (the properties @4, the dispatcher @8)

  static void* PropertiesWrapper(void* a)
  {
    PropertiesBaseDispatcherRootConstruct((lc*)((byte*)a + 8));
    return a;
  }

  internal static CDataFieldProperties_wrapper* bjh(CDataFieldProperties_wrapper* a)
  {
    DataFieldPropertiesRootAlloc((la*)((byte*)a + 4), new DataFieldProperties());
    return (CDataFieldProperties_wrapper*)PropertiesWrapper(a);
  }

  internal static CLayoutProperties_wrapper* bkx(CLayoutProperties_wrapper* a)
  {
    LayoutPropertiesRootAlloc((le*)((byte*)a + 4), new LayoutProperties());
    return (CLayoutProperties_wrapper*)PropertiesWrapper(a);
  }

  internal static CRegionalSettingsProperties_wrapper* bod(CRegionalSettingsProperties_wrapper* a)
  {
    RegionalSettingsPropertiesRootAlloc((lg*)((byte*)a + 4), new RegionalSettingsProperties());
    return (CRegionalSettingsProperties_wrapper*)PropertiesWrapper(a);
  }

  internal static CImageObjectProperties_wrapper* bqg(CImageObjectProperties_wrapper* a)
  {
    ImageObjectPropertiesRootAlloc((lj*)((byte*)a + 4), new ImageObjectProperties());
    return (CImageObjectProperties_wrapper*)PropertiesWrapper(a);
  }

  internal static CPDFPageProperties_wrapper* bre(CPDFPageProperties_wrapper* a)
  {
    PdfPagePropertiesRootAlloc((ln*)((byte*)a + 4), new PDFPageProperties());
    return (CPDFPageProperties_wrapper*)PropertiesWrapper(a);
  }

  internal static CVariableTextProperties_wrapper* bvr(CVariableTextProperties_wrapper* a)
  {
    VariableTextPropertiesRootAlloc((lx*)((byte*)a + 4), new VariableTextProperties());
    return (CVariableTextProperties_wrapper*)PropertiesWrapper(a);
  }

  /// <summary>SetCallbackHandler: the properties' events go to the new dispatcher, and no longer to the old one.</summary>
  static void SetDispatcher(void* a, EventDispatcher_PropertiesBase dispatcher)
  {
    PropertiesBaseWrapperDetachEventsIfAttached((CPropertiesBase_wrapper*)a);
    PropertiesBaseDispatcherRootSet((lc*)((byte*)a + 8), dispatcher);
    PropertiesBaseWrapperAttachEvents((CPropertiesBase_wrapper*)a);
  }

  internal static void bjl(CDataFieldProperties_wrapper* a, IDataFieldPropertiesCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_DataFieldProperties(pCallbackHandler));
  }

  internal static void blb(CLayoutProperties_wrapper* a, ILayoutPropertiesCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_LayoutProperties(pCallbackHandler));
  }

  internal static void boh(CRegionalSettingsProperties_wrapper* a, IRegionalSettingsPropertiesCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_RegionalSettingsProperties(pCallbackHandler));
  }

  internal static void bqk(CImageObjectProperties_wrapper* a, IImageObjectPropertiesCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_ImageObjectProperties(pCallbackHandler));
  }

  internal static void bri(CPDFPageProperties_wrapper* a, IPDFPagePropertiesCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_PDFPageProperties(pCallbackHandler));
  }

  internal static void bvv(CVariableTextProperties_wrapper* a, IVariableTextPropertiesCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_VariableTextProperties(pCallbackHandler));
  }

  internal static void buf(CPluginPropertiesBase_wrapper* a, IPluginPropertiesBaseCallbackHandler* pCallbackHandler)
  {
    SetDispatcher(a, new EventDispatcher_PluginPropertiesBase(pCallbackHandler));
  }

  /// <summary>CPluginPropertiesBase_wrapper::DetachEvents.</summary>
  internal static void bui(CPluginPropertiesBase_wrapper* a)
  {
    PropertiesBaseWrapperDetachEvents((CPropertiesBase_wrapper*)a);
  }

  /// <summary>~CPropertiesBase_wrapper: detaches the events and frees both handles.</summary>
  internal static void bly(CPropertiesBase_wrapper* a)
  {
    if (*(int*)((byte*)a + 8) != 0)
    {
      PropertiesBaseWrapperDetachEventsIfAttached(a);
      PropertiesBaseDispatcherRootFree((lc*)((byte*)a + 8));
    }
    if (*(int*)((byte*)a + 4) != 0)
      FreePropertiesHandle((ki*)((byte*)a + 4));
  }

  #endregion

  #region File info and version

  static FileInfo FileOf(CFileInfo* a)
  {
    CFileInfo_wrapper* wrapper = CFileInfoGetWrapper(a);
    return wrapper == null ? null : FileInfoRootGet((mb*)wrapper);
  }

  /// <summary>CFileInfo::operator==: the same file (full name), or both empty.</summary>
  internal static bool bwi(CFileInfo* a, CFileInfo* b)
  {
    FileInfo fa = FileOf(a), fb = FileOf(b);
    return fa == null || fb == null ? fa == fb : fa.FullName == fb.FullName;
  }

  /// <summary>CFileInfo::operator=: its own handle to the source's file.</summary>
  internal static CFileInfo* bwl(CFileInfo* a, CFileInfo* b)
  {
    if (a == b)
      return a;
    CFileInfoDestruct(a);
    CFileInfo_wrapper* source = CFileInfoGetWrapper(b);
    CFileInfo_wrapper* wrapper = null;
    if (source != null)
    {
      wrapper = (CFileInfo_wrapper*)@new(8u);
      FileInfoRootInit((mb*)wrapper, (mb*)source);
    }
    *(int*)a = (int)wrapper;
    return a;
  }

  /// <summary>~CFileInfo_wrapper.</summary>
  internal static void bwy(CFileInfo_wrapper* a)
  {
    if (*(int*)a != 0)
      FileInfoRootFree((mb*)a);
  }

  static Version VersionOf(CVersion* a)
  {
    CVersion_wrapper* wrapper = CVersionGetWrapper(a);
    return wrapper == null ? null : VersionRootGet((mc*)wrapper);
  }

  /// <summary>CVersion::operator==: equal versions, or both empty.</summary>
  internal static bool bxf(CVersion* a, CVersion* b)
  {
    return object.Equals(VersionOf(a), VersionOf(b));
  }

  /// <summary>CVersion::operator=: its own handle to the source's version.</summary>
  internal static CVersion* bxm(CVersion* a, CVersion* b)
  {
    if (a == b)
      return a;
    CVersionDestroy(a);
    CVersion_wrapper* source = CVersionGetWrapper(b);
    CVersion_wrapper* wrapper = null;
    if (source != null)
    {
      wrapper = (CVersion_wrapper*)@new(4u);
      VersionRootInit((mc*)wrapper, (mc*)source);
    }
    *(CVersion_wrapper**)a = wrapper;
    return a;
  }

  /// <summary>Major; -1 for an empty version, as for each part that a System.Version leaves unset.</summary>
  internal static int bxo(CVersion* a)
  {
    Version v = VersionOf(a);
    return v == null ? -1 : v.Major;
  }

  internal static int bxp(CVersion* a)
  {
    Version v = VersionOf(a);
    return v == null ? -1 : v.Minor;
  }

  internal static int bxq(CVersion* a)
  {
    Version v = VersionOf(a);
    return v == null ? -1 : v.Build;
  }

  internal static int bxr(CVersion* a)
  {
    Version v = VersionOf(a);
    return v == null ? -1 : v.Revision;
  }

  /// <summary>CVersion_wrapper(): version 0.0.</summary>
  internal static CVersion_wrapper* bxx(CVersion_wrapper* a)
  {
    VersionRootInit((mc*)a);
    VersionRootSet((mc*)a, new Version());
    return a;
  }

  internal static CVersion_wrapper* bxx(CVersion_wrapper* a, int major, int minor, int build, int revision)
  {
    VersionRootInit((mc*)a);
    VersionRootSet((mc*)a, new Version(major, minor, build, revision));
    return a;
  }

  /// <summary>~CVersion_wrapper.</summary>
  internal static void bxy(CVersion_wrapper* a)
  {
    if (*(int*)a != 0)
      VersionRootFree((mc*)a);
  }

  #endregion
}
