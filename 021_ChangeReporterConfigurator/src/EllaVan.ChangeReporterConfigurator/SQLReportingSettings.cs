/*
 * Holds the SQL Server and Reporting Services connection settings as a cloneable object that
 * announces every change. Each property setter stores its value and then raises its own event,
 * even when the new value equals the old one. SQLReportingSettingsRegistry subscribes to all nine
 * events to mirror changes into its manager. Subscription uses lock-free compare-and-swap loops,
 * and the password is kept encoded and decoded on read. Equality compares all nine settings, while
 * the hash uses only the server and the database.
 */
using System;
using System.Collections.Generic;
using System.Threading;
namespace EllaVan.ChangeReporterConfigurator
{
	[Serializable()]
	public class SQLReportingSettings : ICloneable
	{
        /// <summary>
        /// String settings start empty rather than null, so GetHashCode, which calls into SQLServer
        /// and DataBase, works on a fresh instance.
        /// </summary>
        private string _SQLServer = "";

        private string _DataBase = "";

        private string _SRSReportServer = "";

        private string _SRSReportManager = "";

        private string _User = "";

        /// <summary>
        /// Holds the password in the encoded form produced by AD_Utils.EncodeString, and the
        /// Password property decodes it on every read.
        /// </summary>
        private string _Password = "";

        /// <summary>
        /// Defaults to true, while the other two flags start false.
        /// </summary>
        private bool _OverwriteDataSource = true;

        /// <summary>
        /// Backing delegates for the nine change events, one per property, each null while no
        /// handler is subscribed.
        /// </summary>
        private EventHandler SQLReportingEnabledChangedEvent;

        private EventHandler SQLServerChangedEvent;

        private EventHandler DataBaseChangedEvent;

        private EventHandler SRSReportServerChangedEvent;

        private EventHandler SRSReportManagerChangedEvent;

        private EventHandler UserChangedEvent;

        private EventHandler PasswordChangedEvent;

        private EventHandler IsIntegratedSecurityEnabledChangedEvent;

        private EventHandler OverwriteDataSourceChangedEvent;

        private bool _SQLReportingEnabled;

        private bool _IntegratedSecurity;

