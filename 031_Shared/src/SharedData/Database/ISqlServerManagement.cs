/*
 * Declares a SQL Server management contract: read-only service, instance and server names, a
 * settable WMI provider architecture, connecting, querying and toggling server protocols, and
 * restarting the service.
 */
namespace EllaVan.SqlWizard.SharedData.Database {

	public interface ISqlServerManagement {

		#region Properties

		string SqlServiceDisplayName {
			get;
		}

		string SqlServiceName {
			get;
		}

		string InstanceName {
			get;
		}

		string MachineName {
			get;
		}

		string ServerName {
			get;
		}

		/// <summary>
		/// The only settable property, so callers can change it after the object is created.
		/// </summary>
		WMIProviderArchitecture ProviderArchitecture {
			get; set;
		}

		#endregion

		#region Methods

		void Connect(string serverName, string userName, string password);

		void EnableServerProtocol(ServerProtocolType protocol , bool enable);

		bool IsServerProtocolEnabled(ServerProtocolType protocol);

		bool ProtocolExists(ServerProtocolType protocol);

		void RestartSqlServerService();
		
		void CheckWMIProviderAvailability();

		#endregion
	}
}
