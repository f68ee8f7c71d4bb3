// The company-server stand-in of this project: builds the web app, its store and its routes.
using System;
using System.Collections.Generic;
using System.IO;
using ApiServer.Routes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ApiServer
{
    public static class ApiServerApp
    {
        /// <summary>The seed file copied beside the program.</summary>
        public static string DefaultDataFile => Path.Combine(AppContext.BaseDirectory, "data", "seed.json");

        /// <summary>Paths answered without a login token.</summary>
        public static readonly HashSet<string> OpenPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "/api/v1.0/login/TryLogin",
        };

        /// <summary>
        /// Builds the app with a fresh store loaded from dataFile (or the "data" setting, e.g.
        /// --data file, or the seed beside the program). Listen addresses come from args (--urls).
        /// </summary>
        public static WebApplication Build(string[] args, string dataFile = null)
        {
            var builder = WebApplication.CreateBuilder(args ?? new string[0]);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

            var store = Store.Load(dataFile ?? builder.Configuration["data"] ?? DefaultDataFile);
            builder.Services.AddSingleton(store);

            var app = builder.Build();

            app.Use(async (ctx, next) =>
            {
                // No tunnels: an https request through this proxy (the licence server) fails.
                if (HttpMethods.IsConnect(ctx.Request.Method))
                {
                    ctx.Response.StatusCode = StatusCodes.Status405MethodNotAllowed;
                    ctx.Response.ContentType = "text/plain";
                    await ctx.Response.WriteAsync("This server opens no tunnels.");
                    return;
                }

                // Every route but the open ones needs a known login token as Bearer.
                if (!OpenPaths.Contains(ctx.Request.Path.Value ?? ""))
                {
                    var user = store.UserByToken(BearerToken(ctx.Request));
                    if (user == null)
                    {
                        ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
                        ctx.Response.ContentType = "text/plain";
                        await ctx.Response.WriteAsync("Please login: the login token is missing or unknown.");
                        return;
                    }
                    ctx.Items["user"] = user;
                }
                await next();
            });

            LoginRoutes.Map(app, store);
            ComboBoxRoutes.Map(app, store);
            InventoryRoutes.Map(app, store);
            CustomerRoutes.Map(app, store);
            SupplierRoutes.Map(app, store);
            DocumentRoutes.Map(app, store);
            NetworkApprovalRoutes.Map(app, store);
            DashboardRoutes.Map(app, store);
            ReportRoutes.Map(app, store);
            OfflineRoutes.Map(app, store);

            return app;
        }

        /// <summary>The store of a built app.</summary>
        public static Store StoreOf(WebApplication app) => app.Services.GetRequiredService<Store>();

        /// <summary>The signed-in user of a request that passed the token check.</summary>
        public static UserRecord CurrentUser(HttpContext ctx) => ctx.Items["user"] as UserRecord;

        private static string BearerToken(HttpRequest request)
        {
            string header = request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
        }
    }
}
