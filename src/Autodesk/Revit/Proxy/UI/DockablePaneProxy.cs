/*
 * Wraps a host-owned DockablePane through a DockablePaneWeakReference. The constructor builds the
 * link, IsValidObject asks the link whether the pane is still reachable, and
 * getNativeObjectAsDockablePane returns the pointer or throws InvalidObjectExceptionProxy when it
 * is null. Disposing the proxy releases only the link and never deletes the pane.
 * DockablePaneWeakReference reads the object with getObjectDangerous, and it frees its 8-byte link
 * itself by calling ReleaseProxyLink and then delete.
 */
using System;
using Autodesk.Revit.Proxy.Exceptions;

namespace Autodesk.Revit.Proxy.UI
{
// class DockablePaneProxy: the pane is the host's; the proxy only refers to it.

internal unsafe class DockablePaneProxy : IDisposable
{
    /// <summary>
    /// Created once in the constructor and never replaced, so a proxy always refers to the pane it
    /// was built for.
    /// </summary>
    protected readonly DockablePaneWeakReference m_wpRefObject;

    internal DockablePaneProxy( DockablePane* pObject )
    {
        m_wpRefObject = new DockablePaneWeakReference();
        m_wpRefObject.assign( pObject );
    }

    /// <summary>
    /// The disposing flag is ignored: both the Dispose path and any derived override release the
    /// same link.
    /// </summary>
    protected virtual void Dispose( bool disposing )
    {
        ((IDisposable)m_wpRefObject).Dispose();
    }

    public void Dispose()
    {
        Dispose( true );

        GC.SuppressFinalize( this );
        GC.KeepAlive( this );
    }

    public bool IsValidObject
    {
        get
        {
            bool bRet = m_wpRefObject.isValid();
            GC.KeepAlive( this );
            return bRet;
        }
    }

    protected DockablePane* getValidObject()
    {
        DockablePane* pRet = m_wpRefObject.getValidPtr();
        // getValidPtr validates the pointer but can still return null once the pane is gone; this
        // check turns that case into the disposed-object exception.
        if (pRet == null)
            throw new InvalidObjectExceptionProxy( new FunctionIdProxy( "DockablePaneProxy.cs", 47, "Autodesk::Revit::Proxy::UI::DockablePaneProxy::getValidObject" ), "Cannot access disposed object of type DockablePane." );

        GC.KeepAlive( this );
        return pRet;
    }

    internal DockablePane* getNativeObjectAsDockablePane()
    {
        return getValidObject();
    }
}
}

namespace Autodesk.Revit
{
internal unsafe class DockablePaneWeakReference : IDisposable
{
internal void assign( DockablePane* pObject )
{
    // Releases any earlier link before building the new one, as the ProjectBrowserOptions
    // reference does.
    deleteWeakPointer();
    DockablePaneLink* pNewLink = (DockablePaneLink*)Module1.@new( 8ul );
    ReferenceableClass* pBaseObject = pObject != null ? Module1.getReferenceableClass( (ReferenceableClass*)pObject ) : null;
    Module1.constructProxyLink( (ProxyLink*)pNewLink, pBaseObject );
    m_weakPtr = pNewLink;
}

internal DockablePane* getValidPtr()
{
    Module1.validateManagedInstance( (void*)m_weakPtr );
    DockablePane* ret = (DockablePane*)( Module1.getObjectDangerous( (ProxyLink*)m_weakPtr ) );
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

private void deleteWeakPointer()
{
    try
    {
        if (m_weakPtr != null)
        {
            // The link is released by ReleaseProxyLink before its 8 bytes are freed by delete, so
            // it is detached while its memory is still valid.
            Module1.ReleaseProxyLink( (ProxyLink*)m_weakPtr );
            Module1.delete( (void*)m_weakPtr, 8ul );
        }
    }
    finally
    {
        // Cleared even if the release throws, so the finalizer and Dispose never free the same
        // link twice.
        m_weakPtr = null;
    }
}

/// <summary>
/// Takes the same path as Dispose, so a link that Dispose never released is still freed when the
/// object is collected.
/// </summary>
~DockablePaneWeakReference()
{
    deleteWeakPointer();
}

public void Dispose()
{
    deleteWeakPointer();
    GC.SuppressFinalize( this );
    GC.KeepAlive( this );
}

private DockablePaneLink* m_weakPtr;
}
}
