/*
 * Disposable contract that reads a response string from a stream.
 */
using System;
using System.IO;

namespace WelbeVel.Services.Api
{
    public interface IStreamResponse : IDisposable
    {
        string GetResponse(Stream stream);
    }
}
