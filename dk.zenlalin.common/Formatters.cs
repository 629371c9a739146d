/*
 * Formats values for display: booleans as Danish yes/no words, and public document-log links on a
 * base URL's host.
 */
using System;
using System.Security;
using Flurl;

namespace dk.zenlalin.common
{
    public static class Formatters
    {
        public static string FormatBool(bool value)
        {
            return value ? "Ja" : "Nej";
        }

        public static string FormatSentMessagePublicUrl(string publicId, string publicBaseURL)
        {
            if (!String.IsNullOrWhiteSpace(publicId) && !String.IsNullOrWhiteSpace(publicBaseURL))
            {
                Uri baseUrl = new Uri(publicBaseURL);
                Url publicUrl = baseUrl.RemovePath().AppendPathSegments("public-document-log", publicId);

                return publicUrl.ToString();
            }

            // Null when either input is null, empty or whitespace.
            return null;
        }
    }
}
