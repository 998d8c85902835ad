/*
 * Rejects a managed object name that is empty after trimming, then a name matching the DisplayName
 * of any managed object in the configuration, ignoring case under the current culture. Each
 * failure throws ArgumentException with a localized message.
 */
namespace EllaVan.ChangeReporterConfigurator.Validator
{
	using System;

	using System.Collections.Generic;


	using Resources;



	public static class ManagedObjectNameValidator
	{

		public static void ValidateName(ChangeReporterConfiguration configuration, string name)
		{
			if (!ValidateEmptyName(name))
			{
				throw new ArgumentException(ConfiguratorResource.InvalidEmptyManagedObjectNameMessage);
			}
			if (!ValidateUniqueName(name, configuration))
			{
				throw new ArgumentException(ConfiguratorResource.DuplicateManagedObjectNameMessage);
			}
		}



		private static bool ValidateEmptyName(string name)
		{
			return !string.IsNullOrEmpty(name.Trim());
		}



		private static bool ValidateUniqueName(string name, ChangeReporterConfiguration configuration)
		{
			List<string> managedObjectNames = new List<string>();

			ConfigurationEnumerator.Enumerate(configuration, (ManagedObject managedObject) => managedObjectNames.Add(managedObject.DisplayName));

			// The comparison uses the untrimmed name, so " Server1" and "Server1" count as
			// different, while "server1" matches "Server1".
			return !managedObjectNames.Exists((moName) => moName.Equals(name, StringComparison.CurrentCultureIgnoreCase));
		}
	}
}
