/*
 * True for any reachability other than NotReachable, local network included.
 */
using UnityEngine;

namespace modUtilities {
    static class modNET {
        public static bool NetworkActive() {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
