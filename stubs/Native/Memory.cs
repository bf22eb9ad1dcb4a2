// Stand-in of the C runtime's heap as the bridge uses it: operator new and delete, new[] and
// memcpy_s, and GDI+'s GdipAlloc/GdipFree on the same heap. The bridge keeps pointers in 32-bit
// slots (it was built for a 32-bit process), so the heap is one block mapped below 2 GiB; blocks
// come in power-of-two sizes, zero-filled, and freed blocks are reused.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
  const long HeapSize = 256L << 20;
  const int BlockHeader = 16;

  /// <summary>The heap's state, apart from Module1's other statics so that it exists before they are initialised.</summary>
  static class Heap
  {
    internal static readonly object Lock = new object();
    internal static byte* Start;
    internal static long Used;
    internal static readonly Dictionary<int, Stack<IntPtr>> FreeBlocks = new Dictionary<int, Stack<IntPtr>>();
  }

  [DllImport("libc", SetLastError = true)]
  static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

  /// <summary>Maps the heap at a low address hint; the bridge cannot use memory at or above 2 GiB.</summary>
  static void MapHeap()
  {
    const int PROT_READ_WRITE = 0x3, MAP_PRIVATE = 0x02, MAP_ANONYMOUS = 0x20, MAP_NORESERVE = 0x4000;
    IntPtr block = mmap(new IntPtr(0x10000000), new UIntPtr((ulong)HeapSize), PROT_READ_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_NORESERVE, -1, IntPtr.Zero);
    if (block == new IntPtr(-1) || block.ToInt64() + HeapSize > int.MaxValue)
      throw new OutOfMemoryException("No memory below 2 GiB for the bridge's heap.");
    Heap.Start = (byte*)block;
  }

  /// <summary>::operator new(size_t): a zero-filled block below 2 GiB.</summary>
  internal static void* @new(uint size)
  {
    int sizeClass = 32;
    while (sizeClass < (long)size + BlockHeader)
      sizeClass <<= 1;
    byte* block;
    lock (Heap.Lock)
    {
      if (Heap.Start == null)
        MapHeap();
      Stack<IntPtr> reusable;
      if (Heap.FreeBlocks.TryGetValue(sizeClass, out reusable) && reusable.Count > 0)
      {
        block = (byte*)reusable.Pop();
      }
      else
      {
        if (Heap.Used + sizeClass > HeapSize)
          throw new OutOfMemoryException();
        block = Heap.Start + Heap.Used;
        Heap.Used += sizeClass;
      }
    }
    for (int i = 0; i < sizeClass; i++)
      block[i] = 0;
    *(int*)block = sizeClass;
    return block + BlockHeader;
  }

  /// <summary>::operator delete(void*); null is ignored.</summary>
  internal static void delete(void* p)
  {
    if (p == null)
      return;
    byte* block = (byte*)p - BlockHeader;
    int sizeClass = *(int*)block;
    lock (Heap.Lock)
    {
      Stack<IntPtr> reusable;
      if (!Heap.FreeBlocks.TryGetValue(sizeClass, out reusable))
        Heap.FreeBlocks[sizeClass] = reusable = new Stack<IntPtr>();
      reusable.Push((IntPtr)block);
    }
  }

  /// <summary>::operator new[](size_t).</summary>
  internal static void* new1(uint size)
  {
    return @new(size);
  }

  /// <summary>memcpy_s: 0, or EINVAL (22) for a null pointer, or ERANGE (34) when the target is too small.</summary>
  internal static int memcpy_s(void* dst, uint dstSize, void* src, uint count)
  {
    if (count == 0)
      return 0;
    if (dst == null)
      return 22;
    if (src == null || dstSize < count)
    {
      for (uint i = 0; i < dstSize; i++)
        ((byte*)dst)[i] = 0;
      return src == null ? 22 : 34;
    }
    Buffer.MemoryCopy(src, dst, dstSize, count);
    return 0;
  }

  internal static void* GdipAlloc(uint size)
  {
    return @new(size);
  }

  internal static void GdipFree(void* p)
  {
    delete(p);
  }
}
