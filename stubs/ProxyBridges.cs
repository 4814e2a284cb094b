// Stand-in for the host's proxy framework (…Proxy): the base of the managed interfaces, and the
// registry of the creators that make a native bridge for a managed implementation of one.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.Proxy
{
    internal interface ProxyInterfaceBase
    {
    }

    internal abstract class InterfaceBridgeCreator
    {
        /// <summary>
        /// Makes the native object that forwards the host's calls to managedObject.
        /// </summary>
        internal abstract unsafe void* createBridge(ProxyInterfaceBase managedObject);
    }

    internal static class MapOfBridgeCreators
    {
        private static readonly Dictionary<Type, InterfaceBridgeCreator> s_creators = new Dictionary<Type, InterfaceBridgeCreator>();

        internal static void add(Type interfaceType, InterfaceBridgeCreator creator)
        {
            lock (s_creators)
            {
                s_creators[interfaceType] = creator;
            }
        }

        /// <summary>
        /// The creator registered for interfaceType; KeyNotFoundException when none is.
        /// </summary>
        internal static InterfaceBridgeCreator find(Type interfaceType)
        {
            lock (s_creators)
            {
                return s_creators[interfaceType];
            }
        }
    }
}
