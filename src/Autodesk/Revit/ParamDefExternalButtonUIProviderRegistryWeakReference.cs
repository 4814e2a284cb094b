/*
 * Provides a weak native link to a ParamDefExternalButtonUIProviderRegistry for a proxy that
 * observes the registry without owning it. assign builds the link, isValid reports whether the
 * registry can still be reached, and getValidPtr returns the registry pointer after checks. The
 * link pointer is the only shared state, and deleteWeakPointer frees it. Dispose and the finalizer
 * both call deleteWeakPointer, and it nulls the field whatever happens, so the link is freed at
 * most once.
 */
using System;
using Autodesk.Revit.Proxy.Exceptions;

namespace Autodesk.Revit
{
    internal unsafe class ParamDefExternalButtonUIProviderRegistryWeakReference : IDisposable
    {
        /// <summary>
        /// Link owned by this instance. It is null before assign and after deletion.
        /// </summary>
        private ParamDefExternalButtonUIProviderRegistryWeakPointer* m_weakPtr;
        #region Construction and disposal
        #region Disposal methods
        /// <summary>
        /// Member of IDisposable
        /// Standard dispose method. May be called by finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The disposing flag changes nothing here, because there are no managed members to
            // release separately.
            if (disposing)      // my dispose() is called
            {
                deleteWeakPointer();
            }
            else           // I'm in the finalizer
            {
                deleteWeakPointer();
            }
        }

        /// <summary>
        /// dispose implementation for both manually and automatic dispose calls.
        /// </summary>
        private void deleteWeakPointer()
        {
            // Only a non-null link is passed to the native delete.
            try
            {
                if (null != m_weakPtr)
                {
                    Module1.DeleteParamDefExternalButtonUIProviderRegistryWeakPointer(m_weakPtr, 1u);
                }
            }
            finally
            {
                // Clearing the field in finally keeps a throwing delete from leaving a stale
                // pointer behind.
                m_weakPtr= null;
            }
        }

        /// <summary>
        /// Standard dispose method. This is the one that should be called explicitly.
        /// </summary>
        public void Dispose()
        {
            // Releases the link before finalization is suppressed.
            Dispose(true);
            // avoid finalization.
            GC.SuppressFinalize(this);
            // Stops the runtime from finalizing this instance while Dispose(true) is still
            // running.
            GC.KeepAlive(this);
        }

        ~ParamDefExternalButtonUIProviderRegistryWeakReference()
        {
            Dispose(false);
        }
        #endregion // Disposal methods

        #region ValidPtr methods

        internal void assign(ParamDefExternalButtonUIProviderRegistry* pObject)
        {
            // Replaces any current link; without this step the earlier link would be lost but
            // still allocated.
            deleteWeakPointer();
            // The link is allocated here but is not yet a link; constructProxyLink initialises it
            // two steps later.
            ParamDefExternalButtonUIProviderRegistryWeakPointer* pNewLink = (ParamDefExternalButtonUIProviderRegistryWeakPointer*)Module1.@new(8ul);
            ReferenceableClass* pBaseObject = null != pObject ? Module1.getReferenceableClass((ReferenceableClass*)pObject) : null;
            // Links to the registry's ReferenceableClass base, or to null when no registry was
            // passed.
            Module1.constructProxyLink((ProxyLink*)pNewLink, pBaseObject);
            // The field is set only after construction completes, so it never points at a
            // half-built link.
            m_weakPtr = pNewLink;
        }

        internal bool isValid()
        {
            // With no link this returns false without calling into native code.
            bool retval = null != m_weakPtr && null != Module1.getLinkedObject((ProxyLink*)m_weakPtr);
            GC.KeepAlive(this);
            return retval;
        }

        internal ParamDefExternalButtonUIProviderRegistry* getValidPtr()
        {
            // Both the link and the resolved pointer go through Module1 validation before return.
            Module1.validateManagedInstance(m_weakPtr);
            ParamDefExternalButtonUIProviderRegistry* retval = (ParamDefExternalButtonUIProviderRegistry*)(Module1.getLinkedObject((ProxyLink*)m_weakPtr));
            Module1.validateNativeInstance(retval);
            // The GC.KeepAlive calls in these read methods keep this instance alive until the
            // native read is done.
            GC.KeepAlive(this);
            return retval;
        }

        #endregion
        #endregion
    }
}
