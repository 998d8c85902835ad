using System;
using System.IO;
using System.Net;

namespace EllaVan.SqlWizard.SharedData.SRS
{
    /// <summary>
    /// Uploads a product's reports to Reporting Services: a folder for the product, a shared data source that
    /// points at the product database, and the report definitions bound to that data source.
    /// </summary>
    public class SRS_Util : IDisposable
    {
        private ReportingService2005 service;
        private string folderPath = "/";
        private string dataSourcePath = string.Empty;

        /// <summary>Whether the product folder of the current upload has been created.</summary>
        public bool DirFlg;

        /// <summary>Connects to the report server (http://server/ReportServer) and lists its root to check the credentials.</summary>
        public void Connect(string reportServerUrl, string userName, string password)
        {
            service = new ReportingService2005();
            service.Url = reportServerUrl.TrimEnd('/') + "/ReportService2005.asmx";
            service.Credentials = string.IsNullOrEmpty(userName) ? CredentialCache.DefaultCredentials : GetCredential(userName, password);
            ValidateServer();
        }

        /// <summary>Connects to the report server with the credentials of the user running the program.</summary>
        public void Connect(string reportServerUrl)
        {
            Connect(reportServerUrl, null, null);
        }

        /// <summary>Checks that the server answers as a report server: it lists the items of its root.</summary>
        public void ValidateServer()
        {
            service.ListChildren("/", false);
        }

        /// <summary>The paths of the reports in a folder of the report server.</summary>
        public string[] ListReports(string folder)
        {
            return Array.ConvertAll(Array.FindAll(service.ListChildren(folder, false), item => item.Type == ItemTypeEnum.Report), item => item.Path);
        }

        /// <summary>The items below a folder of the report server.</summary>
        public CatalogItem[] ListItems(string folder, bool recursive)
        {
            return service.ListChildren(folder, recursive);
        }

        /// <summary>The definition (RDL) of a report on the report server.</summary>
        public string DownloadReport(string reportPath)
        {
            return System.Text.Encoding.UTF8.GetString(service.GetReportDefinition(reportPath));
        }

        public void ConfigureDataSource(string dataSourceName, string reportsFolder, string folderName, string connectionString, string userName, string password, bool overwrite = true)
        {
            folderPath = "/" + folderName.Replace('\\', '/').Trim('/');
            if (!DirFlg)
            {
                CreateFolders(folderPath);
                DirFlg = true;
            }

            DataSourceDefinition definition = new DataSourceDefinition();
            definition.Extension = "SQL";
            definition.ConnectString = connectionString;
            definition.Enabled = true;
            definition.EnabledSpecified = true;
            if (string.IsNullOrEmpty(userName))
                definition.CredentialRetrieval = CredentialRetrievalEnum.Integrated;
            else
            {
                definition.CredentialRetrieval = CredentialRetrievalEnum.Store;
                definition.UserName = userName;
                definition.Password = password;
            }
            dataSourcePath = folderPath + "/" + dataSourceName;
            if (!overwrite && Array.Exists(service.ListChildren(folderPath, false),
                    item => item.Type == ItemTypeEnum.DataSource && string.Equals(item.Name, dataSourceName, StringComparison.OrdinalIgnoreCase)))
                return;
            service.CreateDataSource(dataSourceName, folderPath, true, definition, null);
        }

        /// <summary>Uploads a report definition (.rdl) into the product folder and binds its data sources to the product's.</summary>
        public void UploadReportDefintion(string rdlDirectory, string rdlFile, string folderName, string reportName, string dataSourceName)
        {
            service.CreateReport(reportName, folderPath, true, File.ReadAllBytes(rdlFile), null);

            string reportPath = folderPath + "/" + reportName;
            DataSource[] dataSources = service.GetItemDataSources(reportPath);
            foreach (DataSource dataSource in dataSources)
            {
                DataSourceReference reference = new DataSourceReference();
                reference.Reference = dataSourcePath;
                dataSource.Item = reference;
            }
            service.SetItemDataSources(reportPath, dataSources);
        }

        public void Dispose()
        {
            if (service != null)
                service.Dispose();
        }

        private void CreateFolders(string path)
        {
            string parent = "/";
            foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                bool exists = Array.Exists(service.ListChildren(parent, false),
                    item => item.Type == ItemTypeEnum.Folder && string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase));
                if (!exists)
                    service.CreateFolder(name, parent, null);
                parent = parent.TrimEnd('/') + "/" + name;
            }
        }

        private static NetworkCredential GetCredential(string userName, string password)
        {
            string[] parts = userName.Split('\\');
            return parts.Length == 2 ? new NetworkCredential(parts[1], password, parts[0]) : new NetworkCredential(userName, password);
        }
    }
}
