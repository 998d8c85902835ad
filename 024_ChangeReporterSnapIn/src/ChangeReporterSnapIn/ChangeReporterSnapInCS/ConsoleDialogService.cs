/*
 * Implements IMessageDisplay by sending wizards, forms and message boxes to the MMC console given
 * to the constructor. All three calls go through that console's ShowDialog and return its
 * DialogResult. A message box is built with the given caption, text and icon, one OK button, and
 * the first button as the default.
 */
using System;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using System.Windows.Forms;


sealed class ConsoleDialogService : IMessageDisplay
{
	private Microsoft.ManagementConsole.Advanced.Console console = null;

	public ConsoleDialogService(Microsoft.ManagementConsole.Advanced.Console console)
	{
		ParentConsole = console;
	}

	public DialogResult ShowWizard(EllaVanLib.WizardFramework.WizardSheet wizard)
	{
		return ParentConsole.ShowDialog(wizard);
	}

	public DialogResult ShowDialog(Form form)
	{
		return ParentConsole.ShowDialog(form);
	}

	public DialogResult ShowMessage(string caption, string text, MessageBoxIcon icon)
	{
		return ParentConsole.ShowDialog(CreateMessageBoxParameters(caption, text, icon));
	}

	/// <summary>
	/// Because OK is the only button, ShowMessage gives the user nothing to choose; it reports
	/// rather than asks.
	/// </summary>
	private static MessageBoxParameters CreateMessageBoxParameters(string caption, string text, MessageBoxIcon icon)
	{
		MessageBoxParameters mbParams;
		mbParams = new MessageBoxParameters();
		mbParams.Caption = caption;
		mbParams.Text = text;
		mbParams.Buttons = MessageBoxButtons.OK;
		mbParams.Icon = icon;
		mbParams.DefaultButton = MessageBoxDefaultButton.Button1;
		return mbParams;
	}

	private Microsoft.ManagementConsole.Advanced.Console ParentConsole
	{
		get { return console; }
		set { console = value; }
	}
}
