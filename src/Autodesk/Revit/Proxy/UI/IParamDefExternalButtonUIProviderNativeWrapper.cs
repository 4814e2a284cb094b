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
        private IParamDefExternalButtonUIProvider* m_pOwnedObject;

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

        #region ValidPtr methods
        /// <summary>
        /// Get the ValidPtr for this object.
        /// </summary>
        protected IParamDefExternalButtonUIProvider* getValidObject()
        {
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
            return getValidObject();
        }
    }
}
