/*
 * Pairs a shared-object type name with an icon on top of the session-interfaces base type. It
 * re-exposes the base's static FilterSharedObjects and GetComputers under this class name by
 * hiding them with new. Both only pass their arguments through, so their results are exactly the
 * base's.
 */
using System.Collections.Generic;
using EllaVan.ComputerCollectionCRProviderType.Wizard;
using sessioninterfaces.ComputerCollectionTypes;
using System.Drawing;

namespace EllaVan.ComputerCollectionCRProviderType
{
	public class ISharedObjectType : sessioninterfaces.SharedObjectType.ISharedObjectType
	{		
		private Icon icon;
		/// <summary>
		/// Starts as an empty string rather than null when the parameterless constructor is used;
		/// icon stays null until it is set.
		/// </summary>
		private string type = string.Empty;

		public ISharedObjectType() : base()
		{
		}

		public ISharedObjectType(string Type, Icon Icon)
			: base()
		{
			this.type = Type;
			this.icon = Icon;		
		}
		
		public string Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		public System.Drawing.Icon Icon
		{
			get { return this.icon; }
			set { this.icon = value; }
		}

		new public static void FilterSharedObjects( List<DiscoverySharedObject> sharedObjList, List<DiscoverySharedObject> listDiscoverySharedObject, List<Platform> platformList)
		{
			sessioninterfaces.SharedObjectType.ISharedObjectType.FilterSharedObjects(sharedObjList, listDiscoverySharedObject, platformList);
		}

        new public static List<string> GetComputers(ICollection<DiscoverySharedObject> objects, bool winComputers)
        {
            return sessioninterfaces.SharedObjectType.ISharedObjectType.GetComputers(objects, winComputers);
        }
    }
}
