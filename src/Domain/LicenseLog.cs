/*
 * Plain holder for one license log entry: message, type text and creation time, with no behavior
 * of its own.
 */
using System;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseLog
    {
        public string Message { get; set; }

        public string Type { get; set; }

        public DateTime Created { get; set; }
    }
}
