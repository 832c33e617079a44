// Stand-in for Microsoft.AppCenter: Start takes the app secrets and services; this host records and sends nothing.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) { }
    }
}
