/*
 * Works out the licensing state of one provider and passes it to the provider interop layer.
 * CheckLicense builds a license helper from the provider's configurator and interfaces. It skips
 * the real license check when the provider runs under free-version constraints, and otherwise maps
 * the check result to a LicenseType stored in this instance. It then always hands a
 * ProductLicenseType to the interop controller through SetLicense. LicenseType exposes the last
 * mapped value.
 */
using System;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ProviderInteropController;

namespace EllaVan.ChangeReporterSnapIn
{
    public class LicenseController
    {
        public LicenseController()
        {
        }

        /// <summary>
        /// Starts as Valid, so LicenseType reads Valid until the first CheckLicense call overwrites
        /// it.
        /// </summary>
        private sessioninterfaces.LicenseType _licensetype = sessioninterfaces.LicenseType.Valid;

        /// <summary>
        /// Same as the two-argument overload with no callback.
        /// </summary>
        public EllaVanLib.LicenseHelper CheckLicense(ProviderReference providerRef)
        {
            return CheckLicense(providerRef, null);
        }
        public EllaVanLib.LicenseHelper CheckLicense(ProviderReference providerRef, Action<EllaVanLib.LicenseHelper> afterCheckLicenseFunc)
        {
            var snapIn = providerRef.ChangeReporterConfigurator as EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator;
            var lh = LicenseValidator.CreateLicenseHelper(snapIn, providerRef.ProviderInterfaces);

            //chk free version to not check this period
            var isFree = ProviderInteropController.ProviderInteropController.HasFreeVersionConstraints(providerRef.ProviderInterfaces, ProviderMetaInfoAccessor.MetaProviderInfo(providerRef).RegistryName, providerRef.ProviderPriority);

            // A free-version provider never runs the license check; its type becomes Free, and the
            // helper still goes on to SetLicense.
            if (!isFree)
            {
                bool lic = lh.CheckLicense();

                // The callback sees the helper after the check ran but before the type is mapped,
                // and only on the non-free path.
                if (afterCheckLicenseFunc != null)
                    afterCheckLicenseFunc.Invoke(lh);

                // Order matters: cancellation wins over everything. A passed check counts as Valid
                // only for enterprise or eval licenses. Other outcomes are split by whether any
                // product is active and whether the license is of the old generation.
                if (lh.IsCanceled)
                {
                    ChangeLicenseType(sessioninterfaces.LicenseType.Cancelled);
                }
                else if (lic && (lh.isEnterprise || lh.IsEval()))
                {
                    ChangeLicenseType(sessioninterfaces.LicenseType.Valid);
                }
                else
                {
                    if (string.IsNullOrEmpty(lh.GetActiveProduct()))
                        ChangeLicenseType(sessioninterfaces.LicenseType.NotValid);
                    else if (lh.IsOldLicenseGeneration)
                        ChangeLicenseType(sessioninterfaces.LicenseType.OldLicense);
                    else
                        ChangeLicenseType(sessioninterfaces.LicenseType.Expired);
                }
            }
            else
            {
                ChangeLicenseType(sessioninterfaces.LicenseType.Free);
            }
            // Runs on both paths, so the interop layer gets license flags even for free providers.
            SetLicense(lh, providerRef, isFree);
            return lh;
        }

        public sessioninterfaces.LicenseType LicenseType
        {
            get { return _licensetype; }
        }

        private void ChangeLicenseType(sessioninterfaces.LicenseType type)
        {
            _licensetype = type;
        }

        private void SetLicense(EllaVanLib.LicenseHelper lh, ProviderReference providerRef, bool isFree)
        {
            var licenseDateExpired = lh.licenseExpired;
            var supportDateExpired = lh.licenseSupportExpired;
            // An unexpired evaluation gets both dates recomputed from the days left, e.g. 10 days
            // left gives now plus 10 days, so neither flag below is set.
            if (lh.IsEval() && !lh.IsLicenseExpired)
                supportDateExpired = licenseDateExpired = System.DateTime.Now.AddDays(lh.GetDaysLeft());

            var licExp = licenseDateExpired <= System.DateTime.Now;
            // A support date still at DateTime.MinValue is treated as not set rather than expired.
            var supExp = supportDateExpired <= System.DateTime.Now && supportDateExpired > System.DateTime.MinValue;

            var lic = new EllaVan.ChangeReporterProviderInterfaces.ProductLicenseType(lh.IsEval(), licExp, supExp, isFree, lh.IsOldLicenseGeneration);
            EllaVan.ProviderInteropController.ProviderInteropController.SetLicense(providerRef.ProviderInterfaces, providerRef, providerRef.ProviderPriority, lic);
        }
    }
}
