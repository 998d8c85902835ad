namespace EllaVan.SnapInLib
{
    /// <summary>
    /// Node change interface. All nodes that call NodeChanged must implement it.
    /// </summary>
    public interface INotifier
    {

        /// <summary>
        /// The delegate type is nested in BaseScopeNode, so implementers depend on that class.
        /// </summary>
        event BaseScopeNode.NotifyEventHandler Notify;
    }

}
