// Stand-in for PCubed, the game's server and its sign-in (not rebuilt): signing in makes a local
// user while the network is online, and the host plays what the server would send.
using System;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.Core.Storage;
using MelriLor.PCubed.Services;
using UnityEngine;

namespace MelriLor.PCubed
{
    public class Request
    {
        public string Url;
    }

    public class ServerConnection
    {
        internal bool SignedIn;

        /// <summary>Ready while signed in and the network is online.</summary>
        public bool IsReady
        {
            get { return SignedIn && NetworkState.CurrentState == NetworkState.Status.Online; }
        }
    }

    public class ServiceManager
    {
        private readonly Dictionary<Type, object> m_services = new Dictionary<Type, object>
        {
            { typeof(UserService), new UserService() },
            { typeof(PushNotificationService), new PushNotificationService() }
        };

        public T GetService<T>() where T : class
        {
            object service;
            return m_services.TryGetValue(typeof(T), out service) ? (T)service : null;
        }
    }

    public static class CoreObjectManager
    {
        public static readonly ServerConnection ServerConnection = new ServerConnection();
        public static readonly ServiceManager ServiceManager = new ServiceManager();
    }
}

namespace MelriLor.PCubed.Services
{
    public class RemoteConfigResource
    {
        public class Description
        {
            public string URL;
            public uint CRC;
            public int Version;
        }

        public Description PayloadDescription;
        public WWW Payload;
    }

    public class Message
    {
        /// <summary>Milliseconds since 1970 UTC.</summary>
        public long ExpiryTime;
        public Dictionary<string, object> Data = new Dictionary<string, object>();
    }

    public class UserService
    {
        public class User
        {
            public long PCubedID;
        }

        public User CurrentUser { get; internal set; }
    }

    public class PushNotificationService
    {
        public bool Registered { get; private set; }

        public void Register()
        {
            Registered = CoreObjectManager.ServerConnection.IsReady;
            Log.Debug("PCubed: push notifications " + (Registered ? "registered" : "not registered: not connected"));
        }
    }
}

namespace MelriLor.PCubed.Tasks
{
    public class ServerTask
    {
        public enum State
        {
            Waiting,
            Success,
            Failure,
            Finished
        }

        public State CurrentState { get; protected set; }

        public virtual void Run(ServerTaskMachine runner)
        {
            CurrentState = State.Success;
        }

        public virtual void Finish(ServerTaskMachine runner)
        {
            CurrentState = State.Finished;
        }
    }

    /// <summary>Signs in while online: the user keeps the id stored on this device, or gets a new one.</summary>
    public class UserAuthTask : ServerTask
    {
        public override void Run(ServerTaskMachine runner)
        {
            if (NetworkState.CurrentState != NetworkState.Status.Online)
            {
                CurrentState = State.Failure;
                return;
            }
            long id = (long)KeyValueStorage.GetValue("PCubed_UserID", (Value)0L);
            if (id == 0)
            {
                id = new System.Random().NextInt64(1, long.MaxValue);
                KeyValueStorage.SetValue("PCubed_UserID", (Value)id);
                KeyValueStorage.Flush();
            }
            CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser = new UserService.User { PCubedID = id };
            CoreObjectManager.ServerConnection.SignedIn = true;
            CurrentState = State.Success;
        }
    }

    public class ServerTaskMachine
    {
        public void RunTask(ServerTask task)
        {
            task.Run(this);
            task.Finish(this);
        }
    }
}

namespace MelriLor.PCubed.AppIntegration
{
    /// <summary>Shows the standard OK alert with its texts; OK opens URL.</summary>
    public class ForceUpgradeHandler : MonoBehaviour
    {
        public virtual string Title { get { return "Upgrade"; } }
        public virtual string Body { get { return string.Empty; } }
        public virtual string Button { get { return "OK"; } }
        public virtual string URL { get { return string.Empty; } }

        public virtual void HandleUpgradeError(Request request)
        {
            Debug.Log(string.Format("Alert: {0} | {1} | [{2}]", Title, Body, Button));
            Application.OpenURL(URL);
        }
    }
}
