/*
 * Static pass-through that exposes the computer-collection description text and icon from the SR
 * resource class.
 */
using System.Drawing;
using EllaVan.ComputerCollectionCRProviderType.Properties;

namespace EllaVan.ComputerCollectionCRProviderType
{
	public static  class SharedRecources
	{
        public static string ComputerCollectionDescription
        {
            get
            {
                return SR.ComputerCollectionDescription;
            }
        }
         
        public static Icon ComputerCollectionIcon
        {
            get { return SR.ComputerCollectionIcon; }
        }

	}
}
