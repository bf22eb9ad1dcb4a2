// Stand-in of MFC's Windows Forms hosting (CWinFormsControl, CWinFormsControlSite and their events
// helper) and of the Win32 window functions that Module1 calls, over System.Windows.Forms: a
// window handle is the Control's Handle.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.VisualC.MFC
{
  /// <summary>Holds the hosted control for the control site.</summary>
  public class CWinFormsEventsHelper
  {
    public Control m_pControl;

    public CWinFormsEventsHelper(Control control)
    {
      m_pControl = control;
    }
  }
}

internal unsafe partial class Module1
{
  const uint WS_VISIBLE = 0x10000000, WS_DISABLED = 0x08000000;

  static Control FromHwnd(HWND__* hWnd)
  {
    return hWnd == null ? null : Control.FromHandle((IntPtr)hWnd);
  }

  /// <summary>CWinFormsControl::CreateManagedControl: the control, placed in the parent window, behind a new control site.</summary>
  internal static int CreateManagedControl(CWinFormsControl_PropertyGridEx* a, Type type, uint dwStyle, tagRECT* rect, CWnd* pParentWnd, int nID)
  {
    Control control = (Control)Activator.CreateInstance(type);
    control.Bounds = Rectangle.FromLTRB(*(int*)rect, *((int*)rect + 1), *((int*)rect + 2), *((int*)rect + 3));
    control.Visible = (dwStyle & WS_VISIBLE) != 0;
    control.Enabled = (dwStyle & WS_DISABLED) == 0;
    control.TabIndex = nID;
    Control parent = pParentWnd == null ? null : FromHwnd(*(HWND__**)((byte*)pParentWnd + 32));
    if (parent != null)
      parent.Controls.Add(control);

    CWinFormsControlSite* site = (CWinFormsControlSite*)@new((uint)sizeof(CWinFormsControlSite));
    *(int*)((byte*)site + 240) = (int)(IntPtr)GCHandle.Alloc(new Microsoft.VisualC.MFC.CWinFormsEventsHelper(control));
    *(CWinFormsControlSite**)((byte*)a + 80) = site;
    *(HWND__**)((byte*)a + 32) = (HWND__*)control.Handle;
    return 1;
  }

  /// <summary>~CWnd: destroys the window and its control site.</summary>
  internal static void CWndDestroy(CWnd* a)
  {
    CWinFormsControlSite* site = *(CWinFormsControlSite**)((byte*)a + 80);
    if (site != null)
    {
      GCHandle helper = (GCHandle)new IntPtr(*(int*)((byte*)site + 240));
      ((Microsoft.VisualC.MFC.CWinFormsEventsHelper)helper.Target).m_pControl.Dispose();
      helper.Free();
      delete(site);
    }
    *(CWinFormsControlSite**)((byte*)a + 80) = null;
    *(HWND__**)((byte*)a + 32) = null;
  }

  /// <summary>CWinFormsControlSite::OnHandleCreatedHandler: the stand-in reads the handle from the control when asked.</summary>
  internal static void CWinFormsControlSiteOnHandleCreated(CWinFormsControlSite* a)
  {
  }

  /// <summary>COleControlSite::DetachWindow: nothing is attached in the stand-in.</summary>
  internal static void COleControlSiteDetachWindow(COleControlSite* a)
  {
  }

  /// <summary>~COleControlSiteOrWnd: the stand-in's sites are freed with their window.</summary>
  internal static void COleControlSiteOrWndDestroy(COleControlSiteOrWnd* a)
  {
  }

  /// <summary>CControlCreationInfo(): no handle yet.</summary>
  internal static CControlCreationInfo* CControlCreationInfoConstruct(CControlCreationInfo* a)
  {
    *(int*)a = 0;
    *((int*)a + 1) = 0;
    return a;
  }

  internal static int CopyRect(tagRECT* lprcDst, tagRECT* lprcSrc)
  {
    if (lprcDst == null || lprcSrc == null)
      return 0;
    *lprcDst = *lprcSrc;
    return 1;
  }

  /// <summary>The window's bounds in screen coordinates.</summary>
  internal static int GetWindowRect(HWND__* hWnd, tagRECT* lpRect)
  {
    Control control = FromHwnd(hWnd);
    if (control == null)
      return 0;
    Rectangle bounds = control.Parent == null ? control.Bounds : control.Parent.RectangleToScreen(control.Bounds);
    *(int*)lpRect = bounds.Left;
    *((int*)lpRect + 1) = bounds.Top;
    *((int*)lpRect + 2) = bounds.Right;
    *((int*)lpRect + 3) = bounds.Bottom;
    return 1;
  }

  /// <summary>Nonzero when the window was disabled before.</summary>
  internal static int EnableWindow(HWND__* hWnd, int bEnable)
  {
    Control control = FromHwnd(hWnd);
    if (control == null)
      return 0;
    bool wasDisabled = !control.Enabled;
    control.Enabled = bEnable != 0;
    return wasDisabled ? 1 : 0;
  }

  internal static int DeleteFileW(char* lpFileName)
  {
    string path = new string(lpFileName);
    if (!System.IO.File.Exists(path))
      return 0;
    System.IO.File.Delete(path);
    return 1;
  }
}
