/*
 * Declares opaque value types marked NativeCppClass, each holding a private long, with
 * StructLayout fixing their byte size. Managed code only passes these types around by pointer, as
 * AllocateNodes does with aqo, and never reads their contents.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

#pragma warning disable CS1591, CS1573, CS0465, CS0649, CS8019, CS1570, CS1584, CS1658, CS0105, CS0436

namespace CoordinateSystems
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct BlockAllocator
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct BlockHolder
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct BlockSlot
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct BlockSlotBase
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct NodeAllocator
    {
        private long _payload;
    }

    /// <summary>
    /// Size = 24 makes the struct 24 bytes although it declares only one 8-byte field; the
    /// remaining bytes are reserved by the layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    internal struct NodeVector
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct aqo
    {
        private long _payload;
    }
}
