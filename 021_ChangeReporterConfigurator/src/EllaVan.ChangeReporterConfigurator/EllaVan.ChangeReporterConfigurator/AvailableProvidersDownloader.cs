/*
 * Fetches a features XML document over HTTP and returns its whole body as text. The base address
 * comes from a registry setting when one exists, otherwise from the built-in site constant. The
 * file name is appended after a slash, and the request is sent with the process's default
 * credentials. The response is decoded as UTF-8.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace EllaVan.ChangeReporterConfigurator
{
    public class  AvailableProvidersDownloader
    {
        static readonly string EllaVanSitePath = "http://updates.example/";
        static readonly string DownloadFeaturesSiteRegValue = "UpdateURL";
        static readonly string FeaturesFileOnServer = "ncrmfeatures.xml";

        public AvailableProvidersDownloader()
        {
        }

        public String Download()
        {
            var serverContentPath = GetDownloadFeaturesSitePath();
            // If the site path is null or empty, the method returns an empty string instead of
            // making a request. That happens when the registry holds an empty value.
            if (String.IsNullOrEmpty(serverContentPath))
                return String.Empty;

            var serverContentFile = FeaturesFileOnServer;

            var featuresFileURL = serverContentPath +  "/" + serverContentFile;
            var request = (HttpWebRequest)WebRequest.Create(featuresFileURL);
            request.Credentials = CredentialCache.DefaultCredentials;

            // No exception is caught here. A failed request, such as a WebException from
            // GetResponse, reaches the caller. The using blocks dispose the response and the
            // reader on both paths.
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                var responseStream = response.GetResponseStream();
                using (var strm = new StreamReader(responseStream, Encoding.UTF8))
                {
                    var result = strm.ReadToEnd();
                    return result;
                }
            }
        }


        public static String GetDownloadFeaturesSitePath()
        {
            var featureFileSite = EllaVanSitePath;
            // Any non-null registry value replaces the default, including an empty one. Only a
            // missing value keeps the built-in site.
            var regValueObj = EllaVanLib.DB_Utils.GetRegistryDBSetting(String.Empty, ConfigurationSettings.EllaVanManagamentConsoleName, DownloadFeaturesSiteRegValue);
            if (regValueObj != null)
                featureFileSite = regValueObj.ToString();
            return featureFileSite;
        }
    }
}
