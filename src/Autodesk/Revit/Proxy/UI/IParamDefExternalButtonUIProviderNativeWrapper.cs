/*
 * Exposes a native IParamDefExternalButtonUIProvider through the managed
 * IParamDefExternalButtonUIProviderBase interface. The provider is either owned, and then deleted
 * by this wrapper, or reached through a weak reference. Each interface method resolves the native
 * pointer with getValidObject, converts arguments or results between managed and native forms with
 * Module1 helpers, and keeps the wrapper alive until the native call returns. Disposal deletes an
 * owned provider immediately. Finalization queues it in the hospice when master data exists, or
 * deletes it during the restart waiting period.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Proxy.UI
{
    /// <summary>
    /// public interface wrapper class.
    /// </summary>
    internal unsafe partial class IParamDefExternalButtonUIProviderNativeWrapper : IParamDefExternalButtonUIProviderBase, IDisposable
    {
        readonly private IParamDefExternalButtonUIProviderWeakReference m_wpRefObject;
        /// <summary>
        /// Set only when the wrapper owns the provider, and cleared once the provider is released.
        /// </summary>
        private IParamDefExternalButtonUIProvider* m_pOwnedObject;

        internal IParamDefExternalButtonUIProviderNativeWrapper(IParamDefExternalButtonUIProvider* pObject, bool owned)
        {
            m_wpRefObject = new IParamDefExternalButtonUIProviderWeakReference();
            // Ownership is fixed here. Only an owned provider is ever deleted by this wrapper.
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
                    m_wpRefObject.Dispose();
                }
            }
            else            // I'm in the finalizer
            {
                // The weak reference is not disposed on this path.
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

        ~IParamDefExternalButtonUIProviderNativeWrapper()
        {
            Dispose(false);
        }

        #endregion // Disposal methods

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
                    // A single call here both tears down and frees the provider, unlike the
                    // destroy-then-delete pair used for other wrapped types.
                    Module1.deleteParamDefExternalButtonUIProvider(m_pOwnedObject);
                }
                else if (null != Module1.getMasterDataForThisDomain())
                {
                    // hospice available.
                    Module1.addObjectForLaterDeletion(Module1.getDiscardedObjectsHospice(Module1.getMasterDataForThisDomain()), m_pOwnedObject);
                }
                else if (Module1.isWaitingPeriodForRestart())
                {
                    // Reached only with no master data and during the restart waiting period. In
                    // any other case the provider is left as is.
                    Module1.deleteParamDefExternalButtonUIProvider(m_pOwnedObject);
                }

                // Reset on every path so the provider is never released twice.
                m_pOwnedObject = null;
            }
        }
        #endregion

        #region Interface methods
        public bool OnClickedButton(Autodesk.Revit.Proxy.DB.DocumentProxy aDoc, Autodesk.Revit.Proxy.DB.ElementIdProxy elemId, Autodesk.Revit.Proxy.DB.ElementIdProxy paramId)
        {
            ADocument* pDoc = null;
            ElementId nativeElemId = default;
            ElementId nativeParamId = default;
            // The document and both ids are converted into native locals before the call, and
            // those locals live on this stack frame.
            Module1.WriteDocument(ref aDoc, &pDoc, default, default);
            Module1.WriteElementId(elemId, &nativeElemId, default, default);
            Module1.WriteElementId(paramId, &nativeParamId, default, default);
            // getValidObject runs after the arguments are converted, so a disposed wrapper throws
            // only at this point.
            bool retVal = Module1.OnClickedButton(getValidObject(), pDoc, &nativeElemId, &nativeParamId);
            GC.KeepAlive(this);
            return retVal;
        }

        public Autodesk.Revit.Proxy.DB.UpdaterIdProxy GetProviderId()
        {
            Autodesk.Revit.Proxy.DB.UpdaterIdProxy retVal = null;
            // The native id is converted into a new UpdaterIdProxy; it stays null if the reader
            // sets nothing.
            Module1.ReadUpdaterId(Module1.GetProviderId(getValidObject()), ref retVal, default);
            GC.KeepAlive(this);
            return retVal;
        }

        public string GetProviderName()
        {
            AString name = default;
            string retVal = null;
            // Fills a native string owned by this method; it is copied to a managed string below.
            Module1.GetProviderName(getValidObject(), &name);
            try
            {
                Module1.ReadNativeString(&name, ref retVal, default);
            }
            finally
            {
                // Runs in finally, so the native string is destroyed even if reading it throws.
                Module1.DestroyNativeString(&name);
            }
            GC.KeepAlive(this);
            return retVal;
        }
        #endregion

        #region ValidPtr methods
        /// <summary>
        /// Get the ValidPtr for this object.
        /// </summary>
        protected IParamDefExternalButtonUIProvider* getValidObject()
        {
            // Prefers the owned pointer. Otherwise it resolves the weak link, and the result can
            // be null once the provider is gone.
            IParamDefExternalButtonUIProvider* retVal = m_pOwnedObject != null ? m_pOwnedObject : m_wpRefObject.getValidPtr();
            if (null == retVal)
            {
                string message = "Cannot access disposed object of type IParamDefExternalButtonUIProvider.";
                throw new InvalidObjectExceptionProxy(new FunctionIdProxy("F:\\Ship_4_0\\2027_px64\\Source\\Revit\\DesktopMFCAPI\\gensrc\\APIParamDefExternalButtonUIProviderProxy.cpp", 321, "Autodesk::Revit::Proxy::UI::IParamDefExternalButtonUIProviderNativeWrapper::getValidObject"), message);
            }
            GC.KeepAlive(this);
            return retVal;
        }
        #endregion
        /// <summary>
        /// Returns m_pOwnedObject if not null or retrieves the native object.
        /// </summary>
        internal IParamDefExternalButtonUIProvider* getNativeObjectAsIParamDefExternalButtonUIProvider()
        {
            // Every call is checked for validity, so a disposed wrapper throws
            // InvalidObjectExceptionProxy instead of returning null.
            return getValidObject();
        }
    }
}
