/*
 * Represents one managed object of the change reporter configuration: its name, its type GUID, the
 * account its providers run under, and the provider references bound to it. The object is
 * serialized to XML through its public properties. When UseDefaultAccount is set, credentials come
 * from the configuration's schedule account. That configuration comes from the first provider
 * reference when none was copied in. The shared provider configuration travels as a CDATA section
 * and raises SPConfChanged when set through its plain-string property. Release and Dispose end the
 * lifetime of the provider references in different ways.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml;
using System.Drawing;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces;
namespace EllaVan.ChangeReporterConfigurator
{
	[Serializable()]
	public class ManagedObject : IComparable<ManagedObject>
	{
        public delegate void SharedConfigurationChangedEventHandler();
		/// <summary>
		/// Handlers are excluded from binary serialization, so subscribers are not carried along
		/// with the object.
		/// </summary>
		[NonSerialized()] private SharedConfigurationChangedEventHandler SPConfChangedEvent;
		/// <summary>
		/// In this class it is assigned only by NotFullClone, and the Configuration property falls
		/// back to the first provider reference when it is null.
		/// </summary>
		private ChangeReporterConfiguration _Configuration;
		private string _strName = String.Empty;
		private string _strTypeGUID = String.Empty;
		private string _strTypeName = String.Empty;
		private string _AccountName = String.Empty;
		/// <summary>
		/// Cached plain password, which the AccountPassword getter refreshes from the old storage
		/// accessor on each read.
		/// </summary>
		private string _accountPassword = String.Empty;
		private bool _useDefaultAccount = true;
        private List<ProviderReference> _ProviderReferences = new List<ProviderReference>();
		private string _SharedProviderConfiguration = String.Empty;

        public ManagedObject()
        {
        }
        [XmlElement("Name")]
        public string Name
        {
            get
            {
                return this._strName;
            }
            set
            {
                this._strName = value;
            }
        }
        [XmlElement("DislayName")]
        public string DisplayName
        {
            get
            {
                string displayName = ManagedObjectNameConvertor.DisplayName(this._strName);
                // Only objects of this one type GUID have their display name passed through
                // GetUnicName; all others return the converted name unchanged. The test compares
                // both GUIDs as lowercase text, so it ignores case.
                if (this.ManagedObjectTypeGUID.ToString().ToLower() == new Guid("2E912C3D-595D-458c-AB1C-A2BAC8A964CF").ToString().ToLower())
                {
                    return EllaVanLib.AD_Utils.GetUnicName(displayName);
                }
                return displayName;
            }
        }
        [XmlElement("TypeGUID")]
        public string TypeGUID
        {
            get
            {
                return this._strTypeGUID;
            }
            set
            {
                this._strTypeGUID = value;
            }
        }
        [XmlElement("TypeName")]
        public string TypeName
        {
            get
            {
                return this._strTypeName;
            }
            set
            {
                this._strTypeName = value;
            }
        }
        public string AccountName
        {
            get
            {
                return this._AccountName;
            }
            set
            {
                this._AccountName = value;
            }
        }
        /// <summary>
        /// Serialized form of the password. Reading encrypts the current AccountPassword, and
        /// writing decrypts the value and routes it through the AccountPassword setter, so the old
        /// storage is updated as well.
        /// </summary>
        public string EncryptedAccountPassword
        {
            get
            {
                return EllaVanEncription.Encrypt(this.AccountPassword);
            }
            set
            {
                this.AccountPassword = EllaVanEncription.Decrypt(value);
            }
        }
        public bool UseDefaultAccount
        {
            get
            {
                return this._useDefaultAccount;
            }
            set
            {
                this._useDefaultAccount = value;
            }
        }
        public List<ProviderReference> ProviderReferences
        {
            get
            {
                return this._ProviderReferences;
            }
        }
        /// <summary>
        /// XML form of SharedProviderConfiguration wrapped in CDATA, built in a fresh document on
        /// every read. The setter writes the field directly, so unlike SharedProviderConfiguration
        /// it does not raise SPConfChanged.
        /// </summary>
        public XmlCDataSection SharedProviderData
        {
            get
            {
                XmlDataDocument dataDocument = new XmlDataDocument();
                XmlCDataSection cDataSection = dataDocument.CreateCDataSection(this._SharedProviderConfiguration);
                return cDataSection;
            }
            set
            {
                _SharedProviderConfiguration = value.Value;
            }
        }
        public string CurrentAccountName
        {
            get
            {
                // With the default account, the name comes from the configuration's schedule
                // settings, so Configuration must not be null then.
                if (!UseDefaultAccount)
                {
                    return AccountName;
                }
                return Configuration.Settings.ScheduleSettings.AccountName;
            }
        }
        [XmlIgnore()]
        public string CurrentAccountPassword
        {
            get
            {
                string password = string.Empty;
                if (this.UseDefaultAccount)
                {
                    // The schedule password is held encoded in the configuration and is decoded
                    // here, while the object's own password is returned as it is.
                    password = Configuration.Settings.ScheduleSettings.AccountPassword;
                    password = EllaVanLib.AD_Utils.DecodeString(password);
                }
                else
                    password = this.AccountPassword;
                return password;
            }
        }
        [XmlIgnore()]
        public string AccountPassword
        {
            get
            {
                // Each read lets the old storage accessor settle the value from the display name
                // and the cached password, then caches what it returns.
                this._accountPassword = ManagedObjectAccountPasswordOldStorageAccessor.Load(DisplayName, this._accountPassword);
                return this._accountPassword;
            }
            set
            {
                // A null assignment is ignored, so neither the cache nor the storage changes.
                if (value != null)
                {
                    this._accountPassword = value;
                    ManagedObjectAccountPasswordOldStorageAccessor.Save(DisplayName, this._accountPassword);
                }
            }
        }

        [XmlIgnore()]
        public string SharedProviderConfiguration
        {
            get
            {
                return this._SharedProviderConfiguration;
            }
            set
            {
                this._SharedProviderConfiguration = value;
                if (this.SPConfChangedEvent != null)
                {
                    this.SPConfChangedEvent();
                }
            }
        }
        [XmlIgnore()]
        public ChangeReporterConfiguration Configuration
        {
            get
            {
                ChangeReporterConfiguration configuration = this._Configuration;
                // Example: with no copied configuration and two references, the configurator of
                // the first reference supplies it; with no references the result is null.
                if ((configuration == null) && (this.ProviderReferences.Count > 0))
                {
                    configuration = ((ChangeReporterConfigurator)this.ProviderReferences[0].ChangeReporterConfigurator).Configuration;
                }
                return configuration;
            }
        }
        [XmlIgnore()]
        public Icon ManagedObjectIcon
        {
            get
            {
                Icon icon = null;
                string providerName = null;
                // The first reference whose provider lookup and descriptor access both succeed
                // decides the icon. Any exception, such as one from a missing descriptor, moves on
                // to the next reference, and null is returned when none succeeds.
                foreach (ProviderReference provider_reference in this._ProviderReferences)
                {
                    try
                    {
                        providerName = provider_reference.ProviderName;
                        IChangeReporterProviderInterfaces provider_interfaces = SharedData.Configurator.ProviderInterfaces(providerName);
                        icon = ManagedObject.ManagedObjectTypeDescriptor(this, provider_interfaces).TypeIcon;
                        break;
                    }
                    catch
                    {
                    }
                }
                return icon;
            }
        }
        [XmlIgnore()]
        public Guid ManagedObjectTypeGUID
        {
            get
            {
                // Throws when TypeGUID is empty, as it is by default, or is not a valid GUID
                // string. DisplayName and the icon lookup both depend on this parse.
                Guid typeGUID = new Guid(this.TypeGUID);
                return typeGUID;
            }
        }

		
		/// <summary>
		/// Lock-free subscribe. The combined delegate is stored only if the field still holds the
		/// snapshot it was built from; otherwise the loop retries with the value another thread
		/// stored there.
		/// </summary>
		public event SharedConfigurationChangedEventHandler SPConfChanged
		{
			add 
			{
				SharedConfigurationChangedEventHandler eventDelegate = this.SPConfChangedEvent; 
				SharedConfigurationChangedEventHandler oldValue;
				do
				{
					oldValue = eventDelegate; 
					SharedConfigurationChangedEventHandler newValue = (SharedConfigurationChangedEventHandler)global::System.Delegate.Combine(oldValue, value); 
					eventDelegate = global::System.Threading.Interlocked.CompareExchange<SharedConfigurationChangedEventHandler>(ref this.SPConfChangedEvent, newValue, oldValue); 
				} 
				while (eventDelegate != oldValue); 
			}
			remove 
			{
				// Same compare-and-swap retry as add, but with Delegate.Remove. Removing a handler
				// that is not subscribed leaves the list unchanged.
				SharedConfigurationChangedEventHandler eventDelegate = this.SPConfChangedEvent; 
				SharedConfigurationChangedEventHandler oldValue;
				do
				{ 
					oldValue = eventDelegate; 
					SharedConfigurationChangedEventHandler newValue = (SharedConfigurationChangedEventHandler)global::System.Delegate.Remove(oldValue, value); 
					eventDelegate = global::System.Threading.Interlocked.CompareExchange<SharedConfigurationChangedEventHandler>(ref this.SPConfChangedEvent, newValue, oldValue); 
				} 
				while (eventDelegate != oldValue); 

			}
		}
        /// <summary>
        /// Returns the descriptor whose TypeGUID equals the object's type, or null when none
        /// matches or when reaching the provider's descriptor list throws.
        /// </summary>
        public static IManagedObjectTypeDescriptor ManagedObjectTypeDescriptor(ManagedObject managedObject, IChangeReporterProviderInterfaces providerInterfaces)
        {
            IManagedObjectTypeDescriptor targetDescriptor;
            Guid typeGuid = managedObject.ManagedObjectTypeGUID;
            targetDescriptor = null;
            try
            {
                targetDescriptor = providerInterfaces.Provider.ManagedObjectTypeDescriptors.Find(delegate(IManagedObjectTypeDescriptor descriptor)
                {
                    return typeGuid == descriptor.TypeGUID;
                });
            }
            catch { ;}
            return targetDescriptor;
        }
		public void Release()
		{
            Trace.TraceInformation(string.Format("Release Managed Object. Release MO Name: {0}", this.Name));
            // This goes through the setter, so the empty password is also handed to the old
            // storage accessor before the references are let go.
            this.AccountPassword = string.Empty;
            ReleaseProviderReferences();
		}
        /// <summary>
        /// Copies the identity, account settings, shared configuration and configuration link. It
        /// does not copy the cached password, the event subscribers or the provider references, so
        /// the copy starts with an empty list.
        /// </summary>
        public ManagedObject NotFullClone()
        {
            ManagedObject managedObject = new ManagedObject();
            managedObject._AccountName = this._AccountName;
            managedObject._SharedProviderConfiguration = this._SharedProviderConfiguration;
            managedObject._strName = this._strName;
            managedObject._strTypeGUID = this._strTypeGUID;
            managedObject._strTypeName = this._strTypeName;
            managedObject._useDefaultAccount = this._useDefaultAccount;
            managedObject._Configuration = this._Configuration;
            managedObject._ProviderReferences = new List<ProviderReference>();
            return managedObject;
        }
        public void Refresh()
        {
            foreach (ProviderReference bindMO in ProviderReferences)
            {
                bindMO.Refresh();
            }
        }

        internal void Dispose()
        {
            // Unlike Release, this disposes each reference in place without clearing the list or
            // catching errors, so a Dispose that throws stops the remaining ones.
            DisposeProviderReferences();
        }
        private void DisposeProviderReferences()
        {
            ProviderReferences.ForEach(DisposeProviderReference);
        }
        private void DisposeProviderReference (ProviderReference providerRef)
        {
            providerRef.Dispose();
        }
        private void ReleaseProviderReferences()
        {
            Trace.TraceInformation(string.Format("ProviderReferences Count: {0}.", ProviderReferences.Count));
            // The list is copied and cleared before any Release call, so the object holds no
            // references afterwards even if some releases fail.
            List<ProviderReference> references = new List<ProviderReference>(ProviderReferences);
            ProviderReferences.Clear();
            references.ForEach(ReleaseProviderReference);
        }
        
        private void ReleaseProviderReference(ProviderReference providerReference)
        {
            // Failures are logged and swallowed, so one failing reference does not stop the others
            // from being released.
            try
            {
                Trace.TraceInformation(string.Format("Call the Release method in ProviderReference."));
                providerReference.Release();
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("An error occurred when calling method ProviderReference.Release. Error: {0}", ex.Message));
            }
        }
        #region IComparable<ManagedObject> Members

        /// <summary>
        /// Orders by DisplayName with the culture-sensitive string comparison. Both objects need a
        /// valid TypeGUID, since DisplayName parses it.
        /// </summary>
        public int CompareTo(ManagedObject other)
        {

            return DisplayName.CompareTo(other.DisplayName);
        }

        #endregion
    }
}
