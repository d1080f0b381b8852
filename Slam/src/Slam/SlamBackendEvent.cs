/*
 * Serializable pair of an event name and its parameter string, both empty by default.
 */
using UnityEngine;

using Slam;

namespace Slam
{
    [System.Serializable]
    public class SlamBackendEvent
    {
        public string Event = string.Empty;
        public string Params = string.Empty;
    }
}
