// Stand-in for the host's native destructors, copies and menu items. Destroying an object releases
// what it holds and ends its life, which clears the links that point at it; the caller then frees
// its block. Layouts: a RevitFileInfo and a ForgeTypeId start with an AString (the file's path, the
// type id); a shared buffer's first slot holds its data block; a menu item's first slot holds its
// kind, then a command item holds its name, class name and assembly name (AStrings), a sub-menu
// item its name and its ContextMenu*.
using System;
using Autodesk.Revit.Proxy.UI;

internal partial class Module1
{
    private const long CommandItemKind = 1;
    private const long SubMenuItemKind = 2;
    private const long SeparatorItemKind = 3;

    #region Destructors and copies
    private static unsafe void EndObjectLife(void* pObject)
    {
        ReleaseLinksOf(pObject);
    }

    internal static unsafe void DestroyRevitFileInfo(RevitFileInfo* p)
    {
        DestroyNativeString((AString*)p);
        EndObjectLife(p);
    }

    /// <summary>
    /// Copy-constructs the file info at destination from source.
    /// </summary>
    internal static unsafe void CopyRevitFileInfo(RevitFileInfo* destination, RevitFileInfo* source)
    {
        memmove(destination, source, 72ul);
        *(void**)destination = null;
        ConvertStringToNative(new string((char*)GetNativeStringChars((AString*)source)), (AString*)destination, default);
    }

    internal static unsafe void DestroyProjectBrowserOptions(ProjectBrowserOptions* p) => EndObjectLife(p);

    internal static unsafe void destroyDoubleClickOptions(DoubleClickOptions* p) => EndObjectLife(p);

    internal static unsafe void destroyParamDefExternalButtonUIProviderRegistry(ParamDefExternalButtonUIProviderRegistry* p) => EndObjectLife(p);

    internal static unsafe void destroyContextMenu(ContextMenu* p) => EndObjectLife(p);

    internal static unsafe void destroyContextMenuManager(ContextMenuManager* p) => EndObjectLife(p);

    internal static unsafe void destroyAToastNotification(AToastNotification* p) => EndObjectLife(p);

    internal static unsafe void destroyItemData(ItemData* p) => EndObjectLife(p);

    internal static unsafe void destroyExternalCommandsData(ExternalCommandsData* p) => EndObjectLife(p);

    internal static unsafe void destroyAdWebServicesBaseUI(AdWebServicesBaseUI* p) => EndObjectLife(p);

    internal static unsafe void DestroyForgeTypeId(ForgeTypeId* p)
    {
        DestroyNativeString((AString*)p);
    }

    internal static unsafe void DestroySharedBuffer(NativeBufferData* p)
    {
        FreeNativeMemory(*(void**)p);
        *(void**)p = null;
    }
    #endregion

    #region Menu items
    internal static unsafe CommandMenuItem* createCommandMenuItem(string name, string className, string assemblyName)
    {
        long* item = (long*)@new(32ul);
        item[0] = CommandItemKind;
        ConvertStringToNative(name, (AString*)(item + 1), default);
        ConvertStringToNative(className, (AString*)(item + 2), default);
        ConvertStringToNative(assemblyName, (AString*)(item + 3), default);
        return (CommandMenuItem*)item;
    }

    internal static unsafe SubMenuItem* createSubMenuItem(string name, ContextMenuProxy subMenu)
    {
        long* item = (long*)@new(24ul);
        item[0] = SubMenuItemKind;
        ConvertStringToNative(name, (AString*)(item + 1), default);
        item[2] = subMenu == null ? 0 : (long)subMenu.getNativeObjectAsContextMenu();
        return (SubMenuItem*)item;
    }

    internal static unsafe SeparatorItem* createSeparatorItem()
    {
        long* item = (long*)@new(8ul);
        item[0] = SeparatorItemKind;
        return (SeparatorItem*)item;
    }

    internal static unsafe void destroyMenuItem(MenuItem* p)
    {
        long* item = (long*)p;
        int strings = item[0] == CommandItemKind ? 3 : item[0] == SubMenuItemKind ? 1 : 0;
        for (int i = 1; i <= strings; i++)
        {
            DestroyNativeString((AString*)(item + i));
        }
        EndObjectLife(p);
    }

    /// <summary>
    /// For the host's part: the texts a menu item holds (a command's name, class name and assembly
    /// name; a sub-menu's name; none for a separator) and, for a sub-menu item, its menu.
    /// </summary>
    internal static unsafe string[] ReadMenuItem(MenuItem* p, out ContextMenu* subMenu)
    {
        long* item = (long*)p;
        int strings = item[0] == CommandItemKind ? 3 : item[0] == SubMenuItemKind ? 1 : 0;
        string[] texts = new string[strings];
        for (int i = 0; i < strings; i++)
        {
            texts[i] = new string((char*)GetNativeStringChars((AString*)(item + 1 + i)));
        }
        subMenu = item[0] == SubMenuItemKind ? (ContextMenu*)item[2] : null;
        return texts;
    }
    #endregion
}
