/*
 * Exercises Module1's low-level helpers on raw memory: GC handle boxes and their copies, typed
 * iterators over native arrays, allocation and deallocation through the host, pointer exchange and
 * move helpers, element block copies, and release of native strings and buffers. Each test builds
 * its own native or stack memory and calls the helpers through raw pointers. It checks results by
 * reading a slot's first 8 bytes as a long, which is where the handle or pointer is stored.
 * HostApplication.Holds tells whether the host still counts a block as allocated.
 */
using System;
using System.Runtime.InteropServices;
using APIUnmanagedBoxes;
using Xunit;
using static Module1;

namespace Program.Tests;

public unsafe class NativeContainerTests
{
    /// <summary>
    /// Reads the slot's first 8 bytes as a GCHandle's IntPtr and returns the object it refers to.
    /// It is only called on slots that should still hold a live handle.
    /// </summary>
    private static object Target(void* slot) => GCHandle.FromIntPtr(new IntPtr(*(long*)slot)).Target;

    [Fact]
    public void GcHandleBoxReachesTheObjectUntilReleased()
    {
        object value = new object();
        NativeHandle handle = default;
        // AllocGcHandle stores a new handle to value in the slot's first 8 bytes, so Target can
        // resolve it straight back to the same instance.
        AllocGcHandle(&handle, value);
        Assert.Same(value, Target(&handle));
        NativeHandle.Release(&handle);
        // A zero slot after Release shows that releasing both frees the handle and clears its
        // storage.
        Assert.Equal(0L, *(long*)&handle);
    }

    [Fact]
    public void CopiedGcHandlesReachTheSameObjectAndOutliveTheOriginal()
    {
        GcHandleBox box = default, copy = default;
        AllocTypeGcHandle(&box, typeof(string));
        CopyGcHandle(&copy, &box);
        // Copying allocates a second handle rather than duplicating the IntPtr. That is why
        // freeing box still leaves copy reaching typeof(string).
        Assert.NotEqual(*(long*)&box, *(long*)&copy);
        FreeGcHandle(&box);
        Assert.Equal(0L, *(long*)&box);
        Assert.Same(typeof(string), Target(&copy));
        FreeGcHandle(&copy);

        NativeValueBox value = default, valueCopy = default;
        AllocTypeBoxHandle(&value, typeof(int));
        NativeValueBox.CopyFrom(&valueCopy, &value);
        // Called with a null destination. The test only needs this to return, and value is checked
        // again afterwards to show it is untouched.
        NativeValueBox.CopyFrom(null, &value);
        Assert.NotEqual(*(long*)&value, *(long*)&valueCopy);
        NativeValueBox.Destroy(&value);
        Assert.Equal(0L, *(long*)&value);
        Assert.Same(typeof(int), Target(&valueCopy));
        NativeValueBox.Destroy(&valueCopy);
        // Destroy zeroes the slot, as FreeGcHandle does for the plain box.
        Assert.Equal(0L, *(long*)&valueCopy);
    }

    [Fact]
    public void IntIteratorWalksANativeIntArray()
    {
        // Room for three 4-byte ints.
        int* values = (int*)AllocateNativeMemory(3ul, 4ul);
        values[0] = 2;
        values[1] = 3;
        values[2] = 5;
        std.IntIterator it, end;
        // it starts at the first element and end sits one past the last, forming a begin/end pair.
        SetIntIterator(&it, values);
        SetIntIterator(&end, values + 3);
        int digits = 0;
        // The i < 3 bound stops the loop even if the equality check never reports the end.
        for (int i = 0; i < 3 && !StdIteratorEqualsInt(&it, &end); i++, StdIteratorAdvanceInt(&it))
        {
            // The digits pack in visit order, 2, then 23, then 235. The result therefore proves
            // both the order and the count of the elements visited.
            digits = digits * 10 + *StdIteratorTargetInt(&it);
        }
        Assert.Equal(235, digits);
        FreeNativeMemory(values);
    }

