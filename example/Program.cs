// Plays the host's part: starts the stand-in host application, makes native objects through it,
// hands them to the module and prints what each job gives back.
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.Proxy.UI;
using Autodesk.Revit.Proxy.UI.Events;

internal unsafe static class Example
{
    private class ButtonProvider : IParamDefExternalButtonUIProviderBase
    {
        private readonly UpdaterIdProxy m_id = new UpdaterIdProxy((UpdaterId*)Module1.@new(32ul));

        public bool OnClickedButton(DocumentProxy aDoc, ElementIdProxy elemId, ElementIdProxy paramId)
        {
            Console.WriteLine($"  provider clicked: element {elemId.Value}, parameter {paramId.Value}");
            return elemId.Value == 42;
        }

        public UpdaterIdProxy GetProviderId() => m_id;

        public string GetProviderName() => "Example button provider";
    }

    private class MenuCreator : IContextMenuCreatorBase
    {
        public void BuildContextMenu(ContextMenuProxy menu)
        {
            Console.WriteLine($"  creator asked to build a menu; menu valid: {menu.IsValidObject}");
        }
    }

    /// <summary>
    /// Runs sections in a fixed order: Start comes first because the hospice it registers is looked
    /// up when objects are discarded, and Stop comes last.
    /// </summary>
    private static void Main()
    {
        Console.WriteLine($"module initialized: {Module1.IsInitialized()}");
        HostApplication.Start();

        Console.WriteLine("1. proxy lifetime");
        ContextMenuManager* manager = (ContextMenuManager*)Module1.@new(16ul);
        ContextMenuManagerProxy managerProxy = null;
        Module1.ReadContextMenuManager(manager, ref managerProxy, default);
        Console.WriteLine($"  referring proxy valid: {managerProxy.IsValidObject}");
        Module1.destroyContextMenuManager(manager);
        Module1.delete(manager, 16ul);
        Console.WriteLine($"  after the host destroys it: {managerProxy.IsValidObject}");
        ItemData* item = (ItemData*)Module1.@new(8ul);
        ItemDataProxy owned = new ItemDataProxy(item, true);
        Console.WriteLine($"  owned proxy valid: {owned.IsValidObject}, same pointer: {owned.getNativeObjectAsItemData() == item}");
        owned.Dispose();
        Console.WriteLine($"  after Dispose: valid {owned.IsValidObject}, host holds it: {HostApplication.Holds(item)}");
        // Using a disposed proxy is expected to throw InvalidObjectExceptionProxy. Only that type
        // is caught, so any other exception ends Main.
        try { owned.getNativeObjectAsItemData(); }
        catch (InvalidObjectExceptionProxy e) { Console.WriteLine($"  access: {e.Message}"); }

        Console.WriteLine("2. context menus");
        ContextMenu* subMenu = (ContextMenu*)Module1.@new(24ul);
        ContextMenuProxy subMenuProxy = null;
        Module1.ReadContextMenu(subMenu, ref subMenuProxy, default);
        MenuItemProxy[] items = { new CommandMenuItemProxy("Tag all", "Example.TagCommand", "Example.dll"), new SubMenuItemProxy("More", subMenuProxy), new SeparatorItemProxy() };
        foreach (MenuItemProxy menuItem in items)
        {
            // A foreach iteration variable cannot be passed by ref, so each item is copied to a
            // local first.
            MenuItemProxy written = menuItem;
            MenuItem* native = null;
            Module1.WriteMenuItem(ref written, &native, default, default);
            string[] texts = Module1.ReadMenuItem(native, out ContextMenu* itemMenu);
            Console.WriteLine($"  {menuItem.GetType().Name}: [{string.Join(", ", texts)}]{(itemMenu == subMenu ? " with its sub-menu" : "")}");
            menuItem.Dispose();
            Console.WriteLine($"  disposed, host holds it: {HostApplication.Holds(native)}");
        }

        Console.WriteLine("3. native interfaces");
        IContextMenuCreatorBase creator = new MenuCreator();
        IContextMenuCreator* nativeCreator = null;
        // The managed creator is bridged to a native interface pointer. BuildContextMenu then
        // calls slot 1 of that object's table of virtual functions, with the sub-menu.
        Module1.WriteContextMenuCreator(ref creator, &nativeCreator, default, default);
        Module1.BuildContextMenu(nativeCreator, subMenu);
        IParamDefExternalButtonUIProviderBase provider = new ButtonProvider();
        IParamDefExternalButtonUIProvider* nativeProvider = null;
        Module1.WriteParamDefButtonUIProvider(ref provider, &nativeProvider, default, default);
        long element = 42, parameter = 7;
        // The ids are 8-byte longs on the stack passed as ElementId pointers (ElementId is 8
        // bytes), and the document pointer is null. The click goes through slot 1 of the
        // provider's table.
        Console.WriteLine($"  host click answer: {Module1.OnClickedButton(nativeProvider, null, (ElementId*)&element, (ElementId*)&parameter)}");
        AString name = default;
        Module1.GetProviderName(nativeProvider, &name);
        Console.WriteLine($"  host reads name: {new string((char*)Module1.GetNativeStringChars(&name))}");
        Module1.DestroyNativeString(&name);
        // Slot 2 returns a native UpdaterId. It equals the managed provider's pointer because
        // GetProviderId always returns the same m_id.
        Console.WriteLine($"  host reads id: same object {Module1.GetProviderId(nativeProvider) == provider.GetProviderId().getNativeObjectAsUpdaterId()}");
        IParamDefExternalButtonUIProviderBase readBack = null;
        Module1.ReadParamDefButtonUIProvider(nativeProvider, ref readBack, default);
        Console.WriteLine($"  read back the same managed provider: {ReferenceEquals(readBack, provider)}");

        Console.WriteLine("4. values");
        AString text = default;
        Module1.WriteNativeString("Grüße, world", &text, default, default);
        string back = null;
        Module1.ReadNativeString(&text, ref back, default);
        Console.WriteLine($"  string: {back}");
        // fixed pins the three strings while their character pointers are passed. The two trailing
        // nulls are the unused argument slots after the two that "%s of %s" needs.
        fixed (char* format = "%s of %s")
        fixed (char* first = "Level 1")
        fixed (char* second = "Tower")
            Module1.FormatNativeString(&text, format, first, second, null, null);
        Module1.ReadNativeString(&text, ref back, default);
        Console.WriteLine($"  formatted: {back}");
        Module1.DestroyNativeString(&text);
        int nativeEnum = 59421;
        DockPositionProxy position = default;
        // The int's storage is read as the native enum through a cast pointer, and the proxy value
        // is filled by reference.
        Module1.ReadDockPositionEnum((DockPosition.Enum*)&nativeEnum, ref position, default);
        Console.WriteLine($"  dock position {nativeEnum}: {position}");
        uint packed = 0x00336699;
        ColorProxy color = null;
        // The packed value is passed by address and a new ColorProxy is returned through the ref
        // argument.
        Module1.ReadNativeColor(&packed, ref color, default);
        Console.WriteLine($"  color: red {color.Red}, green {color.Green}, blue {color.Blue}");
        DockablePaneIdProxy paneId = new DockablePaneIdProxy("a1b2c3d4-0000-4000-8000-000000000001");
        Guid nativeId;
        Module1.WriteDockablePaneId(ref paneId, (DockablePaneId*)&nativeId, default, default);
        DockablePaneIdProxy paneIdBack = null;
        Module1.ReadDockablePaneId((DockablePaneId*)&nativeId, ref paneIdBack, default);
        Console.WriteLine($"6. pane ids: {paneIdBack.Guid}, equal: {paneIdBack == paneId}");

        Console.WriteLine("5. event args");
        MessageBoxShowingEventArgs* args = (MessageBoxShowingEventArgs*)Module1.@new(8ul);
        new MessageBoxShowingEventArgsProxy(args, true).Dispose();
        Console.WriteLine($"  owned message-box args disposed, host holds them: {HostApplication.Holds(args)}");

        Console.WriteLine("7. GC-handle boxes");
        NativeHandle handle;
        Module1.AllocGcHandle(&handle, "boxed");
        GcHandleBox copy;
        Module1.CopyGcHandle(&copy, (GcHandleBox*)&handle);
        Console.WriteLine($"  copy reaches: {GCHandle.FromIntPtr(*(IntPtr*)&copy).Target}");
        NativeHandle.Release(&handle);
        Module1.FreeGcHandle(&copy);
        Console.WriteLine($"  freed, slots: {*(long*)&handle}, {*(long*)&copy}");

        Console.WriteLine("8. container helpers");
        int* numbers = (int*)Module1.AllocateNativeMemory(3ul, 4ul);
        numbers[0] = 10; numbers[1] = 20; numbers[2] = 30;
        std.IntIterator it, end;
        Module1.SetIntIterator(&it, numbers);
        Module1.SetIntIterator(&end, numbers + 3);
        for (; !Module1.StdIteratorEqualsInt(&it, &end); Module1.StdIteratorAdvanceInt(&it))
            Console.WriteLine($"  int {*Module1.StdIteratorTargetInt(&it)}");
        // Freed only after the loop, since the iterators point into this block.
        Module1.FreeNativeMemory(numbers);

        Console.WriteLine("10. native handle release");
        ForgeTypeId typeId;
        *(long*)&typeId = 0;
        Module1.ConvertStringToNative("example.spec:length", (AString*)&typeId, default);
        ForgeTypeId.ReleaseNative(&typeId);
        Console.WriteLine($"  type id released: {*(long*)&typeId == 0}");

        // Stop runs the deletions the hospice holds, frees the application and hospice blocks, and
        // marks the proxy system as shutting down.
        HostApplication.Stop();
        Console.WriteLine("host stopped");
    }
}
