/*
 * Declares opaque value types in namespace std, each marked as a native C++ class and holding one
 * private long with no constructor, method or property. Managed code can only hold, copy and pass
 * them as fixed blocks of eight or sixteen bytes, and nothing here reads or writes their contents.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

#pragma warning disable CS1591, CS1573, CS0465, CS0649, CS8019, CS1570, CS1584, CS1658, CS0105, CS0436

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct CompressedPair
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct CompressedPairFirst
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct EmptyTag
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct RuntimeClassSlot
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct RuntimeClassValue
    {
        private long _payload;
    }

    /// <summary>
    /// Size = 16 makes StdBlock sixteen bytes, though its one field fills only the first eight; the
    /// trailing bytes are copied with every value but have no managed name.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlock
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBoundIterator
    {
        private long _payload;
    }

    /// <summary>
    /// StdList and StdListBase share this sixteen-byte layout, so swapping one for the other as a
    /// field type leaves the enclosing struct's size and offsets unchanged.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdList
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdListBase
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdListConstIterator
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdListIterator
    {
        private long _payload;
    }

    /// <summary>
    /// StdListNode and StdNode are sixteen bytes while the two list iterators above are eight;
    /// changing any Size shifts the offsets of whatever follows a field of that type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdListNode
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdNode
    {
        private long _payload;
    }

    /// <summary>
    /// From here to the end of the file, every type is Size = 8 with one long, so each is exactly
    /// eight bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct _Exact_args_t
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct _Iterator_base0
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct _Zero_then_variadic_args_t
    {
        private long _payload;
    }

    /// <summary>
    /// Without a constructor, a struct such as piecewise_construct_t can be made in managed code
    /// only as its zeroed default.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct piecewise_construct_t
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StringListPair
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct aqp
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct arh
    {
        private long _payload;
    }

    /// <summary>
    /// StringList, StringListPair and StringListValue share one layout but are distinct types, and
    /// C# gives no conversion between them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StringList
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ClassTreePair
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct aro
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ClassPointerTuple
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ClassTreeData
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ClassTreeValue
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct asm
    {
        private long _payload;
    }

    /// <summary>
    /// ClassPointerLess has no comparison method here, so managed code cannot order anything with
    /// it; it only fills eight bytes wherever it is embedded.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ClassPointerLess
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StringListValue
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct atd
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ate
    {
        private long _payload;
    }

    /// <summary>
    /// Equality between StringEqualTo values falls back to ValueType.Equals, which compares their
    /// contents rather than performing any string comparison.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StringEqualTo
    {
        private long _payload;
    }

    /// <summary>
    /// ClassPointerIterator has no position or step logic, so managed code here cannot advance or
    /// dereference it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ClassPointerIterator
    {
        private long _payload;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct atq
    {
        private long _payload;
    }
}
