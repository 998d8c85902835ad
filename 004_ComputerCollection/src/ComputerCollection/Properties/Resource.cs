using System.Globalization;
using System.Resources;

namespace ComputerCollectionManagement.Properties
{
    /// <summary>The messages of the computer collection library (Resource.resx).</summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("ComputerCollectionManagement.Properties.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string Error_FactoryCannotIdentify
        {
            get { return ResourceManager.GetString("Error_FactoryCannotIdentify", Culture); }
        }
    }
}
