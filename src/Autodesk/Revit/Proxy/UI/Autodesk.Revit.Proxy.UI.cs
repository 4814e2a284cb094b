/*
 * Lets managed implementations answer the host's native callback interfaces. Each bridge struct
 * builds one table of function pointers when the type is first used. Its create method allocates a
 * native object whose first slot points at that table and whose second slot holds a GC handle to
 * the managed object. When native code calls through the table, the static thunks turn native
 * arguments into proxies with the Module1 readers, recover the managed object from the handle,
 * forward the call, and write results back with the Module1 writers. The enums mirror native
 * option values.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable CS1591

namespace Autodesk.Revit.Proxy.UI
{
    internal enum EditorInteractionTypeProxy
    {
        Dismiss,
        KeepAlive
    }

    internal interface IContextMenuCreatorBase : ProxyInterfaceBase
    {
        void BuildContextMenu(Autodesk.Revit.Proxy.UI.ContextMenuProxy menu);
    }

    /// <summary>
    /// The native IContextMenuCreator that forwards the host's calls to a managed creator. Slot 0
    /// holds its table of virtual functions (deleting destructor, BuildContextMenu), slot 1 the
    /// GC handle of the managed creator.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    internal unsafe struct IContextMenuCreatorBridge
    {
        private long _payload;

        /// <summary>
        /// This one table is shared by every bridge object this struct creates.
        /// </summary>
        private static readonly void** s_vtable = createVtable();

        private static void** createVtable()
        {
            // 16 bytes hold two 8-byte pointers, and each entry's index is the native virtual slot
            // its thunk answers; reordering them would route calls to the wrong thunk.
            void** vtable = (void**)Module1.@new(16ul);
            vtable[0] = (void*)(delegate*<IContextMenuCreator*, void>)&destroy;
            vtable[1] = (void*)(delegate*<IContextMenuCreator*, ContextMenu*, void>)&buildContextMenu;
            return vtable;
        }

        internal static IContextMenuCreator* create(IContextMenuCreatorBase managedObject)
        {
            // 40 bytes matches the struct's declared Size; only the first two 8-byte slots are
            // written here.
            IContextMenuCreator* bridge = (IContextMenuCreator*)Module1.@new(40ul);
            *(void***)bridge = s_vtable;
            // Puts the handle in slot 1, which the thunks later turn back into the object through
            // GCHandle.FromIntPtr.
            Module1.AllocGcHandle((NativeHandle*)((long*)bridge + 1), managedObject);
            return bridge;
        }

        private static void destroy(IContextMenuCreator* bridge)
        {
            // The handle is released first because it lives inside the memory that delete frees;
            // reversing the two would read slot 1 after it is freed.
            Module1.DestroyNativeHandle((NativeHandle*)((long*)bridge + 1));
            Module1.delete(bridge, 40ul);
        }

        private static void buildContextMenu(IContextMenuCreator* bridge, ContextMenu* menu)
        {
            ContextMenuProxy menuProxy = null;
            // The native menu becomes a proxy before the managed creator sees it.
            Module1.ReadContextMenu(menu, ref menuProxy, default);
            // Slot 1 holds the handle value stored by create, read as an IntPtr.
            IContextMenuCreatorBase managedObject = (IContextMenuCreatorBase)GCHandle.FromIntPtr(new IntPtr(((long*)bridge)[1])).Target;
            managedObject.BuildContextMenu(menuProxy);
        }
    }

    internal interface IParamDefExternalButtonUIProviderBase : ProxyInterfaceBase
    {
        [return: MarshalAs(UnmanagedType.U1)]
        bool OnClickedButton(Autodesk.Revit.Proxy.DB.DocumentProxy aDoc, Autodesk.Revit.Proxy.DB.ElementIdProxy elemId, Autodesk.Revit.Proxy.DB.ElementIdProxy paramId);
        Autodesk.Revit.Proxy.DB.UpdaterIdProxy GetProviderId();
        string GetProviderName();
    }

    /// <summary>
    /// The native IParamDefExternalButtonUIProvider that forwards the host's calls to a managed
    /// provider. Slot 0 holds its table of virtual functions (deleting destructor, OnClickedButton,
    /// GetProviderId, GetProviderName), slot 1 the GC handle of the managed provider.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    internal unsafe struct IParamDefExternalButtonUIProviderBridge
    {
        private long _payload;

        private static readonly void** s_vtable = createVtable();

        private static void** createVtable()
        {
            // 32 bytes hold four 8-byte pointers, and each index is the native virtual slot its
            // thunk answers.
            void** vtable = (void**)Module1.@new(32ul);
            vtable[0] = (void*)(delegate*<IParamDefExternalButtonUIProvider*, void>)&destroy;
            vtable[1] = (void*)(delegate*<IParamDefExternalButtonUIProvider*, ADocument*, ElementId*, ElementId*, bool>)&onClickedButton;
            vtable[2] = (void*)(delegate*<IParamDefExternalButtonUIProvider*, UpdaterId*>)&getProviderId;
            vtable[3] = (void*)(delegate*<IParamDefExternalButtonUIProvider*, AString*, void>)&getProviderName;
            return vtable;
        }

        internal static IParamDefExternalButtonUIProvider* create(IParamDefExternalButtonUIProviderBase managedObject)
        {
            IParamDefExternalButtonUIProvider* bridge = (IParamDefExternalButtonUIProvider*)Module1.@new(40ul);
            *(void***)bridge = s_vtable;
            Module1.AllocGcHandle((NativeHandle*)((long*)bridge + 1), managedObject);
            return bridge;
        }

        /// <summary>
        /// The managed provider behind nativeObject when it is a bridge, else null.
        /// </summary>
        internal static IParamDefExternalButtonUIProviderBase getManagedObject(IParamDefExternalButtonUIProvider* nativeObject)
        {
            // Comparing the first slot with the shared table tells bridges made by create apart
            // from other native implementations. For example, a provider written natively yields
            // null here instead of having its second slot misread as a handle.
            if (*(void***)nativeObject != s_vtable)
                return null;
            return (IParamDefExternalButtonUIProviderBase)GCHandle.FromIntPtr(new IntPtr(((long*)nativeObject)[1])).Target;
        }

        private static void destroy(IParamDefExternalButtonUIProvider* bridge)
        {
            Module1.DestroyNativeHandle((NativeHandle*)((long*)bridge + 1));
            Module1.delete(bridge, 40ul);
        }

        private static bool onClickedButton(IParamDefExternalButtonUIProvider* bridge, ADocument* aDoc, ElementId* elemId, ElementId* paramId)
        {
            Autodesk.Revit.Proxy.DB.DocumentProxy document = null;
            Autodesk.Revit.Proxy.DB.ElementIdProxy element = null;
            Autodesk.Revit.Proxy.DB.ElementIdProxy parameter = null;
            // Each native argument gets its own proxy before the managed call, and the bool result
            // passes back unchanged.
            Module1.ReadDocument(aDoc, ref document, default);
            Module1.ReadElementId(elemId, ref element, default);
            Module1.ReadElementId(paramId, ref parameter, default);
            return getManagedObject(bridge).OnClickedButton(document, element, parameter);
        }

        private static UpdaterId* getProviderId(IParamDefExternalButtonUIProvider* bridge)
        {
            Autodesk.Revit.Proxy.DB.UpdaterIdProxy providerId = getManagedObject(bridge).GetProviderId();
            UpdaterId* retVal = null;
            // The writer fills retVal from the proxy; if it leaves it untouched, the thunk returns
            // null.
            Module1.WriteUpdaterId(ref providerId, &retVal, default, default);
            return retVal;
        }

        private static void getProviderName(IParamDefExternalButtonUIProvider* bridge, AString* name)
        {
            // The host supplies the AString to fill, so the managed name is written into it and
            // nothing is returned.
            Module1.WriteNativeString(getManagedObject(bridge).GetProviderName(), name, default, default);
        }
    }

    internal enum ThemeTypeProxy
    {
        CanvasTheme,
        UITheme
    }

    internal enum UIThemeProxy
    {
        Dark,
        Light
    }

    internal enum AToastNotificationDurationProxy
    {
        Short,
        Long,
        AlwaysOn
    }

    internal enum AToastNotificationIconProxy
    {
        Information,
        Success,
        Warning,
        Error
    }

    /// <summary>
    /// These values are explicit and not in declaration order: Top is 59419, Left 59420, Right
    /// 59421, then Bottom, Floating and Tabbed up to 59424. Casts to and from native values depend
    /// on these numbers.
    /// </summary>
    internal enum DockPositionProxy
    {
        Left = 59420,
        Right = 59421,
        Top = 59419,
        Bottom = 59422,
        Floating = 59423,
        Tabbed = 59424
    }

    internal enum DoubleClickActionProxy
    {
        NoAction,
        EditFamily,
        EditType,
        ActivateView,
        EnterEditMode,
        DeactivateView,
        EditSchedule,
        Rename,
        OpenView
    }

    internal enum DoubleClickTargetProxy
    {
        Family,
        SketchedElement,
        ViewOnSheet,
        Assembly,
        Group,
        ComponentStairs,
        OutsideViewOnSheet,
        ProjectBrowser,
        ScheduleOnSheet
    }
}
