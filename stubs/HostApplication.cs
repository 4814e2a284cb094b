// Stand-in for the running host application: its data for this domain (a native block whose first
// slot holds its hospice) and the hospice, which keeps the objects that finalizers hand it and
// deletes them when the application stops. After a stop the proxy system is shutting down, and a
// finalizer may delete at once; before the first start it may not.
using System;
using System.Collections.Generic;

internal partial class Module1
{
    #region Application
    internal static unsafe void* GetNativeApplication() => HostApplication.s_application;

    internal static unsafe void* getMasterDataForThisDomain() => GetNativeApplication();

    internal static unsafe void* GetInstanceForProcessAndAppDomain() => GetNativeApplication();

    internal static unsafe DiscardedObjectsHospice* GetDiscardedObjectsHospice(void* application) => *(DiscardedObjectsHospice**)application;

    internal static unsafe DiscardedObjectsHospice* getDiscardedObjectsHospice(void* application) => GetDiscardedObjectsHospice(application);

    internal static unsafe DiscardedObjectsHospice* getHospice(void* application) => GetDiscardedObjectsHospice(application);

    internal static bool CanDeleteImmediately() => HostApplication.s_shuttingDown;

    internal static bool isWaitingPeriodForRestart() => CanDeleteImmediately();

    internal static bool ProxySystemIsShuttingDown() => CanDeleteImmediately();
    #endregion

    #region Hospice
    private static unsafe void Discard(DiscardedObjectsHospice* hospice, void* pObject, Action<IntPtr> deleteObject)
    {
        lock (HostApplication.s_held)
        {
            HostApplication.s_held[(IntPtr)hospice].Add((IntPtr)pObject, deleteObject);
        }
    }

    internal static unsafe void DiscardRevitFileInfo(DiscardedObjectsHospice* hospice, RevitFileInfo* p)
        => Discard(hospice, p, q => { DestroyRevitFileInfo((RevitFileInfo*)q); delete((void*)q, 72ul); });

    internal static unsafe void DiscardProjectBrowserOptions(DiscardedObjectsHospice* hospice, ProjectBrowserOptions* p)
        => Discard(hospice, p, q => { DestroyProjectBrowserOptions((ProjectBrowserOptions*)q); delete((void*)q, 32ul); });

    internal static unsafe void addDiscardedContextMenu(DiscardedObjectsHospice* hospice, ContextMenu* p)
        => Discard(hospice, p, q => { destroyContextMenu((ContextMenu*)q); delete((void*)q, 24ul); });

    internal static unsafe void addDiscardedContextMenuManager(DiscardedObjectsHospice* hospice, ContextMenuManager* p)
        => Discard(hospice, p, q => { destroyContextMenuManager((ContextMenuManager*)q); delete((void*)q, 16ul); });

    internal static unsafe void addObjectForLaterDeletion(DiscardedObjectsHospice* hospice, ProjectBrowserItemInfo* p)
        => Discard(hospice, p, q => delete((void*)q, 8ul));

    internal static unsafe void addObjectForLaterDeletion(DiscardedObjectsHospice* hospice, DockablePaneState* p)
        => Discard(hospice, p, q => delete((void*)q, 32ul));

    internal static unsafe void addObjectForLaterDeletion(DiscardedObjectsHospice* hospice, DoubleClickOptions* p)
        => Discard(hospice, p, q => { destroyDoubleClickOptions((DoubleClickOptions*)q); delete((void*)q, 32ul); });

    internal static unsafe void addObjectForLaterDeletion(DiscardedObjectsHospice* hospice, ParamDefExternalButtonUIProviderRegistry* p)
        => Discard(hospice, p, q => { destroyParamDefExternalButtonUIProviderRegistry((ParamDefExternalButtonUIProviderRegistry*)q); delete((void*)q, 40ul); });

