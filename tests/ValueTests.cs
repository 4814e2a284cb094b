/*
 * Round-trips values through the static Read and Write conversions imported from Module1 and
 * checks that each one keeps its value, or gives null for a null pointer or proxy. Each test
 * builds native memory either on the stack, with pointer casts, or through @new. It then passes
 * that memory through the Read calls, which fill a proxy or managed value by ref, and the Write
 * calls, which fill a native pointer. Every block taken from @new in a test is handed to delete
 * with the same byte count it was created with. The owning-proxy test also checks through
 * HostApplication.Holds which block stays after Dispose.
 */
using System;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.UI;
using Xunit;
using static Module1;

namespace Program.Tests;

/// <summary>
/// Unsafe because the tests take addresses of locals and cast raw pointers to the host's native
/// types.
/// </summary>
public unsafe class ValueTests
{
    /// <summary>
    /// Starts from "unread" so that a read which leaves the string untouched fails the caller's
    /// equality check instead of passing by chance.
    /// </summary>
    private static string Read(AString* native)
    {
        string text = "unread";
        ReadNativeString(native, ref text, default);
        return text;
    }

    [Fact]
    public void ValuesCrossBetweenManagedAndNative()
    {
        AString native = default;
        // Uses umlauts and CJK characters so that any conversion that does not keep these
        // characters through the native string fails the check.
        WriteNativeString("Grüße 日本", &native, default, default);
        Assert.Equal("Grüße 日本", Read(&native));
        // The native string from WriteNativeString is given back through DestroyNativeString once
        // it has been checked.
        DestroyNativeString(&native);

        // Eight bytes are enough because the check only compares the pointer that comes back with
        // the one that went in. The pointer is never dereferenced.
        ADocument* document = (ADocument*)@new(8ul), back = null;
        DocumentProxy proxy = null;
        ReadDocument(document, ref proxy, default);
        WriteDocument(ref proxy, &back, default, default);
        Assert.True(back == document);
        delete(document, 8ul);
    }

    [Fact]
    public void IntsBoolsAndEveryEnumPassAsTheirIntValue()
    {
        // One int slot is reused as the native target for every enum cast below, so each assertion
        // sees only the latest write.
        int slot = 0, number = -123456, back = 0;
        WriteNativeInt(ref number, &slot, default, default);
        ReadNativeInt(&slot, ref back, default);
        Assert.Equal(-123456, back);
        bool flag = true, native = false, flagBack = false;
        WriteNativeBool(ref flag, &native, default, default);
        ReadNativeBool(&native, ref flagBack, default);
        Assert.True(flagBack);
        // flagBack is true from the step before, so reading false again proves that ReadNativeBool
        // overwrites the value.
        native = false;
        ReadNativeBool(&native, ref flagBack, default);
        Assert.False(flagBack);

        var duration = AToastNotificationDurationProxy.AlwaysOn;
        WriteToastDurationEnum(ref duration, (AToastNotificationDuration.Enum*)&slot, default, default);
        // These assertions pin the exact integers the proxies write, for example AlwaysOn becomes
        // 2 and ScheduleOnSheet becomes 8.
        Assert.Equal(2, slot);
        var icon = AToastNotificationIconProxy.Error;
        WriteToastIconEnum(ref icon, (AToastNotificationIcon.Enum*)&slot, default, default);
        Assert.Equal(3, slot);
        var target = DoubleClickTargetProxy.ScheduleOnSheet;
        WriteDoubleClickTargetEnum(ref target, (DoubleClickTarget.Enum*)&slot, default, default);
        Assert.Equal(8, slot);

        var theme = UIThemeProxy.Light;
        WriteAppFrameThemeEnum(ref theme, (AppFrameTheme.Enum*)&slot, default, default);
        Assert.Equal(1, slot);
        // Each read starts from a different member than the one written, here Dark against the
        // written Light, so a read that does nothing would fail.
        theme = UIThemeProxy.Dark;
        ReadAppFrameThemeEnum((AppFrameTheme.Enum*)&slot, ref theme, default);
        Assert.Equal(UIThemeProxy.Light, theme);
        var position = DockPositionProxy.Top;
        WriteDockPositionEnum(ref position, (DockPosition.Enum*)&slot, default, default);
        Assert.Equal(59419, slot);
        position = DockPositionProxy.Left;
        ReadDockPositionEnum((DockPosition.Enum*)&slot, ref position, default);
        Assert.Equal(DockPositionProxy.Top, position);
        var action = DoubleClickActionProxy.OpenView;
        WriteDoubleClickActionEnum(ref action, (DoubleClickAction.Enum*)&slot, default, default);
        Assert.Equal(8, slot);
        action = DoubleClickActionProxy.NoAction;
        ReadDoubleClickActionEnum((DoubleClickAction.Enum*)&slot, ref action, default);
        Assert.Equal(DoubleClickActionProxy.OpenView, action);
        // Sets the slot directly to 1, which ReadThemeChangedTypeEnum must turn into UITheme.
        // CanvasTheme is the starting value, so the change is observable.
        slot = 1;
        var themeType = ThemeTypeProxy.CanvasTheme;
        ReadThemeChangedTypeEnum((ThemeChangedType.Enum*)&slot, ref themeType, default);
        Assert.Equal(ThemeTypeProxy.UITheme, themeType);
    }

