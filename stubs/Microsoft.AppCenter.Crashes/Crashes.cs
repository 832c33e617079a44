// Stand-in for Microsoft.AppCenter.Crashes: the service type handed to AppCenter.Start; with no back end, errors are not sent.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) { }
    }
}
