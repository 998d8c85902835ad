using System.Windows.Forms;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class ProviderReportLinkParameter :
        ProviderCommandInputParameter
    {
        public ProviderReportLinkParameter(
            IChangeReporterProviderClientProxy providerProxy,
            string providerName,
            object managedObject,
            string hyperlink,
            IWin32Window windowHandle
            ) :
            base(providerProxy)
        {
            ProviderName = providerName;
            ManagedObject = managedObject;
            Hyperlink = hyperlink;
            WindowHandle = windowHandle;
        }

        public string ProviderName { get; private set; }

        public object ManagedObject { get; private set; }

        public string Hyperlink { get; private set; }

        public IWin32Window WindowHandle { get; private set; }
    }
}
