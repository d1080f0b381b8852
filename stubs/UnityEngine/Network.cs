// Stand-in for the Unity engine's reachability and network connection test. The engine asks an
// outside facilitator server; this stand-in contacts no one: it reads this machine's own network
// interfaces. TestConnection answers Undetermined on its first call (the test "is running"), then a
// public IPv4 address gives PublicIPNoServerStarted (no game server is ever started), only
// non-routable ones a NAT result, and none Error.
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public enum ConnectionTesterStatus
    {
        Error = -2,
        Undetermined = -1,
        PublicIPIsConnectable = 2,
        PublicIPPortBlocked = 3,
        PublicIPNoServerStarted = 4,
        LimitedNATPunchthroughPortRestricted = 5,
        LimitedNATPunchthroughSymmetric = 6,
        NATpunchthroughFullCone = 7,
        NATpunchthroughAddressRestrictedCone = 8,
    }

    public static partial class Application
    {
        /// <summary>Carrier data when the only live interfaces are mobile ones, LAN for any other, else none.</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                NetworkReachability best = NetworkReachability.NotReachable;
                foreach (NetworkInterface i in Network.LiveInterfaces())
                {
                    bool mobile = i.NetworkInterfaceType == NetworkInterfaceType.Wwanpp || i.NetworkInterfaceType == NetworkInterfaceType.Wwanpp2;
                    if (!mobile) return NetworkReachability.ReachableViaLocalAreaNetwork;
                    best = NetworkReachability.ReachableViaCarrierDataNetwork;
                }
                return best;
            }
        }
    }

    public static class Network
    {
        // Address ranges that the internet does not route to (private, shared, link-local, documentation).
        private static readonly string[] hidden = { "10.0.0.0/8", "100.64.0.0/10", "169.254.0.0/16", "172.16.0.0/12", "192.0.0.0/24", "192.0.2.0/24", "192.168.0.0/16", "198.18.0.0/15", "198.51.100.0/24", "203.0.113.0/24" };
        internal static bool asked;

        public static ConnectionTesterStatus TestConnection()
        {
            if (!asked)
            {
                asked = true;
                return ConnectionTesterStatus.Undetermined;
            }
            ConnectionTesterStatus result = ConnectionTesterStatus.Error;
            foreach (NetworkInterface i in LiveInterfaces())
            {
                foreach (UnicastIPAddressInformation ip in i.GetIPProperties().UnicastAddresses)
                {
                    if (ip.Address.AddressFamily != AddressFamily.InterNetwork || IPAddress.IsLoopback(ip.Address)) continue;
                    if (!IsHidden(ip.Address)) return ConnectionTesterStatus.PublicIPNoServerStarted;
                    result = ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted;
                }
            }
            return result;
        }

        public static ConnectionTesterStatus TestConnectionNAT() { return TestConnection(); }

        internal static List<NetworkInterface> LiveInterfaces()
        {
            List<NetworkInterface> list = new List<NetworkInterface>();
            foreach (NetworkInterface i in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (i.NetworkInterfaceType != NetworkInterfaceType.Loopback && i.OperationalStatus == OperationalStatus.Up && i.GetIPProperties().UnicastAddresses.Count > 0) list.Add(i);
            }
            return list;
        }

        private static bool IsHidden(IPAddress address)
        {
            uint a = ToUInt(address);
            foreach (string range in hidden)
            {
                string[] parts = range.Split('/');
                int bits = int.Parse(parts[1]);
                if ((a ^ ToUInt(IPAddress.Parse(parts[0]))) >> (32 - bits) == 0) return true;
            }
            return false;
        }

        private static uint ToUInt(IPAddress address)
        {
            byte[] b = address.GetAddressBytes();
            return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }
    }
}
