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

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    internal struct IContextMenuCreatorBridge
    {
        private long _payload;
    }

    internal interface IParamDefExternalButtonUIProviderBase : ProxyInterfaceBase
    {
        [return: MarshalAs(UnmanagedType.U1)]
        bool OnClickedButton(Autodesk.Revit.Proxy.DB.DocumentProxy aDoc, Autodesk.Revit.Proxy.DB.ElementIdProxy elemId, Autodesk.Revit.Proxy.DB.ElementIdProxy paramId);
        Autodesk.Revit.Proxy.DB.UpdaterIdProxy GetProviderId();
        string GetProviderName();
    }

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    internal struct IParamDefExternalButtonUIProviderBridge
    {
        private long _payload;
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
