// Stand-in for the VoxelBusters native plug-ins (device features): network connectivity with a
// state the host sets, raising the change event on the main thread, and the demo base types that
// the shipped demo scripts derive from or hold.
using UnityEngine;
using VoxelBusters.NativePlugins;

public static class NPBinding
{
    static NetworkConnectivity networkConnectivity;

    public static NetworkConnectivity NetworkConnectivity
    {
        get
        {
            if (networkConnectivity == null) networkConnectivity = new NetworkConnectivity();
            return networkConnectivity;
        }
    }
}

namespace VoxelBusters.NativePlugins
{
    public class NetworkConnectivity
    {
        public delegate void NetworkConnectivityChanged(bool _isConnected);

        public static event NetworkConnectivityChanged NetworkConnectivityChangedEvent;

        static bool connected = true;

        public bool IsConnected { get { return connected; } }

        public void Initialise()
        {
        }

        /// <summary>Host side: the device's network goes off or comes back.</summary>
        public static void SetConnected(bool isConnected)
        {
            if (connected == isConnected) return;
            connected = isConnected;
            NetworkConnectivityChangedEvent?.Invoke(isConnected);
        }
    }

    public class AddressBookContact
    {
    }
}

namespace VoxelBusters.NativePlugins.Demo
{
    public class NPDisabledFeatureDemo : MonoBehaviour
    {
    }
}

namespace VoxelBusters.Utility
{
    public class GUIScrollView : MonoBehaviour
    {
    }
}
