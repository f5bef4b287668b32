/*
 * Draws a debug panel on each GUI pass with buttons to log in and to register for push
 * notifications. It also shows a label saying whether the server connection is ready, and the
 * current user's ID once both the user service and a current user exist.
 */
using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using UnityEngine;

public class TIRPCubedDemo : MonoBehaviour
{
    public void OnGUI()
    {
        GUILayout.BeginVertical();

        if (GUILayout.Button("Login to PCubed"))
        {
            TIRPCubedManager.Instance.LoginToPCubed();
        }

        if (GUILayout.Button("Register for Push Notes"))
        {
            TIRPCubedManager.Instance.RegisterForPushNotifications();
        }

        GUILayout.Label("Connected to PCubed: " + (CoreObjectManager.ServerConnection.IsReady ? "Yes" : "No"));

        UserService userService = CoreObjectManager.ServiceManager.GetService<UserService>();
        if (userService != null )
        { 
            if ( userService.CurrentUser != null )
            {
                GUILayout.Label("Current User ID: " + userService.CurrentUser.PCubedID);
            }
        }

        GUILayout.EndVertical();
    }
}
