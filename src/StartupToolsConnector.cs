/*
 * Describes the host application and this software, and connects them to a release server and to
 * the about and update dialogs. CheckVersionFromServer compares a date stamp with the one kept in
 * the registry and sends at most one request per stamp, setting UpdatedVersionAvailable and
 * newReleaseNumber from the answer. ShowUpdateDialog then shows newReleaseNumber, so it belongs
 * after a check that reported an update. All local version texts come from the CurrentVersion of
 * the SoftwareDefinition passed to the connector.
 */
using System;
using System.Windows.Media;
using System.Net.Http;
using System.Collections.Specialized;
using System.Web;
using System.Runtime.InteropServices;


namespace RevitToDWG
{
    public class StartupTools
    {
        /// <summary>
        /// Contains data that describes the host application.
        /// </summary>
        public class HostSoftware
        {
            public String Title { get; set; }
            public String ReleaseVersion { get; set; }
            
            // e.g. 2018
            public String Build { get; set; }
            public String Language { get; set; }
        }

        /// <summary>
        /// Contains data that describes the software.
        /// </summary>
        public class SoftwareDefinition
        {
            public ImageSource DialogImage { get; set; }
            public ImageSource DialogIcon { get; set; }
            public String Title { get; set; }
            public HostSoftware Host { get; set; }
            public String WebsiteLink { get; set; }
            public String SupportLink { get; set; }
            /// <summary>
            /// Must be set before CheckVersionFromServer or either dialog runs; it is compared with
            /// the server's release and shown in both dialogs.
            /// </summary>
            public System.Version CurrentVersion { get; set; }
        }

        /// <summary>
        /// Creates a StartupToolsConnector instance.
        /// </summary>
        public class StartupToolsConnector
        {
            /// <summary>
            /// Reports if a newer version is available.
            /// </summary>
            public bool UpdatedVersionAvailable {get; set; }

            /// <summary>
            /// Set only when a check finds a newer release; otherwise it keeps its earlier value.
            /// </summary>
            public string newReleaseNumber { get; set; }

            /// <summary>
            /// Reports if the software has been successfully registered.
            /// </summary>
            public bool HasRegistered { get; }

            private readonly SoftwareDefinition _software;

            public StartupToolsConnector(SoftwareDefinition software)
            {
                this._software = software;
            }

            /// <summary>
            /// Returns the server's release text, or "0.0" when the stamp matches the last check,
            /// when GetInfo fails or when the request fails.
            /// </summary>
            public string CheckVersionFromServer()
            {
                string newRelease = "0.0";
                var date = DateTime.Today;
                // The stamp is the year minus 2000 followed by month and day, without zero
                // padding.
                string check = (date.Year-2000).ToString() + date.Month.ToString() + date.Day.ToString();
                
                string lastCheck = ReviToDWG_App.registry.GetLastCheck();
                // An equal stamp means a check already ran for it, so no request is made.
                if (check.CompareTo(lastCheck) !=0)
                { 

                    HttpClient request = new HttpClient();
                if (request != null)
                {
                        string p1 = "09860998";
                        string p2 = "user@mail.example";
                        string p3 = "717717";
                        string p4;
                        string p5 = ReviToDWG_App.revitVersionNumber;
                        Int64 milarel_build = 1001;
                        bool convSucc = true;
                        try
                        {
                            // GetInfo fills p1 to p3 through ref and returns the build number sent
                            // as p4. If it throws, no request is sent and the stamp is not stored,
                            // so the next call tries again.
                            milarel_build = ReviToDWG_App.comServer.GetInfo("MILAREL", ref p1, ref p2, ref p3);
                        }
                        catch (System.SystemException e1)
                        {
                            string me = e1.Message;
                            convSucc = false;
                            int lastError = Marshal.GetLastWin32Error();

                        }
                        if (convSucc == true)
                        {
                            p4 = milarel_build.ToString();


                            string baseUrl = "https://updates.example/release_mgmt/get_currentRelease";
                            UriBuilder uri = new UriBuilder(baseUrl);
                            // The base address has no query, so the collection starts empty and
                            // receives p1 to p5.
                            NameValueCollection builder = HttpUtility.ParseQueryString(uri.Query);
                            builder["p1"] = p1;
                            builder["p2"] = p2;
                            builder["p3"] = p3;
                            Int32 hshCheck = Convert.ToInt32(check);
                            Int32 hshP3 = Convert.ToInt32(p3);
                            builder["p4"] = milarel_build.ToString();
                            // p5 joins the Revit version and the local version with an underscore.
                            builder["p5"] = p5+"_"+ _software.CurrentVersion.ToString();
                            uri.Query = builder.ToString();
                            string requestString = uri.ToString();

                            // The header value is the XOR of the numeric stamp and the numeric p3.
                            request.DefaultRequestHeaders.Add("Authorization", (hshP3 ^ hshCheck).ToString());
                            // Starts as BadRequest so that if GetAsync throws, the status test
                            // below fails and no update is reported.
                            HttpResponseMessage response = new HttpResponseMessage(System.Net.HttpStatusCode.BadRequest);
                            try
                            {
                                // .Result blocks the calling thread until the response arrives; a
                                // non-success status throws here, and the catch resets newRelease.
                                response = request.GetAsync(requestString).Result;
                                response.EnsureSuccessStatusCode();
                                var task = response.Content.ReadAsStringAsync();
                                newRelease = task.Result;
                            }
                            catch (System.Exception e)
                            {
                                string mm = e.Message;
                                newRelease = "0.0";
                            }
                            // Stored after every attempt, successful or not, so the server is
                            // asked again only when the stamp changes.
                            ReviToDWG_App.registry.SetLastCheck(check);
                            // Versions compare by numeric parts, so a server release "2.10" is
                            // newer than a local "2.9"; a body that does not parse as a version
                            // reports no update.
                            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                // An update is reported when the server's release is a higher
                                // version number than the local one.
                                UpdatedVersionAvailable = Version.TryParse(newRelease, out Version serverVersion) && serverVersion > _software.CurrentVersion;
                                if (UpdatedVersionAvailable) newReleaseNumber = newRelease;
                            }
                            response.Dispose();
                        }
                        request.Dispose();
                    }
                }
                return newRelease;
            }


            /// <summary>
            /// Open an about dialog for an user information and acknowledge about some contributors.
            /// </summary>
            public void ShowAboutDialog()
            {
                AboutDlg aboutBox = new AboutDlg();
                Version version = _software.CurrentVersion;
                aboutBox.version = version.ToString();
                aboutBox.ShowDialog();
            }

            /// <summary>
            /// Registration is not required; always reports success.
            /// </summary>
            public bool ShowRegistrationDialog()
            {
                return true;
            }


            /// <summary>
            /// For showing an AutoUpdater window if a NEW VERSION IS AVAILABLE.
            /// </summary>
            public void ShowUpdateDialog()
            {
                // Shows the local version next to newReleaseNumber, which CheckVersionFromServer
                // sets only when it finds an update.
                UpdateAvailableForm uaaDialog = new UpdateAvailableForm();
                uaaDialog.curVer = _software.CurrentVersion.ToString();
                uaaDialog.newVer = newReleaseNumber;
                uaaDialog.ShowDialog();
            }
        }
    }
}
