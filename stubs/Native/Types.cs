// Stand-in of the native half of the bridge: the native structs of Win32, OLE, MFC, ATL, GDI+,
// the C runtime and the bridge's own native classes, sized from the offsets that the bridge code
// uses. Words that hold a pointer or a GCHandle take 8 bytes where the code writes them as
// pointers (a 64-bit process), so every struct is at least 8 bytes unless it has no state.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>RECT: left, top, right, bottom.</summary>
[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
internal struct tagRECT
{
}

/// <summary>a window handle (opaque); here it holds the handle value.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
public struct HWND__
{
}

/// <summary>XFORM: the six elements of an affine transform.</summary>
[StructLayout(LayoutKind.Sequential, Size=24)]
[NativeCppClass]
internal struct tagXFORM
{
  public float eM11;
  public float eM12;
  public float eM21;
  public float eM22;
  public float eDx;
  public float eDy;
}

/// <summary>VARIANT: vt (short) @0, value @8.</summary>
[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
internal struct tagVARIANT
{
}

/// <summary>CRect: left, top, right, bottom (ints).</summary>
[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
internal struct CRect
{
}

/// <summary>CSize: cx, cy.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CSize
{
}

/// <summary>CPoint: x, y.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPoint
{
}

/// <summary>CArchive: m_strFileName @20, m_nMode @24 (bit 0 = loading); the stand-in keeps its memory buffer @28 (pointer), capacity @32, position @36, length @40.</summary>
[StructLayout(LayoutKind.Sequential, Size=48)]
[NativeCppClass]
internal struct CArchive
{
}

/// <summary>CObject (vptr).</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CObject
{
}

/// <summary>CDumpContext (pointers only).</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CDumpContext
{
}

/// <summary>CException (vptr).</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CException
{
}

/// <summary>CDataExchange (pointers only).</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CDataExchange
{
}

/// <summary>CWnd: m_hWnd @32, m_pCtrlSite @80.</summary>
[StructLayout(LayoutKind.Sequential, Size=88)]
[NativeCppClass]
internal struct CWnd
{
}

/// <summary>COleControlSite: 236 bytes.</summary>
[StructLayout(LayoutKind.Sequential, Size=240)]
[NativeCppClass]
internal struct COleControlSite
{
}

/// <summary>CWinFormsControlSite: COleControlSite, the IHandleEvents vptr @236, gcroot<CWinFormsEventsHelper^> @240.</summary>
[StructLayout(LayoutKind.Sequential, Size=248)]
[NativeCppClass]
internal struct CWinFormsControlSite
{
}

/// <summary>COleControlSiteOrWnd: m_hWnd, m_pSite, m_bAutoRelease.</summary>
[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
internal struct COleControlSiteOrWnd
{
}

/// <summary>CControlCreationInfoEx: m_hk @0, GCHandle in m_nHandle @4.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CControlCreationInfoEx
{
}

/// <summary>CStringArray: vptr, m_pData @4, m_nSize @8, m_nMaxSize @12, m_nGrowBy @16.</summary>
[StructLayout(LayoutKind.Sequential, Size=20)]
[NativeCppClass]
internal struct CStringArray
{
}

/// <summary>CMessageException: a CException with its message CString @8.</summary>
[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
internal struct CMessageException
{
}

/// <summary>CDoubleRect: left, top, right, bottom (doubles).</summary>
[StructLayout(LayoutKind.Sequential, Size=32)]
[NativeCppClass]
internal struct CDoubleRect
{
}

/// <summary>CDoublePoint: x, y (doubles).</summary>
[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
internal struct CDoublePoint
{
}

/// <summary>CArray<CNotification> (4-byte elements): vptr, m_pData @4, m_nSize @8, m_nMaxSize @12, m_nGrowBy @16.</summary>
[StructLayout(LayoutKind.Sequential, Size=20)]
[NativeCppClass]
internal struct CArray_CNotification
{
}

/// <summary>CArray<CColorSpace> (8-byte elements): vptr, m_pData @4, m_nSize @8, m_nMaxSize @12, m_nGrowBy @16.</summary>
[StructLayout(LayoutKind.Sequential, Size=20)]
[NativeCppClass]
internal struct CArray_CColorSpace
{
}

/// <summary>CArray<CString> (4-byte elements): vptr, m_pData @4, m_nSize @8, m_nMaxSize @12, m_nGrowBy @16.</summary>
[StructLayout(LayoutKind.Sequential, Size=20)]
[NativeCppClass]
internal struct CArray_CString
{
}

/// <summary>CArray<CPropertiesBase*>: vptr, m_pData @4, m_nSize @8, m_nMaxSize @12, m_nGrowBy @16.</summary>
[StructLayout(LayoutKind.Sequential, Size=20)]
[NativeCppClass]
internal struct CArray_CPropertiesBasePtr
{
}

/// <summary>CArray<CPropertiesBase*>, serialisable: vptr, m_pData @4, m_nSize @8, m_nMaxSize @12, m_nGrowBy @16.</summary>
[StructLayout(LayoutKind.Sequential, Size=20)]
[NativeCppClass]
internal struct CPropertiesArray
{
}

/// <summary>CWinFormsControl<PropertyGridEx>: a CWnd (m_hWnd @32, m_pCtrlSite @80).</summary>
[StructLayout(LayoutKind.Sequential, Size=88)]
[NativeCppClass]
internal struct CWinFormsControl_PropertyGridEx
{
}

/// <summary>the C runtime's Handle<Object^>: a GCHandle.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct Handle_Object
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventLogManager
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_PswCompany
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_PswPrinter
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_PswPublicationType
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_PswPublisher
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_PswTemplate
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventDispatcher_PswTemplate
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_CMColor
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_ColorManager
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_ColorSpace
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_ICCProfile
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventDispatcher_LibraryPSMailAPI
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_Notification
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_PluginLibrary
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_PluginManager
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_Object
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_CWinFormsEventsHelper
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventDispatcher_PropertyGridEx
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_PropertiesBase
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_PsmPlugin
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventDispatcher_PsmPlugin
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_Seperation
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_TiffEps
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_DataFieldProperties
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventDispatcher_DataFieldProperties
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventDispatcher_PropertiesBase
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_LayoutProperties
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventDispatcher_LayoutProperties
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_RegionalSettingsProperties
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventDispatcher_RegionalSettingsProperties
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_ImageObjectProperties
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventDispatcher_ImageObjectProperties
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_PDFPageProperties
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventDispatcher_PDFPageProperties
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_PluginPropertiesBase
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventDispatcher_PluginPropertiesBase
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_VariableTextProperties
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventDispatcher_VariableTextProperties
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_FileInfo
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_Version
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_EventDispatcher_LibraryMultiUp
{
}

/// <summary>gcroot<T^>: one GCHandle in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct gcroot_String
{
}

/// <summary>CEventLogManager: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CEventLogManager
{
}

/// <summary>CPswCompany: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPswCompany
{
}

/// <summary>CPswPrinter: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPswPrinter
{
}

/// <summary>CPswPublicationType: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPswPublicationType
{
}

/// <summary>CPswPublisher: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPswPublisher
{
}

/// <summary>CPswTemplate: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPswTemplate
{
}

/// <summary>CNotification: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CNotification
{
}

/// <summary>CLibraryPSMailAPI: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CLibraryPSMailAPI
{
}

/// <summary>CPluginLibrary: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPluginLibrary
{
}

/// <summary>CPropertyGridEx: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPropertyGridEx
{
}

/// <summary>CPropertiesBase: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPropertiesBase
{
}

/// <summary>CPluginPropertiesBase: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPluginPropertiesBase
{
}

/// <summary>CDataFieldProperties: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CDataFieldProperties
{
}

/// <summary>CLayoutProperties: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CLayoutProperties
{
}

/// <summary>CRegionalSettingsProperties: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CRegionalSettingsProperties
{
}

/// <summary>CImageObjectProperties: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CImageObjectProperties
{
}

/// <summary>CPDFPageProperties: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPDFPageProperties
{
}

/// <summary>CVariableTextProperties: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CVariableTextProperties
{
}

/// <summary>CPsmPlugin: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPsmPlugin
{
}

/// <summary>CSystemObject: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CSystemObject
{
}

/// <summary>CFileInfo: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CFileInfo
{
}

/// <summary>CVersion: its wrapper pointer in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CVersion
{
}

/// <summary>CSeperation: its wrapper pointer in word 1.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CSeperation
{
}

/// <summary>CICCProfile: its wrapper pointer in word 1.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CICCProfile
{
}

/// <summary>CColorSpace: its wrapper pointer in word 1.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CColorSpace
{
}

/// <summary>CColorManager: its wrapper pointer in word 1.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CColorManager
{
}

/// <summary>CTiffEps: its wrapper pointer in word 1.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CTiffEps
{
}

/// <summary>CExtendedBoolean: a byte @0, a CString @4.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CExtendedBoolean
{
}

/// <summary>CLayoutSizeDescriptionConverter: no state.</summary>
[StructLayout(LayoutKind.Sequential, Size=1)]
[NativeCppClass]
internal struct CLayoutSizeDescriptionConverter
{
}

/// <summary>CPageSizeDescriptionConverter: no state.</summary>
[StructLayout(LayoutKind.Sequential, Size=1)]
[NativeCppClass]
internal struct CPageSizeDescriptionConverter
{
}

/// <summary>CPaperTrayNameConverter: no state.</summary>
[StructLayout(LayoutKind.Sequential, Size=1)]
[NativeCppClass]
internal struct CPaperTrayNameConverter
{
}

/// <summary>CPluginManager: no state.</summary>
[StructLayout(LayoutKind.Sequential, Size=1)]
[NativeCppClass]
internal struct CPluginManager
{
}

/// <summary>CXmlTools: no state.</summary>
[StructLayout(LayoutKind.Sequential, Size=1)]
[NativeCppClass]
internal struct CXmlTools
{
}

/// <summary>CLibraryMultiUp: no state.</summary>
[StructLayout(LayoutKind.Sequential, Size=1)]
[NativeCppClass]
internal struct CLibraryMultiUp
{
}

/// <summary>CEventLogManager_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CEventLogManager_wrapper
{
}

/// <summary>CPswCompany_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPswCompany_wrapper
{
}

/// <summary>CPswPrinter_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPswPrinter_wrapper
{
}

/// <summary>CPswPublicationType_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPswPublicationType_wrapper
{
}

/// <summary>CPswPublisher_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPswPublisher_wrapper
{
}

/// <summary>CCMColor_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CCMColor_wrapper
{
}

/// <summary>CSeperation_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CSeperation_wrapper
{
}

/// <summary>CICCProfile_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CICCProfile_wrapper
{
}

/// <summary>CColorSpace_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CColorSpace_wrapper
{
}

/// <summary>CColorManager_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CColorManager_wrapper
{
}

/// <summary>CTiffEps_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CTiffEps_wrapper
{
}

/// <summary>CNotification_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CNotification_wrapper
{
}

/// <summary>CLibraryPSMailAPI_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CLibraryPSMailAPI_wrapper
{
}

/// <summary>CPluginLibrary_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CPluginLibrary_wrapper
{
}

/// <summary>CSystemObject_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CSystemObject_wrapper
{
}

/// <summary>CFileInfo_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CFileInfo_wrapper
{
}

/// <summary>CVersion_wrapper: the gcroot of its managed object in word 0.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CVersion_wrapper
{
}

/// <summary>CPswTemplate_wrapper: gcroots of the template @0 and of its dispatcher @8.</summary>
[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
internal struct CPswTemplate_wrapper
{
}

/// <summary>CPsmPlugin_wrapper: gcroots of the plug-in @0 and of its dispatcher @8.</summary>
[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
internal struct CPsmPlugin_wrapper
{
}

/// <summary>CPropertyGridEx_wrapper: the grid window (kj*) @0.</summary>
[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
internal struct CPropertyGridEx_wrapper
{
}

/// <summary>CPropertiesBase_wrapper: gcroots of the properties @4 and of the dispatcher @8.</summary>
[StructLayout(LayoutKind.Sequential, Size=12)]
[NativeCppClass]
internal struct CPropertiesBase_wrapper
{
}

/// <summary>CPluginPropertiesBase_wrapper: gcroots of the properties @4 and of the dispatcher @8.</summary>
[StructLayout(LayoutKind.Sequential, Size=12)]
[NativeCppClass]
internal struct CPluginPropertiesBase_wrapper
{
}

/// <summary>CDataFieldProperties_wrapper: gcroots of the properties @4 and of the dispatcher @8.</summary>
[StructLayout(LayoutKind.Sequential, Size=12)]
[NativeCppClass]
internal struct CDataFieldProperties_wrapper
{
}

/// <summary>CLayoutProperties_wrapper: gcroots of the properties @4 and of the dispatcher @8.</summary>
[StructLayout(LayoutKind.Sequential, Size=12)]
[NativeCppClass]
internal struct CLayoutProperties_wrapper
{
}

/// <summary>CRegionalSettingsProperties_wrapper: gcroots of the properties @4 and of the dispatcher @8.</summary>
[StructLayout(LayoutKind.Sequential, Size=12)]
[NativeCppClass]
internal struct CRegionalSettingsProperties_wrapper
{
}

/// <summary>CImageObjectProperties_wrapper: gcroots of the properties @4 and of the dispatcher @8.</summary>
[StructLayout(LayoutKind.Sequential, Size=12)]
[NativeCppClass]
internal struct CImageObjectProperties_wrapper
{
}

/// <summary>CPDFPageProperties_wrapper: gcroots of the properties @4 and of the dispatcher @8.</summary>
[StructLayout(LayoutKind.Sequential, Size=12)]
[NativeCppClass]
internal struct CPDFPageProperties_wrapper
{
}

/// <summary>CVariableTextProperties_wrapper: gcroots of the properties @4 and of the dispatcher @8.</summary>
[StructLayout(LayoutKind.Sequential, Size=12)]
[NativeCppClass]
internal struct CVariableTextProperties_wrapper
{
}
/// <summary>CControlCreationInfo: m_hk @0, m_nHandle @4.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct CControlCreationInfo
{
  internal enum HandleKind
  {
    ReflectionType = 1,
    ControlInstance = 2
  }
}

/// <summary>lcms's tone curve (opaque).</summary>
[StructLayout(LayoutKind.Sequential, Size=1)]
[NativeCppClass]
internal struct GAMMATABLE
{
}

namespace ATL
{
  /// <summary>CSimpleStringT: the pointer to its UTF-16 characters in word 0.</summary>
  [StructLayout(LayoutKind.Sequential, Size=8)]
  [NativeCppClass]
  internal struct CSimpleStringT
  {
  }

  /// <summary>CComBSTR: BSTR m_str in word 0.</summary>
  [StructLayout(LayoutKind.Sequential, Size=8)]
  [NativeCppClass]
  internal struct CComBSTR
  {
  }

  /// <summary>CComVariant: a VARIANT (vt @0, value @8).</summary>
  [StructLayout(LayoutKind.Sequential, Size=16)]
  [NativeCppClass]
  internal struct CComVariant
  {
  }

  /// <summary>CFileTimeSpan: LONGLONG m_nSpan.</summary>
  [StructLayout(LayoutKind.Sequential, Size=8)]
  [NativeCppClass]
  internal struct CFileTimeSpan
  {
  }

  /// <summary>IAtlStringMgr (vptr).</summary>
  [StructLayout(LayoutKind.Sequential, Size=8)]
  [NativeCppClass]
  internal struct IAtlStringMgr
  {
  }
}

namespace Gdiplus
{
  internal enum Status
  {
    Ok = 0,
    GenericError = 1,
    InvalidParameter = 2,
    OutOfMemory = 3,
    ObjectBusy = 4,
    InsufficientBuffer = 5,
    NotImplemented = 6,
    Win32Error = 7,
    WrongState = 8
  }

  [StructLayout(LayoutKind.Sequential, Size=8)] internal struct SizeF { }
  [StructLayout(LayoutKind.Sequential, Size=8)] internal struct PointF { }
  [StructLayout(LayoutKind.Sequential, Size=8)] internal struct Size { }
  [StructLayout(LayoutKind.Sequential, Size=8)] internal struct Point { }
  /// <summary>ARGB in word 0.</summary>
  [StructLayout(LayoutKind.Sequential, Size=4)] internal struct Color { }
  /// <summary>X, Y, Width, Height.</summary>
  [StructLayout(LayoutKind.Sequential, Size=16)] internal struct Rect { }
  /// <summary>nativeFormat @0, lastError @4.</summary>
  [StructLayout(LayoutKind.Sequential, Size=8)] internal struct StringFormat { }
  /// <summary>nativePath @0, lastResult @4.</summary>
  [StructLayout(LayoutKind.Sequential, Size=8)] internal struct GraphicsPath { }
  /// <summary>nativeGraphics @0, lastResult @4.</summary>
  [StructLayout(LayoutKind.Sequential, Size=8)] internal struct Graphics { }
  /// <summary>vptr @0, nativeImage @4, lastResult @8, loadStatus @12.</summary>
  [StructLayout(LayoutKind.Sequential, Size=16)] internal struct Image { }
  /// <summary>An Image.</summary>
  [StructLayout(LayoutKind.Sequential, Size=16)] internal struct Bitmap { }

  /// <summary>The pixels of a locked bitmap.</summary>
  [StructLayout(LayoutKind.Sequential)]
  internal unsafe struct BitmapData
  {
    public uint Width;
    public uint Height;
    public int Stride;
    public int PixelFormat;
    public void* Scan0;
    public System.UIntPtr Reserved;
  }

  /// <summary>The flat API's objects: here the value of a GCHandle to the System.Drawing object.</summary>
  [StructLayout(LayoutKind.Sequential, Size=1)] internal struct GpGraphics { }
  [StructLayout(LayoutKind.Sequential, Size=1)] internal struct GpPath { }
  [StructLayout(LayoutKind.Sequential, Size=1)] internal struct GpImage { }
  [StructLayout(LayoutKind.Sequential, Size=1)] internal struct GpBitmap { }
  [StructLayout(LayoutKind.Sequential, Size=1)] internal struct GpStringFormat { }
}
