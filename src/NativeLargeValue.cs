/*
 * An opaque native value declared with a 130-byte layout and no methods.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 130)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeLargeValue
{
	private long storage;
}
