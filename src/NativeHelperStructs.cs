/*
 * Declares fixed-size opaque value types marked as native C++ classes, each with one private field
 * that sets its size and alignment and no members to read it. It also declares a three-state enum
 * and, in namespace e, a one-byte struct.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CompressedPairSecond
{
	private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct IntIteratorSource
{
	private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ProjectBrowserItemIteratorSource
{
	private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct RevitFileInfoIteratorSource
{
	private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct GcHandleBox
{
	private long handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ClassTreeAllocator
{
	private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct StringListAllocator
{
	private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct LoadMessageHandle
{
	private long handle;
}

/// <summary>
/// Declared order gives uninitialized, initializing and initialized the values 0, 1 and 2, so a
/// zeroed field of this type reads as uninitialized.
/// </summary>
internal enum __scrt_native_startup_state
{
	uninitialized,
	initializing,
	initialized
}

namespace e
{
	[StructLayout(LayoutKind.Sequential, Size = 1)]
	[NativeCppClass]
	internal struct __clr_placement_new_t
	{
		private byte storage;
	}
}
