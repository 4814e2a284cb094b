// Stand-in for the host's calls on its native interfaces. A native interface object's first slot
// holds its table of virtual functions: slot 0 the deleting destructor, then the interface's
// methods in their declared order. Each call goes to what the object is: for a bridge made by the
// module, the managed object behind it.
internal partial class Module1
{
    private static unsafe void* VirtualFunction(void* pObject, int slot)
    {
        return (*(void***)pObject)[slot];
    }

    internal static unsafe void deleteContextMenuCreator(IContextMenuCreator* creator)
    {
        ((delegate*<IContextMenuCreator*, void>)VirtualFunction(creator, 0))(creator);
    }

    internal static unsafe void BuildContextMenu(IContextMenuCreator* creator, ContextMenu* menu)
    {
        ((delegate*<IContextMenuCreator*, ContextMenu*, void>)VirtualFunction(creator, 1))(creator, menu);
    }

    internal static unsafe void deleteParamDefExternalButtonUIProvider(IParamDefExternalButtonUIProvider* provider)
    {
        ((delegate*<IParamDefExternalButtonUIProvider*, void>)VirtualFunction(provider, 0))(provider);
    }

    internal static unsafe bool OnClickedButton(IParamDefExternalButtonUIProvider* provider, ADocument* aDoc, ElementId* elemId, ElementId* paramId)
    {
        return ((delegate*<IParamDefExternalButtonUIProvider*, ADocument*, ElementId*, ElementId*, bool>)VirtualFunction(provider, 1))(provider, aDoc, elemId, paramId);
    }

    internal static unsafe UpdaterId* GetProviderId(IParamDefExternalButtonUIProvider* provider)
    {
        return ((delegate*<IParamDefExternalButtonUIProvider*, UpdaterId*>)VirtualFunction(provider, 2))(provider);
    }

    internal static unsafe void GetProviderName(IParamDefExternalButtonUIProvider* provider, AString* name)
    {
        ((delegate*<IParamDefExternalButtonUIProvider*, AString*, void>)VirtualFunction(provider, 3))(provider, name);
    }
}
