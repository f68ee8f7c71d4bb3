// The company-server stand-in of this project: small helpers the route files share (text search,
// paging, access rights, query values, number text).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Http;

namespace ApiServer.Routes
{
    public static class RouteHelpers
    {
        /// <summary>True when part is empty or text contains it (any case).</summary>
        public static bool Has(string text, string part)
        {
            if (string.IsNullOrWhiteSpace(part)) return true;
            return text != null && text.IndexOf(part.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>Page n (from 1) of size rows (20 when not given).</summary>
        public static IEnumerable<T> Page<T>(IEnumerable<T> rows, long pageNo, long size)
        {
            if (size <= 0) size = 20;
            if (pageNo < 1) pageNo = 1;
            return rows.Skip((int)((pageNo - 1) * size)).Take((int)size);
        }

        /// <summary>Whether the user has the access right (charSOAllowAccess ...).</summary>
        public static bool Right(UserRecord user, string key) => user != null && user.AccessRights.TryGetValue(key, out bool has) && has;

        /// <summary>403 with the message when the signed-in user lacks the access right, else null.</summary>
        public static IResult Refused(HttpContext ctx, string key, string message)
        {
            return Right(ApiServerApp.CurrentUser(ctx), key) ? null : Json.Error(403, message);
        }

        public static string N(decimal value, string format = "N2") => value.ToString(format, CultureInfo.InvariantCulture);

        public static long QueryLong(HttpRequest request, string name)
        {
            return long.TryParse(request.Query[name].ToString(), out long n) ? n : 0;
        }

        public static DateTime QueryDate(HttpRequest request, string name, DateTime fallback)
        {
            return DateTime.TryParse(request.Query[name].ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : fallback;
        }

        /// <summary>The address the app reached the stand-in at (the demo server's host through the proxy).</summary>
        public static string BaseUrl(HttpRequest request) => request.Scheme + "://" + request.Host.Value;
    }
}
