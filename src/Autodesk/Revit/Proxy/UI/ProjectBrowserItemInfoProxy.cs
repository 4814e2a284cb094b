using System;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Proxy.UI
{
    internal unsafe class ProjectBrowserItemInfoProxy : IDisposable
    {
        protected ProjectBrowserItemInfo* m_pOwnedObject;
        #region Construction and disposal

        /// <summary>
        /// The proxy always owns the object it wraps.
        /// </summary>
        internal ProjectBrowserItemInfoProxy(ProjectBrowserItemInfo* pObject)
        {
            m_pOwnedObject = pObject;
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
                ReleaseUnmanagedResources(true);
                GC.SuppressFinalize(this);
            }
            else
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

        ~ProjectBrowserItemInfoProxy()
        {
            Dispose(false);
        }

        #endregion // Disposal methods

        /// <summary>
        /// Deletes the wrapped object.
        /// this does not use the WeakPtr thing.
        /// </summary>
        internal virtual void ReleaseUnmanagedResources(bool disposing)
        {
            if (null != m_pOwnedObject)
            {
                if (disposing)
                {
                    Module1.delete(m_pOwnedObject, 8ul);
                }
                else if (null != Module1.getMasterDataForThisDomain())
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
                    Module1.delete(m_pOwnedObject, 8ul);
                }

                m_pOwnedObject = null;
            }
        }
        #endregion

        /// <summary>
        /// Gets the valid object pointer.
        /// </summary>
        protected ProjectBrowserItemInfo* getValidObject()
        {
            ProjectBrowserItemInfo* retVal = m_pOwnedObject;
            if (null == retVal)
            {
                string message = "Cannot access disposed object of type ProjectBrowserItemInfo.";
                throw new InvalidObjectExceptionProxy(new FunctionIdProxy("F:\\Ship_4_0\\2027_px64\\Source\\Revit\\DesktopMFCAPI\\gensrc\\APIProjectBrowserProxy.cpp", 221, "Autodesk::Revit::Proxy::UI::ProjectBrowserItemInfoProxy::getValidObject"), message);
            }
            return retVal;
        }

        /// <summary>
        /// returns the valid object pointer. This is the same as getValidObject.
        /// </summary>
        /// <returns>The pointer</returns>
        internal ProjectBrowserItemInfo* getNativeObjectAsProjectBrowserItemInfo()
        {
            return getValidObject();
        }
    }
}
