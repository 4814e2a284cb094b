/*
 * Checks the lifetime rules of proxy classes over native objects against a host that records its
 * allocations. Each Case describes one proxy: how the host makes and destroys its object, how a
 * pointer is wrapped as owning or referring, how the pointer is read back and, optionally,
 * IsValidObject. Owning proxies delete their object on Dispose. Referring proxies go invalid when
 * disposed or when the host destroys the object, and their getter then throws
 * InvalidObjectExceptionProxy with a fixed message. Finalizers are invoked by reflection: a
 * finalized owning proxy hands its object to the hospice while the application runs, deletes it at
 * once while shutting down, and leaves it alone otherwise.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.Proxy.UI;
using Xunit;

namespace Program.Tests
{
    public unsafe class ProxyLifetimeTests
    {
        [Fact]
        public void ContextMenuManagerReadFromTheHostRefersToItUntilTheHostDestroysIt()
        {
            ContextMenuManager* native = (ContextMenuManager*)Module1.@new(16ul);
            ContextMenuManagerProxy proxy = null;
            // Reading from the host gives a proxy that refers to the object without owning it.
            Module1.ReadContextMenuManager(native, ref proxy, default);
            Assert.True(proxy.IsValidObject);
            Assert.True(proxy.getNativeObjectAsContextMenuManager() == native);

            // This is the host destroying its own object, not the proxy being disposed, yet
            // IsValidObject turns false below.
            Module1.destroyContextMenuManager(native);
            Module1.delete(native, 16ul);
            Assert.False(proxy.IsValidObject);
            // A pointer cannot be returned as object, so the lambda casts it to IntPtr.
            InvalidObjectExceptionProxy e = Assert.Throws<InvalidObjectExceptionProxy>(() => (IntPtr)proxy.getNativeObjectAsContextMenuManager());
            Assert.Equal("Cannot access disposed object of type " + nameof(ContextMenuManager) + ".", e.Message);
            // Disposing an already invalidated proxy is allowed.
            proxy.Dispose();

            Module1.ReadContextMenuManager(null, ref proxy, default);
            // Reading a null pointer yields a null proxy.
            Assert.Null(proxy);
        }

        [Fact]
        public void OwningProxiesHandBackTheirObjectAndDisposeDestroysItOnce()
        {
            foreach (Case c in Cases())
            {
                if (!c.Owns)
                    continue;
                IntPtr p = c.Make();
                IDisposable proxy = c.Wrap(p, true);
                // A case without IsValidObject counts as valid here.
                Assert.True(c.Valid?.Invoke(proxy) ?? true, c.Type + ": not valid");
                Assert.True(c.Get(proxy) == p, c.Type + ": another pointer");

                proxy.Dispose();
                Assert.False(HostApplication.Holds((void*)p), c.Type + ": not freed");
                // The second Dispose must not delete again, and the proxy must still be gone
                // afterwards.
                proxy.Dispose();
                AssertGone(c, proxy);
            }
        }

        [Fact]
        public void ReferringProxiesFollowTheHostsObjectAndDisposeOnlyTheirLink()
        {
            foreach (Case c in Cases())
            {
                if (!c.Refers)
                    continue;
                IntPtr p = c.Make();
                // Two referring proxies over one object show that disposing one cuts only its own
                // link.
                IDisposable kept = c.Wrap(p, false), dropped = c.Wrap(p, false);
                Assert.True(c.Valid?.Invoke(kept) ?? true, c.Type + ": not valid");
                Assert.True(c.Get(kept) == p, c.Type + ": another pointer");

                dropped.Dispose();
                Assert.True(HostApplication.Holds((void*)p), c.Type + ": the host's object was freed");
                AssertGone(c, dropped);
                Assert.True(c.Get(kept) == p, c.Type + ": another proxy's Dispose cut this link");

                // Host-side destruction invalidates the remaining proxy; disposing it afterwards
                // must still be accepted.
                c.Destroy(p);
                AssertGone(c, kept);
                kept.Dispose();
            }
        }

        [Fact]
        public void FinalizedOwningProxyLeavesItsObjectToTheHospiceUntilTheApplicationStops()
        {
            List<KeyValuePair<string, IntPtr>> discarded = new List<KeyValuePair<string, IntPtr>>();
            // A running application is what makes a finalized owning proxy hand its object to the
            // hospice.
            HostApplication.Start();
            try
            {
                foreach (Case c in Cases())
                {
                    if (!c.Owns)
                        continue;
                    IntPtr p = c.Make();
                    discarded.Add(new KeyValuePair<string, IntPtr>(c.Type, p));
                    // The finalizer runs without Dispose, as when an owning proxy is simply
                    // dropped.
                    RunFinalizer(c.Wrap(p, true));
                    Assert.True(HostApplication.HospiceHolds((void*)p), c.Type + ": not in the hospice");
                    Assert.True(HostApplication.Holds((void*)p), c.Type + ": freed");
                }
            }
            finally
            {
                // Stopping in finally keeps a failed assert from leaving the application running
                // for later tests.
                HostApplication.Stop();
            }
            foreach (KeyValuePair<string, IntPtr> d in discarded)
                Assert.False(HostApplication.Holds((void*)d.Value), d.Key + ": not deleted when the application stopped");
        }

        [Fact]
        public void FinalizedOwningProxyWithoutApplicationDeletesOnlyWhenTheHostAllows()
        {
            // The stand-in clears "shutting down" only on a start, so the test sets it itself: set,
            // the object is deleted at once; clear (as before the first start), it is left alone.
            bool wasShuttingDown = HostApplication.s_shuttingDown;
            // Start then Stop leaves no running application, which is the state both branches
            // below need.
            HostApplication.Start();
            HostApplication.Stop();
            try
            {
                foreach (Case c in Cases())
                {
                    if (!c.Owns)
                        continue;
                    HostApplication.s_shuttingDown = true;
                    IntPtr p = c.Make();
                    RunFinalizer(c.Wrap(p, true));
                    Assert.False(HostApplication.Holds((void*)p), c.Type + ": not deleted while shutting down");

                    HostApplication.s_shuttingDown = false;
                    p = c.Make();
                    RunFinalizer(c.Wrap(p, true));
                    Assert.True(HostApplication.Holds((void*)p) && !HostApplication.HospiceHolds((void*)p), c.Type + ": not left alone");
                    // The object that was left alone is destroyed by the host's own path, so the
                    // host's record stays balanced.
                    c.Destroy(p);
                }
            }
            finally
            {
                // The flag is restored so later tests see the state they started with.
                HostApplication.s_shuttingDown = wasShuttingDown;
            }
        }

        /// <summary>
        /// A gone proxy must report invalid (a case without IsValidObject passes here) and its
        /// getter must throw with a message naming c.Type. Assert.Fail is reached only when nothing
        /// is thrown.
        /// </summary>
        private static void AssertGone(Case c, IDisposable proxy)
        {
            Assert.False(c.Valid?.Invoke(proxy) ?? false, c.Type + ": still valid");
            try
            {
                c.Get(proxy);
            }
            catch (InvalidObjectExceptionProxy e)
            {
                Assert.Equal("Cannot access disposed object of type " + c.Type + ".", e.Message);
                return;
            }
            Assert.Fail(c.Type + ": no InvalidObjectExceptionProxy");
        }

        /// <summary>
        /// Runs the proxy's finalizer now, as the GC would, and keeps the GC from running it again.
        /// </summary>
        private static void RunFinalizer(object proxy)
        {
            // Finalize is protected, hence NonPublic | Instance. SuppressFinalize keeps the GC
            // from running it a second time on an object already released.
            proxy.GetType().GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(proxy, null);
            GC.SuppressFinalize(proxy);
        }

        private sealed class Case
        {
            internal string Type;
            internal Func<IntPtr> Make;
            internal Action<IntPtr> Destroy;
            internal Func<IntPtr, bool, IDisposable> Wrap;
            internal Func<IDisposable, IntPtr> Get;
            internal Func<IDisposable, bool> Valid;
            /// <summary>
            /// Both flags start true, so a case is used by both the owning and the referring tests
            /// unless Cases turns one off.
            /// </summary>
            internal bool Owns = true, Refers = true;
        }

        private static Case C<T>(string type, Func<IntPtr> make, Action<IntPtr> destroy, Func<IntPtr, bool, T> wrap, Func<T, IntPtr> get, Func<T, bool> valid = null)
            where T : IDisposable
        {
            // The typed lambdas are adapted to IDisposable by casting, so one list can hold
            // proxies of many types. A null valid stays null, so the callers' ?? fallbacks apply.
            return new Case { Type = type, Make = make, Destroy = destroy, Wrap = (p, o) => wrap(p, o), Get = x => get((T)x), Valid = valid == null ? null : x => valid((T)x) };
        }

        /// <summary>
        /// Returns a factory that allocates size bytes through the host.
        /// </summary>
        private static Func<IntPtr> New(ulong size) => () => (IntPtr)Module1.@new(size);

        /// <summary>
        /// Runs the host destructor, if one is given, before deleting with the same size that New
        /// allocated.
        /// </summary>
        private static Action<IntPtr> Del(ulong size, Action<IntPtr> destroy = null) => p => { destroy?.Invoke(p); Module1.delete((void*)p, size); };

        /// <summary>
        /// Builds a command menu item through the host's factory; the same pointer also serves the
        /// base MenuItem case.
        /// </summary>
        private static IntPtr CommandItem() => (IntPtr)Module1.createCommandMenuItem("Name", "Class", "Assembly");

        /// <summary>
        /// One case for each proxy class: a native object as the host makes it, the host's own
        /// destruction, and the proxy's constructor, getNativeObjectAsX and IsValidObject.
        /// </summary>
        private static List<Case> Cases()
        {
            // Shared by all four menu item cases, which differ only in how the item is made and
            // which proxy class wraps it.
            Action<IntPtr> delMenuItem = Del(8ul, p => Module1.destroyMenuItem((MenuItem*)p));
            Case fileInfo = C(nameof(RevitFileInfo), New(72ul), Del(72ul, p => Module1.DestroyRevitFileInfo((RevitFileInfo*)p)), (p, o) => new RevitFileInfoProxy((RevitFileInfo*)p), x => (IntPtr)x.getNativeObjectAsRevitFileInfo());
            Case itemInfo = C(nameof(ProjectBrowserItemInfo), New(8ul), Del(8ul), (p, o) => new ProjectBrowserItemInfoProxy((ProjectBrowserItemInfo*)p), x => (IntPtr)x.getNativeObjectAsProjectBrowserItemInfo());
            Case paneState = C(nameof(DockablePaneState), New(32ul), Del(32ul), (p, o) => new DockablePaneStateProxy((DockablePaneState*)p), x => (IntPtr)x.getNativeObjectAsDockablePaneState());
            Case pane = C(nameof(DockablePane), New(8ul), Del(8ul), (p, o) => new DockablePaneProxy((DockablePane*)p), x => (IntPtr)x.getNativeObjectAsDockablePane(), x => x.IsValidObject);
            // The first three constructors take no ownership flag and are tested only as owning;
            // the pane is tested only as referring.
            fileInfo.Refers = itemInfo.Refers = paneState.Refers = pane.Owns = false;
            // The menu item cases all use the name MenuItem because that is the type their getter
            // and exception message name. The interface cases make a bridge around a new managed
            // object and destroy it with the host's delete function.
            return new List<Case>
            {
                fileInfo, itemInfo, paneState, pane,
                C(nameof(ItemData), New(8ul), Del(8ul, p => Module1.destroyItemData((ItemData*)p)), (p, o) => new ItemDataProxy((ItemData*)p, o), x => (IntPtr)x.getNativeObjectAsItemData(), x => x.IsValidObject),
                C(nameof(ExternalCommandsData), New(8ul), Del(8ul, p => Module1.destroyExternalCommandsData((ExternalCommandsData*)p)), (p, o) => new ExternalCommandsDataProxy((ExternalCommandsData*)p, o), x => (IntPtr)x.getNativeObjectAsExternalCommandsData(), x => x.IsValidObject),
                C(nameof(DoubleClickOptions), New(32ul), Del(32ul, p => Module1.destroyDoubleClickOptions((DoubleClickOptions*)p)), (p, o) => new DoubleClickOptionsProxy((DoubleClickOptions*)p, o), x => (IntPtr)x.getNativeObjectAsDoubleClickOptions(), x => x.IsValidObject),
                C(nameof(ParamDefExternalButtonUIProviderRegistry), New(40ul), Del(40ul, p => Module1.destroyParamDefExternalButtonUIProviderRegistry((ParamDefExternalButtonUIProviderRegistry*)p)), (p, o) => new ParamDefExternalButtonUIProviderRegistryProxy((ParamDefExternalButtonUIProviderRegistry*)p, o), x => (IntPtr)x.getNativeObjectAsParamDefExternalButtonUIProviderRegistry(), x => x.IsValidObject),
                C(nameof(ProjectBrowserOptions), New(32ul), Del(32ul, p => Module1.DestroyProjectBrowserOptions((ProjectBrowserOptions*)p)), (p, o) => new ProjectBrowserOptionsProxy((ProjectBrowserOptions*)p, o), x => (IntPtr)x.getNativeObjectAsProjectBrowserOptions(), x => x.IsValidObject),
                C(nameof(ContextMenuManager), New(16ul), Del(16ul, p => Module1.destroyContextMenuManager((ContextMenuManager*)p)), (p, o) => new ContextMenuManagerProxy(p, o), x => (IntPtr)x.getNativeObjectAsContextMenuManager(), x => x.IsValidObject),
                C(nameof(ContextMenu), New(24ul), Del(24ul, p => Module1.destroyContextMenu((ContextMenu*)p)), (p, o) => new ContextMenuProxy(p, o), x => (IntPtr)x.getNativeObjectAsContextMenu(), x => x.IsValidObject),
                C(nameof(MenuItem), CommandItem, delMenuItem, (p, o) => new MenuItemProxy((MenuItem*)p, o), x => (IntPtr)x.getNativeObjectAsMenuItem(), x => x.IsValidObject),
                C(nameof(MenuItem), CommandItem, delMenuItem, (p, o) => new CommandMenuItemProxy((CommandMenuItem*)p, o), x => (IntPtr)x.getNativeObjectAsMenuItem(), x => x.IsValidObject),
                C(nameof(MenuItem), () => (IntPtr)Module1.createSubMenuItem("Sub", null), delMenuItem, (p, o) => new SubMenuItemProxy((SubMenuItem*)p, o), x => (IntPtr)x.getNativeObjectAsMenuItem(), x => x.IsValidObject),
                C(nameof(MenuItem), () => (IntPtr)Module1.createSeparatorItem(), delMenuItem, (p, o) => new SeparatorItemProxy((SeparatorItem*)p, o), x => (IntPtr)x.getNativeObjectAsMenuItem(), x => x.IsValidObject),
                C(nameof(AdWebServicesBaseUI), New(8ul), Del(8ul, p => Module1.destroyAdWebServicesBaseUI((AdWebServicesBaseUI*)p)), (p, o) => new AdWebServicesBaseUIProxy(p, o), x => (IntPtr)x.getNativeObjectAsAdWebServicesBaseUI(), x => x.IsValidObject),
                C(nameof(AToastNotification), New(72ul), Del(72ul, p => Module1.destroyAToastNotification((AToastNotification*)p)), (p, o) => new AToastNotificationProxy((AToastNotification*)p, o), x => (IntPtr)x.getNativeObjectAsAToastNotification(), x => x.IsValidObject),
                C(nameof(IContextMenuCreator), () => (IntPtr)IContextMenuCreatorBridge.create(new Creator()), p => Module1.deleteContextMenuCreator((IContextMenuCreator*)p), (p, o) => new IContextMenuCreatorNativeWrapper((IContextMenuCreator*)p, o), x => (IntPtr)x.getNativeObjectAsIContextMenuCreator()),
                C(nameof(IParamDefExternalButtonUIProvider), () => (IntPtr)IParamDefExternalButtonUIProviderBridge.create(new Provider()), p => Module1.deleteParamDefExternalButtonUIProvider((IParamDefExternalButtonUIProvider*)p), (p, o) => new IParamDefExternalButtonUIProviderNativeWrapper((IParamDefExternalButtonUIProvider*)p, o), x => (IntPtr)x.getNativeObjectAsIParamDefExternalButtonUIProvider()),
            };
        }

        /// <summary>
        /// A minimal implementation so a bridge can be created.
        /// </summary>
        private sealed class Creator : IContextMenuCreatorBase
        {
            public void BuildContextMenu(ContextMenuProxy menu)
            {
            }
        }

        /// <summary>
        /// Returns false and nulls; only bridge creation and deletion matter here.
        /// </summary>
        private sealed class Provider : IParamDefExternalButtonUIProviderBase
        {
            public bool OnClickedButton(DocumentProxy aDoc, ElementIdProxy elemId, ElementIdProxy paramId) => false;

            public UpdaterIdProxy GetProviderId() => null;

            public string GetProviderName() => null;
        }
    }
}
