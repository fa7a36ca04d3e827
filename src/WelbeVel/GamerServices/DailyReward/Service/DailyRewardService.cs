/*
 * Stores the reward day counter and last reward time through whichever ILoadSave is assigned, and
 * reads the local clock as the check time. CheckInternetConnectivity fetches ConnectivityUrl and
 * reports the network as up only when a page holding the expected marker text comes back. LoadSave
 * must be assigned before any load or save call.
 */
using UnityEngine;
using System;
using WelbeVel.Utility;
using System.Net;
using System.IO;
using System.Globalization;

namespace WelbeVel.GamerServices.DailyReward.Service
{
    [Serializable]
    public class DailyRewardService : IDailyRewardService
    {
        private const string REWARDED_DAY_PREFIX = "REWARDED_DAY_PREFIX";
        private const string LAST_REWARDED_TIME_PREFIX = "LAST_REWARDED_TIME_PREFIX";

        public static string ConnectivityUrl = "http://google.com";

        private ILoadSave loadSave;

        public ILoadSave LoadSave
        {
            get
            {
                return loadSave;
            }

            set
            {
                loadSave = value;
            }
        }

        /// <summary>
        /// 0 is passed as the default for a missing key, and the controller treats day 0 as a fresh
        /// start with a reward due.
        /// </summary>
        public int LoadCurrentDay()
        {
            return loadSave.GetInt(REWARDED_DAY_PREFIX, 0);
        }

        /// <summary>
        /// With nothing stored this yields DateTime.MinValue, which the controller reads as no
        /// reward time yet.
        /// </summary>
        public DateTime LoadLastRewardedDay()
        {
            CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("en-GB");
            // Dates are read and written with en-GB so the stored string parses the same on any
            // device locale. The MinValue fallback is also written with en-GB.
            return DateTime.Parse(loadSave.GetString(LAST_REWARDED_TIME_PREFIX, DateTime.MinValue.ToString(cultureInfo)), cultureInfo);
        }

        public void SaveCurrentDay(int day)
        {
            loadSave.SetInt(REWARDED_DAY_PREFIX, day);
        }

        public void SaveLastRewardedDay(DateTime time)
        {
            CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("en-GB");
            loadSave.SetString(LAST_REWARDED_TIME_PREFIX, time.ToString(cultureInfo));
        }

        public DateTime GetSecureTime()
        {
            return DateTime.Now;
        }

        public bool CheckInternetConnectivity()
        {
            // The whole page is read, so the marker may appear anywhere in it.
            string html = GetHtmlFromUrl(ConnectivityUrl);

            // An empty result covers a failed request, a rejected status and an empty body alike.
            if(html == string.Empty)
            {
                return false;
            }

            if (!html.Contains("schema.org/WebPage"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both the wait for a response and the reading of the body are limited to 4500 ms. Only
        /// statuses 200 to 298 return the body. Any other status, a timeout or an exception gives
        /// an empty string; error statuses reach the catch because GetResponse throws a
        /// WebException for them.
        /// </summary>
        private string GetHtmlFromUrl(string resource)
        {
            string html = String.Empty;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
            req.Timeout = 4500;
            req.ReadWriteTimeout = 4500;
            try
            {
                using (HttpWebResponse thePage = (HttpWebResponse)req.GetResponse())
                {
                    if ((int)thePage.StatusCode < 299 && thePage.StatusCode >= HttpStatusCode.OK)
                    {
                        using (StreamReader sr = new StreamReader(thePage.GetResponseStream()))
                        {
                            html = sr.ReadToEnd();
                            return html;
                        }
                    }
                    else
                    {

                        return html;
                    }


                }
            }
            catch
            {

                return string.Empty;
            }
        }
    }
}
