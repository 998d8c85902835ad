/*
 * A form view that keeps a multicast list of show callbacks without locking, invokes them in
 * OnShow, reads its configuration from the scope node's Tag, and hands dialogs and message boxes
 * to that node, which must be a SqlReportingNode.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using Microsoft.ManagementConsole;
using Microsoft.Win32;

using EllaVan.SnapInLib;
using EllaVan.CommonHelper;

using EllaVan.ChangeReporterSnapIn;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;

using MMCE = Microsoft.ManagementConsole;

/// <summary>
/// Summary description for ReportSettingsNode.
/// </summary>
internal sealed class ReportSettingsNode : NotifyingFormView
{
   #region Declarations
   private ShowAction m_ShowHandlers;
   #endregion

   #region Methods

   public void AddHandler(ShowAction handler)
   {
      ShowAction current = this.m_ShowHandlers;
      ShowAction original;
      do
      {
         original = current;
         ShowAction combined = (ShowAction)Delegate.Combine(original, handler);
         // If another thread replaced the list since it was read, CompareExchange returns the
         // newer list, so the loop combines again on it and no concurrent add is lost.
         current = Interlocked.CompareExchange(ref this.m_ShowHandlers, combined, original);
      }
      while (current != original);
   }

   public void RemoveHandler(ShowAction handler)
   {
      ShowAction current = this.m_ShowHandlers;
      ShowAction original;
      do
      {
         original = current;
         // Delegate.Remove drops the last occurrence of handler; a handler never added leaves the
         // list unchanged.
         ShowAction reduced = (ShowAction)Delegate.Remove(original, handler);
         current = Interlocked.CompareExchange(ref this.m_ShowHandlers, reduced, original);
      }
      while (current != original);
   }

   protected override void OnInitialize(AsyncStatus status)
   {
      base.OnInitialize(status);
   }

   public ChangeReporterConfiguration GetConfiguration()
   {
      return (ChangeReporterConfiguration)this.ScopeNode.Tag;
   }

   protected override void OnShow()
   {
      // The local copy keeps a concurrent remove that empties the list to null from passing the
      // check and failing the call.
      ShowAction handlers = this.m_ShowHandlers;
      if (handlers != null)
      {
         handlers();
      }
   }

   public DialogResult ShowDialog3(Form form)
   {
      return ((SqlReportingNode)this.ScopeNode).ShowDialog(form);
   }

   public DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
   {
      return ((SqlReportingNode)this.ScopeNode).ShowDialog(text, caption, buttons, icon);
   }

   public delegate void ShowAction();

   #endregion
}
