/*
 * Disposable contract that delivers a time and a state string to a callback.
 */
using System;

namespace WelbeVel.Services.Api
{
    public interface IServerTime : IDisposable
    {
        void GetServerTime(Action<DateTime, string> callback);
    }
}
