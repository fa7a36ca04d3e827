/*
 * Reads a date and time out of a fixed-layout text line returned by a time server, taking each
 * field from a fixed character offset. A line is used only when it is longer than 47 characters
 * and holds "UTC(NIST)" at offset 38; otherwise the default DateTime is returned.
 */
namespace WelbeVel.Services.Impl
{
    using System;
    using WelbeVel.Services.Api;

    public class ParseDateFromServerResponse : IDateTimeParser
    {
        /// <summary>
        /// Day-number threshold that chooses which century base the two-digit year is added to.
        /// </summary>
        private const int ModifiedJulianDate = 51544;

        private const int StartIndexUTC = 38;
        private const int StartIndexJulianDate = 1;
        private const int StartIndexYear = 7;
        private const int StartIndexMonth = 10;
        private const int StartIndexDay = 13;
        private const int StartIndexHour = 16;
        private const int StartIndexMinute = 19;
        private const int StartIndexSecond = 22;

        private const int LengthUTC = 9;
        private const int LengthDefault = 2;
        private const int LengthJulianDate = 5;
        private const int LengthResource = 47;

        private const string UTCNIST = "UTC(NIST)";

        public DateTime ParseDate(string resource)
        {
            DateTime time = new DateTime();
            if (resource != null && resource.Length > LengthResource)
            {
                // The length check guarantees at least 48 characters, so reading 9 characters from
                // offset 38, ending at 47, stays in range.
                string UTC = resource.Substring(StartIndexUTC, LengthUTC);

                // is it a valid resource, checking for UTCNIST tag
                if (UTC.Equals(UTCNIST))
                {
                    // read all the datetime variables from the resource
                    int julianDate = this.ParseSubstring(resource, StartIndexJulianDate, LengthJulianDate);
                    int year = this.ParseSubstring(resource, StartIndexYear, LengthDefault);
                    int month = this.ParseSubstring(resource, StartIndexMonth, LengthDefault);
                    int day = this.ParseSubstring(resource, StartIndexDay, LengthDefault);
                    int hour = this.ParseSubstring(resource, StartIndexHour, LengthDefault);
                    int minute = this.ParseSubstring(resource, StartIndexMinute, LengthDefault);
                    int second = this.ParseSubstring(resource, StartIndexSecond, LengthDefault);
                    
                    /*  Check for "real" modified julian date */
                    year = julianDate <= ModifiedJulianDate ? year + 1999 : year + 2000;

                    // create the datetime with all the parameters
                    time = new DateTime(year, month, day, hour, minute, second);
                }
            }

            return time;
        }

        private int ParseSubstring(string resource, int startIndex, int length)
        {
            int result = 0;
            // The TryParse result is ignored, so non-numeric text leaves 0.
            int.TryParse(resource.Substring(startIndex, length), out result);
            return result;
        }
    }
}
