/*
 * A scope node for one provider that shows its report sessions as child SessionNodes. The session
 * provider is created on first use through Session and cached until a refresh replaces it.
 * Expanding the node rebuilds the children from the session list, and each node is linked to the
 * session added just before it. OnNotify listens to the Notify event on BaseScopeNode. For
 * notifications tagged with this provider and schedule task, it removes a deleted session's node,
 * or on refresh appends nodes only for sessions newer than the last child.
 */
using System;
using System.ComponentModel;
using EllaVanLib;
using Microsoft.ManagementConsole;
using EllaVan.SnapInLib;
using System.Diagnostics;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn;
using sessioninterfaces;
using System.Collections.Generic;
using EllaVan.ProviderInteropController;

sealed class ProviderNode : NodeBaseElement, IRefreshable
{
	private ProviderReference provider;
	private IChangeReporterSessionProvider sessionProvider;

	/// <summary>
	/// ProviderHasScheduleTask returns true, so the last base argument is always false.
	/// </summary>
	public ProviderNode(ProviderReference provider)
		: base(UiResources.GetText104(),
		  UiResources.GetIcon141(), null,
		  null, !ProviderHasScheduleTask())
	{
		this.provider = provider;

		// Have an initial view description.

		MmcListViewDescription description = new MmcListViewDescription();
		description.DisplayName = ResourceStrings.LookupString(2076746446);
		description.ViewType = typeof(SessionListView);
		description.Options = MmcListViewOptions.ExcludeScopeNodes;

		ViewDescriptions.Add(description);
		ViewDescriptions.DefaultIndex = 0;

		// Removing before adding means this handler is subscribed at most once.
		BaseScopeNode.Notify -= new BaseScopeNode.NotifyEventHandler(OnNotify);
		BaseScopeNode.Notify += new BaseScopeNode.NotifyEventHandler(OnNotify);
	}

	/// <summary>
	/// Creates the session provider lazily and caches it; OnNotify and Refresh overwrite the cache
	/// to force a fresh session list.
	/// </summary>
	private IChangeReporterSessionProvider Session
	{
		get
		{
			if (sessionProvider != null)
			{
				return sessionProvider;
			}

			// If the provider returns null, the next access calls InitializeSessionProvider again.
			sessionProvider = this.provider.ProviderInterfaces.Provider.InitializeSessionProvider(provider);
			return sessionProvider;
		}
	}
	private static bool ProviderHasScheduleTask()
	{
		return true;
	}

	/// <summary>
	/// Children are rebuilt from scratch on every expand.
	/// </summary>
	protected override void OnExpand(AsyncStatus status)
	{
		InitializeReports();
	}

	private void InitializeReports()
	{
		Children.Clear();

		// Tracks the last session whose node was added. A failed add is skipped, so the following
		// node links to the last good one. For sessions A, B and C, if B fails, C gets A as its
		// previous session.
		IChangeReporterSession previouseSession = null;
		foreach (IChangeReporterSession session in Session.Sessions)
		{
			if (!AddReportScopeNode(provider, previouseSession, session))
			{
				continue;
			}

			previouseSession = session;
		}
	}

	/// <summary>
	/// Returns false when building or adding the SessionNode throws; the exception is traced as a
	/// warning and not rethrown.
	/// </summary>
	private Boolean AddReportScopeNode(ProviderReference provider, IChangeReporterSession previuosSession,
		IChangeReporterSession session)
	{
		try
		{
			Children.Add(new SessionNode(provider, previuosSession, session, session.Name));
		}
		catch (Exception ex)
		{
			Trace.TraceWarning(ResourceStrings.LookupString(2076740907) + ex.ToString());
			return false;
		}
		return true;
	}

	/// <summary>
	/// True only when the notification's Tag is a ProviderReference, that provider has a schedule
	/// task, and both its schedule task name and provider name equal this node's.
	/// </summary>
	private bool UpdateReportScopeNode(NotifyEventArgs args)
	{
		ProviderReference arg = args.Tag as ProviderReference;
		if (arg == null)
		{
			return false;
		}

		if (!EllaVan.ProviderInteropController.ProviderInteropController.HasScheduleTask(arg.ProviderInterfaces, arg.ProviderPriority))
		{
			return false;
		}

		return arg != null
			   && provider.ScheduleTask.Name == arg.ScheduleTask.Name
			   && provider.ProviderName == arg.ProviderName;
	}

	/// <summary>
	/// Scans the current sessions from newest to oldest for one with the same DateTimeGenerated as
	/// sessionLast, then adds nodes for every later session, each linked to the previous added one.
	/// With sessions S0 to S4 and sessionLast matching S2, nodes for S3 (after S2) and S4 (after
	/// S3) are added. If nothing matches, nothing is added.
	/// </summary>
	private void UpdateItem(IChangeReporterSession sessionLast, List<IChangeReporterSession> sessions)
	{
		if (sessionLast == null)
		{
			return;
		}

		for (int i = Session.Sessions.Count - 1; i >= 0; i--)
		{
			if (sessionLast.DateTimeGenerated != Session.Sessions[i].DateTimeGenerated)
			{
				continue;
			}

			IChangeReporterSession preSession = Session.Sessions[i];
			for (int ii = i + 1; ii < Session.Sessions.Count; ii++)
			{
				if (!AddReportScopeNode(provider, preSession, Session.Sessions[ii]))
				{
					continue;
				}

				preSession = Session.Sessions[ii];

			}
			// Stops after the first match, so only sessions after the newest matching one are
			// added.
			break;
		}
	}

	public void OnNotify(Object sender, NotifyEventArgs e)
	{
		// Notifications are ignored until Session has been read at least once, such as on first
		// expand.
		if (sessionProvider == null)
		{
			return;
		}

		Boolean res = false;
		try
		{
			res = UpdateReportScopeNode(e);
		}
		catch (ArgumentNullException ex)
		{
			Trace.TraceWarning("ReportScopeNode_Notify, updateReportScopeNode function return a ArgumentNullException param e is null" + ex.ToString());
		}

		if (!res)
		{
			return;
		}

		// On delete, the first child with the sender's display name is removed; if no name
		// matches, nothing changes.
		if (sender is SessionNode && e.Action == ActionType.Delete)
		{
			SessionNode node = sender as SessionNode;

			ScopeNode removeNode = null;
			foreach (ScopeNode scopeNode in Children)
			{
				if (scopeNode.DisplayName != node.DisplayName)
				{
					continue;
				}

				removeNode = scopeNode;
				break;
			}

			if (removeNode != null)
			{
				Children.Remove(removeNode);
			}
		}
		else if (sender is NodeManagedObject && e.Action == ActionType.Refresh)
		{
			sessionProvider = this.provider.ProviderInterfaces.Provider.InitializeSessionProvider(provider);

			// Children are only ever added as SessionNode here, so the cast holds. The last child
			// is treated as the newest session already shown.
			IChangeReporterSession sessionLast = Children.Count > 0
													 ? ((SessionNode) (Children[Children.Count - 1])).GetSession()
													 : null;
			if (sessionLast != null)
			{
				UpdateItem(sessionLast, Session.Sessions);
			}
			else
			{
				// With no children there is nothing to append after, so the whole list is rebuilt.
				InitializeReports();
			}
		}
	}

	/// <summary>
	/// Discards the cached session provider and rebuilds every child from the new session list.
	/// </summary>
	public void Refresh()
	{
		sessionProvider = this.provider.ProviderInterfaces.Provider.InitializeSessionProvider(provider);
		InitializeReports();
	}
}
