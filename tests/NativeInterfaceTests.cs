/*
 * Checks both directions of bridging for two callback interfaces, a context menu creator and a
 * parameter button UI provider. Write turns a managed implementation into a native bridge whose
 * host-side calls reach the managed object. Read turns a native pointer back into managed form: a
 * bridge yields the original managed object, and another native object yields a NativeWrapper.
 * Fake native objects carry a table of static function pointers that record their arguments in
 * static fields, so calls made through a wrapper can be observed. Null crosses as null in both
 * directions, and a wrapper is written back as the native pointer it wraps.
 */
using System;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.UI;
using Xunit;

namespace Program.Tests
{
    public unsafe class NativeInterfaceTests
    {
        /// <summary>
        /// Records the last menu and counts calls, so a test can see that a host call reached it,
        /// even with a null menu.
        /// </summary>
        private class Creator : IContextMenuCreatorBase
        {
            public ContextMenuProxy Menu;
            public int Calls;

            public void BuildContextMenu(ContextMenuProxy menu)
            {
                Menu = menu;
                Calls++;
            }
        }

        /// <summary>
        /// Stores what it was called with. OnClickedButton returns true only for element 42, so the
        /// bool result shows that the return value crosses back.
        /// </summary>
        private class Provider : IParamDefExternalButtonUIProviderBase
        {
            public DocumentProxy Document;
            public long Element, Parameter;
            public UpdaterIdProxy Id;

            public bool OnClickedButton(DocumentProxy aDoc, ElementIdProxy elemId, ElementIdProxy paramId)
            {
                Document = aDoc;
                Element = elemId.Value;
                Parameter = paramId.Value;
                return Element == 42;
            }

            public UpdaterIdProxy GetProviderId() => Id;

            /// <summary>
            /// A fixed name lets NameOf check that a managed string reaches the native side.
            /// </summary>
            public string GetProviderName() => "managed";
        }

        // What the native objects of the host's own (not bridges) were called with.
        private static ADocument* s_document;
        private static long s_element, s_parameter;
        private static UpdaterId* s_id;
        private static ContextMenu* s_menu;
        private static bool s_destroyed;

        /// <summary>
        /// Sets a flag so a test can see whether wrapping code destroyed the host's object.
        /// </summary>
        private static void Destroy(IParamDefExternalButtonUIProvider* self) => s_destroyed = true;

        /// <summary>
        /// Mirrors Provider on the native side: records the pointers and ids and returns true only
        /// for element 42.
        /// </summary>
        private static bool Clicked(IParamDefExternalButtonUIProvider* self, ADocument* doc, ElementId* elem, ElementId* param)
        {
            s_document = doc;
            s_element = *(long*)elem;
            s_parameter = *(long*)param;
            return s_element == 42;
        }

        /// <summary>
        /// Returns whatever s_id holds, so the test can compare the pointer that comes out through
        /// the wrapper.
        /// </summary>
        private static UpdaterId* Id(IParamDefExternalButtonUIProvider* self) => s_id;

        /// <summary>
        /// Writes "native" into the caller's string, which the wrapper then turns into a managed
        /// string.
        /// </summary>
        private static void Name(IParamDefExternalButtonUIProvider* self, AString* name) => Module1.ConvertStringToNative("native", name, default);

        private static void Build(IContextMenuCreator* self, ContextMenu* menu) => s_menu = menu;

        /// <summary>
        /// A native object whose first slot holds its own table of virtual functions.
        /// </summary>
        private static void** NativeObject(params void*[] table)
        {
            // Each table entry is an 8-byte function pointer. Callers pass entries in the slot
            // order that the wrappers call through.
            void** functions = (void**)Module1.@new((ulong)table.Length * 8ul);
            for (int i = 0; i < table.Length; i++)
                functions[i] = table[i];
            void** self = (void**)Module1.@new(8ul);
            *self = functions;
            return self;
        }

        private static void Free(void** self)
        {
            // The table is deleted before the object because the object's first slot holds the
            // only pointer to it.
            Module1.delete(*self, 0ul);
            Module1.delete(self, 8ul);
        }

