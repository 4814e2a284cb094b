/*
 * Keeps a weak native link to a ProjectBrowserItemInfo object and answers whether that object is
 * still reachable. A caller calls assign to link the object, then isValid or getValidPtr to read
 * it, and finally Dispose. The finalizer covers instances that are never disposed.
 * deleteWeakPointer is the single exit for the link, and it always leaves the field null.
 */
using System;
using Autodesk.Revit.Proxy.Exceptions;

namespace Autodesk.Revit
{
    internal unsafe class ProjectBrowserItemInfoWeakReference : IDisposable
    {
        /// <summary>
        /// Non-null only between an assign and the next deletion.
        /// </summary>
        private ProjectBrowserItemInfoWeakPointer* m_weakPtr;
        #region Construction and disposal
        #region Disposal methods
        /// <summary>
        /// Member of IDisposable
        /// Standard dispose method. May be called by finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Disposal and finalization do the same thing: free the link.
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
            // A native failure in the delete does not stop the field from being cleared.
            try
            {
                if (null != m_weakPtr)
                {
                    Module1.DeleteProjectBrowserItemInfoWeakPointer(m_weakPtr, 1u);
                }
            }
            finally
            {
                // A second deletion sees null and skips the native call.
                m_weakPtr= null;
            }
        }

        /// <summary>
        /// Standard dispose method. This is the one that should be called explicitly.
        /// </summary>
        public void Dispose()
        {
            // Frees the link first, then suppresses finalization.
            Dispose(true);
            // avoid finalization.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Runs only if Dispose was skipped, and frees the link through the same path.
        /// </summary>
        ~ProjectBrowserItemInfoWeakReference()
        {
            Dispose(false);
        }
        #endregion // Disposal methods

        #region ValidPtr methods

        internal void assign(ProjectBrowserItemInfo* pObject)
        {
            // Dropping the previous link keeps only one link alive per instance.
            deleteWeakPointer();
            ProjectBrowserItemInfoWeakPointer* pNewLink = (ProjectBrowserItemInfoWeakPointer*)Module1.@new(8ul);
            // Links through the object's ReferenceableClass base; a null object produces a link
            // with no target.
            ReferenceableClass* pBaseObject = null != pObject ? Module1.getReferenceableClass((ReferenceableClass*)pObject) : null;
            Module1.constructProxyLink((ProxyLink*)pNewLink, pBaseObject);
            m_weakPtr = pNewLink;
        }

        internal bool isValid()
        {
            // False if there is no link or if the linked object is gone.
            bool retval = null != m_weakPtr && null != Module1.getLinkedObject((ProxyLink*)m_weakPtr);
            GC.KeepAlive(this);
            return retval;
        }

        internal ProjectBrowserItemInfo* getValidPtr()
        {
            // The link is checked before getLinkedObject reads it.
            Module1.validateManagedInstance(m_weakPtr);
            ProjectBrowserItemInfo* retval = (ProjectBrowserItemInfo*)(Module1.getLinkedObject((ProxyLink*)m_weakPtr));
            // The resolved pointer is checked; the proxy treats a null result as a disposed
            // object.
            Module1.validateNativeInstance(retval);
            GC.KeepAlive(this);
            return retval;
        }

        #endregion
        #endregion
    }
}
