// Stand-in for the host's native heap and the C runtime's memory functions. Every native object is
// a zeroed block of unmanaged memory; freeing a block ends the life of the object in it, so every
// link that points at it is cleared (NativeLinks.cs).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    private static readonly HashSet<IntPtr> s_liveBlocks = new HashSet<IntPtr>();

    internal static unsafe void* @new(ulong size)
    {
        byte* block = (byte*)Marshal.AllocHGlobal((IntPtr)(long)Math.Max(size, 1ul));
        for (ulong i = 0; i < size; i++)
        {
            block[i] = 0;
        }
        lock (s_liveBlocks)
        {
            s_liveBlocks.Add((IntPtr)block);
        }
        return block;
    }

    /// <summary>
    /// Frees a block made by @new or AllocateNativeMemory; the size is the caller's record only.
    /// </summary>
    internal static unsafe void delete(void* p, ulong size)
    {
        if (p == null)
        {
            return;
        }
        ReleaseLinksOf(p);
        lock (s_liveBlocks)
        {
            s_liveBlocks.Remove((IntPtr)p);
        }
        Marshal.FreeHGlobal((IntPtr)p);
    }

    internal static unsafe void* AllocateNativeMemory(ulong count, ulong elementSize)
    {
        return @new(checked(count * elementSize));
    }

    internal static unsafe void FreeNativeMemory(void* p)
    {
        delete(p, 0ul);
    }

    internal static unsafe void* memmove(void* dst, void* src, ulong bytes)
    {
        Buffer.MemoryCopy(src, dst, (long)bytes, (long)bytes);
        return dst;
    }

    /// <summary>
    /// Checked copy: fails when the source is larger than the destination.
    /// </summary>
    internal static unsafe void memcpy_s(void* dst, ulong dstBytes, void* src, ulong srcBytes)
    {
        Buffer.MemoryCopy(src, dst, (long)dstBytes, (long)srcBytes);
    }

    /// <summary>
    /// Whether p is a block of the native heap that has not been freed.
    /// </summary>
    internal static unsafe bool IsLiveNativeBlock(void* p)
    {
        lock (s_liveBlocks)
        {
            return s_liveBlocks.Contains((IntPtr)p);
        }
    }

    #region C++ library element destructors
    // The elements of the module's std helpers hold no resources: destroying one clears its storage.

    internal static unsafe void DestroyStdObject(std.StdListBase* p)
    {
        *(std.StdListBase*)p = default;
    }

    internal static unsafe void DestroyStdBlock(std.StdBlock* p)
    {
        *(std.StdBlock*)p = default;
    }

    internal static unsafe void DestroyStdNodeValue(std.StdNode* p)
    {
        *(std.StdNode*)p = default;
    }

    /// <summary>
    /// The node after node: a node's first slot holds the address of the next one.
    /// </summary>
    internal static unsafe long AdvanceStdPointer(long node)
    {
        return *(long*)node;
    }
    #endregion
}
