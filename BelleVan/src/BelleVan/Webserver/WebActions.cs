using System;
using System.Linq;
using WatsonWebserver;
using WatsonWebserver.Core;

namespace BelleVan.Webserver
{
    /// <summary>
    /// Handles web actions & responses for SRO Webserver.
    /// </summary>
    public static partial class WebActions
    {
        // Verifies an admin from a token header
        private static bool IsAdmin(HttpContextBase ctx)
        {
            // A missing or empty Admin-Token header fails at once, before any session lookup.
            string token = ctx.Request.Headers["Admin-Token"];
            if (string.IsNullOrEmpty(token)) return false;

            if (_activeTokens.TryGetValue(token, out UserSession s))
            {
                // Both checks must pass: a token whose session has passed its expiry is refused
                // even if marked admin, and a live non-admin session is refused too.
                if (s.Expiry > DateTime.Now && s.IsAdmin)
                    return true;
            }
            return false;
        }

        // Returns the live session of the token in the Admin-Token header, or null when the
        // header is missing, the token unknown or its session expired.
        internal static UserSession GetSession(HttpContextBase ctx)
        {
            string token = ctx.Request.Headers["Admin-Token"];
            if (string.IsNullOrEmpty(token)) return null;

            if (_activeTokens.TryGetValue(token, out UserSession s) && s.Expiry > DateTime.Now)
                return s;
            return null;
        }
    }
}
