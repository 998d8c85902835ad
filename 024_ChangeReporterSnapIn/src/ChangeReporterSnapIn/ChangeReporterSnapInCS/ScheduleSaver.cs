/*
 * Changes the account that runs the report delivery schedule task and saves it. SaveSchedule first
 * writes the new name and encoded password into the schedule settings, then sets them on the task,
 * checks the task and saves it. If that fails, it writes the old name and password back and
 * rethrows. The settings are updated and the configurator saved only after the task is saved.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.ManagementConsole;

using sessioninterfaces;

using EllaVan.ProviderInteropController;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using Microsoft.ManagementConsole.Advanced;

static class ScheduleSaver
{
	public static void SaveSchedule(EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator,
		String domenUserName, String domenUserPassword)
	{
		ScheduleSettings settings = configurator.Configuration.Settings.ScheduleSettings;
		String oldUserName = settings.AccountName;
		// The old password is decoded because SetSchedulerTaskNewAccountParam encodes whatever it
		// gets. A rollback that passed the stored form would encode it twice.
		String oldUserPassword = DecodePassword(settings.AccountPassword);

		SetSchedulerTaskNewAccountParam(settings, domenUserName, domenUserPassword);
		try
		{
			SaveAccountTask(settings, domenUserName, domenUserPassword);
		}
		catch (Exception ex)
		{
			Trace.TraceError(ResourceStrings.LookupString(2076743887), ex.Message);
			RollBackSchedulerTaskAccount(settings, oldUserName, oldUserPassword);
			// Rethrowing with throw keeps the original stack. On this path the configuration is
			// neither updated nor saved.
			throw;
		}

		configurator.Configuration.Settings.Update();
		SaveChangeReporterConfiguration(configurator);
	}

	private static void SaveChangeReporterConfiguration(EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator)
	{
		configurator.Save();
	}

	private static void SetSchedulerTaskNewAccountParam(ScheduleSettings settings, String userName, String password)
	{
		Trace.TraceInformation(ResourceStrings.LookupString(2076743828), userName);
		settings.AccountName = userName;
		// Settings keep only the encoded password; the task itself gets the plain text in
		// SaveAccountTask.
		settings.AccountPassword = EncodePassword(password);
	}

	private static void RollBackSchedulerTaskAccount(ScheduleSettings settings, String userName, String password)
	{
		Trace.TraceInformation(ResourceStrings.LookupString(2076743871), userName);
		SetSchedulerTaskNewAccountParam(settings, userName, password);
	}

	private static void SaveAccountTask(ScheduleSettings settings, String userName, String password)
	{
		EllaVanLib.TaskScheduler.Task task = settings.ReportDeliveryScheduleTask;
		task.SetAccountInformation(userName, password);
		// Check runs after the account is set and before Save, so a throwing check leaves the task
		// unsaved and triggers the rollback in SaveSchedule.
		ScheduleTaskWorkTimeController.Check(task);
		task.Save();
	}

	/// <summary>
	/// EncodePassword and DecodePassword are the pair that the settings' AccountPassword values
	/// pass through.
	/// </summary>
	public static String EncodePassword(String pass)
	{
		return EllaVanLib.AD_Utils.EncodeString(pass);
	}

	public static String DecodePassword(String pass)
	{
		return EllaVanLib.AD_Utils.DecodeString(pass);
	}
}
