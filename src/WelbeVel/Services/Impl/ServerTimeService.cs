/*
 * Gets the current time from a remote server and reports it, with a status string, through a
 * callback. Connectivity is decided once at construction, from a given flag or by asking an
 * IInternetConnectivity. GetServerTime then opens the IConnection, hands its stream to
 * IStreamResponse to read the reply and passes that text to IDateTimeParser. The service owns its
 * collaborators: disposing it disposes the connectivity checker, connection and stream reader.
 */
namespace WelbeVel.Services.Impl
{
    using System;
    using WelbeVel.Services.Api;

    public class ServerTimeService : IServerTime, IDisposable
    {
        private const string NoInternetConnectivity = "No Internet Connectivity";
        private const string Succes = "Succes";

        private IInternetConnectivity _internetConnectivity;
        private IDateTimeParser _dateTimeParser;
        private IStreamResponse _streamResponse;
        private IConnection _connection;

        /// <summary>
        /// Status of the latest GetServerTime call: "Succes", the no-connectivity message, or the
        /// connection's error text.
        /// </summary>
        private string _state;
        private bool _hasInternet;
        private bool disposedValue;

        /// <summary>
        /// Takes a caller-supplied connectivity flag instead of probing, so no
        /// IInternetConnectivity is held and Dispose skips it.
        /// </summary>
        public ServerTimeService(bool hasInternet, IDateTimeParser dateTimeParser, IConnection connection, IStreamResponse streamResponse)
        {
            if (dateTimeParser == null)
            {
                throw new ArgumentNullException("dateTimeParser");
            }
            
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(this._connection));
            }

            if (streamResponse == null)
            {
                throw new ArgumentNullException(nameof(this._streamResponse));
            }

            this._dateTimeParser = dateTimeParser;
            this._connection = connection;
            this._streamResponse = streamResponse;
            this._hasInternet = hasInternet;
        }

        public ServerTimeService(IInternetConnectivity internetConnectivity, IDateTimeParser dateTimeParser, IConnection connection, IStreamResponse streamResponse)
        {
            if (internetConnectivity == null)
            {
                throw new ArgumentNullException(nameof(internetConnectivity));
            }

            if (dateTimeParser == null)
            {
                throw new ArgumentNullException("dateTimeParser");
            }

            if (connection == null)
            {
                throw new ArgumentNullException(nameof(this._connection));
            }

            if (streamResponse == null)
            {
                throw new ArgumentNullException(nameof(this._streamResponse));
            }

            this._internetConnectivity = internetConnectivity;
            this._dateTimeParser = dateTimeParser;
            this._connection = connection;
            this._streamResponse = streamResponse;

            // The probe runs only here, so a change in connectivity after construction goes
            // unnoticed by later GetServerTime calls.
            this._hasInternet = this._internetConnectivity.HasInternetConnectivity();
        }

        ~ServerTimeService()
        {
            this.Dispose(false);
        }

        public void GetServerTime(Action<DateTime, string> callback)
        {
            // Stays at the default DateTime unless the connection callback runs and parsing
            // succeeds, so callers receive that default on every failure path.
            DateTime serverTime = new DateTime();
            this._state = Succes;
            if (!this._hasInternet)
            {
                this._state = NoInternetConnectivity;
            }

            if (this._hasInternet)
            {
                // get connection stream
                this._connection.Connect(NetworkStream =>
                {
                    var response = this._streamResponse.GetResponse(NetworkStream);

                    serverTime = this._dateTimeParser.ParseDate(response);
                });

                // A non-empty error text replaces the optimistic "Succes" set at the start.
                if (this._connection.Error != string.Empty)
                {
                    this._state = this._connection.Error;
                }
            }

            // always return a callback with state and time
            if (callback != null)
            {
                // The callback is reached on every path, including no connectivity, so it is the
                // only way results reach the caller.
                callback(serverTime, this._state);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (this._internetConnectivity != null)
                    {
                        this._internetConnectivity.Dispose();
                    }
                    this._connection.Dispose();
                    this._streamResponse.Dispose();
                }

                this._dateTimeParser = null;

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
