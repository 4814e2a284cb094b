/*
 * An 8-byte native value type whose storage is released only through Module1.DestroyForgeTypeId.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ForgeTypeId
{
	private long storage;

	public unsafe static void ReleaseNative(ForgeTypeId* typeId)
	{
		Module1.DestroyForgeTypeId(typeId);
	}
}
