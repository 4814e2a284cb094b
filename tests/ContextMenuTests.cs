/*
 * Checks how context menus and their items convert between managed proxies and native objects. A
 * native menu read into a proxy writes back to the same pointer, and items written through the
 * host read back with their strings. Disposing an item's proxy lets the host drop the native item
 * and makes the proxy invalid. Null converts to null in both directions.
 */
using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.Proxy.UI;
using Xunit;

namespace Program.Tests
{
    public unsafe class ContextMenuTests
    {
        /// <summary>
        /// native starts null, so a writer that produces nothing returns null, which the null test
        /// relies on.
        /// </summary>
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
            // The test makes and frees this block itself, so the 24 here must match the size
            // passed to delete in the finally block.
            ContextMenu* subMenu = (ContextMenu*)Module1.@new(24ul);
            try
            {
                ContextMenuProxy subMenuProxy = null;
                Module1.ReadContextMenu(subMenu, ref subMenuProxy, default);
                // Reading a native menu and writing its proxy back gives the very pointer that was
                // read, not a new menu.
                Assert.True(Write(subMenuProxy) == subMenu);

                var command = new CommandMenuItemProxy("Tag all", "Tools.TagCommand", "Tools.dll");
                var sub = new SubMenuItemProxy("More", subMenuProxy);
                var separator = new SeparatorItemProxy();
                MenuItem* nativeCommand = Write(command), nativeSub = Write(sub), nativeSeparator = Write(separator);

                // ReadMenuItem returns the item's strings in their order. Only the sub-menu item
                // also returns a menu through its out value, and that menu is the one built above;
                // a separator returns no strings.
                Assert.Equal(new[] { "Tag all", "Tools.TagCommand", "Tools.dll" }, Module1.ReadMenuItem(nativeCommand, out ContextMenu* none));
                Assert.True(none == null);
                Assert.Equal(new[] { "More" }, Module1.ReadMenuItem(nativeSub, out ContextMenu* itemMenu));
                Assert.True(itemMenu == subMenu);
                Assert.Empty(Module1.ReadMenuItem(nativeSeparator, out _));

                // After Dispose the host no longer holds any of the three native items. The
                // command proxy then reports itself invalid, and writing it throws
                // InvalidObjectExceptionProxy.
                command.Dispose();
                sub.Dispose();
                separator.Dispose();
                Assert.False(HostApplication.Holds(nativeCommand));
                Assert.False(HostApplication.Holds(nativeSub));
                Assert.False(HostApplication.Holds(nativeSeparator));
                Assert.False(command.IsValidObject);
                Assert.Throws<InvalidObjectExceptionProxy>(() => Write(command));
            }
            finally
            {
                // The sub-menu was allocated by the test, not by a proxy, so the test destroys its
                // contents and frees it here, even when an assertion fails.
                Module1.destroyContextMenu(subMenu);
                Module1.delete(subMenu, 24ul);
            }
        }

        [Fact]
        public void NullMenusAndItemsConvertToNull()
        {
            // The casts pick the item or menu overload of Write.
            Assert.True(Write((MenuItemProxy)null) == null);
            Assert.True(Write((ContextMenuProxy)null) == null);
            ContextMenuProxy menuProxy = null;
            Module1.ReadContextMenu(null, ref menuProxy, default);
            Assert.Null(menuProxy);
        }
    }
}
