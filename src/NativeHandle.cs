/*
 * An 8-byte opaque native handle; Release passes the pointer to Module1.DestroyNativeHandle to
 * free it.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeHandle
{
	private long handle;

	public unsafe static void Release(NativeHandle* nativeHandle)
	{
		Module1.DestroyNativeHandle(nativeHandle);
	}
}
