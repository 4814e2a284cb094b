/*
 * Declares opaque fixed-size value types for native C++ classes; each names one double, while
 * StructLayout Size reserves the full byte footprint.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
[UnsafeValueType]
internal struct ProjPt
{
	/// <summary>
	/// Only these first 8 bytes are named; Size = 32 reserves the other 24.
	/// </summary>
	private double storage;
}

[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 96)]
[NativeCppClass]
internal struct Trf
{
	private double storage;
}

[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 128)]
internal struct Trf4
{
	private double storage;
}
