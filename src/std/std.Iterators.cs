/*
 * Declares three opaque iterator value types marked as native C++ classes. Each is one private
 * long with no members to advance or read it.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

#pragma warning disable CS1591, CS1573, CS0465, CS0649, CS8019, CS1570, CS1584, CS1658, CS0105, CS0436

namespace std
{
    /// <summary>
    /// The attribute's Size and the long field both give eight bytes, with eight-byte alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct RevitFileInfoIterator
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct IntIterator
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProjectBrowserItemIterator
    {
        private long _payload;
    }
}
