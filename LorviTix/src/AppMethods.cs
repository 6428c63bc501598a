using System;

namespace LorviTix
{
    public static class AppMethods
    {
        /// <summary>
        /// Returns the url with "https://" added when it has no scheme, or "about:blank" when it is
        /// blank or not an absolute web, mail or phone address. For example "www.example.org" gives
        /// "https://www.example.org" and "not a url" gives "about:blank".
        /// </summary>
        public static string GetValidUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return "about:blank";
            url = url.Trim();
            if (!url.Contains(":"))
                url = "https://" + url;
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) &&
                (uri.Scheme == Uri.UriSchemeMailto || uri.Scheme == "tel" ||
                 ((uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) && (uri.Host.Contains(".") || uri.IsLoopback))))
                return url;
            return "about:blank";
        }
    }
}
