// Stand-in for the host's native enum holders and the proxy framework's conversion tags.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct AToastNotificationDuration
{
	/// <summary>
	/// This nested enum names no values in this stub, nor do the six holders after it, so any value
	/// of it is a bare cast number; the host's own enums for these settings name their values, such
	/// as the dock positions and the frame themes.
	/// </summary>
	internal enum Enum
	{
	}
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct AToastNotificationIcon
{
	internal enum Enum
	{
	}
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct AppFrameTheme
{
	internal enum Enum
	{
	}
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct DockPosition
{
	internal enum Enum
	{
	}
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct DoubleClickAction
{
	internal enum Enum
	{
	}
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct DoubleClickTarget
{
	internal enum Enum
	{
	}
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct ThemeChangedType
{
	internal enum Enum
	{
	}
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
internal struct _api_proxytype_tag_acolor
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
internal struct _api_proxytype_tag_astring
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
internal struct _api_proxytype_tag_elementid
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
internal struct _api_proxytype_tag_enum
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
internal struct _api_proxytype_tag_guid
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
internal struct _api_proxytype_tag_guidvalue
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
internal struct _api_proxytype_tag_implicit
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
internal struct _api_proxytype_tag_interface
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
internal struct _api_proxytype_tag_refclass
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ManagedProxyToNativeParameter
{
	private long _payload;
}
