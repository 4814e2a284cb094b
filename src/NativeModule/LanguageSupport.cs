/*
 * Declares an opaque eight-byte native C++ value type with no members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NativeModule;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct LanguageSupport
{
	private long handle;
}
