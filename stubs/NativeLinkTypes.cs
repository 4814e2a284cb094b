// Stand-in for the host's weak links (its weak pointers): one 8-byte slot holding the address of
// the object linked to, cleared by the host when that object is destroyed (see NativeLinks.cs).
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ProxyLink
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeMovableLink
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ContextMenuCreatorLink
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ContextMenuManagerLink
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ContextMenuLink
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct MenuItemLink
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ToastNotificationLink
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct WebServicesBaseUILink
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct DockablePaneLink
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ProjectBrowserItemInfoWeakPointer
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ProjectBrowserOptionsWeakPointer
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ParamDefExternalButtonUIProviderRegistryWeakPointer
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ItemDataWeakPointer
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct DoubleClickOptionsWeakPointer
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ExternalCommandsDataWeakPointer
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct IParamDefExternalButtonUIProviderWeakPointer
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ProxyLinkHolderE
{
	private long _payload;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ProxyLinkHolderF
{
	private long _payload;
}
