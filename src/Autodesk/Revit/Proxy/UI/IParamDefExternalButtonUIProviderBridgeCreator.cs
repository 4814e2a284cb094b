/*
 * Registers, once create() runs, a creator that turns managed
 * IParamDefExternalButtonUIProviderBase objects into native bridges. It does this through
 * MapOfBridgeCreators.
 */
using System.Windows.Forms;

namespace Autodesk.Revit.Proxy.UI
{
    /// <summary>
    /// Registers the bridge creator for IParamDefExternalButtonUIProviderBase.
    /// </summary>
    internal class IParamDefExternalButtonUIProviderBridgeCreator : InterfaceBridgeCreator
    {
        /// <summary>
        /// Holds the single instance that create() makes. The instance stays referenced after
        /// registration.
        /// </summary>
        private static IParamDefExternalButtonUIProviderBridgeCreator s_bridgeCreator = null;
        public static void create()
        {
           s_bridgeCreator = new IParamDefExternalButtonUIProviderBridgeCreator();
        }

        private IParamDefExternalButtonUIProviderBridgeCreator()
        {
            // Construction itself performs the registration, so calling create() is enough to
            // install this creator.
            MapOfBridgeCreators.add(typeof(IParamDefExternalButtonUIProviderBase), this);
        }

        internal override unsafe void* createBridge(ProxyInterfaceBase managedObject)
        {
            // The cast throws InvalidCastException for any other ProxyInterfaceBase type.
            return IParamDefExternalButtonUIProviderBridge.create((IParamDefExternalButtonUIProviderBase)managedObject);
        }
    }
}
