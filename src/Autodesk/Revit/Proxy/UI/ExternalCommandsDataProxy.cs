/*
 * Wraps a native ExternalCommandsData object in one of two modes, chosen at construction. An owned
 * object is held directly and deleted by this proxy, while an unowned object is reached through a
 * weak reference and never deleted here. On explicit Dispose, an owned object is destroyed
 * immediately and the weak reference is then disposed. From the finalizer, an owned object is
 * passed to a discarded-objects hospice when master data exists, or destroyed during the restart
 * waiting period. Reads go through getValidObject, which prefers the owned pointer and throws
 * InvalidObjectExceptionProxy when nothing resolves.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Proxy.UI
{
    internal unsafe partial class ExternalCommandsDataProxy : IDisposable
    {
        /// <summary>
        /// Always created, even when the proxy owns its object; in that case it simply holds no
        /// link.
        /// </summary>
        protected readonly ExternalCommandsDataWeakReference m_wpRefObject;
        /// <summary>
        /// Non-null only while this proxy owns a native object that it must delete.
        /// </summary>
        protected ExternalCommandsData* m_pOwnedObject = null;

        #region Construction and disposal

        internal ExternalCommandsDataProxy(ExternalCommandsData* pObject, bool owned)
        {
            m_wpRefObject = new ExternalCommandsDataWeakReference();
            // The owned flag decides who deletes the object. When it is true,
            // ReleaseUnmanagedResources deletes the object; when it is false, only a weak link is
            // kept.
            if (owned)
            {
                m_pOwnedObject = pObject;
            }
            else
            {
                // An unowned object is never stored directly; every later read re-resolves it
                // through the link.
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
                    // Called inside the try so that finalization is suppressed before the weak
                    // reference is disposed in the finally.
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
                // The weak reference is not touched here; its own finalizer frees its link.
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

        ~ExternalCommandsDataProxy()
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
            // A non-owning proxy, or one that has already released its object, skips all of this.
            if (null != m_pOwnedObject)
            {
                if (disposing)
                {
                    // Delete.
                    Module1.destroyExternalCommandsData(m_pOwnedObject);
                    // The object is destroyed first and its storage freed second, so nothing
                    // touches it after it is freed.
                    Module1.delete(m_pOwnedObject, 8ul);
                }
                else
                {
                    // Master data is looked up again for the hospice. The object is queued for
                    // later deletion rather than freed on the finalizer thread.
                    if (null != Module1.getMasterDataForThisDomain())
                    {
                        // hospice available.
                        Module1.addObjectForLaterDeletion(Module1.getDiscardedObjectsHospice(Module1.getMasterDataForThisDomain()), m_pOwnedObject);
                    }
                    else if (Module1.isWaitingPeriodForRestart())
                    {
                        // Delete.
                        Module1.destroyExternalCommandsData(m_pOwnedObject);
                        // With no master data, deletion happens only during the restart waiting
                        // period. Otherwise the object is left in place and only the pointer is
                        // cleared below.
                        Module1.delete(m_pOwnedObject, 8ul);
                    }
                }

                // Cleared on every path, so a second release does nothing.
                m_pOwnedObject = null;
            }
        }
        #endregion

        #region ValidPtr methods
        public bool IsValidObject
        {
            get 
            {
                // Ownership alone counts as valid, and no native call is made.
                if (null != m_pOwnedObject)
                {
                    return true;
                }
                bool retVal = m_wpRefObject.isValid();
                GC.KeepAlive(this);
                return retVal;
            }
        }
        /// <summary>
        /// Get the ValidPtr for this object.
        /// </summary>
        protected ExternalCommandsData* getValidObject()
        {
            // The owned pointer wins. Only an unowned proxy consults the weak link, which can
            // resolve to null once the object is gone.
            ExternalCommandsData* retVal = m_pOwnedObject != null ? m_pOwnedObject : m_wpRefObject.getValidPtr();
            if (null == retVal)
            {
                string message = "Cannot access disposed object of type ExternalCommandsData.";
                // The message names the wrapped type, and the FunctionIdProxy identifies this
                // method as the source of the error.
                throw new InvalidObjectExceptionProxy(new FunctionIdProxy("F:\\Ship_4_0\\2027_px64\\Source\\Revit\\DesktopMFCAPI\\gensrc\\APIExternalCommandsDataProxy.cpp", 171, "Autodesk::Revit::Proxy::UI::ExternalCommandsDataProxy::getValidObject"), message);
            }
            GC.KeepAlive(this);
            return retVal;
        }
        #endregion
        /// <summary>
        /// Returns the native object.
        /// </summary>
        internal ExternalCommandsData* getNativeObjectAsExternalCommandsData()
        {
            // Same checks and the same exception as getValidObject; this method just exposes them
            // internally.
            return getValidObject();
        }
    }
}
