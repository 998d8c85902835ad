/*
 * Lists the programs registered under the machine's uninstall registry key and yields a
 * ProductInfo for each entry that has a display name. Because this is an iterator, each entry is
 * read only as the caller iterates. An error on one entry is passed to AddError, and the loop then
 * moves on to the next key.
 */
using System;
using UAVR.Common.Errors;
using Microsoft.Win32;
using System.Collections.Generic;

namespace UAVR.Common.InstalledProductsSearcher
{
    public abstract partial class BaseInstalledProductSearcher : BaseErrorContainer, UAVR.Common.Errors.IErrorContainer, IInstalledProductSearcher
    {
        public IEnumerable<ProductInfo> GetInstalledProducts()
        {
            RegistryKey rootRegKey = this.GetLocalMachineRootKey();

            const string SubKeyName = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

            using (RegistryKey uninstallKey = rootRegKey.OpenSubKey(SubKeyName))
            {
                string[] productKeyList = uninstallKey.GetSubKeyNames();

                foreach (var productKey in productKeyList)
                {
                    // These are reset for each key, so a failed read never carries the previous
                    // entry's name into this one.
                    string DisplayName = string.Empty;
                    string ProductVersion = string.Empty;

                    try
                    {
                        using (RegistryKey appKey = uninstallKey.OpenSubKey(productKey))
                        {
                            // A missing value gives null, and a value that is not a string throws
                            // inside the try. If only the version read fails, the name already
                            // read is still kept.
                            DisplayName = (string)appKey.GetValue("DisplayName");
                            ProductVersion = (string)appKey.GetValue("DisplayVersion");
                        }
                    }
                    catch (Exception exc)
                    {
                        this.AddError(string.Format("При чтении {0} произошла ошибка", productKey), exc);
                    }

                    // Keys with a null or empty name yield nothing. A missing version still
                    // yields, with a null version.
                    if (!string.IsNullOrEmpty(DisplayName))
                        yield return new ProductInfo(DisplayName, productKey, ProductVersion);
                }
            }
        }
    }
}
