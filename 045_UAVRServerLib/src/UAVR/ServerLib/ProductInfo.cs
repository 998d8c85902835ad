using EllaVanLib;
using UAVR.Licensing;

namespace UAVR.ServerLib
{
    /// <summary>
    /// The user-activity video product: its registry/database name, its database product id and its licence.
    /// </summary>
    public static class ProductInfo
    {
        public static int ProductId
        {
            get { return int.Parse(Properties.Resources.UAVR_DB_PRODUCT_ID); }
        }

        public static string ProductName
        {
            get { return ProductClass.ProductNameUAVR; }
        }

        public static LicenseInfo GetLicenseInfo()
        {
            return new LicenseInfo(AD_Utils.IsFullVersion(Properties.Resources.ProductCode));
        }
    }

    public static class ProductClass
    {
        public const string ProductNameUAVR = "User Activity Video Reporter";
    }
}
