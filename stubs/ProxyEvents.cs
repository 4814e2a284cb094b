// Stand-in for the host's sibling managed assembly …Proxy.DB.Events: the bases of the event args
// proxies. Each holds the native args it was built on; owned args are freed on disposal.
using System;

namespace Autodesk.Revit.Proxy.DB.Events
{
    internal unsafe class RevitAPISingleEventArgsProxy : IDisposable
    {
        private void* m_pNativeObject;
        private bool m_owned;

        protected RevitAPISingleEventArgsProxy()
        {
        }

        protected RevitAPISingleEventArgsProxy(void* nativeObject)
            : this(nativeObject, false)
        {
        }

        protected RevitAPISingleEventArgsProxy(void* nativeObject, bool owned)
        {
            m_pNativeObject = nativeObject;
            m_owned = owned;
        }

        ~RevitAPISingleEventArgsProxy()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_owned && m_pNativeObject != null)
            {
                Module1.FreeNativeMemory(m_pNativeObject);
            }
            m_pNativeObject = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal unsafe class RevitAPIPreEventArgsProxy : RevitAPISingleEventArgsProxy
    {
        protected RevitAPIPreEventArgsProxy()
        {
        }

        protected RevitAPIPreEventArgsProxy(void* nativeObject)
            : base(nativeObject)
        {
        }

        protected RevitAPIPreEventArgsProxy(void* nativeObject, bool owned)
            : base(nativeObject, owned)
        {
        }
    }
}
