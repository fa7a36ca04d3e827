/*
 * Fetches the start of a web resource over HTTP with a configurable timeout and returns its first
 * 80 characters as a string, or an empty string when the request fails. Each GetHTML call builds a
 * new request and keeps it in a field until disposal clears it.
 */
namespace WelbeVel.Services.Impl
{
    using System;
    using System.IO;
    using System.Net;
    using WelbeVel.Services.Api;

    public class HTMLFromUrl : IHTML, IDisposable
    {
        /// <summary>
        /// Default timeout in milliseconds, applied to both the request and its reads.
        /// </summary>
        private const int TimeOut = 2000;
        private const int StatusCodeUpperLimit = 299;
        private const int StatusCodeLowerLimit = 200;
        private const int CharsLimit = 80;

        private readonly int _timeOut;

        private HttpWebRequest _request;
        private bool disposedValue;

        public HTMLFromUrl() : this(TimeOut)
        {
        }

        public HTMLFromUrl(int timeout)
        {
            this._timeOut = timeout;
        }

        ~HTMLFromUrl()
        {
            this.Dispose(false);
        }

        public string GetHTML(string resource)
        {
            string html = string.Empty;
            this._request = (HttpWebRequest)WebRequest.Create(resource);
            this._request.Timeout = this._timeOut;
            this._request.ReadWriteTimeout = this._timeOut;

            try
            {
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)this._request.GetResponse())
                {
                    // Only status codes 200 through 298 enter the reading branch; any other code
                    // leaves the result empty, and an exception from GetResponse is caught below
                    // and also gives an empty string.
                    if ((int)httpWebResponse.StatusCode < StatusCodeUpperLimit && (int)httpWebResponse.StatusCode >= StatusCodeLowerLimit)
                    {
                        using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
                        {
                            // Reads a single block of up to 80 chars; slots a shorter body leaves
                            // unfilled stay '\0' and are still appended, so this path always
                            // returns exactly 80 characters.
                            char[] data = new char[CharsLimit];
                            streamReader.ReadBlock(data, 0, data.Length);
                            foreach (char chr in data)
                            {
                                html += chr.ToString();
                            }

                            return html;
                        }
                    }
                }
            }
            catch
            {
                return string.Empty;
            }

            return html;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this._request = null;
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
