/*
 * Disposable connection; Connect hands a NetworkStream to a callback, returns a bool, and Error
 * holds text.
 */
using System;
using System.Net.Sockets;

namespace WelbeVel.Services.Api
{
    public interface IConnection : IDisposable
    {
        string Error { get; }
        bool Connect(Action<NetworkStream> callback);
    }
}
