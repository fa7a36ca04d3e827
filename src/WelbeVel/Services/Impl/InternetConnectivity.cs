/*
 * Decides whether the internet is reachable by fetching a page through an injected IHTML service
 * and looking for a marker string in the text. The address defaults to a well-known site but can
 * be passed in. Disposing this object also disposes the injected service, so the caller hands over
 * ownership of it.
 */
namespace WelbeVel.Services.Impl
{
    using System;
    using WelbeVel.Services.Api;

    public class InternetConnectivity : IInternetConnectivity, IDisposable
    {
        private const string Google = "http://google.com";
        private const string Schema = "schema.org/WebPage";
        
        private readonly IHTML _htmlService;
        private readonly string _url;

        private bool disposedValue;

        public InternetConnectivity(IHTML htmlService) : this(htmlService, Google)
        {   
        }

        public InternetConnectivity(IHTML htmlService, string url)
        {
            if (htmlService == null)
            {
                throw new ArgumentNullException(nameof(htmlService));
            }

            if (url == null)
            {
                throw new ArgumentNullException(nameof(url));
            }

            this._htmlService = htmlService;
            this._url = url;
        }

        ~InternetConnectivity()
        {
            this.Dispose(false);
        }

        public bool HasInternetConnectivity()
        {
            var HTML = this._htmlService.GetHTML(this._url);
            // An empty result, which HTMLFromUrl returns on any failure, means no connectivity.
            if (HTML == string.Empty)
            {
                return false;
            }

            // With HTMLFromUrl only the first 80 characters come back, so the marker must appear
            // within them.
            return HTML.Contains(Schema);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this._htmlService.Dispose();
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
