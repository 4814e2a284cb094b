/*
 * Wraps native notification and web-service objects in managed classes. AToastNotificationProxy
 * either owns a native object outright or reaches one through an AToastNotificationWeakReference,
 * and looks up whichever source is available on every use. Each weak reference keeps one native link
 * pointer: assign creates it, getValidPtr resolves and checks it, and deleteWeakPointer deletes
 * it. Both the Dispose and finalizer paths call deleteWeakPointer. Ownership decides how memory is
 * released: owned objects are destroyed directly; the weak references delete only their link.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.Exceptions;

namespace std
{
    [NativeCppClass]
    struct IteratorState
    {
        /// <summary>
        /// Does nothing; no state passes between the two markers.
        /// </summary>
        [SpecialName]
        public static unsafe void AssignFrom(IteratorState* _Val1, IteratorState* _Val2) { }
    };
}


namespace Autodesk.Revit.Proxy.UI
{
    class AToastNotificationProxy : IDisposable
    {
        /// <summary>
        /// Weak link that is used whenever m_pOwnedObject is null.
        /// </summary>
        protected readonly AToastNotificationWeakReference m_wpRefObject;

        /// <summary>
        /// Native object this proxy owns and must free; it is null when the proxy reaches its
        /// object only through m_wpRefObject or has already released it.
        /// </summary>
        unsafe protected AToastNotification* m_pOwnedObject;

        unsafe internal AToastNotificationProxy(AToastNotification* pObject, [MarshalAs(UnmanagedType.U1)] bool owned)
        {
            m_wpRefObject = new AToastNotificationWeakReference();
            if (owned)
            {
                m_pOwnedObject = pObject;
            }
            else
            {
                m_wpRefObject.assign(pObject);
            }
        }

        /// <summary>
        /// Deterministic path: frees the owned object and then suppresses finalization.
        /// </summary>
        private void MyDestructor()
        {
            ReleaseUnmanagedResources(true);
            System.GC.SuppressFinalize(this);
        }

        ~AToastNotificationProxy()
        {
            ReleaseUnmanagedResources(false);
        }

        /// <summary>
        /// Release depends on the caller. During Dispose, the object is destroyed with
        /// destroyAToastNotification and freed as a 72-byte block. On the finalizer path, it is handed
        /// to the hospice from getDiscardedObjectsHospice when getMasterDataForThisDomain() is
        /// non-null; otherwise it is freed directly, but only if isWaitingPeriodForRestart() is true. The
        /// field is cleared in every case, so a second call does nothing.
        /// </summary>
        virtual unsafe internal void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            AToastNotification* toDelete;
            AToastNotification* toAdd;
            if (m_pOwnedObject != null)
            {
                if (disposing)
                {
                    toDelete = m_pOwnedObject;
                    Module1.destroyAToastNotification(toDelete);
                    Module1.delete(toDelete, 72);
                }
                else if (Module1.getMasterDataForThisDomain() != null)
                {
                    DiscardedObjectsHospice* hospice = Module1.getDiscardedObjectsHospice(Module1.getMasterDataForThisDomain());
                    toAdd = m_pOwnedObject;
                    Module1.addObjectForLaterDeletion(hospice, toAdd);
                }
                else if (Module1.isWaitingPeriodForRestart())
                {
                    toDelete = m_pOwnedObject;
                    if (toDelete != null)
                    {
                        Module1.destroyAToastNotification(toDelete);
                        Module1.delete(toDelete, 72);
                    }
                }

                m_pOwnedObject = null;
            }
        }

        unsafe public bool IsValidObject
        {
            get
            {
                // An owned object counts as valid without a check; otherwise the weak handle
                // decides. KeepAlive keeps this proxy from being finalized, and its object
                // released, before the check finishes.
                bool isValid = (m_pOwnedObject != null) ? true : m_wpRefObject.isValid();
                System.GC.KeepAlive(this);
                return isValid;
            }
        }

        unsafe protected AToastNotification* getValidObject()
        {
            AToastNotification* pFoundPtr;
            AToastNotification* pOwnedObject;
            pOwnedObject = m_pOwnedObject;
            if (pOwnedObject != null)
            {
                pFoundPtr = pOwnedObject;
            }
            else
            {
                pFoundPtr = m_wpRefObject.getValidPtr();
            }
            // Null means both sources are gone, so callers get InvalidObjectExceptionProxy instead
            // of a null pointer.
            if (pFoundPtr == null)
            {
                String message;
                message = "Cannot access disposed object of type AToastNotification.";
                throw new InvalidObjectExceptionProxy(
                    new FunctionIdProxy(
                        "F:\\Ship_4_0\\2027_px64\\Source\\Revit\\DesktopMFCAPI\\gensrc\\APIAToastNotificationProxy.cpp",
                        300,
                        "Autodesk::Revit::Proxy::UI::AToastNotificationProxy::getValidObject"),
                    message);
            }
            System.GC.KeepAlive(this);
            return pFoundPtr;
        }

        internal unsafe AToastNotification* getNativeObjectAsAToastNotification()
        {
            return getValidObject();
        }

        virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // Releases the owned object first; the finally makes sure the weak handle is
                // disposed even if that release throws. On the finalizer path only the owned
                // object is released, and m_wpRefObject is not touched.
                try
                {
                    MyDestructor();
                }
                finally
                {
                    ((IDisposable)m_wpRefObject).Dispose();
                }
            }
            else
            {
                ReleaseUnmanagedResources(false);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}

namespace Autodesk.Revit
{
    class AToastNotificationWeakReference : IDisposable
    {
        unsafe private ToastNotificationLink* m_weakPtr;

        unsafe internal AToastNotificationWeakReference()
        {
            m_weakPtr = default;
        }

        private void MyDestructor()
        {
            deleteWeakPointer();
        }

        ~AToastNotificationWeakReference()
        {
            deleteWeakPointer();
        }

        unsafe internal void assign(AToastNotification* pObject)
        {
            deleteWeakPointer();
            ToastNotificationLink* pWeakPtr;
            pWeakPtr = (ToastNotificationLink*)Module1.@new(8);
            {
                bool completed;
                completed = false;
                ToastNotificationLink* returnValue;
                try
                {
                    if (pWeakPtr != null)
                    {
                        ReferenceableClass* convertedInput;
                        if (pObject != null)
                        {
                            // A null object skips getReferenceableClass, and null is passed on to
                            // constructProxyLink.
                            convertedInput = Module1.getReferenceableClass((ReferenceableClass*)pObject);
                        }
                        else
                        {
                            convertedInput = null;
                        }
                        Module1.constructProxyLink((ProxyLink*)pWeakPtr, convertedInput);
                        returnValue = pWeakPtr;
                        completed = true;
                    }
                    else
                    {
                        returnValue = null;
                        completed = true;
                    }
                }
                finally
                {
                    if (!completed)
                    {
                        Module1.delete(pWeakPtr, 8);
                    }
                }
                m_weakPtr = returnValue;
            }
        }

        unsafe internal AToastNotification* getValidPtr()
        {
            // Checks the link, resolves it with getObjectDangerous to the native object, then checks
            // that result, so a dead link or object is reported rather than returned.
            Module1.validateManagedInstance(m_weakPtr);
            AToastNotification* basePtr;
            basePtr = (AToastNotification*)Module1.getObjectDangerous((ProxyLink*)m_weakPtr);
            Module1.validateNativeInstance(basePtr);
            GC.KeepAlive(this);
            return basePtr;
        }

        unsafe internal bool isValid()
        {
            bool isValid = m_weakPtr != null && Module1.getObjectDangerous((ProxyLink*)m_weakPtr) != null;
            GC.KeepAlive(this);
            return isValid;
        }

        unsafe private void deleteWeakPointer()
        {
            // The finally clears the field even if DeleteToastNotificationLink throws, so the same
            // link is never deleted twice.
            try
            {
                ToastNotificationLink* pLink;
                pLink = m_weakPtr;
                if (pLink != null)
                {
                    Module1.DeleteToastNotificationLink(pLink, 1);
                }
            }
            finally
            {
                m_weakPtr = default;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches only delete the link, so disposing and finalizing behave the same.
            if (disposing)
            {
                deleteWeakPointer();
            }
            else
            {
                deleteWeakPointer();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}


namespace Autodesk.Revit
{
    class AdWebServicesBaseUIWeakReference : IDisposable
    {
        /// <summary>
        /// Link to the native web-services object; it is null once deleted.
        /// </summary>
        unsafe private WebServicesBaseUILink* m_weakPtr;

        private void MyDestructor()
        {
            deleteWeakPointer();
        }

        ~AdWebServicesBaseUIWeakReference()
        {
            deleteWeakPointer();
        }

        unsafe internal void assign(AdWebServicesBaseUI* pObject)
        {
            deleteWeakPointer();
            WebServicesBaseUILink* pWeakPtr = (WebServicesBaseUILink*)Module1.@new(8);
            ReferenceableClass* convertedInput = pObject != null ? Module1.getReferenceableClass((ReferenceableClass*)pObject) : null;
            Module1.constructProxyLink((ProxyLink*)pWeakPtr, convertedInput);
            m_weakPtr = pWeakPtr;
        }

        unsafe internal AdWebServicesBaseUI* getValidPtr()
        {
            // Same lookup as AToastNotificationWeakReference.getValidPtr, but the resolved pointer
            // is treated as AdWebServicesBaseUI.
            Module1.validateManagedInstance(m_weakPtr);
            AdWebServicesBaseUI* basePtr;
            basePtr = (AdWebServicesBaseUI*)Module1.getObjectDangerous((ProxyLink*)m_weakPtr);
            Module1.validateNativeInstance(basePtr);
            GC.KeepAlive(this);
            return basePtr;
        }

        unsafe internal bool isValid()
        {
            bool isValid = m_weakPtr != null && Module1.getObjectDangerous((ProxyLink*)m_weakPtr) != null;
            GC.KeepAlive(this);
            return isValid;
        }

        unsafe private void deleteWeakPointer()
        {
            // Clearing the field in finally leaves it null even if DeleteWebServicesBaseUILink throws,
            // so a second call deletes nothing.
            try
            {
                WebServicesBaseUILink* pLink;
                pLink = m_weakPtr;
                if (pLink != null)
                {
                    Module1.DeleteWebServicesBaseUILink(pLink, 1);
                }
            }
            finally
            {
                m_weakPtr = default;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                deleteWeakPointer();
            }
            else
            {
                deleteWeakPointer();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            // Keeps this object reachable until the link has been deleted and finalization has
            // been suppressed.
            GC.KeepAlive(this);
        }
    }
}
