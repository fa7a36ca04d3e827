/*
 * Disposable contract that returns HTML text for a resource string.
 */
using System;

namespace WelbeVel.Services.Api
{
    public interface IHTML : IDisposable
    {
        string GetHTML(string resource);
    }
}
