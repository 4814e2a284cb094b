/*
 * Wraps a native AdWebServicesBaseUI pointer for managed code, either owning it or following it
 * through a weak link. The constructor fills one of two fields. getValidObject prefers the owned
 * pointer, otherwise resolves the weak link, and throws InvalidObjectExceptionProxy when neither
 * yields an object. An explicit Dispose destroys the owned object at once and then releases the
 * weak link. The finalizer instead defers the owned object to the hospice, or frees it directly
 * while the proxy system is shutting down.
 */
using System;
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

namespace Autodesk.Revit.Proxy
{
// class AdWebServicesBaseUIProxy

internal unsafe partial class AdWebServicesBaseUIProxy : IDisposable
{
    /// <summary>
    /// Weak link for a borrowed object. It is created in every constructor call, so Dispose(true)
    /// can release it without a null check.
    /// </summary>
    protected readonly AdWebServicesBaseUIWeakReference m_wpRefObject;
    protected AdWebServicesBaseUI* m_pOwnedObject;
    #region Methods

    /// <summary>
    /// owned picks the field. When true, the pointer goes to m_pOwnedObject and the weak link stays
    /// unassigned. When false, the link tracks the object and m_pOwnedObject stays null.
    /// </summary>
    internal AdWebServicesBaseUIProxy( IntPtr pObject, bool owned )
    {
        m_wpRefObject = new AdWebServicesBaseUIWeakReference();
        if (owned)
            m_pOwnedObject = (AdWebServicesBaseUI*)pObject.ToPointer();
        else
            m_wpRefObject.assign( (AdWebServicesBaseUI*)pObject.ToPointer() );
    }

    /// <summary>
    /// Only an owned object is freed here. Explicit disposal destroys and deletes it at once. From
    /// the finalizer it is queued on the hospice of the current process instance when one exists,
    /// or deleted directly during proxy shutdown. The field is cleared afterwards, so a second call
    /// finds null and does nothing.
    /// </summary>
    internal virtual void ReleaseUnmanagedResources( bool disposing )
    {
        {AdWebServicesBaseUI* pInstance = m_pOwnedObject;
        if (pInstance != null)
        {
            if (disposing)
            {
                AdWebServicesBaseUI* pToDelete = pInstance;
                Module1.destroyAdWebServicesBaseUI(pToDelete);
                Module1.delete( (void*)pToDelete, 8ul );
            }
            else if (Module1.GetInstanceForProcessAndAppDomain() != null)
                Module1.addObjectForLaterDeletion( Module1.getHospice( Module1.GetInstanceForProcessAndAppDomain() ), m_pOwnedObject );
            else if (Module1.ProxySystemIsShuttingDown())
            {
                AdWebServicesBaseUI* pToDelete = m_pOwnedObject;
                if (pToDelete != null)
                {
                    Module1.destroyAdWebServicesBaseUI(pToDelete);
                    Module1.delete( (void*)pToDelete, 8ul );
                }
            }

            m_pOwnedObject = null;
        }}
    }

    ~AdWebServicesBaseUIProxy()
    {
        Dispose( false );
    }

    /// <summary>
    /// The finally block releases the weak link even if freeing the owned object throws. The
    /// finalizer path leaves the link alone, because the link object has its own finalizer.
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
        // Keeps the proxy reachable until disposal has finished, so its finalizer cannot run
        // partway through.
        GC.KeepAlive( this );
    }
    #endregion

    #region Properties
    public bool IsValidObject
    {
        get
        {
            bool bRet;
            // An owned object counts as valid without asking native code. A borrowed one is valid
            // only while its weak link still resolves to a non-null object.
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
    /// The owned pointer wins. A borrowed object is resolved and validated through the weak link. A
    /// null result raises InvalidObjectExceptionProxy instead of passing a null pointer on to
    /// native calls.
    /// </summary>
    protected AdWebServicesBaseUI* getValidObject()
    {
        AdWebServicesBaseUI* pRet;
        AdWebServicesBaseUI* pOwned = m_pOwnedObject;
        if (pOwned != null)
           pRet = pOwned;
        else
           pRet = m_wpRefObject.getValidPtr();

        if (pRet == null)
            throw new InvalidObjectExceptionProxy( new FunctionIdProxy( "F:\\Ship_4_0\\2027_px64\\Source\\Revit\\DesktopMFCAPI\\gensrc\\APIAdWebServicesBaseUIProxy.cpp", 158, "Autodesk::Revit::Proxy::AdWebServicesBaseUIProxy::getValidObject" ), "Cannot access disposed object of type AdWebServicesBaseUI." );

        GC.KeepAlive( this );
        return pRet;
    }

    internal AdWebServicesBaseUI* getNativeObjectAsAdWebServicesBaseUI()
    {
        return getValidObject();
    }

    #endregion 

}
}
