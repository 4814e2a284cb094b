/*
 * Holds a native weak link to an IParamDefExternalButtonUIProvider, for the wrapper that does not
 * own that provider. assign creates the link, getValidPtr resolves it to the provider, and
 * deleteWeakPointer frees it. Explicit disposal and finalization both free the link the same way.
 * No validity query is offered here, so callers learn about a dead target only through
 * getValidPtr.
 */
using System;
using Autodesk.Revit.Proxy.Exceptions;

namespace Autodesk.Revit
{
    internal unsafe class IParamDefExternalButtonUIProviderWeakReference : IDisposable
    {
        /// <summary>
        /// Owned link. It is null before assign and after deletion.
        /// </summary>
        private IParamDefExternalButtonUIProviderWeakPointer* m_weakPtr;

        #region Construction and disposal

        #region Disposal methods
        /// <summary>
        /// Member of IDisposable
        /// Standard dispose method. May be called by finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Same work on both paths, so finalization alone is enough to free the link.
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
            // The null check makes deletion a no-op when nothing was ever assigned.
            try
            {
                if (null != m_weakPtr)
                {
                    Module1.DeleteIParamDefExternalButtonUIProviderWeakPointer(m_weakPtr, 1u);
                }
            }
            finally
            {
                // Nulled in finally, so a failed native delete still leaves no dangling link in
                // the field.
                m_weakPtr= null;
            }
        }
        #endregion // Disposal methods

        #region ValidPtr methods

        internal void assign(IParamDefExternalButtonUIProvider* pObject)
        {
            // Any earlier link is freed before the new one is built.
            deleteWeakPointer();
            IParamDefExternalButtonUIProviderWeakPointer* pNewLink = (IParamDefExternalButtonUIProviderWeakPointer*)Module1.@new(8ul);
            // For a non-null target, its ReferenceableClass base is what the link tracks; a null
            // target yields a link to nothing.
            ReferenceableClass* pBaseObject = null != pObject ? Module1.getReferenceableClass((ReferenceableClass*)pObject) : null;
            Module1.constructProxyLink((ProxyLink*)pNewLink, pBaseObject);
            m_weakPtr = pNewLink;
        }

        /// <summary>
        /// Resolves the link to the provider. The result can be null, which the wrapper's
        /// getValidObject reports as a disposed object.
        /// </summary>
        internal IParamDefExternalButtonUIProvider* getValidPtr()
        {
            // The managed-side link is checked before it is read.
            Module1.validateManagedInstance(m_weakPtr);
            IParamDefExternalButtonUIProvider* retval = (IParamDefExternalButtonUIProvider*)(Module1.getLinkedObject((ProxyLink*)m_weakPtr));
            // The resolved provider pointer is checked before it is handed back.
            Module1.validateNativeInstance(retval);
            GC.KeepAlive(this);
            return retval;
        }


        #endregion
        /// <summary>
        /// Standard dispose method. This is the one that should be called explicitly.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // avoid finalization.
            GC.SuppressFinalize(this);
            // Keeps this instance reachable for the whole Dispose call.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Reached only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~IParamDefExternalButtonUIProviderWeakReference()
        {
            Dispose(false);
        }
        #endregion
    }
}
