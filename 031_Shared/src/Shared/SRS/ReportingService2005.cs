using System;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace EllaVan.SqlWizard.SharedData.SRS
{
    /// <summary>
    /// Client of the SQL Server Reporting Services 2005 web service (ReportService2005.asmx): the methods that
    /// upload the reports and their data source.
    /// </summary>
    [WebServiceBinding(Name = "ReportingService2005Soap", Namespace = Ns)]
    public class ReportingService2005 : SoapHttpClientProtocol
    {
        internal const string Ns = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices";

        [SoapDocumentMethod(Ns + "/ListChildren", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("CatalogItems")]
        public CatalogItem[] ListChildren(string Item, bool Recursive)
        {
            return (CatalogItem[])Invoke("ListChildren", new object[] { Item, Recursive })[0];
        }

        [SoapDocumentMethod(Ns + "/CreateFolder", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void CreateFolder(string Folder, string Parent, Property[] Properties)
        {
            Invoke("CreateFolder", new object[] { Folder, Parent, Properties });
        }

        [SoapDocumentMethod(Ns + "/CreateDataSource", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void CreateDataSource(string DataSource, string Parent, bool Overwrite, DataSourceDefinition Definition, Property[] Properties)
        {
            Invoke("CreateDataSource", new object[] { DataSource, Parent, Overwrite, Definition, Properties });
        }

        [SoapDocumentMethod(Ns + "/CreateReport", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("Warnings")]
        public Warning[] CreateReport(string Report, string Parent, bool Overwrite, [XmlElement(DataType = "base64Binary")] byte[] Definition, Property[] Properties)
        {
            return (Warning[])Invoke("CreateReport", new object[] { Report, Parent, Overwrite, Definition, Properties })[0];
        }

        [SoapDocumentMethod(Ns + "/GetReportDefinition", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("Definition", DataType = "base64Binary")]
        public byte[] GetReportDefinition(string Report)
        {
            return (byte[])Invoke("GetReportDefinition", new object[] { Report })[0];
        }

        [SoapDocumentMethod(Ns + "/GetItemDataSources", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("DataSources")]
        public DataSource[] GetItemDataSources(string Item)
        {
            return (DataSource[])Invoke("GetItemDataSources", new object[] { Item })[0];
        }

        [SoapDocumentMethod(Ns + "/SetItemDataSources", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetItemDataSources(string Item, DataSource[] DataSources)
        {
            Invoke("SetItemDataSources", new object[] { Item, DataSources });
        }
    }

    [XmlType(Namespace = ReportingService2005.Ns)]
    public enum ItemTypeEnum
    {
        Unknown,
        Folder,
        Report,
        Resource,
        LinkedReport,
        DataSource,
        Model
    }

    [XmlType(Namespace = ReportingService2005.Ns)]
    public enum CredentialRetrievalEnum
    {
        Prompt,
        Store,
        Integrated,
        None
    }

    [Serializable]
    [XmlType(Namespace = ReportingService2005.Ns)]
    public class Property
    {
        public string Name;
        public string Value;
    }

    [Serializable]
    [XmlType(Namespace = ReportingService2005.Ns)]
    public class Warning
    {
        public string Code;
        public string Severity;
        public string ObjectName;
        public string ObjectType;
        public string Message;
    }

    [Serializable]
    [XmlType(Namespace = ReportingService2005.Ns)]
    [XmlInclude(typeof(DataSourceDefinition))]
    [XmlInclude(typeof(DataSourceReference))]
    [XmlInclude(typeof(InvalidDataSourceReference))]
    public class DataSourceDefinitionOrReference
    {
    }

    [Serializable]
    [XmlType(Namespace = ReportingService2005.Ns)]
    public class DataSourceDefinition : DataSourceDefinitionOrReference
    {
        public string Extension;
        public string ConnectString;
        public bool UseOriginalConnectString;
        public bool OriginalConnectStringExpressionBased;
        public CredentialRetrievalEnum CredentialRetrieval;
        public bool WindowsCredentials;
        public bool ImpersonateUser;
        [XmlIgnore]
        public bool ImpersonateUserSpecified;
        public string Prompt;
        public string UserName;
        public string Password;
        public bool Enabled;
        [XmlIgnore]
        public bool EnabledSpecified;
    }

    [Serializable]
    [XmlType(Namespace = ReportingService2005.Ns)]
    public class DataSourceReference : DataSourceDefinitionOrReference
    {
        public string Reference;
    }

    [Serializable]
    [XmlType(Namespace = ReportingService2005.Ns)]
    public class InvalidDataSourceReference : DataSourceDefinitionOrReference
    {
    }

    [Serializable]
    [XmlType(Namespace = ReportingService2005.Ns)]
    public class DataSource
    {
        public string Name;
        [XmlElement("DataSourceDefinition", typeof(DataSourceDefinition))]
        [XmlElement("DataSourceReference", typeof(DataSourceReference))]
        [XmlElement("InvalidDataSourceReference", typeof(InvalidDataSourceReference))]
        public DataSourceDefinitionOrReference Item;
    }
}
