using System;
using System.Collections.Generic;

using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Helper
{
    /// <summary>
    /// Phone helpers; alerts and errors go to the user rather than back to the caller.
    /// </summary>
    public static class PhoneHelper
    {
        /// <summary>
        /// Dial/call a mobile number. Display an alert message if the supplied phone number is empty.
        /// </summary>
        /// <param name="phoneNo">Phone number should not contains any empty space. For example 09-1234567 (without spaces between).</param>
        public static void DialNumber(string phoneNo)
        {
            try
            {
                // Only empty or null counts as missing; a whitespace-only number still reaches the
                // dialer.
                if (string.IsNullOrEmpty(phoneNo))
                {
                    DependencyService.Get<IToastMessageService>().LongAlert("Customer has not provided phone number yet.");
                }
                else
                {
                    // Dialling is skipped only on the iOS simulator; Android emulators still try.
                    if (DeviceInfo.DeviceType != DeviceType.Virtual
                        || DeviceInfo.Platform != DevicePlatform.iOS)
                    {
                        // The dialer is opened on the main thread, so exceptions thrown inside it
                        // are handled within the callback itself.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            try
                            {
                                PhoneDialer.Open(phoneNo);
                            }
                            catch (Exception ex)
                            {
                                ErrorHelper.LogAndAlert(ex);
                            }
                        });
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            catch (FeatureNotSupportedException ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
        }

        /// <summary>
        /// Transform phone delimited by ; to list of string.
        /// </summary>
        /// <param name="phoneNumbers">Phone numbers delimited by ;. For example 09-1234567; 012-1234567; abc.3214123</param>
        /// <returns>return list of string.</returns>
        public static List<string> PhoneToList(string phoneNumbers)
        {
            // Strips spaces and dashes and splits on semicolons; a trailing semicolon gives an
            // empty entry, and a null input throws.
            return new List<string>(phoneNumbers.Replace(" ", "").Replace("-", "").Split(';'));
        }
    }
}
