using UnityEngine.Networking.Types;
using UnityEngine;

namespace UnityEngine.Networking
{
    /// <summary>
    /// GetPlayerController is non-public on NetworkConnection, so it is reached through reflection.
    /// </summary>
    public static class NetworkConnectionExtensionMethods
    {
        // attempts to get the player controller and returns false on fail
        public static bool GetPlayerControllerExtension(this NetworkConnection value, short playerControllerId, out PlayerController playerController)
        {
            // gets method info from connection class
            System.Reflection.MethodInfo method = value.GetType().GetMethod("GetPlayerController", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

            // creates an output array
            object[] parameters = new object[] { playerControllerId, null };

            // invokes method with args
            object resultObj = method.Invoke(value, parameters);
            bool success = (bool)resultObj;

            // if successfull, returns the player controller, otherwise returns null
            playerController = (success ? (PlayerController)parameters[1] : null);
            // On failure the out value is always null, and the returned bool tells callers whether
            // playerController can be used.
            return success;
        }
    }
}
