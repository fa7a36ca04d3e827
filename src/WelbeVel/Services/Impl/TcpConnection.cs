/*
 * Opens a TCP connection to a fixed host and port within a timeout and, on success, passes the
 * network stream to a caller's callback before returning. Each Connect discards the previous
 * client, starts a fresh one, resets Error and waits on an asynchronous connect. The completion
 * handler EndConnect shares a State object with the waiting thread, so it can close a client whose
 * connect failed or finished after the wait gave up.
 */
namespace WelbeVel.Services.Impl
{
    using System;
    using System.Net.Sockets;
    using WelbeVel.Services.Api;

    public class TcpConnection : IConnection, IDisposable
    {
        public const string FailedToConnectMessage = "Failed to connect";
        public const string NoStreamMessage = "Couldn't get a network stream";

        public string Error
        {
            get { return this._error; }
        }

        private TcpClient _client;
        private readonly int _timeOut;
        private readonly string _hostName;
        private readonly int _port;

        private bool disposedValue;

        private string _error = string.Empty;

        public TcpConnection(string hostName, int port, int timeOut)
        {
            this._client = new TcpClient();
            this._timeOut = timeOut;
            this._hostName = hostName;
            this._port = port;
        }

        ~TcpConnection()
        {
            this.Dispose(false);
        }

        public bool Connect(Action<NetworkStream> callback)
        {
            // A closed TcpClient cannot connect again, so each attempt needs a new instance.
            this._client.Close();
            this._client = new TcpClient();
            this._error = string.Empty;
            State state = new State(this._client, true);

            // Asynchronous connect
            IAsyncResult result = this._client.BeginConnect(this._hostName, this._port, this.EndConnect, state);

            // Connect timeout
            state.Succes = result.AsyncWaitHandle.WaitOne(this._timeOut, false);
            if (!state.Succes || !this._client.Connected)
            {
                this._error = FailedToConnectMessage;
                return false;
            }

            // Receive data from server
            NetworkStream networkStream = this._client.GetStream();
            if (networkStream == null)
            {
                this._error = NoStreamMessage;
                return false;
            }

            if (callback != null)
            {
                // The callback runs synchronously before Connect returns, while the client is
                // still open.
                callback(networkStream);
            }

            return true;
        }

        private void EndConnect(IAsyncResult asyncResult)
        {
            State state = (State)asyncResult.AsyncState;
            TcpClient client = state.Client;
            // EndConnect throws when the connect failed; the exception is dropped because
            // Connected is checked right after.
            try
            {
                client.EndConnect(asyncResult);
            }
            catch 
            {
            }

            if (!client.Connected || !state.Succes)
            {
                client.Close();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this._client.Close();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Pairs the client being connected with a success flag that the waiting thread writes and
        /// the completion handler reads.
        /// </summary>
        internal class State
        {
            public readonly TcpClient Client;
            public bool Succes;

            public State(TcpClient client, bool succes)
            {
                this.Client = client;
                this.Succes = succes;
            }
        }
    }
}
