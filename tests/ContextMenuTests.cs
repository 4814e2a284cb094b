using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.Proxy.UI;
using Xunit;

namespace Program.Tests
{
    public unsafe class ContextMenuTests
    {
        private static MenuItem* Write(MenuItemProxy item)
        {
            MenuItem* native = null;
            Module1.WriteMenuItem(ref item, &native, default, default);
            return native;
        }

        private static ContextMenu* Write(ContextMenuProxy menu)
        {
            ContextMenu* native = null;
            Module1.WriteContextMenu(ref menu, &native, default, default);
            return native;
        }

        [Fact]
        public void ItemsMadeThroughTheHostHoldWhatTheyWereGivenAndDisposeFreesThem()
        {
            ContextMenu* subMenu = (ContextMenu*)Module1.@new(24ul);
            ContextMenuManager* manager = (ContextMenuManager*)Module1.@new(16ul);
            try
            {
                ContextMenuProxy subMenuProxy = null;
                Module1.ReadContextMenu(subMenu, ref subMenuProxy, default);
                ContextMenuManagerProxy managerProxy = null;
                Module1.ReadContextMenuManager(manager, ref managerProxy, default);
                Assert.True(Write(subMenuProxy) == subMenu);
                Assert.True(managerProxy.getNativeObjectAsContextMenuManager() == manager);

                var command = new CommandMenuItemProxy("Tag all", "Tools.TagCommand", "Tools.dll");
                var sub = new SubMenuItemProxy("More", subMenuProxy);
                var separator = new SeparatorItemProxy();
                MenuItem* nativeCommand = Write(command), nativeSub = Write(sub), nativeSeparator = Write(separator);

                Assert.Equal(new[] { "Tag all", "Tools.TagCommand", "Tools.dll" }, Module1.ReadMenuItem(nativeCommand, out ContextMenu* none));
                Assert.True(none == null);
                Assert.Equal(new[] { "More" }, Module1.ReadMenuItem(nativeSub, out ContextMenu* itemMenu));
                Assert.True(itemMenu == subMenu);
                Assert.Empty(Module1.ReadMenuItem(nativeSeparator, out _));

                command.Dispose();
                sub.Dispose();
                separator.Dispose();
                Assert.False(HostApplication.Holds(nativeCommand));
                Assert.False(HostApplication.Holds(nativeSub));
                Assert.False(HostApplication.Holds(nativeSeparator));
                Assert.False(command.IsValidObject);
                Assert.Throws<InvalidObjectExceptionProxy>(() => Write(command));

                // Disposing a proxy that only refers to the host's menu leaves the menu alone.
                subMenuProxy.Dispose();
                managerProxy.Dispose();
                Assert.True(HostApplication.Holds(subMenu));
                Assert.True(HostApplication.Holds(manager));
            }
            finally
            {
                Module1.destroyContextMenu(subMenu);
                Module1.delete(subMenu, 24ul);
                Module1.destroyContextMenuManager(manager);
                Module1.delete(manager, 16ul);
            }
        }

        [Fact]
        public void NullAndDestroyedMenusConvertToNullOrThrow()
        {
            Assert.True(Write((MenuItemProxy)null) == null);
            Assert.True(Write((ContextMenuProxy)null) == null);
            ContextMenuProxy menuProxy = null;
            Module1.ReadContextMenu(null, ref menuProxy, default);
            Assert.Null(menuProxy);
            ContextMenuManagerProxy managerProxy = null;
            Module1.ReadContextMenuManager(null, ref managerProxy, default);
            Assert.Null(managerProxy);

            // A proxy read from the host only refers to its menu: once the host destroys it, the
            // proxy is invalid and writing it back throws instead of handing out a dead pointer.
            ContextMenu* menu = (ContextMenu*)Module1.@new(24ul);
            Module1.ReadContextMenu(menu, ref menuProxy, default);
            Assert.True(menuProxy.IsValidObject);
            Module1.destroyContextMenu(menu);
            Module1.delete(menu, 24ul);
            Assert.False(menuProxy.IsValidObject);
            var e = Assert.Throws<InvalidObjectExceptionProxy>(() => Write(menuProxy));
            Assert.Equal("Cannot access disposed object of type ContextMenu.", e.Message);
            menuProxy.Dispose();
        }
    }
}
