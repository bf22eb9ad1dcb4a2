// Stand-in of the GDI+ flat API that Module1 calls, over System.Drawing: a Gp* pointer is the
// value of a GCHandle to the System.Drawing object (GdipHandle makes one).
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
  static readonly Dictionary<IntPtr, BitmapData> lockedBits = new Dictionary<IntPtr, BitmapData>();

  /// <summary>For the host: a flat-API pointer to a System.Drawing object.</summary>
  internal static void* GdipHandle(object drawingObject)
  {
    return (void*)(IntPtr)GCHandle.Alloc(drawingObject);
  }

  static T GdipTarget<T>(void* p) where T : class
  {
    return p == null ? null : GCHandle.FromIntPtr((IntPtr)p).Target as T;
  }

  internal static Gdiplus.Status GdipDeleteGraphics(Gdiplus.GpGraphics* graphics)
  {
    System.Drawing.Graphics g = GdipTarget<System.Drawing.Graphics>(graphics);
    if (g == null)
      return Gdiplus.Status.InvalidParameter;
    g.Dispose();
    GCHandle.FromIntPtr((IntPtr)graphics).Free();
    return Gdiplus.Status.Ok;
  }

  internal static Gdiplus.Status GdipBitmapLockBits(Gdiplus.GpBitmap* bitmap, Gdiplus.Rect* rect, uint flags, int format, Gdiplus.BitmapData* lockedBitmapData)
  {
    System.Drawing.Bitmap b = GdipTarget<System.Drawing.Bitmap>(bitmap);
    if (b == null || lockedBitmapData == null)
      return Gdiplus.Status.InvalidParameter;
    System.Drawing.Rectangle area = rect == null ? new System.Drawing.Rectangle(0, 0, b.Width, b.Height)
      : new System.Drawing.Rectangle(*(int*)rect, *((int*)rect + 1), *((int*)rect + 2), *((int*)rect + 3));
    BitmapData data;
    // Whatever LockBits throws comes back here as InvalidParameter, whereas the real flat API
    // reports its own status code for each kind of failure.
    try
    {
      data = b.LockBits(area, (ImageLockMode)flags, (PixelFormat)format);
    }
    catch (Exception)
    {
      return Gdiplus.Status.InvalidParameter;
    }
    lock (lockedBits)
      lockedBits[(IntPtr)lockedBitmapData] = data;
    lockedBitmapData->Width = (uint)data.Width;
    lockedBitmapData->Height = (uint)data.Height;
    lockedBitmapData->Stride = data.Stride;
    lockedBitmapData->PixelFormat = (int)data.PixelFormat;
    lockedBitmapData->Scan0 = (void*)data.Scan0;
    return Gdiplus.Status.Ok;
  }

  internal static Gdiplus.Status GdipBitmapUnlockBits(Gdiplus.GpBitmap* bitmap, Gdiplus.BitmapData* lockedBitmapData)
  {
    System.Drawing.Bitmap b = GdipTarget<System.Drawing.Bitmap>(bitmap);
    BitmapData data;
    lock (lockedBits)
    {
      if (b == null || !lockedBits.TryGetValue((IntPtr)lockedBitmapData, out data))
        return Gdiplus.Status.InvalidParameter;
      lockedBits.Remove((IntPtr)lockedBitmapData);
    }
    b.UnlockBits(data);
    return Gdiplus.Status.Ok;
  }

  internal static Gdiplus.Status GdipBitmapSetResolution(Gdiplus.GpBitmap* bitmap, float xdpi, float ydpi)
  {
    System.Drawing.Bitmap b = GdipTarget<System.Drawing.Bitmap>(bitmap);
    if (b == null || xdpi <= 0 || ydpi <= 0)
      return Gdiplus.Status.InvalidParameter;
    b.SetResolution(xdpi, ydpi);
    return Gdiplus.Status.Ok;
  }

  /// <summary>Writes the clone's pointer into the 32-bit slot *clone.</summary>
  internal static Gdiplus.Status GdipCloneStringFormat(Gdiplus.GpStringFormat* format, Gdiplus.GpStringFormat** clone)
  {
    // The real GdipCloneStringFormat fills the whole pointer-sized slot at *clone; this stub
    // writes only its low four bytes and leaves the rest of the slot as it was.
    System.Drawing.StringFormat f = GdipTarget<System.Drawing.StringFormat>(format);
    if (f == null || clone == null)
      return Gdiplus.Status.InvalidParameter;
    *(int*)clone = (int)(IntPtr)GCHandle.Alloc(f.Clone());
    return Gdiplus.Status.Ok;
  }
}
