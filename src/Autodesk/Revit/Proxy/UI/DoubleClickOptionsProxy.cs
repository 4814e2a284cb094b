using System;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Proxy.UI
{
    internal unsafe class DoubleClickOptionsProxy : IDisposable
    {
        protected readonly DoubleClickOptionsWeakReference m_wpRefObject;
        protected DoubleClickOptions* m_pOwnedObject = null;

        #region Construction and disposal

        internal DoubleClickOptionsProxy(DoubleClickOptions* pObject, bool owned)
        {
            m_wpRefObject = new DoubleClickOptionsWeakReference();
            if (owned)
            {
                m_pOwnedObject = pObject;
            }
            else
            {
                m_wpRefObject.assign(pObject);
            }
        }

        #region Disposal methods
        /// <summary>
        /// Member of IDisposable
        /// Standard dispose method. May be called by finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)      // my dispose() is called
            {
                try
                {
                    ReleaseUnmanagedResources(true);
                    GC.SuppressFinalize(this);
                }
                finally
                {
                    // release managed resources.
                    m_wpRefObject.Dispose();
                }
            }
            else            // I'm in the finalizer
            {
                ReleaseUnmanagedResources(false);
            }
        }

        /// <summary>
        /// Standard dispose method. This is the one that should be called explicitly.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // avoid finalization.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        ~DoubleClickOptionsProxy()
        {
            Dispose(false);
        }
        #endregion // Disposal methods
        #endregion

        #region Release resources method
        /// <summary>
        /// Deletes the wrapped object if this wrapper owns it.
        /// </summary>
        internal virtual void ReleaseUnmanagedResources(bool disposing)
        {
            if (null != m_pOwnedObject)
            {
                if (disposing)
                {
                    // Delete.
                    Module1.destroyDoubleClickOptions(m_pOwnedObject);
                    Module1.delete(m_pOwnedObject, 32ul);
                }
                else
                {
                    if (null != Module1.getMasterDataForThisDomain())
                    {
                        // hospice available.
                        // if hospice above is valid, meaning we are ready for proper unmanaged disposal
                        // this check is required for processes
                        // where managed heap did not have chance to get fill in before it was decided that
                        // it is time to init final shutdown, hoewerver somewhere out there there's a plugin(DESIT-33903)
                        Module1.addObjectForLaterDeletion(Module1.getDiscardedObjectsHospice(Module1.getMasterDataForThisDomain()), m_pOwnedObject);
                    }
                    else if (Module1.isWaitingPeriodForRestart())
                    {
                        // Delete.
                        if (null != m_pOwnedObject)
                        {
                            Module1.destroyDoubleClickOptions(m_pOwnedObject);
                            Module1.delete(m_pOwnedObject, 32ul);
                        }
                    }
                }

                m_pOwnedObject = null;
            }
        }
        #endregion

        #region ValidPtr methods
        public bool IsValidObject
        {
            get 
            {
                bool retVal = null != m_pOwnedObject ? true : m_wpRefObject.isValid();
                GC.KeepAlive(this);
                return retVal;
            }
        }
        /// <summary>
        /// Get the ValidPtr for this object.
        /// </summary>
        protected DoubleClickOptions* getValidObject()
        {
            DoubleClickOptions* retVal = m_pOwnedObject != null ? m_pOwnedObject : m_wpRefObject.getValidPtr();
            if (null == retVal)
            {
                string message = "Cannot access disposed object of type DoubleClickOptions.";
                throw new InvalidObjectExceptionProxy(new FunctionIdProxy("F:\\Ship_4_0\\2027_px64\\Source\\Revit\\DesktopMFCAPI\\gensrc\\APIDoubleClickOptionsProxy.cpp", 149, "Autodesk::Revit::Proxy::UI::DoubleClickOptionsProxy::getValidObject"), message);
            }
            GC.KeepAlive(this);
            return retVal;
        }
        #endregion
        /// <summary>
        /// Returns the native object.
        /// </summary>
        internal DoubleClickOptions* getNativeObjectAsDoubleClickOptions()
        {
            return getValidObject();
        }
    }
}
