// The company-server stand-in of this project: drop-down options.
using System;
using System.Collections.Generic;
using System.Linq;
using Daltelor.Core.APIModels.OutputModels;
using Microsoft.AspNetCore.Builder;
using static ApiServer.Routes.RouteHelpers;

namespace ApiServer.Routes
{
    public static class ComboBoxRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            // GET api/v1.0/ComboBox/GetOptions?Key=SALESMAN_ALL[&Filter=text]: the options stored
            // under the key; with a filter, only those whose text or value contains it.
            app.MapGet("api/v1.0/ComboBox/GetOptions", (string Key, string Filter) =>
            {
                List<ComboBoxOutputModel> options;
                lock (store.Lock)
                {
                    if (string.IsNullOrWhiteSpace(Key) || !store.ComboBoxOptions.TryGetValue(Key.Trim(), out options))
                        return Json.Error(400, "Unknown option list: " + Key);

                    if (!string.IsNullOrWhiteSpace(Filter))
                    {
                        options = options.Where(o => Has(o.varDisplayField, Filter) || Has(Convert.ToString(o.varValueField), Filter)).ToList();
                    }
                    return Json.Reply(options);
                }
            });
        }
    }
}
