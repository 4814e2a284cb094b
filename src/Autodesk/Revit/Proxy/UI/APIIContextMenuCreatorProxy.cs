/*
 * Managed proxies and weak-link helpers for the native context-menu types: the menu creator, menu
 * manager, menus, menu items, and dialog-showing event arguments. Each proxy either owns its
 * native pointer or follows it through a weak-reference helper that wraps a ProxyLink.
 * getValidObject resolves the pointer before any native call. A bridge creator registered in
 * MapOfBridgeCreators turns managed IContextMenuCreatorBase implementations into native bridges.
 * Derived proxies run an empty local release and then chain Dispose down to their base, which does
 * the actual freeing.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using ManagedTypeMap = Autodesk.Revit.ManagedTypeMap;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.Base;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.DB.Base;
using Autodesk.Revit.Proxy.DB.Events;
using Autodesk.Revit.Proxy.DB.ExternalService;
using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.Proxy.Misc;
using Autodesk.Revit.Proxy.ImportExport;
using Autodesk.Revit.Proxy.SimpleAPI;
using Autodesk.Revit.Proxy.UI.Events;
using Autodesk.Revit.Proxy.UI.IDExpose;
using Autodesk.Revit.Proxy.UI.Selection;

using Autodesk.Revit.Proxy.UI;

namespace Autodesk.Revit.Proxy.UI
{

// CLASS VERSION FOR NATIVE OBJECTS
internal unsafe partial class IContextMenuCreatorNativeWrapper : IContextMenuCreatorBase, IDisposable
{
    #region Fields
    /// <summary>
    /// Assigned only for a borrowed creator. In the owned case the link is created but never
    /// assigned.
    /// </summary>
    private readonly ContextMenuCreatorWeakReference m_wpRefObject;
    private IContextMenuCreator* m_pOwnedObject;
    #endregion

    #region Methods

    /// <summary>
    /// owned selects the field. m_pOwnedObject takes the pointer outright, or else the weak link is
    /// assigned and m_pOwnedObject stays null.
    /// </summary>
    internal IContextMenuCreatorNativeWrapper( IContextMenuCreator* pObject, bool owned )
    {
        m_wpRefObject = new ContextMenuCreatorWeakReference();
        if (owned)
            m_pOwnedObject = pObject;
        else
            m_wpRefObject.assign( pObject );
    }

    /// <summary>
    /// An owned creator is released through deleteContextMenuCreator in one call, not a
    /// destroy-then-delete pair. The finalizer path defers it to the hospice while a process
    /// instance exists, or deletes it during proxy shutdown. The field is cleared in every branch,
    /// so repeated calls do nothing.
    /// </summary>
    internal virtual void ReleaseUnmanagedResources( bool disposing )
    {
        {IContextMenuCreator* pInstance = m_pOwnedObject;
        if (pInstance != null)
        {
            if (disposing)
                Module1.deleteContextMenuCreator( pInstance );
            else if (Module1.GetInstanceForProcessAndAppDomain() != null)
                Module1.addObjectForLaterDeletion( Module1.getHospice( Module1.GetInstanceForProcessAndAppDomain() ), m_pOwnedObject );
            else if (Module1.ProxySystemIsShuttingDown())
                Module1.deleteContextMenuCreator( m_pOwnedObject );

            m_pOwnedObject = null;
        }}
    }

    /// <summary>
    /// WriteContextMenu fills pMenu, passed by address, from the managed menu proxy. The native
    /// creator then builds into that menu. getValidObject throws for a disposed wrapper, so nothing
    /// is built in that case.
    /// </summary>
    public void BuildContextMenu( ContextMenuProxy menu )
    {
        ContextMenu* pMenu = null;
        Module1.WriteContextMenu( ref menu, &pMenu, default, default );
        Module1.BuildContextMenu( getValidObject(), pMenu );
        GC.KeepAlive( this );
    }

    ~IContextMenuCreatorNativeWrapper()
    {
        Dispose( false );
    }

    /// <summary>
    /// The finally block disposes the weak link even if releasing the owned creator throws. The
    /// finalizer path skips the link, because the link has its own finalizer.
    /// </summary>
    protected virtual void Dispose( bool disposing )
    {
        if (disposing)
        {
            try
            {
                ReleaseUnmanagedResources( true );
                GC.SuppressFinalize( this );
            }
            finally
            {
                ((IDisposable)m_wpRefObject).Dispose();
            }
        }
        else
        {
            ReleaseUnmanagedResources( false );
        }
    }

    public void Dispose()
    {
        Dispose( true );

        GC.SuppressFinalize( this );
        // Keeps the wrapper alive until Dispose returns, so the finalizer cannot overlap explicit
        // disposal.
        GC.KeepAlive( this );
    }
    #endregion Public Methods

    #region Protected Methods

    /// <summary>
    /// Prefers the owned pointer and otherwise resolves and validates through the weak link. A null
    /// result becomes InvalidObjectExceptionProxy rather than a null pointer reaching
    /// BuildContextMenu.
    /// </summary>
    protected IContextMenuCreator* getValidObject()
    {
        IContextMenuCreator* pRet;
        IContextMenuCreator* pOwned = m_pOwnedObject;
        if (pOwned != null)
           pRet = pOwned;
        else
           pRet = m_wpRefObject.getValidPtr();

        if (pRet == null)
            throw new InvalidObjectExceptionProxy( new FunctionIdProxy( "F:\\Ship_4_0\\2027_px64\\Source\\Revit\\DesktopMFCAPI\\gensrc\\APIIContextMenuCreatorProxy.cpp", 181, "Autodesk::Revit::Proxy::UI::IContextMenuCreatorNativeWrapper::getValidObject" ), "Cannot access disposed object of type IContextMenuCreator." );

        GC.KeepAlive( this );
        return pRet;
    }

    internal IContextMenuCreator* getNativeObjectAsIContextMenuCreator()
    {
        return getValidObject();
    }

    #endregion 

}


//  class IContextMenuCreatorBridgeCreator 
//
// This class builds bridges for classes derived from IContextMenuCreatorBase
internal class IContextMenuCreatorBridgeCreator : InterfaceBridgeCreator
{
    /// <summary>
    /// Holds the registered instance so it stays reachable after create returns.
    /// </summary>
    static IContextMenuCreatorBridgeCreator s_bridgeCreator;

    /// <summary>
    /// Registration happens in the constructor, so this must run before any managed
    /// IContextMenuCreatorBase needs a bridge.
    /// </summary>
    public static void create()
    {
        s_bridgeCreator = new IContextMenuCreatorBridgeCreator();
    }

    private IContextMenuCreatorBridgeCreator() {
        // Keyed by the interface type, so bridge lookups for any IContextMenuCreatorBase
        // implementation reach this creator.
        MapOfBridgeCreators.add( typeof(IContextMenuCreatorBase), this );
    }

    internal override unsafe void* createBridge( ProxyInterfaceBase managedObject )
    {
        // If managedObject is not an IContextMenuCreatorBase, the cast throws InvalidCastException
        // before any bridge is made.
        return IContextMenuCreatorBridge.create( (IContextMenuCreatorBase)managedObject );
    }
};
}

namespace Autodesk.Revit
{
// HELPER CLASSES

internal unsafe class ContextMenuCreatorWeakReference : IDisposable
{
/// <summary>
/// Deletes any previous link first, so reassigning releases the old one. The new link is built on
/// the object's ReferenceableClass base, or on null when pObject is null, which gives a link that
/// resolves to nothing.
/// </summary>
internal void assign( IContextMenuCreator* pObject )
{
    deleteWeakPointer();
    ContextMenuCreatorLink* pNewLink = (ContextMenuCreatorLink*)Module1.@new( 8ul );
    ReferenceableClass* pBaseObject = pObject != null ? Module1.getReferenceableClass( (ReferenceableClass*)pObject ) : null;
    Module1.constructProxyLink( (ProxyLink*)pNewLink, pBaseObject );
    m_weakPtr = pNewLink;
}

/// <summary>
/// Checks the link with validateManagedInstance before resolving it, and checks the resolved
/// pointer with validateNativeInstance afterwards.
/// </summary>
internal IContextMenuCreator* getValidPtr()
{
    Module1.validateManagedInstance( (void*)m_weakPtr );
    IContextMenuCreator* ret = (IContextMenuCreator*)( Module1.getObjectDangerous( (ProxyLink*)m_weakPtr ) );
    Module1.validateNativeInstance( (void*)ret );
    GC.KeepAlive( this );
    return ret;
}

/// <summary>
/// The finally clears the field even if deleting the link throws, so a later call can never delete
/// the same link twice.
/// </summary>
private void deleteWeakPointer()
{
    try
    {
        if (m_weakPtr != null)
        {
            Module1.DeleteContextMenuCreatorLink( m_weakPtr, 1u );
        }
    }
    finally
    {
        m_weakPtr = null;
    }
}

/// <summary>
/// The disposing flag is ignored: explicit disposal and finalization both just delete the link.
/// </summary>
protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
{
    deleteWeakPointer();
}

~ContextMenuCreatorWeakReference()
{
    Dispose( false );
}

public void Dispose()
{
    Dispose( true );

    GC.SuppressFinalize( this );
    GC.KeepAlive( this );
}
#region Fields

private ContextMenuCreatorLink* m_weakPtr;
#endregion Fields
}


/// <summary>
/// Weak link to a ContextMenuManager, used by ContextMenuManagerProxy for borrowed managers. It
/// adds an isValid query to the creator version.
/// </summary>
internal unsafe class ContextMenuManagerWeakReference : IDisposable
{
internal ContextMenuManagerWeakReference()
{
    m_weakPtr = null;
}

internal unsafe void assign( ContextMenuManager* pObject )
{
    // fOK becomes true on both normal paths. It stays false only if getReferenceableClass or
    // constructProxyLink throws, and then the finally frees the half-built allocation. If the
    // allocation returned null, m_weakPtr ends up null and isValid reports false.
    deleteWeakPointer();
    ContextMenuManagerLink* pNewMap = (ContextMenuManagerLink*)Module1.@new( 8ul );
    bool fOK = false;
    ContextMenuManagerLink* result;
    try
    {
        if (pNewMap != null)
        {
            ReferenceableClass* pBaseObjectTemp;
            if (pObject != null)
                pBaseObjectTemp = Module1.getReferenceableClass( (ReferenceableClass*)pObject );
            else
                pBaseObjectTemp = null;

            Module1.constructProxyLink( (ProxyLink*)pNewMap, pBaseObjectTemp );
            result = pNewMap;
            fOK = true;
        }
        else
        {
            result = null;
            fOK = true;
        }
    }
    finally
    {
        if (!fOK)
        {
            Module1.delete( (void*)pNewMap, 8ul );
        }
    }
    m_weakPtr = result;
}

internal unsafe ContextMenuManager* getValidPtr()
{
    Module1.validateManagedInstance( (void*)m_weakPtr );
    ContextMenuManager* ret = (ContextMenuManager*)( Module1.getObjectDangerous( (ProxyLink*)m_weakPtr ) );
    Module1.validateNativeInstance( (void*)ret );
    GC.KeepAlive( this );
    return ret;
}

/// <summary>
/// Unlike getValidPtr, this runs no validation. It only checks that a link exists and still
/// resolves to a non-null object.
/// </summary>
internal bool isValid()
{
    bool ret = m_weakPtr != null && Module1.getObjectDangerous( (ProxyLink*)m_weakPtr ) != null;
    GC.KeepAlive( this );
    return ret;
}

private void deleteWeakPointer()
{
    try
    {
        if (m_weakPtr != null)
        {
            Module1.DeleteContextMenuManagerLink( m_weakPtr, 1u );
        }
    }
    finally
    {
        m_weakPtr = null;
    }
}

protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
{
    deleteWeakPointer();
}

~ContextMenuManagerWeakReference()
{
    Dispose( false );
}

public void Dispose()
{
    Dispose( true );

    GC.SuppressFinalize( this );
    GC.KeepAlive( this );
}

#region Fields

private ContextMenuManagerLink* m_weakPtr;
#endregion Fields
}
}

namespace Autodesk.Revit.Proxy.UI
{

// class ContextMenuProxy

internal unsafe class ContextMenuProxy : IDisposable
{
    #region Fields

    /// <summary>
    /// Weak link for a borrowed menu. It is created in every constructor call, so Dispose(true) can
    /// release it unconditionally.
    /// </summary>
    protected readonly ContextMenuWeakReference m_wpRefObject;
    protected ContextMenu* m_pOwnedObject;
    #endregion

    #region Methods

    /// <summary>
    /// Exactly one source is set. An owned pointer goes to m_pOwnedObject; otherwise the weak link
    /// tracks the menu.
    /// </summary>
    internal ContextMenuProxy( IntPtr pObject, bool owned )
    {
        m_wpRefObject = new ContextMenuWeakReference();
        if (owned)
            m_pOwnedObject = (ContextMenu*)pObject.ToPointer();
        else
            m_wpRefObject.assign( (ContextMenu*)pObject.ToPointer() );
    }

    ~ContextMenuProxy()
    {
        Dispose( false );
    }

    /// <summary>
    /// Owned menus are destroyed and deleted at once on explicit disposal. From the finalizer they
    /// go to the hospice through addDiscardedContextMenu while a process instance exists, or are
    /// deleted during proxy shutdown. Clearing the field makes repeated calls do nothing.
    /// </summary>
    internal virtual void ReleaseUnmanagedResources( bool disposing )
    {
        {ContextMenu* pInstance = m_pOwnedObject;
        if (pInstance != null)
        {
            if (disposing)
            {
                ContextMenu* pToDelete = pInstance;
                Module1.destroyContextMenu(pToDelete);
                Module1.delete( (void*)pToDelete, 24ul );
            }
            else if (Module1.GetInstanceForProcessAndAppDomain() != null)
                Module1.addDiscardedContextMenu( Module1.getHospice( Module1.GetInstanceForProcessAndAppDomain() ), m_pOwnedObject );
            else if (Module1.ProxySystemIsShuttingDown())
            {
                ContextMenu* pToDelete = m_pOwnedObject;
                if (pToDelete != null)
                {
                    Module1.destroyContextMenu(pToDelete);
                    Module1.delete( (void*)pToDelete, 24ul );
                }
            }

            m_pOwnedObject = null;
        }}
    }

    /// <summary>
    /// The weak link is disposed in finally, so it is released even if freeing the owned menu
    /// throws.
    /// </summary>
    protected virtual void Dispose( bool disposing )
    {
        if (disposing)
        {
            try
            {
                ReleaseUnmanagedResources( true );
                GC.SuppressFinalize( this );
            }
            finally
            {
                ((IDisposable)m_wpRefObject).Dispose();
            }
        }
        else
        {
            ReleaseUnmanagedResources( false );
        }
    }

    public void Dispose()
    {
        Dispose( true );

        GC.SuppressFinalize( this );
        GC.KeepAlive( this );
    }
    #endregion

    #region Properties
    /// <summary>
    /// An owned menu is valid by definition. A borrowed one is valid only while its link resolves.
    /// </summary>
    public bool IsValidObject
    {
        get
        {
            bool bRet;
            if (m_pOwnedObject != null)
                bRet = true;
            else
                bRet = m_wpRefObject.isValid();

            GC.KeepAlive( this );
            return bRet;
        }
    }
    #endregion

    #region Protected Methods

    /// <summary>
    /// A null result from either source raises InvalidObjectExceptionProxy, so callers never
    /// receive a null ContextMenu pointer.
    /// </summary>
    protected ContextMenu* getValidObject()
    {
        ContextMenu* pRet;
        ContextMenu* pOwned = m_pOwnedObject;
        if (pOwned != null)
           pRet = pOwned;
        else
           pRet = m_wpRefObject.getValidPtr();

        if (pRet == null)
            throw new InvalidObjectExceptionProxy( new FunctionIdProxy( "F:\\Ship_4_0\\2027_px64\\Source\\Revit\\DesktopMFCAPI\\gensrc\\APIContextMenuProxy.cpp", 348, "Autodesk::Revit::Proxy::UI::ContextMenuProxy::getValidObject" ), "Cannot access disposed object of type ContextMenu." );

        GC.KeepAlive( this );
        return pRet;
    }

    internal ContextMenu* getNativeObjectAsContextMenu()
    {
        return getValidObject();
    }

    #endregion 

}
}

namespace Autodesk.Revit
{
/// <summary>
/// Weak link to a ContextMenu, following the same assign, resolve and delete pattern as the manager
/// version.
/// </summary>
internal unsafe class ContextMenuWeakReference : IDisposable
{
internal ContextMenuWeakReference()
{
    m_weakPtr = null;
}

/// <summary>
/// The fOK flag frees the fresh allocation only when building the link throws. A null allocation
/// leaves m_weakPtr null, so isValid then reports false.
/// </summary>
internal unsafe void assign( ContextMenu* pObject )
{
    deleteWeakPointer();
    ContextMenuLink* pNewMap = (ContextMenuLink*)Module1.@new( 8ul );
    bool fOK = false;
    ContextMenuLink* result;
    try
    {
        if (pNewMap != null)
        {
            ReferenceableClass* pBaseObjectTemp;
            if (pObject != null)
                pBaseObjectTemp = Module1.getReferenceableClass( (ReferenceableClass*)pObject );
            else
                pBaseObjectTemp = null;

            Module1.constructProxyLink( (ProxyLink*)pNewMap, pBaseObjectTemp );
            result = pNewMap;
            fOK = true;
        }
        else
        {
            result = null;
            fOK = true;
        }
    }
    finally
    {
        if (!fOK)
        {
            Module1.delete( (void*)pNewMap, 8ul );
        }
    }
    m_weakPtr = result;
}

internal unsafe ContextMenu* getValidPtr()
{
    Module1.validateManagedInstance( (void*)m_weakPtr );
    ContextMenu* ret = (ContextMenu*)( Module1.getObjectDangerous( (ProxyLink*)m_weakPtr ) );
    Module1.validateNativeInstance( (void*)ret );
    GC.KeepAlive( this );
    return ret;
}

/// <summary>
/// No validation calls here. It returns false when there is no link or the link no longer resolves.
/// </summary>
internal bool isValid()
{
    bool ret = m_weakPtr != null && Module1.getObjectDangerous( (ProxyLink*)m_weakPtr ) != null;
    GC.KeepAlive( this );
    return ret;
}

private void deleteWeakPointer()
{
    try
    {
        if (m_weakPtr != null)
        {
            Module1.DeleteContextMenuLink( m_weakPtr, 1u );
        }
    }
    finally
    {
        m_weakPtr = null;
    }
}

protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
{
    deleteWeakPointer();
}

~ContextMenuWeakReference()
{
    Dispose( false );
}

public void Dispose()
{
    Dispose( true );

    GC.SuppressFinalize( this );
    GC.KeepAlive( this );
}

#region Fields

private ContextMenuLink* m_weakPtr;
#endregion Fields
}


/// <summary>
/// Weak link to a MenuItem, used by MenuItemProxy for borrowed items.
/// </summary>
internal unsafe class MenuItemWeakReference : IDisposable
{
/// <summary>
/// Drops any earlier link before building the new one on the item's ReferenceableClass base, or on
/// null for a null item.
/// </summary>
internal void assign( MenuItem* pObject )
{
    deleteWeakPointer();
    MenuItemLink* pNewLink = (MenuItemLink*)Module1.@new( 8ul );
    ReferenceableClass* pBaseObject = pObject != null ? Module1.getReferenceableClass( (ReferenceableClass*)pObject ) : null;
    Module1.constructProxyLink( (ProxyLink*)pNewLink, pBaseObject );
    m_weakPtr = pNewLink;
}

internal MenuItem* getValidPtr()
{
    Module1.validateManagedInstance( (void*)m_weakPtr );
    MenuItem* ret = (MenuItem*)( Module1.getObjectDangerous( (ProxyLink*)m_weakPtr ) );
    Module1.validateNativeInstance( (void*)ret );
    GC.KeepAlive( this );
    return ret;
}

internal bool isValid()
{
    bool ret = m_weakPtr != null && Module1.getObjectDangerous( (ProxyLink*)m_weakPtr ) != null;
    GC.KeepAlive( this );
    return ret;
}

/// <summary>
/// Clearing the field in finally stops a second delete of the same link if this runs again.
/// </summary>
private void deleteWeakPointer()
{
    try
    {
        if (m_weakPtr != null)
        {
            Module1.DeleteMenuItemLink( m_weakPtr, 1u );
        }
    }
    finally
    {
        m_weakPtr = null;
    }
}

protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
{
    deleteWeakPointer();
}

~MenuItemWeakReference()
{
    Dispose( false );
}

public void Dispose()
{
    Dispose( true );

    GC.SuppressFinalize( this );
    GC.KeepAlive( this );
}

#region Fields

private MenuItemLink* m_weakPtr;
#endregion Fields
}
}

namespace Autodesk.Revit.Proxy.UI
{

// class CommandMenuItemProxy (Command)

// Classes for Command 
internal class CommandMenuItemProxy : MenuItemProxy
{
    /// <summary>
    /// Wraps an existing native command item; owned decides whether this proxy frees it.
    /// </summary>
    internal unsafe CommandMenuItemProxy( CommandMenuItem* @object, bool owned ) : base( (MenuItem*)@object, owned )
    {
    }

    /// <summary>
    /// Creates a new native command item from the three strings and always owns it, so disposing
    /// this proxy destroys it.
    /// </summary>
    internal unsafe CommandMenuItemProxy( string name, string className, string assemblyName ) : base( (MenuItem*)Module1.createCommandMenuItem( name, className, assemblyName ), true )
    {
    }

    /// <summary>
    /// This empty method hides rather than overrides MenuItemProxy.ReleaseUnmanagedResources.
    /// base.Dispose therefore still runs the base version, which frees the owned item.
    /// </summary>
    internal virtual void ReleaseUnmanagedResources( bool disposing )
    {
    }

    /// <summary>
    /// The local release runs first, then base.Dispose in a finally. The base cleanup of the native
    /// item and weak link therefore happens even if the first step throws.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if (disposing)
        {
            try
            {
                ReleaseUnmanagedResources( true );
                GC.SuppressFinalize( this );
            }
            finally
            {
                base.Dispose( true );
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources( false );
            }
            finally
            {
                base.Dispose( false );
            }
        }
    }
}
}

namespace Autodesk.Revit.Proxy.UI
{

// class SubMenuItemProxy

// Classes for SubMenu
internal class SubMenuItemProxy : MenuItemProxy
{
    internal unsafe SubMenuItemProxy( SubMenuItem* @object, bool owned ) : base( (MenuItem*)@object, owned )
    {
    }

    /// <summary>
    /// Builds a new native submenu item from the name and the managed submenu proxy; the new proxy
    /// owns that item.
    /// </summary>
    internal unsafe SubMenuItemProxy( string name, ContextMenuProxy subMenu ) : base( (MenuItem*)Module1.createSubMenuItem( name, subMenu ), true )
    {
    }

    /// <summary>
    /// Hides the base method; the real release happens in MenuItemProxy through base.Dispose.
    /// </summary>
    internal virtual void ReleaseUnmanagedResources( bool disposing )
    {
    }

    protected override void Dispose( bool disposing )
    {
        if (disposing)
        {
            try
            {
                ReleaseUnmanagedResources( true );
                GC.SuppressFinalize( this );
            }
            finally
            {
                base.Dispose( true );
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources( false );
            }
            finally
            {
                base.Dispose( false );
            }
        }
    }
}
}

namespace Autodesk.Revit.Proxy.UI
{

// class SeparatorItemProxy

// Classes for Separator
internal class SeparatorItemProxy : MenuItemProxy
{
    internal unsafe SeparatorItemProxy( SeparatorItem* @object, bool owned ) : base( (MenuItem*)@object, owned )
    {
    }

    /// <summary>
    /// Creates a new native separator that this proxy owns.
    /// </summary>
    internal unsafe SeparatorItemProxy() : base( (MenuItem*)Module1.createSeparatorItem(), true )
    {
    }

    internal virtual void ReleaseUnmanagedResources( bool disposing )
    {
    }

    /// <summary>
    /// Delegates all freeing to MenuItemProxy through base.Dispose in a finally.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if (disposing)
        {
            try
            {
                ReleaseUnmanagedResources( true );
                GC.SuppressFinalize( this );
            }
            finally
            {
                base.Dispose( true );
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources( false );
            }
            finally
            {
                base.Dispose( false );
            }
        }
    }
}
}

namespace Autodesk.Revit.Proxy.UI
{

// class MenuItemProxy

// CLASS FOR MenuItem (Ancestor of 3 others)
internal unsafe partial class MenuItemProxy : IDisposable
{
    #region Fields

    /// <summary>
    /// Weak link for borrowed items. It is always created, and Dispose(true) releases it.
    /// </summary>
    protected readonly MenuItemWeakReference m_wpRefObject;
    protected MenuItem* m_pOwnedObject;
    #endregion

    #region Methods

    /// <summary>
    /// Shared constructor for the command, submenu and separator proxies. The subclasses cast their
    /// specific pointer to MenuItem before passing it here.
    /// </summary>
    internal MenuItemProxy( MenuItem* @object, bool owned )
    {
        m_wpRefObject = new MenuItemWeakReference();
        if (owned)
            m_pOwnedObject = @object;
        else
            m_wpRefObject.assign( @object );
    }

    /// <summary>
    /// Explicit disposal destroys and deletes the owned item. The finalizer defers it to the
    /// hospice through addObjectForLaterDeletion, or deletes it during proxy shutdown. The cleared
    /// field makes a second call do nothing.
    /// </summary>
    internal virtual void ReleaseUnmanagedResources( bool disposing )
    {
        {MenuItem* pInstance = m_pOwnedObject;
        if (pInstance != null)
        {
            if (disposing)
            {
                MenuItem* pToDelete = pInstance;
                Module1.destroyMenuItem(pToDelete);
                Module1.delete( (void*)pToDelete, 8ul );
            }
            else if (Module1.GetInstanceForProcessAndAppDomain() != null)
                Module1.addObjectForLaterDeletion( Module1.getHospice( Module1.GetInstanceForProcessAndAppDomain() ), m_pOwnedObject );
            else if (Module1.ProxySystemIsShuttingDown())
            {
                MenuItem* pToDelete = m_pOwnedObject;
                if (pToDelete != null)
                {
                    Module1.destroyMenuItem(pToDelete);
                    Module1.delete( (void*)pToDelete, 8ul );
                }
            }

            m_pOwnedObject = null;
        }}
    }

    ~MenuItemProxy()
    {
        Dispose( false );
    }

    /// <summary>
    /// The weak link is disposed in the finally block, so it is released even if freeing the item
    /// throws.
    /// </summary>
    protected virtual void Dispose( bool disposing )
    {
        if (disposing)
        {
            try
            {
                ReleaseUnmanagedResources( true );
                GC.SuppressFinalize( this );
            }
            finally
            {
                ((IDisposable)m_wpRefObject).Dispose();
            }
        }
        else
        {
            ReleaseUnmanagedResources( false );
        }
    }

    public void Dispose()
    {
        Dispose( true );

        GC.SuppressFinalize( this );
        GC.KeepAlive( this );
    }
    #endregion

    #region Protected Methods

    /// <summary>
    /// Owned pointer first, then the validated weak link. A null result raises
    /// InvalidObjectExceptionProxy.
    /// </summary>
    protected MenuItem* getValidObject()
    {
        MenuItem* pRet;
        MenuItem* pOwned = m_pOwnedObject;
        if (pOwned != null)
           pRet = pOwned;
        else
           pRet = m_wpRefObject.getValidPtr();

        if (pRet == null)
            throw new InvalidObjectExceptionProxy( new FunctionIdProxy( "F:\\Ship_4_0\\2027_px64\\Source\\Revit\\DesktopMFCAPI\\gensrc\\APIContextMenuProxy.cpp", 69, "Autodesk::Revit::Proxy::UI::MenuItemProxy::getValidObject" ), "Cannot access disposed object of type MenuItem." );

        GC.KeepAlive( this );
        return pRet;
    }

    internal MenuItem* getNativeObjectAsMenuItem()
    {
        return getValidObject();
    }

    #endregion 

    #region Properties implementation
    /// <summary>
    /// The owned branch answers true from the field alone. The borrowed branch asks the weak link
    /// and keeps the proxy alive across that call.
    /// </summary>
    public bool IsValidObject { 
        get
        {
            if (m_pOwnedObject != null)
            {
                return true;
            }
            else
            {
                bool bRet = m_wpRefObject.isValid();
                GC.KeepAlive( this );
                return bRet;
            }
        } 
    }
    #endregion

}
}

namespace Autodesk.Revit.Proxy.UI.Events
{

//  class DialogBoxShowingEventArgsProxy

internal class DialogBoxShowingEventArgsProxy : Autodesk.Revit.Proxy.DB.Events.RevitAPIPreEventArgsProxy
{
    /// <summary>
    /// The pointer is handed to the base as void*. The two constructors differ only in whether an
    /// owned flag is forwarded.
    /// </summary>
    internal unsafe DialogBoxShowingEventArgsProxy( DialogBoxShowingEventArgs* @object, bool owned ) : base( (void*)@object, owned )
    {
    }

    internal unsafe DialogBoxShowingEventArgsProxy( DialogBoxShowingEventArgs* @object ) : base( (void*)@object )
    {
    }

    internal virtual void ReleaseUnmanagedResources( bool disposing )
    {
    }

    /// <summary>
    /// The empty local release runs, then base.Dispose in a finally, so the base cleanup always
    /// happens with the same disposing flag.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if (disposing)
        {
            try
            {
                ReleaseUnmanagedResources( true );
                GC.SuppressFinalize( this );
            }
            finally
            {
                base.Dispose( true );
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources( false );
            }
            finally
            {
                base.Dispose( false );
            }
        }
    }

}
}

namespace Autodesk.Revit.Proxy.UI.Events
{

//  class MessageBoxShowingEventArgsProxy

internal class MessageBoxShowingEventArgsProxy : DialogBoxShowingEventArgsProxy
{
    /// <summary>
    /// Casts to DialogBoxShowingEventArgs* and forwards, so all cleanup passes up through
    /// DialogBoxShowingEventArgsProxy.
    /// </summary>
    internal unsafe MessageBoxShowingEventArgsProxy( MessageBoxShowingEventArgs* @object, bool owned ) : base( (DialogBoxShowingEventArgs*)@object, owned )
    {
    }

    internal unsafe MessageBoxShowingEventArgsProxy( MessageBoxShowingEventArgs* @object ) : base( (DialogBoxShowingEventArgs*)@object )
    {
    }

    internal virtual void ReleaseUnmanagedResources( bool disposing )
    {
    }

    /// <summary>
    /// Chains to DialogBoxShowingEventArgsProxy.Dispose in a finally, which in turn chains to its
    /// own base.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if (disposing)
        {
            try
            {
                ReleaseUnmanagedResources( true );
                GC.SuppressFinalize( this );
            }
            finally
            {
                base.Dispose( true );
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources( false );
            }
            finally
            {
                base.Dispose( false );
            }
        }
    }

}
}

namespace Autodesk.Revit.Proxy.UI.Events
{

//  class TaskDialogShowingEventArgsProxy

internal class TaskDialogShowingEventArgsProxy : DialogBoxShowingEventArgsProxy
{
    /// <summary>
    /// Same forwarding as the message-box variant: the task-dialog pointer is cast and handed to
    /// DialogBoxShowingEventArgsProxy.
    /// </summary>
    internal unsafe TaskDialogShowingEventArgsProxy( TaskDialogShowingEventArgs* @object, bool owned ) : base( (DialogBoxShowingEventArgs*)@object, owned )
    {
    }

    internal unsafe TaskDialogShowingEventArgsProxy( TaskDialogShowingEventArgs* @object ) : base( (DialogBoxShowingEventArgs*)@object )
    {
    }

    internal virtual void ReleaseUnmanagedResources( bool disposing )
    {
    }

    protected override void Dispose( bool disposing )
    {
        if (disposing)
        {
            try
            {
                ReleaseUnmanagedResources( true );
                GC.SuppressFinalize( this );
            }
            finally
            {
                base.Dispose( true );
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources( false );
            }
            finally
            {
                base.Dispose( false );
            }
        }
    }

}
}

namespace Autodesk.Revit.Proxy.UI.Events
{

//  class DisplayingOptionsDialogEventArgsProxy

internal class DisplayingOptionsDialogEventArgsProxy : Autodesk.Revit.Proxy.DB.Events.RevitAPIPreEventArgsProxy
{
    /// <summary>
    /// Empty and hiding rather than overriding; the cleanup that runs comes from
    /// RevitAPIPreEventArgsProxy through base.Dispose.
    /// </summary>
    internal virtual void ReleaseUnmanagedResources( bool disposing )
    {
    }

    protected override void Dispose( bool disposing )
    {
        if (disposing)
        {
            try
            {
                ReleaseUnmanagedResources( true );
                GC.SuppressFinalize( this );
            }
            finally
            {
                base.Dispose( true );
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources( false );
            }
            finally
            {
                base.Dispose( false );
            }
        }
    }

}
}
