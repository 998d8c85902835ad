/*
 * Lists the products registered under the Windows Uninstall registry keys of the local machine or
 * a remote machine, and looks them up by display name. The base class reads the native and
 * Wow6432Node views through a root key that each subclass supplies, and caches the combined list
 * until Refresh. A failure to read the 32-bit view is recorded as an error rather than thrown. The
 * factory picks the local searcher when the name resolves to this computer and the remote searcher
 * otherwise.
 */
using System;
using System.Collections.Generic;


using System.Resources;
using Microsoft.Win32;
using UAVR.Common.Errors;
using UAVR.Helpers;


namespace UAVR.Common.InstalledProductsSearcher
{
    public abstract partial class BaseInstalledProductSearcher  : BaseErrorContainer, IInstalledProductSearcher
    {
        /// <summary>
        /// Null means the list is not loaded yet; the first read of InstalledProducts sets it and
        /// Refresh clears it.
        /// </summary>
        private List<ProductInfo> _products;

        /// <summary>
        /// Called once for each Uninstall path that is read; the returned key is disposed after
        /// each read.
        /// </summary>
        protected abstract RegistryKey GetLocalMachineRootKey();

        protected BaseInstalledProductSearcher()
            :base()
        {
        }

        public bool CheckIsInstalled(string displayName)
        {
           return Find(displayName) != null;
        }

        /// <summary>
        /// Matches the display name case-insensitively and culture-invariantly. The first match
        /// wins, so native-view entries come before Wow6432Node entries. Returns null when nothing
        /// matches.
        /// </summary>
        public ProductInfo Find(string displayName)
        {
            ProductInfo result = null;

            foreach (ProductInfo prod in InstalledProducts)
            {
                if (StringComparer.InvariantCultureIgnoreCase.Compare(prod.DisplayName, displayName) == 0)
                {
                    result = prod;
                    break;
                }
            }
            return result;
        }

        public void Refresh()
        {
            // Only drops the cache; errors already added stay, because Reset is not called.
            _products = null;
        }


        public IEnumerable<ProductInfo> InstalledProducts
        {
            get
            {
                if (_products == null)
                {
                    List<ProductInfo> lst = new List<ProductInfo>();

                    try
                    {
                        // ReadInstalledProducts is an iterator, so registry access and its
                        // exceptions happen here inside AddRange and are caught by these handlers.
                        lst.AddRange(ReadInstalledProducts(@"Software\Microsoft\Windows\CurrentVersion\Uninstall"));
                        try
                        {
                            lst.AddRange(ReadInstalledProducts(@"Software\Wow6432Node\MicroSoft\Windows\CurrentVersion\Uninstall"));
                        }
                        catch
                        {
                             // The native-view products already read are kept, and the list is
                             // still cached.
                             AddError(string.Format("Required 'HKLM\\{0}' keys are inaccessible. Unable to get MS installed products list!", @"Software\Wow6432Node\MicroSoft\Windows\CurrentVersion\Uninstall"));
                        }
                        _products = lst;
                    }
                    catch (Exception e)
                    {
                        // An empty list is cached before the throw, so later reads return that
                        // list without an exception until Refresh.
                        _products = new List<ProductInfo>();
                        throw new ProductSearchException("Cannot make searching for installed product!", e);
                    }
                }
                return _products;
            }
        }

        private IEnumerable<ProductInfo> ReadInstalledProducts(string regKeyPath)
        {
            using (RegistryKey rkroot = GetLocalMachineRootKey())
            {
                // A missing Uninstall key yields no products rather than an error.
                RegistryKey rk = rkroot.OpenSubKey(regKeyPath);
                if (rk != null)
                {
                    foreach (string item in rk.GetSubKeyNames())
                    {
                        using (RegistryKey prkey = rk.OpenSubKey(item))
                        {
                            string displayName = (string)prkey.GetValue("DisplayName");
                            // Subkeys without a display name are skipped.
                            if (string.IsNullOrEmpty(displayName))
                                continue;
                            string version = (string)prkey.GetValue("DisplayVersion");
                            // The subkey name is used as the product code.
                            string code = item;

                            yield return new ProductInfo(displayName, code, version);

                        }
                    }
                }
            }
        }
    }

    public class LocalInstalledProductSearcher : BaseInstalledProductSearcher
    {
        public LocalInstalledProductSearcher()
            : base()
        { 
        }

        protected override RegistryKey GetLocalMachineRootKey()
        {
            return Registry.LocalMachine;
        }
    }

    public class RemoteInstalledProductSearcher : BaseInstalledProductSearcher
    {
        private readonly string _host;

        public RemoteInstalledProductSearcher(string targetMachineName)
            : base()
        {
            _host = targetMachineName;
        }

        protected override RegistryKey GetLocalMachineRootKey()
        {
           // Opens the LocalMachine hive of the named host; failures surface from the read of
           // InstalledProducts.
           return RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, _host);
        }
    }


    public class ProductInfo
    {
        public readonly string DisplayName;
        public readonly string ProductCode;
        public readonly string version;

        public ProductInfo(string displayName, string productCode, string version)
        {
            DisplayName = displayName;
            ProductCode = productCode;
            this.version = version;
        }

        public Version Version
        {
            get
            {
                if (string.IsNullOrEmpty(version))
                    return new Version();
                if (version.Split('.').Length >= 4)
                    return new Version(version);
                return new Version(version + ".0");
            }
        }
    }

    public class InstalledProductSearcherFactory : IInstalledProductSearcherFactory
    {
        public InstalledProductSearcherFactory()
        {
        }

        public IInstalledProductSearcher MakeSearcher(string machineName)
        {
            // Whether the name means this computer is decided by DnsNameResolver.IsLocalComputer.
            if (!DnsNameResolver.IsLocalComputer(machineName))
                return new RemoteInstalledProductSearcher(machineName);
            return new LocalInstalledProductSearcher();
        }
    }
}