    [Fact]
    public void ColorsGuidsPaneIdsAndElementIdsKeepTheirValue()
    {
        // With the packed value 0x00332211, the test expects red 0x11, green 0x22 and blue 0x33,
        // so the lowest byte maps to red.
        uint packed = 0x00332211;
        ColorProxy color = null;
        ReadNativeColor(&packed, ref color, default);
        Assert.Equal(new byte[] { 0x11, 0x22, 0x33 }, new[] { color.Red, color.Green, color.Blue });

        // The same Guid-sized local backs both the GUIDvalue and the DockablePaneId casts below.
        Guid guid = Guid.NewGuid(), native, back = Guid.Empty;
        WriteNativeGuid(ref guid, (GUIDvalue*)&native, default, default);
        ReadNativeGuid((GUIDvalue*)&native, ref back, default);
        Assert.Equal(guid, back);

        var paneId = new DockablePaneIdProxy(Guid.NewGuid());
        WriteDockablePaneId(ref paneId, (DockablePaneId*)&native, default, default);
        DockablePaneIdProxy paneIdBack = null;
        ReadDockablePaneId((DockablePaneId*)&native, ref paneIdBack, default);
        Assert.Equal(paneId.Guid, paneIdBack.Guid);
        // A null native pane id must replace the filled proxy from the step before with null.
        ReadDockablePaneId(null, ref paneIdBack, default);
        Assert.Null(paneIdBack);

        // 9876543210 is larger than int.MaxValue (2147483647), so the round trip only passes if
        // all 64 bits survive.
        long element = 9876543210L, written = 0;
        ElementIdProxy proxy = null;
        ReadElementId((ElementId*)&element, ref proxy, default);
        WriteElementId(proxy, (ElementId*)&written, default, default);
        Assert.Equal(element, written);
    }