    internal static unsafe void addObjectForLaterDeletion(DiscardedObjectsHospice* hospice, AToastNotification* p)
        => Discard(hospice, p, q => { destroyAToastNotification((AToastNotification*)q); delete((void*)q, 72ul); });

    internal static unsafe void addObjectForLaterDeletion(DiscardedObjectsHospice* hospice, ItemData* p)
        => Discard(hospice, p, q => { destroyItemData((ItemData*)q); delete((void*)q, 8ul); });

    internal static unsafe void addObjectForLaterDeletion(DiscardedObjectsHospice* hospice, ExternalCommandsData* p)
        => Discard(hospice, p, q => { destroyExternalCommandsData((ExternalCommandsData*)q); delete((void*)q, 8ul); });

    internal static unsafe void addObjectForLaterDeletion(DiscardedObjectsHospice* hospice, AdWebServicesBaseUI* p)
        => Discard(hospice, p, q => { destroyAdWebServicesBaseUI((AdWebServicesBaseUI*)q); delete((void*)q, 8ul); });

    internal static unsafe void addObjectForLaterDeletion(DiscardedObjectsHospice* hospice, MenuItem* p)
        => Discard(hospice, p, q => { destroyMenuItem((MenuItem*)q); delete((void*)q, 8ul); });

    internal static unsafe void addObjectForLaterDeletion(DiscardedObjectsHospice* hospice, IContextMenuCreator* p)
        => Discard(hospice, p, q => deleteContextMenuCreator((IContextMenuCreator*)q));

    internal static unsafe void addObjectForLaterDeletion(DiscardedObjectsHospice* hospice, IParamDefExternalButtonUIProvider* p)
        => Discard(hospice, p, q => deleteParamDefExternalButtonUIProvider((IParamDefExternalButtonUIProvider*)q));
    #endregion
}

/// <summary>
/// The host's part: starts and stops its application, and tells what its hospice and native heap
/// hold.
/// </summary>
internal static unsafe class HostApplication
{
    internal static void* s_application;
    internal static bool s_shuttingDown;
    internal static readonly Dictionary<IntPtr, Dictionary<IntPtr, Action<IntPtr>>> s_held = new Dictionary<IntPtr, Dictionary<IntPtr, Action<IntPtr>>>();

    internal static void Start()
    {
        if (s_application != null)
            return;
        void* application = Module1.@new(8ul);
        DiscardedObjectsHospice* hospice = (DiscardedObjectsHospice*)Module1.@new(8ul);
        *(DiscardedObjectsHospice**)application = hospice;
        lock (s_held)
        {
            s_held[(IntPtr)hospice] = new Dictionary<IntPtr, Action<IntPtr>>();
        }
        s_application = application;
        s_shuttingDown = false;
    }

    /// <summary>
    /// Ends the application: its hospice deletes what it holds, and the proxy system shuts down.
    /// </summary>
    internal static void Stop()
    {
        if (s_application == null)
            return;
        DiscardedObjectsHospice* hospice = Module1.GetDiscardedObjectsHospice(s_application);
        Module1.delete(s_application, 8ul);
        s_application = null;
        s_shuttingDown = true;
        Dictionary<IntPtr, Action<IntPtr>> held;
        lock (s_held)
        {
            held = s_held[(IntPtr)hospice];
            s_held.Remove((IntPtr)hospice);
        }
        foreach (KeyValuePair<IntPtr, Action<IntPtr>> entry in held)
        {
            entry.Value(entry.Key);
        }
        Module1.delete(hospice, 8ul);
    }

    internal static bool HospiceHolds(void* pObject)
    {
        lock (s_held)
        {
            foreach (Dictionary<IntPtr, Action<IntPtr>> held in s_held.Values)
            {
                if (held.ContainsKey((IntPtr)pObject))
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Whether the host still holds the native object at pObject (its block is not freed).
    /// </summary>
    internal static bool Holds(void* pObject) => Module1.IsLiveNativeBlock(pObject);
}
