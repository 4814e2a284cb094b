/*
 * An opaque 64-byte native buffer whose Destroy reinterprets the pointer as NativeBufferData and
 * frees it through Module1.DestroySharedBuffer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std;

[StructLayout(LayoutKind.Sequential, Size = 64)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBuffer64
{
	private long storage;

	public unsafe static void Destroy(NativeBuffer64* buffer)
	{
		Module1.DestroySharedBuffer((NativeBufferData*)buffer);
	}
}
