/*
 * An MMC form view that caches the ManagedObject held in its scope node's Tag at initialization
 * and exposes it, and that makes its hosted control reload its configuration each time the view is
 * shown.
 */
using EllaVan.ChangeReporterConfigurator;
using Microsoft.ManagementConsole;

namespace EllaVan.ComputerCollectionCRProviderType
{
	public class ProviderFormView : FormView
	{
		private ManagedObject managedObject;

		protected override void OnInitialize( AsyncStatus status )
		{
			base.OnInitialize(status);
			SetManagedObject();
		}

		private void SetManagedObject()
		{
            managedObject = (ManagedObject)this.ScopeNode.Tag;
		}

		protected override void OnShow()
		{
			((ComputerCollectionUserControl)this.Control).LoadConfig();
		}

		public ManagedObject ChangeReporterManagedObject
		{
			get { return managedObject; }
		}
	}
}
