/*
 * Wraps a native window handle so it can be passed where Windows Forms expects an IWin32Window;
 * Handle returns the stored pointer unchanged.
 */
using System;
using System.Windows.Forms;

namespace Microsoft.VisualC.MFC
{
  public class CWin32Window : IWin32Window
  {
    private unsafe HWND__* m_hWnd;

    public unsafe CWin32Window(HWND__* hWnd)
    {
      m_hWnd = hWnd;
    }

    public virtual unsafe IntPtr Handle
    {
      get
      {
        return (IntPtr)m_hWnd;
      }
    }
  }
}
