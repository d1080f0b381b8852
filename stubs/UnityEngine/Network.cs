// Stand-in for the Unity engine's reachability and network connection test.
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
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
    }

    public static class Network
    {
        public static ConnectionTesterStatus TestConnection() { return ConnectionTesterStatus.Undetermined; }
        public static ConnectionTesterStatus TestConnectionNAT() { return ConnectionTesterStatus.Undetermined; }
    }
}
