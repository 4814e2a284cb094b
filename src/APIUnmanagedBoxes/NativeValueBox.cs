/*
 * An 8-byte native value box whose copy and destroy helpers treat it as a GcHandleBox and call
 * into Module1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace APIUnmanagedBoxes;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeValueBox
{
	private long handle;

	public unsafe static void CopyFrom(NativeValueBox* destination, NativeValueBox* source)
	{
		// A null destination skips the copy entirely; the source pointer is not checked here.
		if (destination != null)
		{
			Module1.CopyGcHandle((GcHandleBox*)destination, (GcHandleBox*)source);
		}
	}

	public unsafe static void Destroy(NativeValueBox* box)
	{
		Module1.FreeGcHandle((GcHandleBox*)box);
	}
}
