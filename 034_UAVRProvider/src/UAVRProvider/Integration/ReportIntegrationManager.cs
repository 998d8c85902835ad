/*
 * Places report definition files into the report folder of one provider. That folder comes from a
 * ReportsManager built lazily from the provider's install path and order. Hidden reports are
 * copied once into a hidden subfolder and kept if they are already there. An integration report is
 * rewritten so that a placeholder points at its linked hidden report, then stored under its source
 * file name in a second subfolder, replacing any earlier copy.
 */
using System.IO;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.SQLReportViewer;

namespace EllaVan.UAVRProvider.Integration
{
	public class ReportIntegrationManager
    {
        readonly string _providerName;
        readonly ChangeReporterConfigurator.ChangeReporterConfigurator _configurator;
        /// <summary>
        /// Built on first use by GetReportingManager and reused for every later call on this
        /// instance.
        /// </summary>
        ReportsManager _reportsManager;

		public ReportIntegrationManager(string providerName, ChangeReporterConfigurator.ChangeReporterConfigurator configurator)
        {
            _configurator = configurator;
            _providerName = providerName;
        }

        ReportsManager CreateNewReportingManager()
        {
            return new ReportsManager(_providerName,
                ProviderInstallPathAccessor.InstallPath(_providerName, _configurator),
                ProviderMetaInfoAccessor.MetaProviderInfo(_providerName, _configurator).ProviderOrder);
        }

	    ReportsManager GetReportingManager()
        {
            if (_reportsManager == null)
                _reportsManager = CreateNewReportingManager();
            return _reportsManager;
        }

		string ReportFolderPath
		{
			get { return GetReportingManager().ReportFolderPath; }
		}

		void CreateIfNotExist(string folder)
		{
			if (!Directory.Exists(folder))
				Directory.CreateDirectory(folder);
		}

		string AddFileToFolder(string sourceFilePath, string destinationFolderRelPath)
		{
			string folderPath = Path.Combine(ReportFolderPath, destinationFolderRelPath);
			CreateIfNotExist(folderPath);
			string fileToHiddenReportFolderPath = Path.Combine(folderPath, Path.GetFileName( sourceFilePath));
			// An existing file with the same name is left untouched and its path returned, so a
			// changed source is never recopied.
			if (File.Exists(fileToHiddenReportFolderPath))
				return fileToHiddenReportFolderPath;
			File.Copy(sourceFilePath, fileToHiddenReportFolderPath);
			return fileToHiddenReportFolderPath;
		}

		public string AddLinkedHiddenReport(string sourcePathToRDL)
		{
			// The returned path is the one whose file name AddIntegrationReport uses to build the
			// link.
			return AddFileToFolder(sourcePathToRDL, ReportingConstants.HiddenReportFolderName);
		}

		public void AddIntegrationReport(string sourcePathToRDL, string linkedReportFilePath)
		{
			string content = File.ReadAllText(sourcePathToRDL);

            // With a root folder named Root, a hidden folder named Hidden and a linked file
            // C:\x\Detail.rdl, this gives /Root/Hidden/Detail.
            string internalPath = string.Format("/{0}/{1}/{2}", GetReportingManager().RootReportFolderName, ReportingConstants.HiddenReportFolderName, Path.GetFileNameWithoutExtension(linkedReportFilePath));

			const string fakeRefString = @"_REF_PATH_TO_DETAILS_REPORT";
			string newContent = content.Replace(fakeRefString, internalPath);

			// The rewritten text goes through a temp file so that AddFileToFolder can copy it. The
			// copy keeps the temp file's name, which is why it is renamed below.
			string tempfile = Path.GetTempFileName();
			using (var wr = File.CreateText(tempfile))
				wr.Write(newContent);

			string finalFile = AddFileToFolder(tempfile, LocalizedStrings.LocalizedString10());
			File.Delete(tempfile);
			string correctFinalFile = Path.Combine(Path.GetDirectoryName(finalFile), Path.GetFileName(sourcePathToRDL));

			// File.Move fails when the destination exists, so the old file is deleted first; a
			// repeated call therefore replaces the earlier report.
			if (File.Exists(correctFinalFile))
				File.Delete(correctFinalFile);

			File.Move(finalFile, correctFinalFile);
		}
	}
}
