/*
 * Reads all of a given stream into one string. The stream is kept in a field so Dispose can close
 * it, and a null stream is rejected with ArgumentNullException before any reading.
 */
namespace WelbeVel.Services.Impl
{
    using System;
    using System.IO;
    using WelbeVel.Services.Api;

    public class StreamResponse : IStreamResponse, IDisposable
    {
        private Stream _stream;

        private bool disposedValue;

        ~StreamResponse()
        {
            this.Dispose(false);
        }

        public string GetResponse(Stream stream)
        {
            this.SetStream(stream);
            string response = string.Empty;
            // ReadToEnd blocks until the stream ends, which for a network stream means the remote
            // side closing; disposing the StreamReader also closes the given stream.
            using (StreamReader streamReader = new StreamReader(this._stream))
            {
                response = streamReader.ReadToEnd();
                return response;
            }
        }

        private void SetStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            this._stream = stream;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing && this._stream != null)
                {
                    this._stream.Close();
                }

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
