using System;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Net;
using EllaVan.SqlWizard.SharedData.Common;

namespace EllaVan.SqlWizard.SharedData.Proxy
{
    public class ProxySettings : IProxySettings
    {
        private string prxyUserLogin = string.Empty;
        private string prxyAddress = string.Empty;
        private int prxyPort = 80;
        private string prxyUserPassword = string.Empty;
        private bool prxyUseAuthorization = false;

        public ProxySettings()
        {
        }

        /// <summary>
        /// The getter encodes the plain password on each read. The setter decodes; it ignores null
        /// or empty input and any decode failure, keeping the previous password.
        /// </summary>
        public string PrxyUserCryptedPassword
        {
            get
            {
                return CommonUtils.EncodeString(prxyUserPassword);
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        prxyUserPassword = CommonUtils.DecodeString(value);
                    }
                    catch (Exception)
                    { }
                } 
            }
        }

        public bool PrxyUseAuthorization
        {
            get
            {
                return prxyUseAuthorization;
            }
            set
            {
                prxyUseAuthorization = value;
            }
        }

        public string PrxyAddress
        {
            get
            {
                return prxyAddress;
            }
            set
            {
                prxyAddress = value;
            }
        }

        public int PrxyPort
        {
            get
            {
                return prxyPort;
            }
            set
            {
                prxyPort = value;
            }
        }

        public string PrxyUserLogin
        {
            get
            {
                return prxyUserLogin;
            }
            set
            {
                prxyUserLogin = value;
            }
        }

        /// <summary>
        /// Excluded from XML so that only the encoded form is serialized.
        /// </summary>
        [XmlIgnore]
        public string PrxyUserPassword
        {
            get
            {
                return prxyUserPassword;
            }
            set
            {
                prxyUserPassword = value;
            }
        }

        ///
        // StoreToRegistry
        ///
        public bool StoreToRegistry()
        {
            // Writes all six values to the key from GetOrCreateWorkedRegistryKey. Any exception
            // returns false.
            RegistryKey subKey;
            try
            {
                subKey = CommonUtils.GetOrCreateWorkedRegistryKey(
                    string.Empty, string.Empty);
                string domain = string.Empty;


                string login = this.PrxyUserLogin;
                // Only an exact two-part split separates domain and login: "CORP\jdoe" stores
                // domain CORP and login jdoe. Other shapes store the whole login with an empty
                // domain; empty parts are removed, so "\jdoe" counts as one part.
                string[] buf = this.PrxyUserLogin.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                if (buf.Length == 2)
                {
                    domain = buf[0];
                    login = buf[1];
                }

                subKey.SetValue(Settings.ProxyUserLogin, login);
                subKey.SetValue(Settings.ProxyAddress, this.PrxyAddress);
                subKey.SetValue(Settings.ProxyPort, this.PrxyPort);
                subKey.SetValue(Settings.ProxyPassword, this.PrxyUserCryptedPassword);
                subKey.SetValue(Settings.ProxyDomain, domain);
                subKey.SetValue(Settings.ProxyUseAuthorization, this.PrxyUseAuthorization);
                subKey.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }

        ///
        // LoadFromRegistry
        ///
        public bool LoadFromRegistry()
        {
            // Clears address, login and password first, so values absent from the registry end up
            // empty rather than stale. Any exception returns false, leaving the values read so
            // far.
            RegistryKey subKey;
            try
            {

                this.PrxyAddress = string.Empty;
                this.PrxyUserLogin = string.Empty;
                this.PrxyUserPassword = string.Empty;
                string domain = string.Empty;

                subKey = CommonUtils.GetOrCreateWorkedRegistryKey(
                    string.Empty, string.Empty);

                this.PrxyAddress = subKey.GetValue(Settings.ProxyAddress) != null ? subKey.GetValue(Settings.ProxyAddress).ToString() : string.Empty;

                string port = subKey.GetValue(Settings.ProxyPort) != null ? subKey.GetValue(Settings.ProxyPort).ToString() : null;

                // A missing port gives 80. A non-numeric one makes int.Parse throw, and the method
                // returns false.
                this.PrxyPort = int.Parse(port != null ? port : "80");

                bool value = false;
                // A missing or empty value parses as "false"; the bool written by StoreToRegistry
                // is stored as text such as "True", which TryParse accepts.
                Boolean.TryParse(String.IsNullOrEmpty(subKey.GetValue(Settings.ProxyUseAuthorization) != null ? subKey.GetValue(Settings.ProxyUseAuthorization).ToString() : null) ? "false" : subKey.GetValue(Settings.ProxyUseAuthorization).ToString(), out value);
                this.PrxyUseAuthorization = value;

                this.PrxyUserLogin = subKey.GetValue(Settings.ProxyUserLogin) != null ? subKey.GetValue(Settings.ProxyUserLogin).ToString() : string.Empty;
                // An empty stored password leaves the password cleared above, because the setter
                // ignores empty input.
                this.PrxyUserCryptedPassword = subKey.GetValue(Settings.ProxyPassword) != null ? subKey.GetValue(Settings.ProxyPassword).ToString() : string.Empty;
                string domainLogin = subKey.GetValue(Settings.ProxyDomain) != null ? subKey.GetValue(Settings.ProxyDomain).ToString() : string.Empty;
                subKey.Close();
                // Rebuilds the combined login: domain CORP and login jdoe become "CORP\jdoe".
                if (!string.IsNullOrEmpty(domainLogin))
                {
                    PrxyUserLogin = String.Format("{0}\\{1}", domainLogin, PrxyUserLogin);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        ///
        // GetProxy
        ///
        public WebProxy GetProxy()
        {
            // With authorization on, it builds explicit credentials; otherwise it uses the default
            // credentials. Exceptions are swallowed, so the result can be null when the WebProxy
            // constructor fails.
            WebProxy prx = null;
            try
            {
                prx = new WebProxy(this.PrxyAddress, this.PrxyPort);
                if (this.PrxyUseAuthorization)
                {
                    prx.UseDefaultCredentials = false;
                    if (!string.IsNullOrEmpty(this.PrxyUserLogin))
                    {
                        string buf = this.PrxyUserLogin;
                        // "CORP\jdoe" gives user jdoe in domain CORP. Only the first two parts are
                        // used, and a login without a backslash goes to the else branch with an
                        // empty domain.
                        if (buf.Split(new char[] { '\\' }).Length > 1)
                        {
                            prx.Credentials = new NetworkCredential(
                                this.PrxyUserLogin.Split(new char[]{'\\'})[1],
                                this.PrxyUserPassword,
                                this.PrxyUserLogin.Split(new char[] { '\\' })[0]);
                        }
                        else
                        {
                            prx.Credentials = new NetworkCredential(this.PrxyUserLogin,
                                this.PrxyUserPassword,
                                string.Empty);
                        }
                    }
                    else
                    {
                        // An empty login still gets an explicit credential with an empty user
                        // name, not the default credentials.
                        prx.Credentials = new NetworkCredential(this.PrxyUserLogin,
                                this.PrxyUserPassword,
                                string.Empty);
                    }
                }
                else
                {
                    prx.UseDefaultCredentials = true;
                }
            }
            catch
            {
            }
            return prx;
        }
    }
}