    [Fact]
    public void FileAndItemIteratorsStepCompareCopyAndDereference()
    {
        // 18 longs hold two file info records of 72 bytes (9 longs) each; only the first long of
        // each record is set.
        long* files = stackalloc long[18];
        files[0] = 1;
        files[9] = 2;
        std.RevitFileInfoIterator file, fileEnd;
        SetRevitFileInfoIterator(&file, (RevitFileInfo*)files);
        SetRevitFileInfoIterator(&fileEnd, (RevitFileInfo*)(files + 18));
        long sum = 0;
        for (int i = 0; i < 2 && !StdIteratorEquals(&file, &fileEnd); i++, StdIteratorAdvance(&file))
        {
            // The sum goes 1, then 1*100+2 = 102. Reaching files[9] on the second step proves that
            // Advance moves by a whole 72-byte record.
            sum = sum * 100 + *(long*)StdIteratorTarget(&file);
        }
        Assert.Equal(102L, sum);

        long* items = stackalloc long[] { 11, 22, 33 };
        std.ProjectBrowserItemIterator item, itemEnd;
        SetProjectBrowserItemIterator(&item, (ProjectBrowserItemInfo*)items);
        SetProjectBrowserItemIterator(&itemEnd, (ProjectBrowserItemInfo*)(items + 3));
        sum = 0;
        for (int i = 0; i < 3 && !StdIteratorEqualsItem(&item, &itemEnd); i++, StdIteratorAdvanceItem(&item))
        {
            // Items are 8 bytes apart: 11, then 1122, then 112233.
            sum = sum * 100 + *(long*)StdIteratorTargetItem(&item);
        }
        Assert.Equal(112233L, sum);

        // A source holds a node: a copy starts at the node, a next-copy where its first slot points.
        long next = (long)items, node = (long)&next, copy = 0, after = 0;
        StdIteratorCopy((RevitFileInfoIteratorSource*)&node, (std.RevitFileInfoIterator*)&copy);
        StdIteratorCopyNext((RevitFileInfoIteratorSource*)&node, (std.RevitFileInfoIterator*)&after);
        // copy receives node's own value, the address of next. after receives the value stored at
        // that address, which is next, the address of items.
        Assert.True(copy == node && after == next);
        copy = after = 0;
        StdIteratorCopyItem((ProjectBrowserItemIteratorSource*)&node, (std.ProjectBrowserItemIterator*)&copy);
        StdIteratorCopyNextItem((ProjectBrowserItemIteratorSource*)&node, (std.ProjectBrowserItemIterator*)&after);
        Assert.True(copy == node && after == next);
        copy = after = 0;
        StdIteratorCopyInt((IntIteratorSource*)&node, (std.IntIterator*)&copy);
        StdIteratorCopyNextInt((IntIteratorSource*)&node, (std.IntIterator*)&after);
        Assert.True(copy == node && after == next);
    }

    [Fact]
    public void AllocationHelpersAllocateAndFreeThroughTheHost()
    {
        // Each allocator gets a null first argument and a count of 2. Holds confirms that the host
        // recorded every block.
        void* buffer = AllocateStdBuffer(null, 2ul), nodes = AllocateStdNodes(null, 2ul);
        void* objects = AllocateStdObjects(null, 2ul), control = AllocateNodes(null, 2ul);
        Assert.True(HostApplication.Holds(buffer) && HostApplication.Holds(nodes) && HostApplication.Holds(objects) && HostApplication.Holds(control));
        // Each block goes back through its matching deallocator with the same count: buffer to
        // StdBuffer, nodes to StdArray, objects to RawBlock and control to RawNodes.
        DeallocateStdBuffer(null, (std.StdBlock*)buffer, 2ul);
        DeallocateStdArray(null, (std.StdNode*)nodes, 2ul);
        DeallocateRawBlock(null, objects, 2ul);
        DeallocateRawNodes(null, control, 2ul);
        Assert.False(HostApplication.Holds(buffer) || HostApplication.Holds(nodes) || HostApplication.Holds(objects) || HostApplication.Holds(control));

        long vector = (long)AllocateStdNodes(null, 1ul);
        void* block = (void*)vector;
        // vector is a one-slot vector whose first slot is its buffer pointer. Freeing releases the
        // block and zeroes that slot.
        FreeNativeVectorBuffer((CoordinateSystems.NodeVector*)&vector);
        Assert.True(!HostApplication.Holds(block) && vector == 0);
        // A second call on the emptied vector must leave it at zero.
        FreeNativeVectorBuffer((CoordinateSystems.NodeVector*)&vector);
        Assert.Equal(0L, vector);
    }

