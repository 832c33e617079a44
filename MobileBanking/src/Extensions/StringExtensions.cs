using System;
using System.IO;

namespace MobileBanking.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Swaps spaces and hyphens for their non-breaking forms, so "(***) ***-1234" never wraps.
        /// </summary>
        public static string MakeNonBreaking(this string text)
        {
            return text.Replace(' ', '\u00A0').Replace('-', '\u2011');
        }

        /// <summary>
        /// Keeps the first two characters and stars the rest, e.g. "johnsmith" gives "jo*******".
        /// </summary>
        public static string MaskUsername(this string username)
        {
            if (string.IsNullOrEmpty(username))
            {
                return username;
            }

            var shown = Math.Min(2, username.Length - 1);
            return username.Substring(0, shown) + new string('*', username.Length - shown);
        }

        public static string FirstCharToUpper(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : char.ToUpperInvariant(text[0]) + text.Substring(1);
        }

        /// <summary>
        /// The MIME type of a file from its extension; unknown kinds are plain bytes.
        /// </summary>
        public static string GetMimeType(this string filePath)
        {
            switch (Path.GetExtension(filePath).ToLowerInvariant())
            {
                case ".pdf": return "application/pdf";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".txt": return "text/plain";
                case ".html":
                case ".htm": return "text/html";
                default: return "application/octet-stream";
            }
        }

        public static Stream ToStream(this byte[] bytes)
        {
            return new MemoryStream(bytes);
        }

        public static bool IsHttpScheme(this Uri uri)
        {
            return uri.IsAbsoluteUri && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