        private static IContextMenuCreator* Write(IContextMenuCreatorBase managed)
        {
            IContextMenuCreator* native = null;
            // Fills native with a bridge for managed; a null managed object leaves native null.
            Module1.WriteContextMenuCreator(ref managed, &native, default, default);
            return native;
        }

        private static IParamDefExternalButtonUIProvider* Write(IParamDefExternalButtonUIProviderBase managed)
        {
            IParamDefExternalButtonUIProvider* native = null;
            Module1.WriteParamDefButtonUIProvider(ref managed, &native, default, default);
            return native;
        }

        /// <summary>
        /// Has the provider write its name into a native string and copies the chars into a managed
        /// string. The native string is destroyed in finally so it is freed even if copying throws.
        /// </summary>
        private static string NameOf(IParamDefExternalButtonUIProvider* provider)
        {
            AString name = default;
            Module1.GetProviderName(provider, &name);
            try
            {
                return new string((char*)Module1.GetNativeStringChars(&name));
            }
            finally
            {
                Module1.DestroyNativeString(&name);
            }
        }

        [Fact]
        public void HostCallsOnABridgeReachTheManagedObjectAndReadBackGivesIt()
        {
            // Stack longs serve as the document, the two element ids and the updater id; element
            // 42 makes both click handlers return true.
            long document = 0, element = 42, parameter = 7, updater = 0;
            var creator = new Creator();
            var provider = new Provider { Id = new UpdaterIdProxy((UpdaterId*)&updater) };
            ContextMenu* menu = (ContextMenu*)Module1.@new(24ul);
            IContextMenuCreator* nativeCreator = Write(creator);
            IParamDefExternalButtonUIProvider* nativeProvider = Write(provider);
            try
            {
                // A host call on the bridge reaches creator. The proxy it receives wraps the same
                // menu pointer.
                Module1.BuildContextMenu(nativeCreator, menu);
                Assert.True(creator.Menu.getNativeObjectAsContextMenu() == menu);

                Assert.True(Module1.OnClickedButton(nativeProvider, (ADocument*)&document, (ElementId*)&element, (ElementId*)&parameter));
                Assert.True(provider.Document.getNativeObjectAsDocument() == (ADocument*)&document);
                Assert.Equal((42L, 7L), (provider.Element, provider.Parameter));
                // The id comes back as the native pointer held in the managed provider's
                // UpdaterIdProxy.
                Assert.True(Module1.GetProviderId(nativeProvider) == (UpdaterId*)&updater);
                Assert.Equal("managed", NameOf(nativeProvider));

                IParamDefExternalButtonUIProviderBase readBack = null;
                // Reading a bridge gives back the managed object itself, not a wrapper around the
                // bridge.
                Module1.ReadParamDefButtonUIProvider(nativeProvider, ref readBack, default);
                Assert.Same(provider, readBack);
            }
            finally
            {
                // Bridges are deleted through the host's delete functions; Holds then confirms
                // their memory is gone.
                Module1.deleteContextMenuCreator(nativeCreator);
                Module1.deleteParamDefExternalButtonUIProvider(nativeProvider);
                Module1.delete(menu, 24ul);
            }
            Assert.False(HostApplication.Holds(nativeCreator));
            Assert.False(HostApplication.Holds(nativeProvider));
        }

