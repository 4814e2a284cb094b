using System;
using System.Windows.Forms;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.DB.Events;
using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.Proxy.UI.Events
{
    internal class IdlingEventArgsProxy : RevitAPIPreEventArgsProxy
    {
        #region Private Construction and disposal

        #region Disposal methods

        /// <summary>
        /// Member of IDisposable
        /// Standard dispose method. May be called by finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)      // my dispose() is called
                {
                    ReleaseUnmanagedResources(true);
                    GC.SuppressFinalize(this);
                }
                else            // I'm in the finalizer
                {
                    ReleaseUnmanagedResources(false);
                }
            }
            finally
            {
                // release managed resources. this class has none.
                base.Dispose(disposing);
            }
        }
        #endregion // Disposal methods
        #endregion

        #region Release resources method
        internal virtual void ReleaseUnmanagedResources(bool disposing)
        {
        }
        #endregion
    }

}