    [Fact]
    public void DatabaseValuesPassAsThePointerAndNullGivesNull()
    {
        UpdaterId* updater = (UpdaterId*)@new(32ul), updaterBack = null;
        ScreenRectangle* rectangle = (ScreenRectangle*)@new(16ul), rectangleBack = null;
        LinkLoadResult* result = (LinkLoadResult*)@new(8ul), resultBack = null;
        UpdaterIdProxy updaterProxy = null;
        RectangleProxy rectangleProxy = null;
        // The LinkLoadResult proxy is built directly from the pointer, since only the Write
        // direction is tested for it.
        var resultProxy = new LinkLoadResultProxy(result);
        ReadUpdaterId(updater, ref updaterProxy, default);
        ReadScreenRectangle(rectangle, ref rectangleProxy, default);
        WriteUpdaterId(ref updaterProxy, &updaterBack, default, default);
        WriteScreenRectangle(ref rectangleProxy, &rectangleBack, default, default);
        WriteLinkLoadResult(ref resultProxy, &resultBack, default, default);
        Assert.True(updaterBack == updater && rectangleBack == rectangle && resultBack == result);

        // The document proxy starts non-null so that ReadDocument(null) has to reset it to null.
        var documentProxy = new DocumentProxy(null);
        ReadDocument(null, ref documentProxy, default);
        ReadUpdaterId(null, ref updaterProxy, default);
        ReadScreenRectangle(null, ref rectangleProxy, default);
        Assert.True(documentProxy == null && updaterProxy == null && rectangleProxy == null);
        resultProxy = null;
        // The value 1 is a non-null starting pointer, so the assertion shows that WriteDocument
        // stored null rather than skipping the write.
        ADocument* documentBack = (ADocument*)1;
        WriteDocument(ref documentProxy, &documentBack, default, default);
        WriteUpdaterId(ref updaterProxy, &updaterBack, default, default);
        WriteScreenRectangle(ref rectangleProxy, &rectangleBack, default, default);
        WriteLinkLoadResult(ref resultProxy, &resultBack, default, default);
        Assert.True(documentBack == null && updaterBack == null && rectangleBack == null && resultBack == null);
        delete(updater, 32ul);
        delete(rectangle, 16ul);
        delete(result, 8ul);
    }

    [Fact]
    public void UiObjectsGetAProxyThatOnlyRefersToThemAndNullGivesNull()
    {
        void* options = @new(32ul), browser = @new(32ul), web = @new(8ul), manager = @new(16ul);
        DoubleClickOptionsProxy optionsProxy = null;
        ProjectBrowserOptionsProxy browserProxy = null;
        AdWebServicesBaseUIProxy webProxy = null;
        ContextMenuManagerProxy managerProxy = null;
        ReadDoubleClickOptions((DoubleClickOptions*)options, ref optionsProxy, default);
        ReadProjectBrowserOptions((ProjectBrowserOptions*)browser, ref browserProxy, default);
        ReadWebServicesBaseUI((AdWebServicesBaseUI*)web, ref webProxy, default);
        ReadContextMenuManager((ContextMenuManager*)manager, ref managerProxy, default);
        // Each Read proxy must expose exactly the pointer it was given, compared by address.
        Assert.True(optionsProxy.getNativeObjectAsDoubleClickOptions() == options && browserProxy.getNativeObjectAsProjectBrowserOptions() == browser);
        Assert.True(webProxy.getNativeObjectAsAdWebServicesBaseUI() == web && managerProxy.getNativeObjectAsContextMenuManager() == manager);
        ReadDoubleClickOptions(null, ref optionsProxy, default);
        ReadProjectBrowserOptions(null, ref browserProxy, default);
        ReadWebServicesBaseUI(null, ref webProxy, default);
        ReadContextMenuManager(null, ref managerProxy, default);
        Assert.True(optionsProxy == null && browserProxy == null && webProxy == null && managerProxy == null);

        DockablePane* pane = (DockablePane*)@new(8ul), paneBack = null;
        DockablePaneState* stateBack = null;
        var paneProxy = new DockablePaneProxy(pane);
        var stateProxy = new DockablePaneStateProxy((DockablePaneState*)@new(32ul));
        WriteDockablePane(ref paneProxy, &paneBack, default, default);
        WriteDockablePaneState(ref stateProxy, &stateBack, default, default);
        // The state proxy's native pointer is taken back from the proxy, because its block was
        // allocated inline in the constructor call.
        Assert.True(paneBack == pane && stateBack == stateProxy.getNativeObjectAsDockablePaneState());
        paneProxy.Dispose();
        stateProxy.Dispose();
        paneProxy = null;
        stateProxy = null;
        // Null proxies must write null pointers over the ones left by the successful writes above.
        WriteDockablePane(ref paneProxy, &paneBack, default, default);
        WriteDockablePaneState(ref stateProxy, &stateBack, default, default);
        Assert.True(paneBack == null && stateBack == null);
        delete(options, 32ul);
        delete(browser, 32ul);
        delete(web, 8ul);
        delete(manager, 16ul);
        delete(pane, 8ul);
    }