    [Fact]
    public void ExchangeAssignAndMoveHelpersMovePointerSlots()
    {
        long slot = 1, replacement = 2, location = 1;
        // The old pointer (1) comes back and slot takes replacement's value; replacement itself is
        // left as it was.
        Assert.True(ExchangeSharedHandle((std.aro**)&slot, (void**)&replacement) == (void*)1);
        Assert.True(slot == 2 && replacement == 2);
        // Assigning copies the pointer into location and returns location's own address.
        Assert.True(AssignSharedHandle((std.aro**)&location, (std.aro**)&replacement) == (std.aro**)&location && location == 2);

        double x = 1, y = 2;
        double* left = &x, right = &y;
        // Only the two pointer variables swap; x and y keep their values.
        SwapPointers(&left, &right);
        Assert.True(left == &y && right == &x);

        void* target = @new(8ul);
        var from = (NativeMovableLink*)@new(8ul);
        var to = (NativeMovableLink*)@new(8ul);
        SetLinkTarget((ProxyLink*)from, (ReferenceableClass*)target);
        // The move hands from's link target over to to and leaves from pointing at null.
        MoveAssignNative(to, from);
        Assert.True(GetLinkTarget((ProxyLink*)to) == target && GetLinkTarget((ProxyLink*)from) == null);
        delete(target, 8ul);
        // Deleting the target clears the link that refers to it, so a link follows its target's
        // lifetime.
        Assert.True(GetLinkTarget((ProxyLink*)to) == null);
        delete(from, 8ul);
        delete(to, 8ul);
    }

    /// <summary>
    /// Copies 32 bytes of 0xFF into a 32-byte destination and counts the leading 0xFF bytes. The
    /// count stops at the first other byte or at 32, so it relies on the destination not starting
    /// with 0xFF.
    /// </summary>
    private static int CopiedBytes(Action<IntPtr, IntPtr> copy)
    {
        long* from = stackalloc long[] { -1, -1, -1, -1 };
        long* to = stackalloc long[4];
        copy((IntPtr)to, (IntPtr)from);
        int copied = 0;
        while (copied < 32 && ((byte*)to)[copied] == 0xFF)
        {
            copied++;
        }
        return copied;
    }

    [Fact]
    public void ElementCopiesMoveCountElementsOfTheirSize()
    {
        // Three 4-byte elements make 12 bytes; the 64-bit helpers make 3 * 8 = 24.
        Assert.Equal(12, CopiedBytes((to, from) => MoveUInt32Block((void*)to, (void*)from, 3ul, false)));
        Assert.Equal(12, CopiedBytes((to, from) => CopyUInt32Elements((void*)to, (void*)from, 3ul)));
        Assert.Equal(24, CopiedBytes((to, from) => MoveUInt64Block((void*)to, (void*)from, 3ul, false)));
        Assert.Equal(24, CopiedBytes((to, from) => CopyUInt64Elements((void*)to, (void*)from, 3ul)));
    }

    [Fact]
    public void ForgeTypeIdAndSharedBufferReleaseThroughTheHost()
    {
        ForgeTypeId typeId = default;
        // The native string is written into typeId's storage. After ReleaseNative its chars
        // pointer reads null, showing the string was freed.
        ConvertStringToNative("unit:meters", (AString*)&typeId, default);
        ForgeTypeId.ReleaseNative(&typeId);
        Assert.True(GetNativeStringChars((AString*)&typeId) == null);

        // A 64-byte block used as a buffer whose first slot points to a 32-byte data block.
        var buffer = (std.NativeBuffer64*)@new(64ul);
        void* data = @new(32ul);
        *(void**)buffer = data;
        // Destroy frees the data and nulls the first slot but not the buffer itself, which is
        // deleted separately.
        std.NativeBuffer64.Destroy(buffer);
        Assert.True(!HostApplication.Holds(data) && *(void**)buffer == null);
        delete(buffer, 64ul);
    }
}
