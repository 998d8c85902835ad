/*
 * Reads and writes session import settings for a client proxy: a read-only import feature state, a
 * day count that can only be set, an on/off import state and an incremental-update flag. It also
 * hands out the importer's user control. Every member takes the client proxy as its first
 * argument.
 */
using System.Windows.Forms;


namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterSession2DBImporter
    {
        bool GetDatabaseImportFeatureState(
            IChangeReporterProviderClientProxy clientProxy);

        void SetSessionImportDaysState(
            IChangeReporterProviderClientProxy clientProxy,
            int value);

        bool GetSessionImportState(
            IChangeReporterProviderClientProxy clientProxy);

        void SetSessionImportState(
            IChangeReporterProviderClientProxy clientProxy,
            bool value);

        bool GetSessionIncrementalUpdate(
            IChangeReporterProviderClientProxy clientProxy);

        void SetSessionIncrementalUpdate(
            IChangeReporterProviderClientProxy clientProxy,
            bool value);

        UserControl GetSessionImporterControl(
            IChangeReporterProviderClientProxy clientProxy);
    }
}
