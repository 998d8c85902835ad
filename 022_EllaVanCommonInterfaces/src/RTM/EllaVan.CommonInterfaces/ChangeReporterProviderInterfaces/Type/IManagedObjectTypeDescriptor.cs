using System;
using System.Drawing;
using EllaVanLib.WizardFramework;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class IManagedObjectTypeDescriptor
    {
        /// <summary>Initializes a new instance of the IManagedObjectTypeDescriptor class.</summary>
        public IManagedObjectTypeDescriptor(
            Guid TypeGUID,                //Managed object"s type Guid
            string TypeName,              //Managed object"s type name
            Icon TypeIcon,                //Managed object"s type icon
            string TypeProviderDescription
            )
            : this(TypeGUID, TypeName, TypeIcon, TypeProviderDescription, _UndefindedTypeOrder)
        {
        }

        /// <summary>Initializes a new instance of the IManagedObjectTypeDescriptor class.</summary>
        public IManagedObjectTypeDescriptor(
            Guid TypeGUID,                //Managed object"s type Guid
            string TypeName,              //Managed object"s type name
            Icon TypeIcon,                //Managed object"s type icon
            string TypeProviderDescription,
            int TypeOrder                 //Managed object"s type order
            )
        {
            // Values are stored as given, so a null name or description replaces the empty-string
            // defaults.
            _ManagedObjectTypeGUID = TypeGUID;
            _ManagedObjectTypeName = TypeName;
            _ManagedObjectIcon = TypeIcon;
            _ManagedObjectTypeProviderDescription = TypeProviderDescription;
            _ManagedObjectOrder = TypeOrder;
        }

        private static readonly int _UndefindedTypeOrder = -1;

        private Guid _ManagedObjectTypeGUID = Guid.Empty;

        public Guid TypeGUID
        {
            get { return _ManagedObjectTypeGUID; }
        }

        private string _ManagedObjectTypeName = string.Empty;

        public string TypeName
        {
            get { return _ManagedObjectTypeName; }
        }

        private Icon _ManagedObjectIcon;

        public Icon TypeIcon
        {
            get { return _ManagedObjectIcon; }
        }

        private string _ManagedObjectTypeProviderDescription = string.Empty;

        public string TypeProviderDescription
        {
            get { return _ManagedObjectTypeProviderDescription; }
        }

        private int _ManagedObjectOrder;

        /// <summary>
        /// Holds -1 when the four-argument constructor was used.
        /// </summary>
        [Obsolete("This field is obsolete. The value may be undefined.")]
        public int TypeOrder
        {
            get { return _ManagedObjectOrder; }
        }

        /// <summary>Creates "specify object name" wizard page based on the type descriptor.</summary>
        /// <param name="ManagedObject">Instance of the managed object to create wizard for.</param>
        public virtual WizardPage SpecifyObjectWizardPage(WizardSheet wizard, IChangeReporterConfigurator changeReporterConfigurator, object ManagedObject)
        {
            return null;
        }
    }
}
