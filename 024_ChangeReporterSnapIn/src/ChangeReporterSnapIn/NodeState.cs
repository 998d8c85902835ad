/// <summary>
/// Pairs an AuditConsoleState snapshot with an IControlUpdater, both set only in the constructor
/// through private setters, so afterwards the two values can only be read through the getters; null
/// is stored and returned unchanged.
/// </summary>
internal sealed class NodeState
{
   #region Fields
   AuditConsoleState m_Snapshot;
   IControlUpdater m_Configuration;
   #endregion

   #region Methods

   public NodeState(AuditConsoleState snapshot, IControlUpdater configuration)
   {
      SetSnapshot(snapshot);
      SetConfiguration(configuration);
   }

   public AuditConsoleState GetSnapshot()
   {
      return this.m_Snapshot;
   }

   private void SetSnapshot(AuditConsoleState snapshot)
   {
      this.m_Snapshot = snapshot;
   }

   public IControlUpdater GetConfiguration()
   {
      return this.m_Configuration;
   }

   private void SetConfiguration(IControlUpdater configuration)
   {
      this.m_Configuration = configuration;
   }
   #endregion
}
