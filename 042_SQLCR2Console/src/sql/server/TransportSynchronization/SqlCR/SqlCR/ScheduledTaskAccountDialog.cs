/*
 * Asks for the scheduled task's account and password, prefilled with the current domain and user,
 * and checks them on OK; a failed check shows an error and keeps the dialog open.
 */
using System;
using System.Windows.Forms;
using EllaVanLib;

public sealed partial class ScheduledTaskAccountDialog: Form
{
  public ScheduledTaskAccountDialog()
  {
    InitializeComponent();
    AccountBox.Text=Environment.UserDomainName+@"\"+Environment.UserName;

    AcceptButton=okButton;
    CancelButton=cancelButton;
    okButton.Enabled=true;
  }

  void OkButton_Click(
    object                                      sender,
    EventArgs                                   e
    )
  {
    if(PasswordBox.Text!=confirmPasswordBox.Text)
    {
      MessageBox.Show(Messages.ez(),Messages.fl(),MessageBoxButtons.OK,MessageBoxIcon.Error);
      // Setting None cancels the close that the OK button's DialogResult would otherwise cause, so
      // the user can correct the input.
      DialogResult=DialogResult.None;
      return;
    }

    string                  []slogonUser=AccountBox.Text.Split(new char[]{'\\'});
    if(slogonUser.Length>2)
    {
      MessageBox.Show(Messages.et(),Messages.fl(),MessageBoxButtons.OK,MessageBoxIcon.Error);
      DialogResult=DialogResult.None;
      return;
    }

    string                  errorResult=string.Empty;
    bool                    rc;
    if(slogonUser.Length==2) rc=Win32SDK.CheckSchedTaskAccount(slogonUser[0],slogonUser[1],PasswordBox.Text,ref errorResult);
    else rc=Win32SDK.CheckSchedTaskAccount(string.Empty,slogonUser[0],PasswordBox.Text,ref errorResult);
    if(!rc)
    {
      MessageBox.Show(errorResult,Messages.fl(),MessageBoxButtons.OK,MessageBoxIcon.Error);
      DialogResult=DialogResult.None;
    }
  }

  /// <summary>
  /// Only an empty account disables OK; empty or mismatched passwords are left to the click
  /// handler.
  /// </summary>
  void InputChanged(object sender,EventArgs e)
  {
    if(AccountBox.Text.Length==0)
    {
      okButton.Enabled=false;
    }
    else okButton.Enabled=true;
  }
}
