/*
 * A WebClient whose every request times out after 25 seconds instead of the WebRequest default.
 */
using System;
using System.Net;

namespace Utilities.Replays
{
    public class ShortTimeoutWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest w = base.GetWebRequest(address);
            w.Timeout = 25000; // 25 seconds
            return w;
        }
    }
}