    [Fact]
    public void OwningProxiesGetAHostCopyWithTheSameContent()
    {
        RevitFileInfo* file = (RevitFileInfo*)@new(72ul);
        // The path string goes into the first bytes of the 72-byte block, viewed as an AString.
        // The next line sets index 8 of the block viewed as longs, which is byte offset 64 and
        // fills the last 8 bytes.
        ConvertStringToNative("D:\\plans\\tower.dat", (AString*)file, default);
        ((long*)file)[8] = 4711;
        RevitFileInfoProxy fileProxy = null;
        ReadRevitFileInfo(file, ref fileProxy, default);
        RevitFileInfo* fileCopy = fileProxy.getNativeObjectAsRevitFileInfo();
        // The proxy's native object must be a different block from the input while carrying the
        // same long and the same string.
        Assert.True(fileCopy != file && ((long*)fileCopy)[8] == 4711);
        Assert.Equal("D:\\plans\\tower.dat", Read((AString*)fileCopy));
        fileProxy.Dispose();
        // After Dispose, Holds must be false for the copy and still true for the input block.
        Assert.True(!HostApplication.Holds(fileCopy) && HostApplication.Holds(file));

        // The 8-byte item gets the marker 0x5151, and the copy must carry the same marker.
        ProjectBrowserItemInfo* item = (ProjectBrowserItemInfo*)@new(8ul);
        *(long*)item = 0x5151;
        ProjectBrowserItemInfoProxy itemProxy = null;
        ReadProjectBrowserItemInfo(item, ref itemProxy, default);
        ProjectBrowserItemInfo* itemCopy = itemProxy.getNativeObjectAsProjectBrowserItemInfo();
        Assert.True(itemCopy != item && *(long*)itemCopy == 0x5151);
        itemProxy.Dispose();
        Assert.True(!HostApplication.Holds(itemCopy) && HostApplication.Holds(item));

        ReadRevitFileInfo(null, ref fileProxy, default);
        ReadProjectBrowserItemInfo(null, ref itemProxy, default);
        Assert.True(fileProxy == null && itemProxy == null);
        // DestroyRevitFileInfo is called on the original, which holds the string from
        // ConvertStringToNative, before its 72 bytes go to delete.
        DestroyRevitFileInfo(file);
        delete(file, 72ul);
        delete(item, 8ul);
    }

    [Fact]
    public void DockablePaneIdsCompareByGuid()
    {
        Guid guid = Guid.NewGuid(), other = Guid.NewGuid();
        // first is read from the raw Guid bytes and same is built from the Guid's string form.
        // Equality must therefore hold across different construction paths and different
        // instances.
        DockablePaneIdProxy first = null, same = new DockablePaneIdProxy(guid.ToString()), third = new DockablePaneIdProxy(other);
        ReadDockablePaneId((DockablePaneId*)&guid, ref first, default);
        // Both == and != are checked, so the two operators must agree with each other.
        Assert.True(first == same && !(first != same));
        Assert.True(first != third && !(first == third));
    }

    [Fact]
    public void NullPaneIdOnlyEqualsNull()
    {
        // A proxy holding Guid.Empty is still an object, so it must compare unequal to a null
        // reference from either side.
        var empty = new DockablePaneIdProxy(Guid.Empty);
        DockablePaneIdProxy none = null, alsoNone = null;
        Assert.True(none == alsoNone && !(none != alsoNone));
        Assert.True(empty != none && none != empty);
        Assert.False(empty == none || none == empty);
    }
}
