// Stand-in for BestHTTP's Socket.IO client (BestHTTP.SocketIO). The transport is the
// SocketIOClient package; this layer gives the game the BestHTTP surface it calls: a manager that
// connects on creation, named and typed event handlers, Emit from any thread, and every callback
// run on the engine's main thread. A link that drops and comes back raises "reconnect", then
// "connect". While the device's network (NPBinding.NetworkConnectivity) is off, the link is down.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BestHTTP.SocketIO.Events;
using SocketIOClient;
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace BestHTTP.SocketIO
{
    public enum SocketIOEventTypes
    {
        Disconnect,
        Error
    }

    public enum SocketIOErrors
    {
        Internal,
        User
    }

    public class Error
    {
        public SocketIOErrors Code { get; private set; }
        public string Message { get; private set; }

        public Error(SocketIOErrors code, string msg)
        {
            Code = code;
            Message = msg;
        }

        public override string ToString()
        {
            return string.Format("Code: {0} Message: \"{1}\"", Code, Message);
        }
    }

    public class SocketOptions
    {
        public int ReconnectionAttempts = int.MaxValue;
        public TimeSpan ReconnectionDelay = TimeSpan.FromSeconds(1);
        public bool AutoConnect = true;
    }

    /// <summary>One received event; its text is the JSON array ["event", payload...].</summary>
    public class Packet
    {
        readonly string text;

        public Packet(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class Socket
    {
        readonly SocketIOClient.SocketIO client;
        readonly Dictionary<string, List<SocketIOCallback>> handlers = new Dictionary<string, List<SocketIOCallback>>();

        internal bool closed;

        internal Socket(SocketIOClient.SocketIO client)
        {
            this.client = client;
        }

        /// <summary>
        /// IsOpen is also false while the device reports no network, even when the transport link
        /// itself is up; BestHTTP's IsOpen reflects only the socket's own state.
        /// </summary>
        public bool IsOpen { get { return client.Connected && NPBinding.NetworkConnectivity.IsConnected; } }

        static string NameOf(SocketIOEventTypes type)
        {
            return type == SocketIOEventTypes.Error ? "error" : "disconnect";
        }

        public void On(string eventName, SocketIOCallback callback)
        {
            if (!handlers.ContainsKey(eventName)) handlers[eventName] = new List<SocketIOCallback>();
            handlers[eventName].Add(callback);
        }

        public void On(SocketIOEventTypes type, SocketIOCallback callback)
        {
            On(NameOf(type), callback);
        }

        public void Off()
        {
            handlers.Clear();
        }

        public void Off(string eventName, SocketIOCallback callback)
        {
            if (handlers.ContainsKey(eventName)) handlers[eventName].Remove(callback);
        }

        public Socket Emit(string eventName, params object[] args)
        {
            client.EmitAsync(eventName, args).ContinueWith(t => Debug.LogWarning("Emit " + eventName + " failed: " + t.Exception.GetBaseException().Message),
                TaskContinuationOptions.OnlyOnFaulted);
            return this;
        }

        public void Disconnect()
        {
            client.DisconnectAsync().ContinueWith(t => { });
        }

        /// <summary>Runs on the main thread: every handler of the event, each on its own.</summary>
        internal void Raise(string eventName, Packet packet, params object[] args)
        {
            List<SocketIOCallback> list;
            if (closed || !handlers.TryGetValue(eventName, out list)) return;
            foreach (SocketIOCallback callback in list.ToList())
            {
                Engine.Guard(() => callback(this, packet, args));
            }
        }
    }

    public class SocketManager
    {
        readonly SocketIOClient.SocketIO client;
        bool wasConnected;

        public Socket Socket { get; private set; }

        public SocketManager(Uri uri, SocketOptions options)
        {
            string path = uri.AbsolutePath.TrimEnd('/');
            // The option's ReconnectionDelay becomes the transport's maximum delay between
            // attempts; BestHTTP keeps a separate ReconnectionDelayMax, which these options lack.
            client = new SocketIOClient.SocketIO(new Uri(uri.GetLeftPart(UriPartial.Authority)), new SocketIOOptions
            {
                Path = path.Length > 0 ? path : "/socket.io",
                Reconnection = true,
                ReconnectionAttempts = options.ReconnectionAttempts,
                ReconnectionDelayMax = (int)options.ReconnectionDelay.TotalMilliseconds
            });
            Socket = new Socket(client);
            client.OnConnected += (sender, e) => Engine.Post(() =>
            {
                if (wasConnected) Socket.Raise("reconnect", new Packet("[\"reconnect\"]"));
                wasConnected = true;
                Socket.Raise("connect", new Packet("[\"connect\"]"));
            });
            client.OnDisconnected += (sender, reason) => Engine.Post(() => Socket.Raise("disconnect", new Packet("[\"disconnect\"]")));
            client.OnError += (sender, message) => Engine.Post(() => Socket.Raise("error", new Packet("[\"error\"]"), new Error(SocketIOErrors.Internal, message)));
            client.OnReconnectAttempt += (sender, attempt) => Engine.Post(() =>
            {
                if (wasConnected) Socket.Raise("reconnect_attempt", new Packet("[\"reconnect_attempt\"]"));
            });
            client.OnAny((eventName, context) =>
            {
                Packet packet = new Packet(context.RawText);
                Engine.Post(() => Socket.Raise(eventName, packet));
                return Task.CompletedTask;
            });
            NetworkConnectivity.NetworkConnectivityChangedEvent += NetworkChanged;
            if (options.AutoConnect) Open();
        }

        // The device's network going off drops the link; when it comes back, the link does too.
        void NetworkChanged(bool isConnected)
        {
            if (isConnected) Open();
            else client.DisconnectAsync().ContinueWith(t => { });
        }

        public void Open()
        {
            // Open returns silently, with no error event, while the device is offline or the
            // manager is closed; BestHTTP would try the connection and report its failure through
            // "error".
            if (Socket.closed || !NPBinding.NetworkConnectivity.IsConnected) return;
            Task.Run(() => client.ConnectAsync()).ContinueWith(t => Debug.LogWarning("Connect failed: " + t.Exception.GetBaseException().Message),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        public void Close()
        {
            NetworkConnectivity.NetworkConnectivityChangedEvent -= NetworkChanged;
            Socket.closed = true;
            Task.Run(() => client.Dispose());
        }
    }
}

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}