        [Fact]
        public void WrappersCallTheNativeObjectTheyWrap()
        {
            void** nativeProvider = NativeObject(
                (delegate*<IParamDefExternalButtonUIProvider*, void>)&Destroy,
                (delegate*<IParamDefExternalButtonUIProvider*, ADocument*, ElementId*, ElementId*, bool>)&Clicked,
                (delegate*<IParamDefExternalButtonUIProvider*, UpdaterId*>)&Id,
                (delegate*<IParamDefExternalButtonUIProvider*, AString*, void>)&Name);
            // The creator's first slot is left null; Build sits in the second slot, where the
            // wrapper calls it.
            void** nativeCreator = NativeObject(null, (delegate*<IContextMenuCreator*, ContextMenu*, void>)&Build);
            ContextMenu* menu = (ContextMenu*)Module1.@new(24ul);
            long document = 0, element = 42, parameter = 7, updater = 0;
            s_id = (UpdaterId*)&updater;
            s_destroyed = false;
            try
            {
                IParamDefExternalButtonUIProviderBase read = null;
                Module1.ReadParamDefButtonUIProvider((IParamDefExternalButtonUIProvider*)nativeProvider, ref read, default);
                // A native object that is not a bridge is read as a wrapper that forwards calls
                // into its function table.
                var provider = Assert.IsType<IParamDefExternalButtonUIProviderNativeWrapper>(read);
                Assert.True(provider.OnClickedButton(new DocumentProxy((ADocument*)&document), new ElementIdProxy(*(ElementId*)&element), new ElementIdProxy(*(ElementId*)&parameter)));
                Assert.True(s_document == (ADocument*)&document);
                Assert.Equal((42L, 7L), (s_element, s_parameter));
                Assert.True(provider.GetProviderId().getNativeObjectAsUpdaterId() == (UpdaterId*)&updater);
                Assert.Equal("native", provider.GetProviderName());

                ContextMenuProxy menuProxy = null;
                // The menu is wrapped in a proxy so it can be passed through the managed interface
                // and unwrapped again on the native side.
                Module1.ReadContextMenu(menu, ref menuProxy, default);
                var creator = new IContextMenuCreatorNativeWrapper((IContextMenuCreator*)nativeCreator, false);
                creator.BuildContextMenu(menuProxy);
                Assert.True(s_menu == menu);

                // The host's object was only lent: disposing its wrapper does not destroy it.
                provider.Dispose();
                creator.Dispose();
                Assert.False(s_destroyed);
                Assert.True(HostApplication.Holds(nativeProvider));
            }
            finally
            {
                Free(nativeProvider);
                Free(nativeCreator);
                Module1.delete(menu, 24ul);
                // s_id pointed at this test's stack variable, so it is cleared before that memory
                // goes out of scope.
                s_id = null;
            }
        }

        [Fact]
        public void ConversionsTakeTheirNullWrapperAndBridgeBranches()
        {
            // Null: null on the other side, in both directions.
            Assert.True(Write((IContextMenuCreatorBase)null) == null);
            Assert.True(Write((IParamDefExternalButtonUIProviderBase)null) == null);
            IParamDefExternalButtonUIProviderBase read = new Provider();
            // read starts non-null to show that reading a null native pointer overwrites it with
            // null.
            Module1.ReadParamDefButtonUIProvider(null, ref read, default);
            Assert.Null(read);

            var creator = new Creator();
            var provider = new Provider();
            IContextMenuCreator* creatorBridge = Write(creator);
            IParamDefExternalButtonUIProvider* providerBridge = Write(provider);
            // Both wrappers are created with ownership false around bridges. The bridges are
            // deleted explicitly in finally, and the wrappers are disposed only after that.
            var creatorWrapper = new IContextMenuCreatorNativeWrapper(creatorBridge, false);
            var providerWrapper = new IParamDefExternalButtonUIProviderNativeWrapper(providerBridge, false);
            try
            {
                // A wrapper goes back as the native object it wraps, not as a new bridge around it.
                Assert.True(Write(creatorWrapper) == creatorBridge);
                Assert.True(Write(providerWrapper) == providerBridge);

                // Wrapper -> bridge -> managed object: null arguments and results cross as null.
                creatorWrapper.BuildContextMenu(null);
                // Calls is 1, so the call got through even though the menu crossed as null.
                Assert.Equal(1, creator.Calls);
                Assert.Null(creator.Menu);
                long element = 42;
                Assert.True(providerWrapper.OnClickedButton(null, new ElementIdProxy(*(ElementId*)&element), new ElementIdProxy(default)));
                Assert.Null(provider.Document);
                // The second id was built from default and arrives as 0, while element 42 still
                // makes the result true.
                Assert.Equal((42L, 0L), (provider.Element, provider.Parameter));
                // Provider returns a null id, and it comes back through bridge and wrapper as
                // null.
                Assert.Null(providerWrapper.GetProviderId());
            }
            finally
            {
                Module1.deleteContextMenuCreator(creatorBridge);
                Module1.deleteParamDefExternalButtonUIProvider(providerBridge);
            }
            creatorWrapper.Dispose();
            providerWrapper.Dispose();
        }
    }
}