        /// <summary>
        /// Raised by the SQLReportingEnabled setter. The add loop builds a combined delegate from a
        /// snapshot and stores it with CompareExchange only if the field still holds that snapshot.
        /// CompareExchange returns what it found, so a mismatch means another thread changed the
        /// list and the loop tries again.
        /// </summary>
        public event EventHandler SQLReportingEnabledChanged
        {
            add
            {
                EventHandler eventHandler = this.SQLReportingEnabledChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    // Example: the snapshot is A and another thread stores B meanwhile.
                    // CompareExchange returns B, B differs from A, and the next pass combines onto
                    // B.
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.SQLReportingEnabledChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
            // Same retry loop with Delegate.Remove. Removing a handler that is not subscribed
            // yields the unchanged list, and removing the last handler sets the field back to
            // null.
            remove
            {
                EventHandler eventHandler = this.SQLReportingEnabledChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.SQLReportingEnabledChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raised by the SQLServer setter. Its add and remove accessors repeat the compare-and-swap
        /// loop of SQLReportingEnabledChanged, each against its own backing field.
        /// </summary>
        public event EventHandler SQLServerChanged
        {
            add
            {
                EventHandler eventHandler = this.SQLServerChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.SQLServerChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
            remove
            {
                EventHandler eventHandler = this.SQLServerChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.SQLServerChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raised by the DataBase setter, with the same retry loop on the DataBase backing
        /// delegate.
        /// </summary>
        public event EventHandler DataBaseChanged
        {
            add
            {
                EventHandler eventHandler = this.DataBaseChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.DataBaseChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
            remove
            {
                EventHandler eventHandler = this.DataBaseChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.DataBaseChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raised by the SRSReportServer setter, with subscription handled by the same lock-free
        /// retry pattern.
        /// </summary>
        public event EventHandler SRSReportServerChanged
        {
            add
            {
                EventHandler eventHandler = this.SRSReportServerChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.SRSReportServerChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
            remove
            {
                EventHandler eventHandler = this.SRSReportServerChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.SRSReportServerChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raised by the SRSReportManager setter, with subscription handled by the same lock-free
        /// retry pattern.
        /// </summary>
        public event EventHandler SRSReportManagerChanged
        {
            add
            {
                EventHandler eventHandler = this.SRSReportManagerChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.SRSReportManagerChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
            remove
            {
                EventHandler eventHandler = this.SRSReportManagerChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.SRSReportManagerChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raised by the User setter, with the same compare-and-swap add and remove.
        /// </summary>
        public event EventHandler UserChanged
        {
            add
            {
                EventHandler eventHandler = this.UserChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.UserChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
            remove
            {
                EventHandler eventHandler = this.UserChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.UserChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raised by the Password setter after the encoded value is stored, so a handler that reads
        /// Password gets the decoded text of the new value.
        /// </summary>
        public event EventHandler PasswordChanged
        {
            add
            {
                EventHandler eventHandler = this.PasswordChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.PasswordChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
            remove
            {
                EventHandler eventHandler = this.PasswordChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.PasswordChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raised by the IsIntegratedSecurityEnabled setter, which writes the _IntegratedSecurity
        /// field.
        /// </summary>
        public event EventHandler IsIntegratedSecurityEnabledChanged
        {
            add
            {
                EventHandler eventHandler = this.IsIntegratedSecurityEnabledChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.IsIntegratedSecurityEnabledChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
            remove
            {
                EventHandler eventHandler = this.IsIntegratedSecurityEnabledChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.IsIntegratedSecurityEnabledChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raised by the OverwriteDataSource setter, with the same compare-and-swap add and remove.
        /// </summary>
        public event EventHandler OverwriteDataSourceChanged
        {
            add
            {
                EventHandler eventHandler = this.OverwriteDataSourceChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.OverwriteDataSourceChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
            remove
            {
                EventHandler eventHandler = this.OverwriteDataSourceChangedEvent;
                while (true)
                {
                    EventHandler eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.OverwriteDataSourceChangedEvent, value2, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

		/// <summary>
		/// Checks for subscribers first, because invoking a null delegate throws. Each raise passes
		/// a new empty EventArgs, so handlers must read the new value from the sender.
		/// </summary>
		protected void OnSQLReportingEnabledChanged()
		{
			if(this.SQLReportingEnabledChangedEvent != null)
			{
                SQLReportingEnabledChangedEvent(this, new EventArgs());
			}
		}
		/// <summary>
		/// Same guarded raise as above, used by the SQLServer setter.
		/// </summary>
		protected void OnSQLServerChanged()
		{
			if(this.SQLServerChangedEvent != null)
			{
                SQLServerChangedEvent(this, new EventArgs());
			}
		}
		protected void OnDataBaseChanged()
		{
			if(this.DataBaseChangedEvent != null)
			{
                DataBaseChangedEvent(this, new EventArgs()); 
			}
		}
		protected void OnSRSReportServerChanged()
		{
			if(this.SRSReportServerChangedEvent != null)
			{
                SRSReportServerChangedEvent(this, new EventArgs()); 
			}
		}
		protected void OnSRSReportManagerChanged()
		{
			if(this.SRSReportManagerChangedEvent != null)
			{
                SRSReportManagerChangedEvent(this, new EventArgs()); 
			}
		}
		protected void OnUserChanged()
		{
			if(this.UserChangedEvent != null)
			{
				UserChangedEvent(this, new EventArgs()); 
			}
		}
		/// <summary>
		/// Same guarded raise, called only after the encoded password has been stored.
		/// </summary>
		protected void OnPasswordChanged()
		{
			if (this.PasswordChangedEvent != null)
			{
				PasswordChangedEvent(this, new EventArgs());
			}
		}
		protected void OnIsIntegratedSecurityEnabledChanged()
		{
			if(this.IsIntegratedSecurityEnabledChangedEvent != null)
			{
				IsIntegratedSecurityEnabledChangedEvent(this, new EventArgs()); 
			}
		}
		protected void OnOverwriteDataSourceChanged()
		{
			if(this.OverwriteDataSourceChangedEvent != null)
			{
				OverwriteDataSourceChangedEvent(this, new EventArgs()); 
			}
		}
		public bool SQLReportingEnabled
		{
			get {return this._SQLReportingEnabled;}
			// The event fires on every assignment, changed or not, so assigning the same value
			// still triggers the registry's write-through.
			set
			{
				_SQLReportingEnabled = value; 
				this.OnSQLReportingEnabledChanged();
			}
		}
        public string SQLServer
        {
            get
            {
                return this._SQLServer;
            }
            set
            {
                this._SQLServer = value;
                this.OnSQLServerChanged();
            }
        }
        public string DataBase
        {
            get
            {
                return this._DataBase;
            }
            set
            {
                this._DataBase = value;
                this.OnDataBaseChanged();
            }
        }
        public string SRSReportServer
        {
            get
            {
                return this._SRSReportServer;
            }
            set
            {
                this._SRSReportServer = value;
                this.OnSRSReportServerChanged();
            }
        }
        public string SRSReportManager
        {
            get
            {
                return this._SRSReportManager;
            }
            set
            {
                this._SRSReportManager = value;
                this.OnSRSReportManagerChanged();
            }
        }
        public string User
        {
            get
            {
                return this._User;
            }
            set
            {
                this._User = value;
                this.OnUserChanged();
            }
        }
		/// <summary>
		/// The getter decodes on every read and the setter encodes before storing, so the field
		/// keeps only the encoded form of what callers assign.
		/// </summary>
		public string Password
		{
			get{return EllaVanLib.AD_Utils.DecodeString(this._Password);}
			set
			{
				_Password = EllaVanLib.AD_Utils.EncodeString(value);
				this.OnPasswordChanged();
			}
		}
		public bool IsIntegratedSecurityEnabled
		{
			get{return this._IntegratedSecurity;}
			set
			{
				_IntegratedSecurity = value;
				this.OnIsIntegratedSecurityEnabledChanged();
			}
		}
		public bool OverwriteDataSource
		{
			get{return _OverwriteDataSource;}
			set
			{
				_OverwriteDataSource = value;
				this.OnOverwriteDataSourceChanged();
			}
		}
		/// <summary>
		/// Compares all nine settings, the password in its decoded form. Null or any object that is
		/// not a SQLReportingSettings is unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(obj == null)
				return false;
			SQLReportingSettings settings = obj as SQLReportingSettings;
			if(settings == null)
				return false;
			else
				return (SQLServer == settings.SQLServer) &&
					(IsIntegratedSecurityEnabled == settings.IsIntegratedSecurityEnabled) &&	
					(User == settings.User) &&
					(Password == settings.Password) &&
					(DataBase == settings.DataBase) &&
					(SRSReportServer == settings.SRSReportServer) &&
					(SRSReportManager == settings.SRSReportManager) &&
					(OverwriteDataSource == settings.OverwriteDataSource) &&
					(SQLReportingEnabled == settings.SQLReportingEnabled);
		}
		/// <summary>
		/// Typed overload with the same comparison, chosen when the argument is statically a
		/// SQLReportingSettings.
		/// </summary>
		public bool Equals(SQLReportingSettings settings)
		{

			if(settings == null)

				return false;

			else

				return (SQLServer == settings.SQLServer) &&

					(IsIntegratedSecurityEnabled == settings.IsIntegratedSecurityEnabled) &&

					(User == settings.User) &&

					(Password == settings.Password) &&	
				
					(DataBase == settings.DataBase) &&

					(SRSReportServer == settings.SRSReportServer) &&

					(SRSReportManager == settings.SRSReportManager) &&

					(OverwriteDataSource == settings.OverwriteDataSource) &&
					(SQLReportingEnabled == settings.SQLReportingEnabled);
		}
		/// <summary>
		/// Uses only SQLServer and DataBase, which stays consistent with Equals because equal
		/// objects share both. For example, two settings that differ only in User hash the same.
		/// </summary>
		public override int GetHashCode()
		{
			return SQLServer.GetHashCode() ^ DataBase.GetHashCode();
		}
		#region ICloneable Members


		/// <summary>
		/// Copies through the public setters, so the password is decoded and then encoded again and
		/// each setter raises its event on the clone. A fresh clone has no subscribers, so nothing
		/// reacts, and the subscriptions of this instance are not copied.
		/// </summary>
		public object Clone()
		{
			SQLReportingSettings clone = new SQLReportingSettings();
			clone.SQLServer = this.SQLServer;
			clone.DataBase = this.DataBase;
			clone.User = this.User;
			clone.Password = this.Password;
			clone.IsIntegratedSecurityEnabled = this.IsIntegratedSecurityEnabled;
			clone.SRSReportServer = this.SRSReportServer;
			clone.SRSReportManager = this.SRSReportManager;
			clone.OverwriteDataSource = this.OverwriteDataSource;
			clone.SQLReportingEnabled = this.SQLReportingEnabled;
			return clone;
		}

		#endregion
	}
}
