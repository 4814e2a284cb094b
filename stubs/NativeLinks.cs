// Stand-in for the host's referenceable objects and weak links. A link is an 8-byte slot holding
// the address of the object it points at; the host records which links point at each object and
// clears them when that object is destroyed or its block freed.
using System;
using System.Collections.Generic;

internal partial class Module1
{
    private static readonly Dictionary<IntPtr, HashSet<IntPtr>> s_linksByTarget = new Dictionary<IntPtr, HashSet<IntPtr>>();
    private static readonly Dictionary<IntPtr, IntPtr> s_targetByLink = new Dictionary<IntPtr, IntPtr>();

    /// <summary>
    /// The referenceable base of an object: it starts at the object's address.
    /// </summary>
    internal static unsafe ReferenceableClass* getReferenceableClass(ReferenceableClass* pObject) => pObject;

    internal static unsafe ReferenceableClass* AddReference(ReferenceableClass* pObject) => getReferenceableClass(pObject);

    internal static unsafe void constructProxyLink(ProxyLink* link, ReferenceableClass* target)
    {
        SetLinkTarget(link, target);
    }

    internal static unsafe void SetLinkTarget(ProxyLink* link, ReferenceableClass* target)
    {
        lock (s_linksByTarget)
        {
            if (s_targetByLink.TryGetValue((IntPtr)link, out IntPtr oldTarget))
            {
                s_linksByTarget[oldTarget].Remove((IntPtr)link);
                s_targetByLink.Remove((IntPtr)link);
            }
            *(ReferenceableClass**)link = target;
            if (target != null)
            {
                if (!s_linksByTarget.TryGetValue((IntPtr)target, out HashSet<IntPtr> links))
                {
                    s_linksByTarget[(IntPtr)target] = links = new HashSet<IntPtr>();
                }
                links.Add((IntPtr)link);
                s_targetByLink[(IntPtr)link] = (IntPtr)target;
            }
        }
    }

    internal static unsafe void* getObjectDangerous(ProxyLink* link)
    {
        return link == null ? null : *(void**)link;
    }

    internal static unsafe void* getLinkedObject(ProxyLink* link) => getObjectDangerous(link);

    internal static unsafe void* GetLinkTarget(ProxyLink* link) => getObjectDangerous(link);

    internal static unsafe void ReleaseProxyLink(ProxyLink* link)
    {
        SetLinkTarget(link, null);
    }

    internal static unsafe void MoveNativeLink(NativeMovableLink* link, NativeMovableLink* other)
    {
        ReferenceableClass* target = (ReferenceableClass*)getObjectDangerous((ProxyLink*)other);
        ReleaseProxyLink((ProxyLink*)other);
        SetLinkTarget((ProxyLink*)link, target);
    }

    /// <summary>
    /// Ends what links to or from p: links pointing at p are cleared, and p, if it is a link, is
    /// released.
    /// </summary>
    private static unsafe void ReleaseLinksOf(void* p)
    {
        lock (s_linksByTarget)
        {
            if (s_linksByTarget.TryGetValue((IntPtr)p, out HashSet<IntPtr> links))
            {
                foreach (IntPtr link in links)
                {
                    *(void**)link = null;
                    s_targetByLink.Remove(link);
                }
                s_linksByTarget.Remove((IntPtr)p);
            }
            if (s_targetByLink.ContainsKey((IntPtr)p))
            {
                ReleaseProxyLink((ProxyLink*)p);
            }
        }
    }

    /// <summary>
    /// A managed proxy's link must be null or a live block of the native heap.
    /// </summary>
    internal static unsafe void validateManagedInstance(void* link)
    {
        if (link != null && !IsLiveNativeBlock(link))
            throw new System.InvalidOperationException("The proxy's link is not a live native object.");
    }

    /// <summary>
    /// An object reached through a link must be null or live.
    /// </summary>
    internal static unsafe void validateNativeInstance(void* pObject)
    {
        if (pObject != null && !IsLiveNativeBlock(pObject))
            throw new System.InvalidOperationException("The linked native object is not live.");
    }
}
