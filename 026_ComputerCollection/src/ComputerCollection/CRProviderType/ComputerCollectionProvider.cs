using System;
using System.Collections.Generic;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ComputerCollectionCRProviderType.Wizard;
using EllaVanLib.WizardFramework;
using Microsoft.ManagementConsole;
using sessioninterfaces.ComputerCollectionTypes;

namespace EllaVan.ComputerCollectionCRProviderType
{
    /// <summary>
    /// The Computer Collection type as a provider of the console (IChangeReporterProviderInterfaces2): a provider that
    /// audits Computer Collection managed objects hands it on. Its pane is the Scope tab, its page of the new managed
    /// object wizard lists the scope; it adds no nodes of its own. The provider audits the computers of the scope: the
    /// sources that name or discover computers (those the recording server's ComputerCollectionManagement reads).
    /// </summary>
    public class ComputerCollectionProvider : IChangeReporterProvider2, IChangeReporterProviderType2, ISupportedRenviDex
    {
        public Type FormType
        {
            get { return typeof(ComputerCollectionUserControl); }
        }

        public Type ViewType
        {
            get { return typeof(ProviderFormView); }
        }

        public WizardPage WizardPage(WizardSheet wizard, object managedObject)
        {
            return new ScopeWizardPage(wizard, (ManagedObject)managedObject);
        }

        public object SnapInNodes(IChangeReporterProviderClientProxy2 provider, object parentNode)
        {
            return new ScopeNode(true).Children;
        }

        public IEnumerable<SharedObjectSourceType> RenviDex()
        {
            return new[]
            {
                new SharedObjectSourceType(typeof(ComputerNameSource)), new SharedObjectSourceType(typeof(IPRangeSource)),
                new SharedObjectSourceType(typeof(ADContainerSource)), new SharedObjectSourceType(typeof(FilePathSource))
            };
        }

        /// <summary>The scope was changed (<see cref="ComputerCollectionEventArgs"/>): the managed object holds it, and its
        /// configuration is saved.</summary>
        public void Update(IChangeReporterProviderClientProxy2 clientProxy, object sender, EventArgs args)
        {
            ((ComputerCollectionEventArgs)args).ManagedObject.Configuration.Configurator.Save();
        }
    }

    /// <summary>What the Scope tab tells the providers of a managed object when its scope changed.</summary>
    public class ComputerCollectionEventArgs : EventArgs
    {
        private readonly ManagedObject managedObject;

        public ComputerCollectionEventArgs(ManagedObject managedObject)
        {
            this.managedObject = managedObject;
        }

        public ManagedObject ManagedObject
        {
            get { return managedObject; }
        }
    }
}
