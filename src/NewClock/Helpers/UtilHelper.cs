/*
 * Keeps app-wide values in one instance, reached through getInstance, and wraps Xamarin.Essentials
 * calls that open an email draft, the share sheet, or a store page. The private constructor copies
 * the app's package name into a static field that GetPackageID returns. InitializeData stores the
 * user name, token and id, which GetToken and GetUserDBID later return. The async void helpers
 * catch every exception, so if email, sharing or the browser fails to open, the caller sees
 * nothing.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NewClock.Helpers
{
    public class UtilHelper
    {
        /// <summary>
        /// Static initializers run in textual order, so this first sets PackageID to empty and the
        /// next line's constructor overwrites it with the package name; swapping the two lines
        /// would leave PackageID empty.
        /// </summary>
        private static string PackageID = "";
        private static UtilHelper ourInstance = new UtilHelper();
        public static string EmailTO = "feedback@worldclock.example";

        private int myVar;
        public bool ShowResutl;
        private int UserDBid;
        public int AppID = 2;
        private string DeviceID = "";
        private string Token = "";
        private string UserName = "";
        public string EmailID = "";
        public string Password = "";

        private UtilHelper()
        {
            PackageID = AppInfo.PackageName;
        }

        public static UtilHelper getInstance
        {
            get { return ourInstance; }
        }

        public string GetPackageID
        {
            get { return PackageID; }
        }

        public string GetDeviceID
        {
            get { return PackageID; }
        }

        /// <summary>
        /// All three session values are overwritten together, and a later call replaces an earlier
        /// one.
        /// </summary>
        public void InitializeData(string userName, string token, int userid)
        {
            Token = token;
            UserName = userName;
            UserDBid = userid;
        }

        public int GetUserDBID()
        {
            return UserDBid;
        }

        public string GetToken()
        {
            return Token;
        }

        /// <summary>
        /// As async void, the caller cannot await this or see a failure, so both catch blocks end
        /// the call silently.
        /// </summary>
        public async void SendHelpEmail()
        {
            try
            {
                var recipients = new List<string>();
                recipients.Add("feedback@worldclock.example");
                // Opens the platform mail composer with a prefilled draft, which the user still
                // has to send.
                await Email.ComposeAsync(new EmailMessage
                {
                    Subject = "Skill Test - Query",
                    Body = "Type you suggestion/feedback/problem here",
                    To = recipients
                });
            }
            catch (FeatureNotSupportedException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Follows the same flow as SendHelpEmail, with only the subject line changed.
        /// </summary>
        public async void FeedbackEmail()
        {
            try
            {
                var recipients = new List<string>();
                recipients.Add("feedback@worldclock.example");
                await Email.ComposeAsync(new EmailMessage
                {
                    Subject = "World Clock - Feedback",
                    Body = "Type you suggestion/feedback/problem here",
                    To = recipients
                });
            }
            catch (FeatureNotSupportedException)
            {
            }
            catch (Exception)
            {
            }
        }

        public async void ShareLink()
        {
            try
            {
                // The Play Store link is built from the running app's package name, so it matches
                // whatever package id the build uses.
                await Share.RequestAsync(new ShareTextRequest
                {
                    Uri = "https://play.google.com/store/apps/details?id=" + AppInfo.PackageName,
                    Title = "Share App Link"
                });
            }
            catch
            {
            }
        }

        public async void RateMe()
        {
            try
            {
                // The store page opens only on Android; on other platforms the method does
                // nothing.
                if (Device.RuntimePlatform == Device.Android)
                    await Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=" + AppInfo.PackageName));
            }
            catch
            {
            }
        }
    }
}
