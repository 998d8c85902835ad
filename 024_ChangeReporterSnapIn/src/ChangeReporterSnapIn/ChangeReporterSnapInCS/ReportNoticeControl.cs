/*
 * A user control whose Verify button resets the node state's snapshot, shows a success message,
 * and asks the state's configuration to update its control, all under a wait cursor. An exception
 * from any of these steps is shown on the control instead of propagating.
 */
using System;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.Controls;
using EllaVan.ChangeReporterConfigurator;
using EllaVanLib.Controls.DataGridViewControls;
using EllaVan.CommonHelper;
using EllaVan.ProviderInteropController;
using sessioninterfaces;

partial class ReportNoticeControl : UserControl, IControlUpdater
{
	private NodeState m_state;

	public ReportNoticeControl(NodeState state)
	{
		InitializeComponent();
		State = state;
	}

	private NodeState State
	{
		get { return m_state; }
		set { m_state = value; }
	}

	private void PressVerifyButton(object sender, EventArgs e)
	{
		// Disposing the WaitCursor at the end of the using block restores the cursor, even when
		// verification fails.
		using (WaitCursor waitCursor = new WaitCursor())
		{
			PerformVerification();
		}
	}

	private void PerformVerification()
	{
		try
		{
			// The success message appears only if Reset does not throw. If UpdateControl then
			// throws, the error display follows the success message that was already shown.
			State.GetSnapshot().Reset();
			ShowSuccessMessage();
			State.GetConfiguration().UpdateControl();
		}
		catch (Exception ex)
		{
			MessageDisplay.ShowExceptionOnControl(UiResources.GetText026(), ex, this);
		}
	}

	private void ShowSuccessMessage()
	{
		MessageBox.Show((IWin32Window)this, string.Format(UiResources.GetText042(), UiResources.GetText043()),
		   UiResources.GetText084(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
	}

	/// <summary>
	/// Does nothing when the control is asked to update.
	/// </summary>
	public void UpdateControl()
	{
	}
}
