/*
 * Reports exceptions to App Center Crashes, shows toasts and dismisses the progress HUD through
 * DependencyService platform services, and turns failed HTTP responses into typed exceptions.
 * ApiHelper hands every non-success response to HandleHttpResponse when asked to throw. Both
 * LogAndAlert overloads handle UnauthorizedAccessException differently: they show only a login
 * toast, without tracking the error or dismissing the HUD.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Daltelor.MCore.Helpers
{
    public static class ErrorHelper
    {
        /// <summary>
        /// Log tracks the exception and dismisses the HUD but shows no toast.
        /// </summary>
        public static void Log(Exception ex, IDictionary<string, string> properties = null)
        {
            Crashes.TrackError(ex, properties);

            //Dismiss any pending message in exception
            DependencyService.Get<Daltelor.MCore.Interfaces.IHUDService>().Dismiss();
        }

        /// <summary>
        /// As an extension method, this can be called as ex.LogAndAlert(). For errors other than
        /// authorization errors, the toast reads "Error: " followed by the exception's message.
        /// </summary>
        public static void LogAndAlert(this Exception ex, IDictionary<string, string> properties = null)
        {
            if (ex is UnauthorizedAccessException)
            {
                DependencyService.Get<Daltelor.MCore.Interfaces.IToastMessageService>().LongAlert("You are not authorized to proceed! Please login.");
            }
            else
            {
                Crashes.TrackError(ex, properties);
                DependencyService.Get<Daltelor.MCore.Interfaces.IToastMessageService>().LongAlert("Error: " + ex.Message);

                //Dismiss any pending message in exception
                DependencyService.Get<Daltelor.MCore.Interfaces.IHUDService>().Dismiss(); 
            }
        }

        /// <summary>
        /// The toast shows only the given message, not the exception's text, so a null message
        /// shows an empty toast. For authorization errors, the login notice is appended to the
        /// message.
        /// </summary>
        public static void LogAndAlert(string message, Exception ex, IDictionary<string, string> properties = null)
        {
            if (ex is UnauthorizedAccessException)
            {
                DependencyService.Get<Daltelor.MCore.Interfaces.IToastMessageService>().LongAlert(message + " : You are not authorized to proceed! Please login.");
            }
            else
            {
                Crashes.TrackError(ex, properties);
                DependencyService.Get<Daltelor.MCore.Interfaces.IToastMessageService>().LongAlert(message ?? "");

                //Dismiss any pending message in exception
                DependencyService.Get<Daltelor.MCore.Interfaces.IHUDService>().Dismiss();
            }
        }

        /// <summary>
        /// Every path throws, so this method never completes normally. A non-blank body becomes the
        /// exception message word for word, and the status code chooses the exception type: 400
        /// gives ArgumentException, 404 gives InvalidNavigationException, and 401 or 403 give
        /// UnauthorizedAccessException.
        /// </summary>
        public static async Task HandleHttpResponse(HttpResponseMessage response)
        {
            string msg = await response.Content.ReadAsStringAsync();
            // Conflict and BadGateway have messages of their own only when the body is blank. With
            // a body, they fall to the default case: a 409 with body "stale" throws
            // Exception("stale").
            if (!string.IsNullOrWhiteSpace(msg))
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        throw new ArgumentException(msg);
                    case HttpStatusCode.NotFound:
                        throw new InvalidNavigationException(msg);
                    case HttpStatusCode.Unauthorized:
                    case HttpStatusCode.Forbidden:
                        throw new UnauthorizedAccessException(msg);
                    case HttpStatusCode.NotImplemented:
                        throw new NotImplementedException(msg);
                    case HttpStatusCode.RequestTimeout:
                        throw new TimeoutException(msg);
                    case HttpStatusCode.GatewayTimeout:
                        throw new TimeoutException(msg);
                    default:
                        throw new Exception(msg);
                }
            }
            else
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        throw new ArgumentException("Invalid information entered.");
                    case HttpStatusCode.NotFound:
                        throw new InvalidNavigationException("This feature is currently not available");
                    case HttpStatusCode.Conflict:
                        throw new Exception("The record has been updated before your action. Please re-open this form to view the latest record.");
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException("Please login to use this feature.");
                    case HttpStatusCode.Forbidden:
                        throw new UnauthorizedAccessException("You do not have permission to access this page or feature.");
                    case HttpStatusCode.NotImplemented:
                        throw new NotImplementedException("The following feature is not implemented.");
                    case HttpStatusCode.RequestTimeout:
                        throw new TimeoutException("Took too much time trying to connect to the server. Please check your internet connection.");
                    case HttpStatusCode.GatewayTimeout:
                        throw new TimeoutException("Took too much time trying to connect to the server. Please check your internet connection.");
                    case HttpStatusCode.BadGateway:
                        throw new Exception("Unable to connect to the server. Please check your internet connection.");
                    default:
                        // The status appears by its enum name, for example "Server responded with
                        // InternalServerError".
                        throw new Exception(string.Format("Server responded with {0}", response.StatusCode));
                }
            }
        }
    }
}
