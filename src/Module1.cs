/*
 * Moves values between managed proxy objects and native memory, mostly through raw pointers whose
 * first eight bytes hold a GC handle, an address or a scalar. The Read methods turn a native
 * pointer into a managed value or proxy, and the Write and Convert…ToNative methods do the
 * reverse. For reference proxies, null maps to null in both directions. GC-handle boxes keep
 * managed objects reachable from native slots until FreeGcHandle or DestroyNativeHandle frees the
 * handle and zeroes the slot. Link getters, setters and Delete/Release methods all go through
 * GetLinkTarget, SetLinkTarget and ReleaseProxyLink. The std iterator, allocator and cast helpers
 * treat container state as 64-bit addresses stepped by fixed element sizes.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
  /// <summary>
  /// Allocates a normal GCHandle, which keeps t from being collected until the handle is freed. The
  /// handle's value is stored as a 64-bit integer in the first eight bytes of h. Returning h lets
  /// the call serve as an initializer, and DestroyNativeHandle or FreeGcHandle later reverses it.
  /// </summary>
  internal static unsafe NativeHandle* AllocGcHandle(NativeHandle* h, object t)
  {
    *(long*) h = (long) (IntPtr) GCHandle.Alloc(t);
    return h;
  }

  /// <summary>
  /// Converts the stored 64-bit value back into a GCHandle, frees it and zeroes the slot, so a zero
  /// slot afterwards means the box is empty. The slot must still hold an allocated handle.
  /// Converting a zero value to GCHandle throws InvalidOperationException, so calling this twice on
  /// the same box fails instead of doing nothing.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeGcHandle(GcHandleBox* h)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(long*) h);
    gcHandle.Free();
    *(long*) h = 0L;
  }

  /// <summary>
  /// Copies r into h by allocating a second, independent handle to r's Target, not by copying r's
  /// 64-bit value. Each box then owns its own handle and must be freed on its own, and freeing one
  /// leaves the target reachable through the other. r must hold an allocated handle, because
  /// reading Target through an unallocated one throws.
  /// </summary>
  [SpecialName]
  internal static unsafe GcHandleBox* CopyGcHandle(
    GcHandleBox* h,
    GcHandleBox* r)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(long*) r);
    *(long*) h = (long) (IntPtr) GCHandle.Alloc(gcHandle.Target);
    return h;
  }

  /// <summary>
  /// Same storage pattern as AllocGcHandle, with a Type as the target. The Type stays reachable for
  /// as long as the handle in h is not freed.
  /// </summary>
  internal static unsafe GcHandleBox* AllocTypeGcHandle(
    GcHandleBox* h,
    Type t)
  {
    *(long*) h = (long) (IntPtr) GCHandle.Alloc(t);
    return h;
  }

  /// <summary>
  /// Same GCHandle-in-first-eight-bytes layout for a NativeValueBox. It is undone by the same
  /// free-and-zero sequence as the other boxes.
  /// </summary>
  internal static unsafe APIUnmanagedBoxes.NativeValueBox* AllocTypeBoxHandle(
    APIUnmanagedBoxes.NativeValueBox* h,
    Type pObject)
  {
    *(long*) h = (long) (IntPtr) GCHandle.Alloc(pObject);
    return h;
  }

  /// <summary>
  /// The destination's first eight bytes are zeroed before MoveNativeLink runs, so any value h held
  /// before is discarded here and MoveNativeLink never sees it. other is passed on unchanged, and h
  /// is returned for chaining.
  /// </summary>
  internal static unsafe NativeMovableLink* MoveAssignNative(
    NativeMovableLink* h,
    NativeMovableLink* other)
  {
    *(long*) h = 0L;
    MoveNativeLink(h, other);
    return h;
  }

  /// <summary>
  /// new string(char*) copies UTF-16 characters up to the first null character, so the buffer from
  /// GetNativeStringChars must be null-terminated. The result is an independent managed copy, and
  /// later changes to the native string do not reach it. The tag parameter only selects this
  /// overload and is never read.
  /// </summary>
  internal static unsafe void ReadNativeString(
    AString* nativeObj,
    ref string managedObj,
    _api_proxytype_tag_astring tag)
  {
    managedObj = new string((char*) GetNativeStringChars(nativeObj));
  }

  /// <summary>
  /// All of the work, including any use of convParam, is done by ConvertStringToNative. This
  /// wrapper only gives it the common Write signature.
  /// </summary>
  internal static unsafe void WriteNativeString(
    string managedObj,
    AString* nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_astring tag)
  {
    ConvertStringToNative(managedObj, nativeObj, convParam);
  }

  /// <summary>
  /// Plain 32-bit copy. nativeObj must point to readable memory, because there is no null check.
  /// </summary>
  internal static unsafe void ReadNativeInt(
    int* nativeObj,
    ref int managedObj,
    _api_proxytype_tag_implicit tag)
  {
    managedObj = *nativeObj;
  }

  /// <summary>
  /// Enum writes store the proxy enum's numeric value as a 32-bit int, so managed and native
  /// members must use the same numbers. There is no range check: whatever int the managed enum
  /// holds is written as is, and so are the other enum writers in this class.
  /// </summary>
  internal static unsafe void WriteToastDurationEnum(
    ref Autodesk.Revit.Proxy.UI.AToastNotificationDurationProxy managedObj,
    AToastNotificationDuration.Enum* nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_enum tag)
  {
    *(int*) nativeObj = (int) managedObj;
  }

  internal static unsafe void WriteToastIconEnum(
    ref Autodesk.Revit.Proxy.UI.AToastNotificationIconProxy managedObj,
    AToastNotificationIcon.Enum* nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_enum tag)
  {
    *(int*) nativeObj = (int) managedObj;
  }

  /// <summary>
  /// Reads the raw byte instead of the bool, so any nonzero byte (for example 1, 2 or 255) becomes
  /// true and only 0 becomes false. The managed bool therefore always holds a normalized value.
  /// </summary>
  internal static unsafe void ReadNativeBool(
    bool* nativeObj,
    ref bool managedObj,
    _api_proxytype_tag_implicit tag)
  {
    managedObj = *(byte*) nativeObj != (byte) 0;
  }

  /// <summary>
  /// A null native pointer gives a null proxy rather than a wrapper around address zero. Otherwise
  /// a new proxy is built around the address on every call, so two reads of the same pointer give
  /// two distinct proxy objects. The meaning of the false argument is left to the proxy
  /// constructor.
  /// </summary>
  internal static unsafe void ReadWebServicesBaseUI(
    AdWebServicesBaseUI* nativeObj,
    ref Autodesk.Revit.Proxy.AdWebServicesBaseUIProxy managedObj,
    _api_proxytype_tag_refclass tag)
  {
    if (nativeObj == null)
    {
      managedObj = (Autodesk.Revit.Proxy.AdWebServicesBaseUIProxy) null;
    }
    else
    {
      managedObj = new Autodesk.Revit.Proxy.AdWebServicesBaseUIProxy((IntPtr) nativeObj, false);
    }
  }

  /// <summary>
  /// Paired with ReadAppFrameThemeEnum. Both sides pass through int, so a theme value written and
  /// read back comes out unchanged.
  /// </summary>
  internal static unsafe void WriteAppFrameThemeEnum(
    ref Autodesk.Revit.Proxy.UI.UIThemeProxy managedObj,
    AppFrameTheme.Enum* nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_enum tag)
  {
    *(int*) nativeObj = (int) managedObj;
  }

  /// <summary>
  /// The native 32-bit value goes to the ColorProxy constructor unchanged. How its bytes map to
  /// channels is decided there, not here.
  /// </summary>
  internal static unsafe void ReadNativeColor(
    uint* nativeObj,
    ref Autodesk.Revit.Proxy.DB.ColorProxy managedObj,
    _api_proxytype_tag_acolor tag)
  {
    managedObj = new Autodesk.Revit.Proxy.DB.ColorProxy(*nativeObj);
  }

  /// <summary>
  /// Reinterprets the native enum storage as an int and casts it. A native number with no matching
  /// managed member still comes through as an unnamed value of the managed enum.
  /// </summary>
  internal static unsafe void ReadAppFrameThemeEnum(
    AppFrameTheme.Enum* nativeObj,
    ref Autodesk.Revit.Proxy.UI.UIThemeProxy managedObj,
    _api_proxytype_tag_enum tag)
  {
    managedObj = (Autodesk.Revit.Proxy.UI.UIThemeProxy) (*(int*) nativeObj);
  }

  /// <summary>
  /// Direct bool store. Unlike ReadNativeBool, no normalization is needed, because a managed bool
  /// already holds 0 or 1.
  /// </summary>
  internal static unsafe void WriteNativeBool(
    ref bool managedObj,
    bool* nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_implicit tag)
  {
    *nativeObj = managedObj;
  }

  /// <summary>
  /// Same null-to-null and new-proxy-per-call pattern as ReadWebServicesBaseUI.
  /// </summary>
  internal static unsafe void ReadContextMenuManager(
    ContextMenuManager* nativeObj,
    ref Autodesk.Revit.Proxy.UI.ContextMenuManagerProxy managedObj,
    _api_proxytype_tag_refclass tag)
  {
    if (nativeObj == null)
    {
      managedObj = (Autodesk.Revit.Proxy.UI.ContextMenuManagerProxy) null;
    }
    else
    {
      managedObj = new Autodesk.Revit.Proxy.UI.ContextMenuManagerProxy((IntPtr) nativeObj, false);
    }
  }

  /// <summary>
  /// ConvertContextMenuCreatorProxyToNative chooses between null, unwrapping an existing native
  /// wrapper, or creating a new bridge for a purely managed implementation.
  /// </summary>
  internal static unsafe void WriteContextMenuCreator(
    ref Autodesk.Revit.Proxy.UI.IContextMenuCreatorBase managedObj,
    IContextMenuCreator** nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_interface tag)
  {
    ConvertContextMenuCreatorProxyToNative(managedObj, nativeObj, convParam);
  }

  /// <summary>
  /// nativeObj is a pointer slot: the native address of the proxy, or null for a null proxy, is
  /// written into it.
  /// </summary>
  internal static unsafe void WriteContextMenu(
    ref Autodesk.Revit.Proxy.UI.ContextMenuProxy managedObj,
    ContextMenu** nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_refclass tag)
  {
    ConvertContextMenuProxyToNative(managedObj, nativeObj, convParam);
  }

  /// <summary>
  /// Same slot-writing pattern as WriteContextMenu, through ConvertMenuItemProxyToNative.
  /// </summary>
  internal static unsafe void WriteMenuItem(
    ref Autodesk.Revit.Proxy.UI.MenuItemProxy managedObj,
    MenuItem** nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_refclass tag)
  {
    ConvertMenuItemProxyToNative(managedObj, nativeObj, convParam);
  }

  internal static unsafe void WriteNativeInt(
    ref int managedObj,
    int* nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_implicit tag)
  {
    *nativeObj = managedObj;
  }

  /// <summary>
  /// The native pane id is read as a 16-byte Guid inside ConvertNativeToDockablePaneIdProxy, and a
  /// null pointer yields a null proxy.
  /// </summary>
  internal static unsafe void ReadDockablePaneId(
    DockablePaneId* nativeObj,
    ref Autodesk.Revit.Proxy.UI.DockablePaneIdProxy managedObj,
    _api_proxytype_tag_guid tag)
  {
    ConvertNativeToDockablePaneIdProxy(nativeObj, ref managedObj);
  }

  /// <summary>
  /// Writes the proxy's native DockablePaneState address, or null, into the slot nativeObj points
  /// to.
  /// </summary>
  internal static unsafe void WriteDockablePaneState(
    ref Autodesk.Revit.Proxy.UI.DockablePaneStateProxy managedObj,
    DockablePaneState** nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_refclass tag)
  {
    ConvertDockablePaneStateProxyToNative(managedObj, nativeObj, convParam);
  }

  /// <summary>
  /// Int reinterpretation as in the other enum readers. Out-of-range numbers become unnamed
  /// DockPositionProxy values.
  /// </summary>
  internal static unsafe void ReadDockPositionEnum(
    DockPosition.Enum* nativeObj,
    ref Autodesk.Revit.Proxy.UI.DockPositionProxy managedObj,
    _api_proxytype_tag_enum tag)
  {
    managedObj = (Autodesk.Revit.Proxy.UI.DockPositionProxy) (*(int*) nativeObj);
  }

  internal static unsafe void WriteDockPositionEnum(
    ref Autodesk.Revit.Proxy.UI.DockPositionProxy managedObj,
    DockPosition.Enum* nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_enum tag)
  {
    *(int*) nativeObj = (int) managedObj;
  }

  /// <summary>
  /// Builds a new RectangleProxy around the native rectangle pointer, or returns null for a null
  /// pointer.
  /// </summary>
  internal static unsafe void ReadScreenRectangle(
    ScreenRectangle* nativeObj,
    ref Autodesk.Revit.Proxy.DB.RectangleProxy managedObj,
    _api_proxytype_tag_refclass tag)
  {
    ConvertNativeToRectangleProxy(nativeObj, ref managedObj);
  }

  /// <summary>
  /// Unlike the reference-class writers, this fills existing storage (a single pointer) with the
  /// Guid value rather than storing an address. managedObj must be non-null, because its Guid
  /// property is read without a check.
  /// </summary>
  internal static unsafe void WriteDockablePaneId(
    ref Autodesk.Revit.Proxy.UI.DockablePaneIdProxy managedObj,
    DockablePaneId* nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_guid tag)
  {
    ConvertDockablePaneIdProxyToNative(managedObj, nativeObj, convParam);
  }

  /// <summary>
  /// Slot-writing pattern: the proxy's native ScreenRectangle address, or null, goes into
  /// *nativeObj.
  /// </summary>
  internal static unsafe void WriteScreenRectangle(
    ref Autodesk.Revit.Proxy.DB.RectangleProxy managedObj,
    ScreenRectangle** nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_refclass tag)
  {
    ConvertRectangleProxyToNative(managedObj, nativeObj, convParam);
  }

  /// <summary>
  /// Slot-writing pattern for DockablePane through ConvertDockablePaneProxyToNative.
  /// </summary>
  internal static unsafe void WriteDockablePane(
    ref Autodesk.Revit.Proxy.UI.DockablePaneProxy managedObj,
    DockablePane** nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_refclass tag)
  {
    ConvertDockablePaneProxyToNative(managedObj, nativeObj, convParam);
  }

  /// <summary>
  /// The DoubleClickOptions proxy wraps the native pointer itself rather than a copy, unlike the
  /// ProjectBrowserItemInfo and RevitFileInfo readers.
  /// </summary>
  internal static unsafe void ReadDoubleClickOptions(
    DoubleClickOptions* nativeObj,
    ref Autodesk.Revit.Proxy.UI.DoubleClickOptionsProxy managedObj,
    _api_proxytype_tag_refclass tag)
  {
    ConvertNativeToDoubleClickOptionsProxy(nativeObj, ref managedObj);
  }

  /// <summary>
  /// Int store as in the other enum writers.
  /// </summary>
  internal static unsafe void WriteDoubleClickTargetEnum(
    ref Autodesk.Revit.Proxy.UI.DoubleClickTargetProxy managedObj,
    DoubleClickTarget.Enum* nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_enum tag)
  {
    *(int*) nativeObj = (int) managedObj;
  }

  /// <summary>
  /// Reader and writer for DoubleClickAction both pass through int, so values survive a round trip
  /// unchanged.
  /// </summary>
  internal static unsafe void ReadDoubleClickActionEnum(
    DoubleClickAction.Enum* nativeObj,
    ref Autodesk.Revit.Proxy.UI.DoubleClickActionProxy managedObj,
    _api_proxytype_tag_enum tag)
  {
    managedObj = (Autodesk.Revit.Proxy.UI.DoubleClickActionProxy) (*(int*) nativeObj);
  }

  internal static unsafe void WriteDoubleClickActionEnum(
    ref Autodesk.Revit.Proxy.UI.DoubleClickActionProxy managedObj,
    DoubleClickAction.Enum* nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_enum tag)
  {
    *(int*) nativeObj = (int) managedObj;
  }

  /// <summary>
  /// Same null check and new-proxy-per-call construction as ReadContextMenuManager.
  /// </summary>
  internal static unsafe void ReadContextMenu(
    ContextMenu* nativeObj,
    ref Autodesk.Revit.Proxy.UI.ContextMenuProxy managedObj,
    _api_proxytype_tag_refclass tag)
  {
    if (nativeObj == null)
    {
      managedObj = (Autodesk.Revit.Proxy.UI.ContextMenuProxy) null;
    }
    else
    {
      managedObj = new Autodesk.Revit.Proxy.UI.ContextMenuProxy((IntPtr) nativeObj, false);
    }
  }

  /// <summary>
  /// char and ushort are both 16-bit, so the casts change only the pointer type, not the data. The
  /// four argument pointers are passed to FormatNativeStringCore in the order received.
  /// </summary>
  internal static unsafe void FormatNativeString(
    AString* h,
    char* fmt,
    char* n,
    char* p,
    char* r,
    char* s)
  {
    FormatNativeStringCore(h, fmt, (ushort*) n, (ushort*) p, (ushort*) r, (ushort*) s);
  }

  /// <summary>
  /// Delegates to ConvertNativeToGuid, which copies the 16 bytes without a null check.
  /// </summary>
  internal static unsafe void ReadNativeGuid(
    GUIDvalue* nativeObj,
    ref Guid managedObj,
    _api_proxytype_tag_guidvalue tag)
  {
    ConvertNativeToGuid(nativeObj, ref managedObj);
  }

  /// <summary>
  /// Delegates to ConvertGuidToNative. convParam is passed along but is not read there.
  /// </summary>
  internal static unsafe void WriteNativeGuid(
    ref Guid managedObj,
    GUIDvalue* nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_guidvalue tag)
  {
    ConvertGuidToNative(ref managedObj, nativeObj, convParam);
  }

  /// <summary>
  /// A null document pointer gives a null proxy. Otherwise a DocumentProxy is built from the
  /// pointer alone, with no second constructor argument.
  /// </summary>
  internal static unsafe void ReadDocument(
    ADocument* nativeObj,
    ref Autodesk.Revit.Proxy.DB.DocumentProxy managedObj,
    _api_proxytype_tag_refclass tag)
  {
    ConvertNativeToDocumentProxy(nativeObj, ref managedObj);
  }

  /// <summary>
  /// Passes the native ElementId by value to the proxy constructor, so the proxy does not keep the
  /// native address.
  /// </summary>
  internal static unsafe void ReadElementId(
    ElementId* nativeObj,
    ref Autodesk.Revit.Proxy.DB.ElementIdProxy managedObj,
    _api_proxytype_tag_elementid tag)
  {
    managedObj = new Autodesk.Revit.Proxy.DB.ElementIdProxy(*nativeObj);
  }

  /// <summary>
  /// Slot-writing pattern: the proxy's native UpdaterId address, or null for a null proxy.
  /// </summary>
  internal static unsafe void WriteUpdaterId(
    ref Autodesk.Revit.Proxy.DB.UpdaterIdProxy managedObj,
    UpdaterId** nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_refclass tag)
  {
    ConvertUpdaterIdProxyToNative(managedObj, nativeObj, convParam);
  }

  /// <summary>
  /// Writes getNativeObjectAsDocument() into the slot, or null when managedObj is null.
  /// </summary>
  internal static unsafe void WriteDocument(
    ref Autodesk.Revit.Proxy.DB.DocumentProxy managedObj,
    ADocument** nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_refclass tag)
  {
    ConvertDocumentProxyToNative(managedObj, nativeObj, convParam);
  }

  /// <summary>
  /// Takes the proxy by value, not by ref, and writes its 64-bit Value into existing storage.
  /// managedObj must be non-null, because Value is read without a check.
  /// </summary>
  internal static unsafe void WriteElementId(
    Autodesk.Revit.Proxy.DB.ElementIdProxy managedObj,
    ElementId* nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_elementid tag)
  {
    ConvertElementIdProxyToNative(managedObj, nativeObj, convParam);
  }

  /// <summary>
  /// A null pointer maps to null. Otherwise a new UpdaterIdProxy is built around the native
  /// address.
  /// </summary>
  internal static unsafe void ReadUpdaterId(
    UpdaterId* nativeObj,
    ref Autodesk.Revit.Proxy.DB.UpdaterIdProxy managedObj,
    _api_proxytype_tag_refclass tag)
  {
    ConvertNativeToUpdaterIdProxy(nativeObj, ref managedObj);
  }

  /// <summary>
  /// May return an existing managed object instead of a wrapper; see
  /// ConvertNativeToParamDefButtonUIProvider.
  /// </summary>
  internal static unsafe void ReadParamDefButtonUIProvider(
    IParamDefExternalButtonUIProvider* nativeObj,
    ref Autodesk.Revit.Proxy.UI.IParamDefExternalButtonUIProviderBase managedObj,
    _api_proxytype_tag_interface tag)
  {
    ConvertNativeToParamDefButtonUIProvider(nativeObj, ref managedObj);
  }

  /// <summary>
  /// Wraps the native options pointer directly, with false as the second constructor argument,
  /// after a null check.
  /// </summary>
  internal static unsafe void ReadProjectBrowserOptions(
    ProjectBrowserOptions* nativeObj,
    ref Autodesk.Revit.Proxy.UI.ProjectBrowserOptionsProxy managedObj,
    _api_proxytype_tag_refclass tag)
  {
    ConvertNativeToProjectBrowserOptionsProxy(nativeObj, ref managedObj);
  }

  /// <summary>
  /// Int reinterpretation into ThemeTypeProxy, with no range check.
  /// </summary>
  internal static unsafe void ReadThemeChangedTypeEnum(
    ThemeChangedType.Enum* nativeObj,
    ref Autodesk.Revit.Proxy.UI.ThemeTypeProxy managedObj,
    _api_proxytype_tag_enum tag)
  {
    managedObj = (Autodesk.Revit.Proxy.UI.ThemeTypeProxy) (*(int*) nativeObj);
  }

  internal static unsafe std.NativeBuffer64* ReturnSameStdPointer(std.NativeBuffer64* _Arg) => _Arg;

  /// <summary>
  /// Zeroes the stored address without freeing what it pointed to. FreeNativeVectorBuffer is the
  /// method that destroys and frees before zeroing.
  /// </summary>
  internal static unsafe CoordinateSystems.NodeVector* ClearNativeVectorPointer(CoordinateSystems.NodeVector* h)
  {
    *(long*) h = 0L;
    return h;
  }

  internal static unsafe void ReleaseNativeBuffer(ulong count, void* buffer)
  {
  }

  /// <summary>
  /// Reinterprets the weak pointer as a ProxyLink and returns GetLinkTarget's result cast to the
  /// provider type. Every Get…Link method below uses this same cast-and-read.
  /// </summary>
  internal static unsafe IParamDefExternalButtonUIProvider* GetParamDefButtonUIProvider(
    IParamDefExternalButtonUIProviderWeakPointer* h)
  {
    return (IParamDefExternalButtonUIProvider*) GetLinkTarget((ProxyLink*) h);
  }

  /// <summary>
  /// A non-null pointer goes through AddReference, and the value AddReference returns is what
  /// SetLinkTarget stores. Null is stored directly and skips AddReference. h is returned for
  /// chaining. Every Set…Link method below repeats this pattern.
  /// </summary>
  internal static unsafe IParamDefExternalButtonUIProviderWeakPointer* SetParamDefButtonUIProvider(
    IParamDefExternalButtonUIProviderWeakPointer* h,
    IParamDefExternalButtonUIProvider* ptr)
  {
    SetLinkTarget((ProxyLink*) h, ptr != null ? AddReference((ReferenceableClass*) ptr) : null);
    return h;
  }

  /// <summary>
  /// Same cast-and-read as GetParamDefButtonUIProvider, typed as ExternalCommandsData.
  /// </summary>
  internal static unsafe ExternalCommandsData* GetExternalCommandsData(
    ExternalCommandsDataWeakPointer* h)
  {
    return (ExternalCommandsData*) GetLinkTarget((ProxyLink*) h);
  }

  /// <summary>
  /// Same null-skips-AddReference store as SetParamDefButtonUIProvider.
  /// </summary>
  internal static unsafe ExternalCommandsDataWeakPointer* SetExternalCommandsData(
    ExternalCommandsDataWeakPointer* h,
    ExternalCommandsData* ptr)
  {
    SetLinkTarget((ProxyLink*) h, ptr != null ? AddReference((ReferenceableClass*) ptr) : null);
    return h;
  }

  internal static unsafe IContextMenuCreator* GetContextMenuCreator(
    ContextMenuCreatorLink* h)
  {
    return (IContextMenuCreator*) GetLinkTarget((ProxyLink*) h);
  }

  /// <summary>
  /// Context-menu creator links follow the same AddReference-then-SetLinkTarget order, with null
  /// stored as is.
  /// </summary>
  internal static unsafe ContextMenuCreatorLink* SetContextMenuCreator(
    ContextMenuCreatorLink* h,
    IContextMenuCreator* ptr)
  {
    SetLinkTarget((ProxyLink*) h, ptr != null ? AddReference((ReferenceableClass*) ptr) : null);
    return h;
  }

  internal static unsafe ContextMenuManager* GetContextMenuManager(
    ContextMenuManagerLink* h)
  {
    return (ContextMenuManager*) GetLinkTarget((ProxyLink*) h);
  }

  /// <summary>
  /// Same store pattern for the context menu manager link.
  /// </summary>
  internal static unsafe ContextMenuManagerLink* SetContextMenuManager(
    ContextMenuManagerLink* h,
    ContextMenuManager* ptr)
  {
    SetLinkTarget((ProxyLink*) h, ptr != null ? AddReference((ReferenceableClass*) ptr) : null);
    return h;
  }

  internal static unsafe ContextMenu* GetContextMenu(
    ContextMenuLink* h)
  {
    return (ContextMenu*) GetLinkTarget((ProxyLink*) h);
  }

  /// <summary>
  /// Same store pattern for the context menu link.
  /// </summary>
  internal static unsafe ContextMenuLink* SetContextMenu(
    ContextMenuLink* h,
    ContextMenu* ptr)
  {
    SetLinkTarget((ProxyLink*) h, ptr != null ? AddReference((ReferenceableClass*) ptr) : null);
    return h;
  }

  internal static unsafe AdWebServicesBaseUI* GetWebServicesBaseUI(
    WebServicesBaseUILink* h)
  {
    return (AdWebServicesBaseUI*) GetLinkTarget((ProxyLink*) h);
  }

  /// <summary>
  /// Same store pattern for the web services UI link.
  /// </summary>
  internal static unsafe WebServicesBaseUILink* SetWebServicesBaseUI(
    WebServicesBaseUILink* h,
    AdWebServicesBaseUI* ptr)
  {
    SetLinkTarget((ProxyLink*) h, ptr != null ? AddReference((ReferenceableClass*) ptr) : null);
    return h;
  }

  /// <summary>
  /// The byte count is 8 × count, so count 5 moves 40 bytes and count 0 moves nothing. memmove
  /// copies overlapping ranges correctly, so the source and destination may share memory.
  /// </summary>
  internal static unsafe void MoveUInt64Block(
    void* toObj,
    void* fromObj,
    ulong count,
    [MarshalAs(UnmanagedType.U1)] bool flag)
  {
    memmove(toObj, fromObj, 8UL * count);
  }

  internal static unsafe AToastNotification* GetToastNotification(
    ToastNotificationLink* h)
  {
    return (AToastNotification*) GetLinkTarget((ProxyLink*) h);
  }

  /// <summary>
  /// Same AddReference-then-SetLinkTarget store for toast notification links.
  /// </summary>
  internal static unsafe ToastNotificationLink* SetToastNotification(
    ToastNotificationLink* h,
    AToastNotification* ptr)
  {
    SetLinkTarget((ProxyLink*) h, ptr != null ? AddReference((ReferenceableClass*) ptr) : null);
    return h;
  }

  internal static unsafe void NoOpStdDestroy(std.EmptyTag* h)
  {
  }

  /// <summary>
  /// Destructor-style entry point. ReleaseProxyLink always runs, and the 8-byte object itself is
  /// passed to delete only when bit 0 of flags is set. Flags 1 or 3 release and free; flags 0 or 2
  /// only release and leave the memory with the caller. h is returned either way, so after a free
  /// the caller must not dereference it.
  /// </summary>
  internal static unsafe void* DeleteProjectBrowserItemInfoWeakPointer(ProjectBrowserItemInfoWeakPointer* h, uint flags)
  {
    ReleaseProxyLink((ProxyLink*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 8UL);
    return (void*) h;
  }

  /// <summary>
  /// Same release, then optional 8-byte delete when bit 0 is set, as
  /// DeleteProjectBrowserItemInfoWeakPointer.
  /// </summary>
  internal static unsafe void* DeleteProjectBrowserOptionsWeakPointer(ProjectBrowserOptionsWeakPointer* h, uint flags)
  {
    ReleaseProxyLink((ProxyLink*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 8UL);
    return (void*) h;
  }

  internal static unsafe void* DeleteParamDefExternalButtonUIProviderRegistryWeakPointer(ParamDefExternalButtonUIProviderRegistryWeakPointer* h, uint flags)
  {
    ReleaseProxyLink((ProxyLink*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 8UL);
    return (void*) h;
  }

  internal static unsafe void* DeleteItemDataWeakPointer(ItemDataWeakPointer* h, uint flags)
  {
    ReleaseProxyLink((ProxyLink*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 8UL);
    return (void*) h;
  }

  /// <summary>
  /// ReleaseProxyLink must run before delete, because it reads the link stored in the memory that
  /// delete would return.
  /// </summary>
  internal static unsafe void* DeleteIParamDefExternalButtonUIProviderWeakPointer(IParamDefExternalButtonUIProviderWeakPointer* h, uint flags)
  {
    ReleaseProxyLink((ProxyLink*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 8UL);
    return (void*) h;
  }

  internal static unsafe void* DeleteExternalCommandsDataWeakPointer(ExternalCommandsDataWeakPointer* h, uint flags)
  {
    ReleaseProxyLink((ProxyLink*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 8UL);
    return (void*) h;
  }

  internal static unsafe void* DeleteDoubleClickOptionsWeakPointer(DoubleClickOptionsWeakPointer* h, uint flags)
  {
    ReleaseProxyLink((ProxyLink*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 8UL);
    return (void*) h;
  }

  /// <summary>
  /// Context-menu creator links use the same 8-byte release-then-optional-delete sequence as the
  /// weak pointers above.
  /// </summary>
  internal static unsafe void* DeleteContextMenuCreatorLink(ContextMenuCreatorLink* h, uint flags)
  {
    ReleaseProxyLink((ProxyLink*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 8UL);
    return (void*) h;
  }

  internal static unsafe void* DeleteContextMenuManagerLink(ContextMenuManagerLink* h, uint flags)
  {
    ReleaseProxyLink((ProxyLink*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 8UL);
    return (void*) h;
  }

  internal static unsafe void* DeleteContextMenuLink(ContextMenuLink* h, uint flags)
  {
    ReleaseProxyLink((ProxyLink*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 8UL);
    return (void*) h;
  }

  internal static unsafe void* DeleteMenuItemLink(MenuItemLink* h, uint flags)
  {
    ReleaseProxyLink((ProxyLink*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 8UL);
    return (void*) h;
  }

  internal static unsafe void* DeleteWebServicesBaseUILink(WebServicesBaseUILink* h, uint flags)
  {
    ReleaseProxyLink((ProxyLink*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 8UL);
    return (void*) h;
  }

  /// <summary>
  /// Last of the Delete… pairs. The flags test and 8-byte size match all the others.
  /// </summary>
  internal static unsafe void* DeleteToastNotificationLink(ToastNotificationLink* h, uint flags)
  {
    ReleaseProxyLink((ProxyLink*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 8UL);
    return (void*) h;
  }

  /// <summary>
  /// Releases the link but never frees the 8-byte object, leaving its storage where it is. This is
  /// the flags-0 path of the matching Delete method.
  /// </summary>
  internal static unsafe void ReleaseProjectBrowserItemInfoWeakPointer(ProjectBrowserItemInfoWeakPointer* h)
  {
    ReleaseProxyLink((ProxyLink*) h);
  }

  internal static unsafe void ReleaseParamDefExternalButtonUIProviderRegistryWeakPointer(ParamDefExternalButtonUIProviderRegistryWeakPointer* h)
  {
    ReleaseProxyLink((ProxyLink*) h);
  }

  internal static unsafe void ReleaseItemDataWeakPointer(ItemDataWeakPointer* h)
  {
    ReleaseProxyLink((ProxyLink*) h);
  }

  internal static unsafe void ReleaseIParamDefExternalButtonUIProviderWeakPointer(IParamDefExternalButtonUIProviderWeakPointer* h)
  {
    ReleaseProxyLink((ProxyLink*) h);
  }

  internal static unsafe void ReleaseExternalCommandsDataWeakPointer(ExternalCommandsDataWeakPointer* h)
  {
    ReleaseProxyLink((ProxyLink*) h);
  }

  internal static unsafe void ReleaseDoubleClickOptionsWeakPointer(DoubleClickOptionsWeakPointer* h)
  {
    ReleaseProxyLink((ProxyLink*) h);
  }

  /// <summary>
  /// Release-only counterpart of DeleteContextMenuCreatorLink.
  /// </summary>
  internal static unsafe void ReleaseContextMenuCreatorLink(ContextMenuCreatorLink* h)
  {
    ReleaseProxyLink((ProxyLink*) h);
  }

  internal static unsafe void ReleaseContextMenuManagerLink(ContextMenuManagerLink* h)
  {
    ReleaseProxyLink((ProxyLink*) h);
  }

  internal static unsafe void ReleaseContextMenuLink(ContextMenuLink* h)
  {
    ReleaseProxyLink((ProxyLink*) h);
  }

  internal static unsafe void ReleaseMenuItemLink(MenuItemLink* h)
  {
    ReleaseProxyLink((ProxyLink*) h);
  }

  internal static unsafe void ReleaseWebServicesBaseUILink(WebServicesBaseUILink* h)
  {
    ReleaseProxyLink((ProxyLink*) h);
  }

  /// <summary>
  /// Release-only counterpart of DeleteToastNotificationLink.
  /// </summary>
  internal static unsafe void ReleaseToastNotificationLink(ToastNotificationLink* h)
  {
    ReleaseProxyLink((ProxyLink*) h);
  }

  /// <summary>
  /// ConvertParamDefButtonUIProviderToNative decides between null, an existing native wrapper, or a
  /// new bridge.
  /// </summary>
  internal static unsafe void WriteParamDefButtonUIProvider(
    ref Autodesk.Revit.Proxy.UI.IParamDefExternalButtonUIProviderBase managedObj,
    IParamDefExternalButtonUIProvider** nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_interface tag)
  {
    ConvertParamDefButtonUIProviderToNative(managedObj, nativeObj, convParam);
  }

  /// <summary>
  /// The proxy receives a fresh 8-byte heap copy, not the host pointer; see
  /// ConvertNativeToProjectBrowserItemInfoProxy.
  /// </summary>
  internal static unsafe void ReadProjectBrowserItemInfo(
    ProjectBrowserItemInfo* nativeObj,
    ref Autodesk.Revit.Proxy.UI.ProjectBrowserItemInfoProxy managedObj,
    _api_proxytype_tag_refclass tag)
  {
    ConvertNativeToProjectBrowserItemInfoProxy(nativeObj, ref managedObj);
  }

  internal static unsafe int* ReturnSameIntPointer(int* t) => t;

  /// <summary>
  /// The proxy receives a fresh 72-byte copy made by CopyRevitFileInfo; see
  /// ConvertNativeToRevitFileInfoProxy.
  /// </summary>
  internal static unsafe void ReadRevitFileInfo(
    RevitFileInfo* nativeObj,
    ref Autodesk.Revit.Proxy.UI.RevitFileInfoProxy managedObj,
    _api_proxytype_tag_refclass tag)
  {
    ConvertNativeToRevitFileInfoProxy(nativeObj, ref managedObj);
  }

  /// <summary>
  /// Slot-writing pattern for LinkLoadResult, with null mapping to null.
  /// </summary>
  internal static unsafe void WriteLinkLoadResult(
    ref Autodesk.Revit.Proxy.DB.LinkLoadResultProxy managedObj,
    LinkLoadResult** nativeObj,
    ManagedProxyToNativeParameter convParam,
    _api_proxytype_tag_refclass tag)
  {
    ConvertLinkLoadResultProxyToNative(managedObj, nativeObj, convParam);
  }

  internal static unsafe AString* ReturnSameNativeString(
    AString* t)
  {
    return t;
  }

  internal static unsafe LinkLoadResult* ReturnSameLinkLoadResult(
    LinkLoadResult* t)
  {
    return t;
  }

  /// <summary>
  /// A temporary holds the left pointer while the right one is copied over. For *_Left = A and
  /// *_Right = B, the result is *_Left = B and *_Right = A. Both arguments must be non-null.
  /// </summary>
  internal static unsafe void SwapPointers(
    double** _Left,
    double** _Right)
  {
    double* left = *_Left;
    *_Left = *_Right;
    *_Right = left;
  }

  /// <summary>
  /// Reads the first eight bytes of the holder as the block address. The cast helpers below rely on
  /// this same layout.
  /// </summary>
  internal static unsafe std.StdBlock* GetStdPointerTarget(CoordinateSystems.BlockHolder* h) => (std.StdBlock*) *(long*) h;

  internal static unsafe void NoOpDestroyBlockSlot(CoordinateSystems.BlockSlot* h)
  {
  }

  /// <summary>
  /// Zeroes the slot's stored address without destroying or freeing anything.
  /// </summary>
  internal static unsafe CoordinateSystems.BlockSlot* ResetBlockSlot(CoordinateSystems.BlockSlot* h)
  {
    *(long*) h = 0L;
    return h;
  }

  internal static unsafe void NoOpDestroyBlockSlotBase(CoordinateSystems.BlockSlotBase* h)
  {
  }

  /// <summary>
  /// An empty slot (zero) is a no-op, and because the slot is zeroed after freeing, a second call
  /// also does nothing. DestroyStdObject runs before FreeNativeMemory so the object is torn down
  /// while its memory is still valid.
  /// </summary>
  internal static unsafe void FreeNativeVectorBuffer(CoordinateSystems.NodeVector* h)
  {
    long num = *(long*) h;
    if (num != 0L)
    {
      DestroyStdObject((std.StdListBase*) num);
      FreeNativeMemory((void*) *(long*) h);
      *(long*) h = 0L;
    }
  }

  /// <summary>
  /// Equality is address identity only: two iterators are equal exactly when their stored 64-bit
  /// addresses match.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool StdIteratorEquals(
    std.RevitFileInfoIterator* h,
    std.RevitFileInfoIterator* _Right)
  {
    return *(long*) h == *(long*) _Right;
  }

  /// <summary>
  /// Steps 72 bytes, the same size ConvertNativeToRevitFileInfoProxy allocates per element. An
  /// iterator at address 1000 moves to 1072.
  /// </summary>
  internal static unsafe std.RevitFileInfoIterator* StdIteratorAdvance(std.RevitFileInfoIterator* h)
  {
    *(long*) h += 72L;
    return h;
  }

  /// <summary>
  /// Returns the stored address as an element pointer, with no end or null check.
  /// </summary>
  internal static unsafe RevitFileInfo* StdIteratorTarget(std.RevitFileInfoIterator* h) => (RevitFileInfo*) *(long*) h;

  /// <summary>
  /// Stores AdvanceStdPointer's result for the source's address into n. The source h itself is not
  /// changed.
  /// </summary>
  internal static unsafe std.RevitFileInfoIterator* StdIteratorCopyNext(RevitFileInfoIteratorSource* h, std.RevitFileInfoIterator* n)
  {
    long* pointer = (long*) n;
    *pointer = (long) AdvanceStdPointer(*(long*) h);
    return n;
  }

  /// <summary>
  /// Raw copy of the 64-bit address. Source and copy then move independently.
  /// </summary>
  internal static unsafe std.RevitFileInfoIterator* StdIteratorCopy(RevitFileInfoIteratorSource* h, std.RevitFileInfoIterator* n)
  {
    *(long*) n = *(long*) h;
    return n;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool StdIteratorEqualsInt(
    std.IntIterator* h,
    std.IntIterator* _Right)
  {
    return *(long*) h == *(long*) _Right;
  }

  /// <summary>
  /// Steps 4 bytes, the size of an int. An address of 1000 becomes 1004.
  /// </summary>
  internal static unsafe std.IntIterator* StdIteratorAdvanceInt(std.IntIterator* h)
  {
    *(long*) h += 4L;
    return h;
  }

  internal static unsafe int* StdIteratorTargetInt(std.IntIterator* h) => (int*) *(long*) h;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool StdIteratorEqualsItem(
    std.ProjectBrowserItemIterator* h,
    std.ProjectBrowserItemIterator* _Right)
  {
    return *(long*) h == *(long*) _Right;
  }

  /// <summary>
  /// Steps 8 bytes, the same size ConvertNativeToProjectBrowserItemInfoProxy copies per item. An
  /// address of 1000 becomes 1008.
  /// </summary>
  internal static unsafe std.ProjectBrowserItemIterator* StdIteratorAdvanceItem(std.ProjectBrowserItemIterator* h)
  {
    *(long*) h += 8L;
    return h;
  }

  internal static unsafe ProjectBrowserItemInfo* StdIteratorTargetItem(std.ProjectBrowserItemIterator* h) => (ProjectBrowserItemInfo*) *(long*) h;

  /// <summary>
  /// Like StdIteratorCopyNext: n gets AdvanceStdPointer's result and h is left as it was.
  /// </summary>
  internal static unsafe std.ProjectBrowserItemIterator* StdIteratorCopyNextItem(ProjectBrowserItemIteratorSource* h, std.ProjectBrowserItemIterator* n)
  {
    long* pointer = (long*) n;
    *pointer = (long) AdvanceStdPointer(*(long*) h);
    return n;
  }

  internal static unsafe std.ProjectBrowserItemIterator* StdIteratorCopyItem(ProjectBrowserItemIteratorSource* h, std.ProjectBrowserItemIterator* n)
  {
    *(long*) n = *(long*) h;
    return n;
  }

  /// <summary>
  /// Same advance-into-n behavior for the int iterator.
  /// </summary>
  internal static unsafe std.IntIterator* StdIteratorCopyNextInt(IntIteratorSource* h, std.IntIterator* n)
  {
    long* pointer = (long*) n;
    *pointer = (long) AdvanceStdPointer(*(long*) h);
    return n;
  }

  internal static unsafe std.IntIterator* StdIteratorCopyInt(IntIteratorSource* h, std.IntIterator* n)
  {
    *(long*) n = *(long*) h;
    return n;
  }

  internal static unsafe AString* ReturnSameNativeStringArg(AString* _Arg) => _Arg;

  internal static unsafe LinkLoadResult* ReturnSameLinkLoadResultArg(
    LinkLoadResult* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// The allocator argument is not used, so the result depends only on _Ptr passed to
  /// DestroyStdBlock.
  /// </summary>
  internal static unsafe void DeallocateStdBlock(CoordinateSystems.BlockAllocator* _Al, std.StdBlock* _Ptr) => DestroyStdBlock(_Ptr);

  internal static unsafe double** ReturnSameDoublePointer(double** _Arg) => _Arg;

  /// <summary>
  /// The node is handed to DestroyStdObject as a StdListBase pointer.
  /// </summary>
  internal static unsafe void DeallocateStdNode(CoordinateSystems.NodeAllocator* _Al, std.StdNode* _Ptr) => DestroyStdObject((std.StdListBase*) _Ptr);

  /// <summary>
  /// FreeNativeMemory takes only the pointer, so the count is not passed on.
  /// </summary>
  internal static unsafe void DeallocateStdArray(CoordinateSystems.NodeAllocator* _Al, std.StdNode* _Ptr, ulong _Count) => FreeNativeMemory((void*) _Ptr);

  internal static unsafe void DeallocateStdBuffer(
    CoordinateSystems.BlockAllocator* _Al,
    std.StdBlock* _Ptr,
    ulong _Count)
  {
    FreeNativeMemory((void*) _Ptr);
  }

  /// <summary>
  /// Forwards the count with 16 to AllocateNativeMemory. The matching release is
  /// DeallocateStdBuffer or DeallocateRawBlock.
  /// </summary>
  internal static unsafe std.StdBlock* AllocateStdBuffer(CoordinateSystems.BlockAllocator* _Al, ulong _Count) => (std.StdBlock*) AllocateNativeMemory(_Count, 16UL);

  internal static unsafe void NoOpDestroyNativeBlock16(CoordinateSystems.NativeBlock16* h)
  {
  }

  /// <summary>
  /// Returns the holder's own address under another pointer type; no data is read or moved.
  /// </summary>
  internal static unsafe CoordinateSystems.BlockAllocator* CastToBlockAllocator(CoordinateSystems.BlockHolder* h) => (CoordinateSystems.BlockAllocator*) h;

  internal static unsafe std.StdBlock** CastToStdPointerPointer(CoordinateSystems.BlockHolder* h) => (std.StdBlock**) h;

  /// <summary>
  /// True exactly when the holder's first eight bytes are nonzero. For example, a holder just
  /// cleared by ResetBlockSlot reads false.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool StdPointerHasValue(CoordinateSystems.BlockHolder* h)
  {
    return *(long*) h != 0L;
  }

  internal static unsafe CoordinateSystems.NodeAllocator* CastToNodeAllocator(CoordinateSystems.NodeVector* h) => (CoordinateSystems.NodeAllocator*) h;

  internal static unsafe std.StdNode** CastToStdNodePointerPointer(CoordinateSystems.NodeVector* h) => (std.StdNode**) h;

  /// <summary>
  /// Reads the first eight bytes as the node address, the same layout FreeNativeVectorBuffer and
  /// StdNodeHasValue test.
  /// </summary>
  internal static unsafe std.StdNode* GetStdNodePointer(CoordinateSystems.NodeVector* h) => (std.StdNode*) *(long*) h;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool StdNodeHasValue(CoordinateSystems.NodeVector* h)
  {
    return *(long*) h != 0L;
  }

  /// <summary>
  /// Overwrites the iterator's stored address with _Ptr. Setting it to an element's address makes
  /// StdIteratorTarget return that element.
  /// </summary>
  internal static unsafe std.RevitFileInfoIterator* SetRevitFileInfoIterator(
    std.RevitFileInfoIterator* h,
    RevitFileInfo* _Ptr)
  {
    *(long*) h = (long) _Ptr;
    return h;
  }

  internal static unsafe std.IntIterator* SetIntIterator(std.IntIterator* h, int* _Ptr)
  {
    *(long*) h = (long) _Ptr;
    return h;
  }

  /// <summary>
  /// The byte count is 4 × count, so count 5 moves 20 bytes. memmove allows the ranges to overlap.
  /// </summary>
  internal static unsafe void MoveUInt32Block(
    void* toObj,
    void* fromObj,
    ulong count,
    [MarshalAs(UnmanagedType.U1)] bool flag)
  {
    memmove(toObj, fromObj, 4UL * count);
  }

  internal static unsafe std.ProjectBrowserItemIterator* SetProjectBrowserItemIterator(
    std.ProjectBrowserItemIterator* h,
    ProjectBrowserItemInfo* _Ptr)
  {
    *(long*) h = (long) _Ptr;
    return h;
  }

  /// <summary>
  /// Cast-and-read through GetLinkTarget, as in the named Get… link methods.
  /// </summary>
  internal static unsafe LinkedObjectE* GetLinkedObjectE(ProxyLinkHolderE* h) => (LinkedObjectE*) GetLinkTarget((ProxyLink*) h);

  internal static unsafe LinkedObjectF* GetLinkedObjectF(ProxyLinkHolderF* h) => (LinkedObjectF*) GetLinkTarget((ProxyLink*) h);

  /// <summary>
  /// Only the node address is stored in the iterator; the list argument is not recorded anywhere.
  /// </summary>
  internal static unsafe std.StdListIterator* InitStdIteratorFromNode(
    std.StdListIterator* h,
    std.StdListNode* node,
    std.StdList* list)
  {
    long* pointer = (long*) h;
    *pointer = (long) node;
    return h;
  }

  /// <summary>
  /// Same behavior as InitStdIteratorFromNode for the const iterator type.
  /// </summary>
  internal static unsafe std.StdListConstIterator* InitStdIteratorFromNodeAlt(std.StdListConstIterator* h, std.StdListNode* node, std.StdList* list)
  {
    long* pointer = (long*) h;
    *pointer = (long) node;
    return h;
  }

  /// <summary>
  /// Hands the node to DestroyStdNodeValue rather than DestroyStdObject; the allocator argument is
  /// not read.
  /// </summary>
  internal static unsafe void DeallocateStdNodeAlt(CoordinateSystems.NodeAllocator* _Al, std.StdNode* _Ptr) => DestroyStdNodeValue(_Ptr);

  internal static unsafe CoordinateSystems.BlockSlotBase* ReturnSameBlockSlotBase(CoordinateSystems.BlockSlotBase* _Arg) => _Arg;

  internal static unsafe void DeallocateStdBlockAlt(CoordinateSystems.BlockAllocator* h, std.StdBlock* p) => DestroyStdBlock(p);

  internal static unsafe ARuntimeClass** ReturnSameRuntimeClassPointer(
    ARuntimeClass** _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Stores the address n itself, not the ARuntimeClass pointer n points to.
  /// </summary>
  internal static unsafe std.RuntimeClassSlot* SetRuntimeClassPointer(std.RuntimeClassSlot* h, ARuntimeClass** n)
  {
    *(long*) h = (long) n;
    return h;
  }

  internal static unsafe std.IteratorState* ReturnSameStdListIterator(std.IteratorState* h) => h;

  internal static unsafe void DeallocateStdNodeSimple(CoordinateSystems.NodeAllocator* h, std.StdNode* p) => DestroyStdObject((std.StdListBase*) p);

  /// <summary>
  /// Same AllocateNativeMemory(count, 16) call as AllocateStdBuffer, typed as nodes.
  /// </summary>
  internal static unsafe std.StdNode* AllocateStdNodes(CoordinateSystems.NodeAllocator* _Al, ulong _Count) => (std.StdNode*) AllocateNativeMemory(_Count, 16UL);

  /// <summary>
  /// The first-part and second-part casts of the pair both return the pair's own address.
  /// </summary>
  internal static unsafe std.CompressedPairFirst* CastToCompressedPairFirst(std.CompressedPair* h) => (std.CompressedPairFirst*) h;

  internal static unsafe CompressedPairSecond* CastToCompressedPairSecond(std.CompressedPair* h) => (CompressedPairSecond*) h;

  internal static unsafe std.StdBlock** CastToStdPointerArray(CoordinateSystems.BlockHolder* h) => (std.StdBlock**) h;

  internal static unsafe void DeallocateRawBlock(CoordinateSystems.BlockAllocator* h, void* p, ulong count) => FreeNativeMemory(p);

  internal static unsafe std.StdBlock* AllocateStdObjects(CoordinateSystems.BlockAllocator* h, ulong nObjects) => (std.StdBlock*) AllocateNativeMemory(nObjects, 16UL);

  /// <summary>
  /// Like InitStdIteratorFromNode, only _Pnode is stored and _Plist is not kept.
  /// </summary>
  internal static unsafe std.StdBoundIterator* SetStdBoundList(std.StdBoundIterator* h, std.StdListNode* _Pnode, std.StdList* _Plist)
  {
    long* numPtr2 = (long*) h;
    *numPtr2 = (long) _Pnode;
    return h;
  }

  internal static unsafe std.StdList* CastToStdList(std.StdListBase* h) => (std.StdList*) h;

  internal static unsafe std.StdNode** CastToStdNodeArray(CoordinateSystems.NodeVector* h) => (std.StdNode**) h;

  internal static unsafe void DeallocateRawNodes(CoordinateSystems.NodeAllocator* h, void* p, ulong count) => FreeNativeMemory(p);

  /// <summary>
  /// Same flags rule as the 8-byte Delete methods, but the object size passed to delete is 16.
  /// DestroyStdObject always runs first.
  /// </summary>
  internal static unsafe void* DeleteStdNode(std.StdNode* h, uint flags)
  {
    DestroyStdObject((std.StdListBase*) h);
    if ((flags & 1U) != 0U)
      delete((void*) h, 16UL);
    return (void*) h;
  }

  /// <summary>
  /// Runs DestroyStdObject without freeing the 16-byte node, matching DeleteStdNode with flags 0.
  /// </summary>
  internal static unsafe void ReleaseStdNode(std.StdNode* h) => DestroyStdObject((std.StdListBase*) h);

  internal static unsafe void DeallocateStdNodeFinal(CoordinateSystems.NodeAllocator* h, std.StdNode* p) => DestroyStdNodeValue(p);

  internal static unsafe std.StdListIterator* ReturnSameStdIterator(std.StdListIterator* _Arg) => _Arg;

  internal static unsafe bool* ReturnSameBoolPointer(bool* _Arg) => _Arg;

  internal static unsafe ARuntimeClass** CastToRuntimeClassPointer(
    std.RuntimeClassValue* _Val)
  {
    return (ARuntimeClass**) _Val;
  }

  /// <summary>
  /// Uses GCHandle.FromIntPtr, which, like the cast in FreeGcHandle, throws
  /// InvalidOperationException for a zero value. The slot is zeroed only after Free succeeds.
  /// </summary>
  internal static unsafe void DestroyNativeHandle(NativeHandle* h)
  {
    GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*) h));
    gcHandle.Free();
    *(long*) h = 0L;
  }

  /// <summary>
  /// Copies the 16 bytes as a Guid. Unlike the DockablePaneId reader, there is no null check, so
  /// nativeObj must be valid.
  /// </summary>
  internal static unsafe void ConvertNativeToGuid(GUIDvalue* nativeObj, ref Guid managedObj)
  {
    managedObj = *(Guid*) nativeObj;
  }

  internal static unsafe void ConvertGuidToNative(
    ref Guid managedObj,
    GUIDvalue* nativeObj,
    ManagedProxyToNativeParameter convParam)
  {
    *(Guid*) nativeObj = managedObj;
  }

  /// <summary>
  /// A null pointer gives a null proxy. Otherwise the 16 bytes are read as a Guid and the proxy is
  /// built from that value, so it does not keep the native address.
  /// </summary>
  internal static unsafe void ConvertNativeToDockablePaneIdProxy(
    DockablePaneId* nativeObj,
    ref Autodesk.Revit.Proxy.UI.DockablePaneIdProxy managedObj)
  {
    managedObj = nativeObj == null ? (Autodesk.Revit.Proxy.UI.DockablePaneIdProxy) null : new Autodesk.Revit.Proxy.UI.DockablePaneIdProxy(*(Guid*) nativeObj);
  }

  internal static unsafe void ConvertDockablePaneIdProxyToNative(
    Autodesk.Revit.Proxy.UI.DockablePaneIdProxy managedObj,
    DockablePaneId* nativeObj,
    ManagedProxyToNativeParameter convParam)
  {
    *(Guid*) nativeObj = managedObj.Guid;
  }

  /// <summary>
  /// Writes Value as a 64-bit integer into the first eight bytes of the native ElementId.
  /// </summary>
  internal static unsafe void ConvertElementIdProxyToNative(
    Autodesk.Revit.Proxy.DB.ElementIdProxy managedObj,
    ElementId* nativeObj,
    ManagedProxyToNativeParameter convParam)
  {
    *(long*) nativeObj = managedObj.Value;
  }

  internal static unsafe void ConvertNativeToDocumentProxy(
    ADocument* nativeObj,
    ref Autodesk.Revit.Proxy.DB.DocumentProxy managedObj)
  {
    managedObj = nativeObj == null ? (Autodesk.Revit.Proxy.DB.DocumentProxy) null : new Autodesk.Revit.Proxy.DB.DocumentProxy(nativeObj);
  }

  /// <summary>
  /// managedObj null writes a null pointer. Otherwise the proxy's native ADocument address is
  /// stored.
  /// </summary>
  internal static unsafe void ConvertDocumentProxyToNative(
    Autodesk.Revit.Proxy.DB.DocumentProxy managedObj,
    ADocument** nativeObj,
    ManagedProxyToNativeParameter convParam)
  {
    *nativeObj = managedObj == null ? (ADocument*) null : managedObj.getNativeObjectAsDocument();
  }

  /// <summary>
  /// Unlike ReadElementId, the UpdaterId proxy is built around the native pointer, not a copied
  /// value.
  /// </summary>
  internal static unsafe void ConvertNativeToUpdaterIdProxy(
    UpdaterId* nativeObj,
    ref Autodesk.Revit.Proxy.DB.UpdaterIdProxy managedObj)
  {
    managedObj = nativeObj == null ? (Autodesk.Revit.Proxy.DB.UpdaterIdProxy) null : new Autodesk.Revit.Proxy.DB.UpdaterIdProxy(nativeObj);
  }

  internal static unsafe void ConvertUpdaterIdProxyToNative(
    Autodesk.Revit.Proxy.DB.UpdaterIdProxy managedObj,
    UpdaterId** nativeObj,
    ManagedProxyToNativeParameter convParam)
  {
    *nativeObj = managedObj == null ? (UpdaterId*) null : managedObj.getNativeObjectAsUpdaterId();
  }

  internal static unsafe void ConvertNativeToRectangleProxy(
    ScreenRectangle* nativeObj,
    ref Autodesk.Revit.Proxy.DB.RectangleProxy managedObj)
  {
    managedObj = nativeObj == null ? (Autodesk.Revit.Proxy.DB.RectangleProxy) null : new Autodesk.Revit.Proxy.DB.RectangleProxy(nativeObj);
  }

  internal static unsafe void ConvertRectangleProxyToNative(
    Autodesk.Revit.Proxy.DB.RectangleProxy managedObj,
    ScreenRectangle** nativeObj,
    ManagedProxyToNativeParameter convParam)
  {
    *nativeObj = managedObj == null ? (ScreenRectangle*) null : managedObj.getNativeObjectAsScreenRectangle();
  }

  /// <summary>
  /// Same null check and slot write as the other reference-class converters.
  /// </summary>
  internal static unsafe void ConvertLinkLoadResultProxyToNative(
    Autodesk.Revit.Proxy.DB.LinkLoadResultProxy managedObj,
    LinkLoadResult** nativeObj,
    ManagedProxyToNativeParameter convParam)
  {
    *nativeObj = managedObj == null ? (LinkLoadResult*) null : managedObj.getNativeObjectAsLinkLoadResult();
  }

  internal static unsafe void ConvertDockablePaneStateProxyToNative(
    Autodesk.Revit.Proxy.UI.DockablePaneStateProxy managedObj,
    DockablePaneState** nativeObj,
    ManagedProxyToNativeParameter convParam)
  {
    *nativeObj = managedObj == null ? (DockablePaneState*) null : managedObj.getNativeObjectAsDockablePaneState();
  }

  internal static unsafe void ConvertDockablePaneProxyToNative(
    Autodesk.Revit.Proxy.UI.DockablePaneProxy managedObj,
    DockablePane** nativeObj,
    ManagedProxyToNativeParameter convParam)
  {
    *nativeObj = managedObj == null ? (DockablePane*) null : managedObj.getNativeObjectAsDockablePane();
  }

  /// <summary>
  /// The address written is the one the proxy already wraps, so native code receives the same
  /// object rather than a copy.
  /// </summary>
  internal static unsafe void ConvertContextMenuProxyToNative(
    Autodesk.Revit.Proxy.UI.ContextMenuProxy managedObj,
    ContextMenu** nativeObj,
    ManagedProxyToNativeParameter convParam)
  {
    *nativeObj = managedObj == null ? (ContextMenu*) null : managedObj.getNativeObjectAsContextMenu();
  }

  internal static unsafe void ConvertMenuItemProxyToNative(
    Autodesk.Revit.Proxy.UI.MenuItemProxy managedObj,
    MenuItem** nativeObj,
    ManagedProxyToNativeParameter convParam)
  {
    *nativeObj = managedObj == null ? (MenuItem*) null : managedObj.getNativeObjectAsMenuItem();
  }

  /// <summary>
  /// The proxy wraps the native pointer directly, with false passed as the second constructor
  /// argument.
  /// </summary>
  internal static unsafe void ConvertNativeToDoubleClickOptionsProxy(
    DoubleClickOptions* nativeObj,
    ref Autodesk.Revit.Proxy.UI.DoubleClickOptionsProxy managedObj)
  {
    managedObj = nativeObj == null ? (Autodesk.Revit.Proxy.UI.DoubleClickOptionsProxy) null : new Autodesk.Revit.Proxy.UI.DoubleClickOptionsProxy(nativeObj, false);
  }

  internal static unsafe void ConvertNativeToProjectBrowserOptionsProxy(
    ProjectBrowserOptions* nativeObj,
    ref Autodesk.Revit.Proxy.UI.ProjectBrowserOptionsProxy managedObj)
  {
    managedObj = nativeObj == null ? (Autodesk.Revit.Proxy.UI.ProjectBrowserOptionsProxy) null : new Autodesk.Revit.Proxy.UI.ProjectBrowserOptionsProxy(nativeObj, false);
  }

  /// <summary>
  /// A null pointer gives null. Otherwise the proxy is built from a new heap block rather than from
  /// nativeObj.
  /// </summary>
  internal static unsafe void ConvertNativeToProjectBrowserItemInfoProxy(
    ProjectBrowserItemInfo* nativeObj,
    ref Autodesk.Revit.Proxy.UI.ProjectBrowserItemInfoProxy managedObj)
  {
    if (nativeObj == null)
    {
      managedObj = (Autodesk.Revit.Proxy.UI.ProjectBrowserItemInfoProxy) null;
    }
    else
    {
      // The proxy only owns: it gets a copy of the host's object.
      ProjectBrowserItemInfo* copy = (ProjectBrowserItemInfo*) @new(8UL);
      // A raw 8-byte memmove matching the @new(8) allocation above and the 8-byte stride of
      // StdIteratorAdvanceItem. It copies bytes only.
      memmove((void*) copy, (void*) nativeObj, 8UL);
      managedObj = new Autodesk.Revit.Proxy.UI.ProjectBrowserItemInfoProxy(copy);
    }
  }

  /// <summary>
  /// A null pointer gives null. Otherwise a 72-byte block, matching the 72-byte stride of
  /// StdIteratorAdvance, receives the copy.
  /// </summary>
  internal static unsafe void ConvertNativeToRevitFileInfoProxy(
    RevitFileInfo* nativeObj,
    ref Autodesk.Revit.Proxy.UI.RevitFileInfoProxy managedObj)
  {
    if (nativeObj == null)
    {
      managedObj = (Autodesk.Revit.Proxy.UI.RevitFileInfoProxy) null;
    }
    else
    {
      // The proxy only owns: it gets a copy of the host's object.
      RevitFileInfo* copy = (RevitFileInfo*) @new(72UL);
      // Unlike the 8-byte item info, the copy goes through CopyRevitFileInfo rather than a raw
      // memmove.
      CopyRevitFileInfo(copy, nativeObj);
      managedObj = new Autodesk.Revit.Proxy.UI.RevitFileInfoProxy(copy);
    }
  }

  /// <summary>
  /// Three cases in order. Null gives a null pointer. A managed object that is already a native
  /// wrapper hands back its own native pointer, so no new object is created. Any other
  /// implementation gets a new bridge from the creator registered for IContextMenuCreatorBase. The
  /// wrapper test must come before bridging, or native objects would be wrapped twice.
  /// </summary>
  internal static unsafe void ConvertContextMenuCreatorProxyToNative(
    Autodesk.Revit.Proxy.UI.IContextMenuCreatorBase managedObj,
    IContextMenuCreator** nativeObj,
    ManagedProxyToNativeParameter convParam)
  {
    if (managedObj == null)
      *nativeObj = (IContextMenuCreator*) null;
    else if (managedObj is Autodesk.Revit.Proxy.UI.IContextMenuCreatorNativeWrapper wrapper)
      *nativeObj = wrapper.getNativeObjectAsIContextMenuCreator();
    else
      *nativeObj = (IContextMenuCreator*) Autodesk.Revit.Proxy.MapOfBridgeCreators.find(typeof (Autodesk.Revit.Proxy.UI.IContextMenuCreatorBase)).createBridge(managedObj);
  }

  /// <summary>
  /// Same three-way choice as ConvertContextMenuCreatorProxyToNative: null, unwrap an existing
  /// native wrapper, or create a bridge from the creator registered for
  /// IParamDefExternalButtonUIProviderBase.
  /// </summary>
  internal static unsafe void ConvertParamDefButtonUIProviderToNative(
    Autodesk.Revit.Proxy.UI.IParamDefExternalButtonUIProviderBase managedObj,
    IParamDefExternalButtonUIProvider** nativeObj,
    ManagedProxyToNativeParameter convParam)
  {
    if (managedObj == null)
      *nativeObj = (IParamDefExternalButtonUIProvider*) null;
    else if (managedObj is Autodesk.Revit.Proxy.UI.IParamDefExternalButtonUIProviderNativeWrapper wrapper)
      *nativeObj = wrapper.getNativeObjectAsIParamDefExternalButtonUIProvider();
    else
      *nativeObj = (IParamDefExternalButtonUIProvider*) Autodesk.Revit.Proxy.MapOfBridgeCreators.find(typeof (Autodesk.Revit.Proxy.UI.IParamDefExternalButtonUIProviderBase)).createBridge(managedObj);
  }

  /// <summary>
  /// Reverse direction: first asks IParamDefExternalButtonUIProviderBridge.getManagedObject for an
  /// existing managed object, and only when that returns null wraps the pointer in a new native
  /// wrapper. When getManagedObject finds the managed implementation behind a bridge, that same
  /// object is returned rather than a wrapper.
  /// </summary>
  internal static unsafe void ConvertNativeToParamDefButtonUIProvider(
    IParamDefExternalButtonUIProvider* nativeObj,
    ref Autodesk.Revit.Proxy.UI.IParamDefExternalButtonUIProviderBase managedObj)
  {
    if (nativeObj == null)
      managedObj = (Autodesk.Revit.Proxy.UI.IParamDefExternalButtonUIProviderBase) null;
    else
      managedObj = Autodesk.Revit.Proxy.UI.IParamDefExternalButtonUIProviderBridge.getManagedObject(nativeObj) ?? new Autodesk.Revit.Proxy.UI.IParamDefExternalButtonUIProviderNativeWrapper(nativeObj, false);
  }
}
