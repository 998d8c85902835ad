/*
 * Handles startup errors for a scope node that is expected to implement IConfigurationHost.
 * ReportError stores the exception and acts by type. A task error is shown as a node message. An
 * access error is shown in a message box and then the current process is killed. Every report then
 * reaches ShowErrorView, which clears the node's children and adds an error form view. ClearError
 * shows the configurator's non-critical errors, if any. When one of them is a task error, it
 * selects the reporter root node and then that node's schedule node.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn;
using sessioninterfaces;

sealed class StartUpScopeNode : IErrorReporter
{
	private ScopeNode m_scopeNode;
	private Exception m_error;

	public StartUpScopeNode(ScopeNode scopeNode)
	{
		m_scopeNode = scopeNode;
	}

	public void ClearError()
	{
		ProcessNoCriticalErrors();
	}

	public void ReportError(Exception error)
	{
		SetError(error);
		HandleError(error);
	}

	public Exception GetError()
	{
		return m_error;
	}

	private void SetError(Exception error)
	{
		m_error = error;
	}

	private EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator Configurator
	{
		get { return ConfigurationHost.Configurator; }
	}

	/// <summary>
	/// Uses an as cast: if the scope node is not an IConfigurationHost, this is null and reading
	/// Configurator throws NullReferenceException.
	/// </summary>
	private IConfigurationHost ConfigurationHost
	{
		get { return m_scopeNode as IConfigurationHost; }
	}

	private ScopeNode ScopeNode
	{
		get { return m_scopeNode; }
		set { m_scopeNode = value; }
	}

	private void ProcessNoCriticalErrors()
	{
		if (Configurator.NoCriticalErrors.Count == 0)
		{
			return;
		}

		ShowNoCriticalErrorsDialog();
		SelectScheduleNodeOnTaskError();
	}

	private void SelectScheduleNodeOnTaskError()
	{
		List<NoCriticalError> errors = Configurator.NoCriticalErrors;
		// Find returns the first error whose exception is a TaskErrorException, or null if there
		// is none.
		NoCriticalError taskError = errors.Find(delegate(NoCriticalError error)
		{
			return error.Exception is TaskErrorException;
		});

		if (taskError == null)
		{
			return;
		}

		StartUpConsoleNodeSelector selector = new StartUpConsoleNodeSelector();
		// The schedule node is selected inside the selector's after-selection event, not
		// immediately, so it follows the selector's own selection step.
		selector.AfterSelectedNodeEvent += delegate(ScopeNode node, Microsoft.ManagementConsole.View view)
		{
			FindReporterRootNode().SelectNode(SelectNodeAction.snSchedule);
		};
		// FindReporterRootNode runs here before any selection and throws ArgumentException if no
		// such child exists.
		selector.SelectNode(m_scopeNode, typeof(RootScopeNode), FindReporterRootNode());
	}

	private void ShowNoCriticalErrorsDialog()
	{
		ShowNoCriticalErrorsForm form = new ShowNoCriticalErrorsForm(Configurator.NoCriticalErrors);
		ScopeNode.SnapIn.Console.ShowDialog(form);
	}

	/// <summary>
	/// Compares exact types, so a subclass of ReporterRootNode is not matched. The first exact
	/// match among the direct children is returned.
	/// </summary>
	private ReporterRootNode FindReporterRootNode()
	{
		foreach (ScopeNode node in m_scopeNode.Children)
		{
			if (node.GetType() != typeof(ReporterRootNode))
			{
				continue;
			}

			return node as ReporterRootNode;
		}

		throw new ArgumentException(UiResources.GetText018());
	}

	private void HandleError(Exception error)
	{
		// The two type checks are independent ifs, and after either one the method still goes on
		// to ShowErrorView.
		if (error is TaskErrorException)
		{
			MessageDisplay.ShowNodeMessage(error.Message, ScopeNode);
		}

		if (error is UnauthorizedAccessException)
		{
			MessageBox.Show(error.Message, ResourcesEx.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			try
			{
				// Kill ends the whole host process. If it throws, the failure is only traced and
				// execution falls through to the error view.
				Process.GetCurrentProcess().Kill();
			}
			catch (Exception ex)
			{
				Trace.TraceError(ResourceStrings.LookupString(2076768879), ex.Message);
			}
		}

		ShowErrorView();
	}

	private void ShowErrorView()
	{
		ResetErrorView();
	}

	private void ResetErrorView()
	{
		ReplaceChildrenWithErrorView();
	}

	private void AddErrorViewDescription()
	{
		FormViewDescription description = new FormViewDescription();
		description.DisplayName = ResourceStrings.LookupString(2076746297);
		description.ControlType = typeof(StartUpErrorsUserControl);
		description.ViewType = typeof(ErrorInfoProvider);
		ScopeNode.ViewDescriptions.Add(description);
		// DefaultIndex 0 refers to the first description in the collection, whichever was added
		// first.
		ScopeNode.ViewDescriptions.DefaultIndex = 0;
	}

	/// <summary>
	/// Children are cleared before the error view description is added. Each call adds another
	/// description.
	/// </summary>
	private void ReplaceChildrenWithErrorView()
	{
		ScopeNode.Children.Clear();
		AddErrorViewDescription();
	}
}
