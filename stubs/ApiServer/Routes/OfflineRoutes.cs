// The company-server stand-in of this project: offline data (the latest version, the download
// statuses the app reports, and the chunk files of each version).
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Daltelor.JALDARA.APIModels.OutputModels;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static ApiServer.Routes.RouteHelpers;

namespace ApiServer.Routes
{
    public static class OfflineRoutes
    {
        /// <summary>The chunk files are sent this many bytes at a time ...</summary>
        public static int SliceSize { get; set; } = 8 * 1024;

        /// <summary>... with this pause between, the pace of a phone's network: a download takes a moment and can be cancelled.</summary>
        public static TimeSpan SlicePause { get; set; } = TimeSpan.FromMilliseconds(500);

        public static void Map(WebApplication app, Store store)
        {
            // GET api/v1.0/OfflineMode/GetLatestInfo: the latest offline data (version, created date,
            // the database's MD5 and the chunk files with theirs), made from the store now when it
            // has changed since the latest version; 403 without blnIsAllowGetOfflineData.
            app.MapGet("api/v1.0/OfflineMode/GetLatestInfo", (HttpContext ctx) =>
            {
                var refused = Refused(ctx, "blnIsAllowGetOfflineData", "You are not allowed to download offline data.");
                if (refused != null) return refused;
                return Json.Reply(store.LatestOfflineData().Info);
            });

            // POST api/v1.0/OfflineMode/UpdateDownloadStatus: records a download of a version by the
            // signed-in user (a new record when it has no intODDownloadID yet) with the status sent;
            // a finished one (success, failure, cancelled) gets its end date. Answers the record.
            app.MapPost("api/v1.0/OfflineMode/UpdateDownloadStatus", async (HttpContext ctx) =>
            {
                var input = await Json.ReadAsync<OfflineDataDownloadOutputModel>(ctx.Request);
                if (input == null) return Json.Error(400, "Please send the download status.");
                var user = ApiServerApp.CurrentUser(ctx);
                lock (store.Lock)
                {
                    if (!store.OfflineVersions.Any(v => v.Info.intODID == input.intODID))
                        return Json.Error(404, "Offline data " + input.intODID + " is not found.");

                    OfflineDataDownloadOutputModel record;
                    if (input.intODDownloadID <= 0)
                    {
                        record = new OfflineDataDownloadOutputModel
                        {
                            intODDownloadID = store.OfflineDownloads.Count + 1,
                            intODID = input.intODID,
                            intDownloadBy = user.intUserID,
                            dtDownloadStartDate = DateTime.Now,
                        };
                        store.OfflineDownloads.Add(record);
                    }
                    else
                    {
                        record = store.OfflineDownloads.FirstOrDefault(d => d.intODDownloadID == input.intODDownloadID);
                        if (record == null) return Json.Error(404, "Download " + input.intODDownloadID + " is not found.");
                    }
                    record.Status = input.Status;
                    if (input.Status == OfflineDataDownloadStatus.Success || input.Status == OfflineDataDownloadStatus.Failed
                        || input.Status == OfflineDataDownloadStatus.Cancelled)
                        record.dtDownloadEndDate = DateTime.Now;
                    return Json.Reply(record);
                }
            });

            // GET /offlinedata/{intODID}/{file}: a chunk file of a version (open without a login
            // token: the app fetches it with a WebClient), with its length, sent at the network's pace.
            app.MapGet("offlinedata/{intODID:long}/{name}", async (long intODID, string name, HttpContext ctx) =>
            {
                byte[] bytes;
                lock (store.Lock)
                {
                    var version = store.OfflineVersions.FirstOrDefault(v => v.Info.intODID == intODID);
                    if (version == null || !version.Files.TryGetValue(name, out bytes))
                    {
                        ctx.Response.StatusCode = StatusCodes.Status404NotFound;
                        return;
                    }
                }
                ctx.Response.ContentType = "application/octet-stream";
                ctx.Response.ContentLength = bytes.Length;
                try
                {
                    for (int at = 0; at < bytes.Length; at += SliceSize)
                    {
                        if (at > 0) await Task.Delay(SlicePause, ctx.RequestAborted);
                        await ctx.Response.Body.WriteAsync(bytes, at, Math.Min(SliceSize, bytes.Length - at), ctx.RequestAborted);
                        await ctx.Response.Body.FlushAsync(ctx.RequestAborted);
                    }
                }
                catch (OperationCanceledException)
                {
                    // The app cancelled the download.
                }
            });
        }
    }
}
