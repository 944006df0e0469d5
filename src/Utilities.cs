using System.Net.NetworkInformation;
using UnityEngine;

/// <summary>
/// Network checks used by the store and the self tests.
/// </summary>
public static class Utilities
{
    // What the engine reports about reachability.
    public static bool SimpleHasConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    // True when this machine has a network interface that is up and is not the loopback.
    public static bool HasConnection()
    {
        foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (networkInterface.OperationalStatus == OperationalStatus.Up &&
                networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            {
                return true;
            }
        }
        return false;
    }
}
