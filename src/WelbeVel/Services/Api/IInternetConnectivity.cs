/*
 * Disposable contract answering whether internet connectivity is present.
 */
using System;

namespace WelbeVel.Services.Api
{
    public interface IInternetConnectivity : IDisposable
    {
        bool HasInternetConnectivity();
    }
}
