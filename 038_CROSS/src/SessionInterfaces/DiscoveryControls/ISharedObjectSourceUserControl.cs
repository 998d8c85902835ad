using sessioninterfaces.ComputerCollectionTypes;

namespace sessioninterfaces.DiscoveryControls
{
    /// <summary>
    /// An editor control of one kind of <see cref="SharedObjectSource"/>.
    /// </summary>
    public interface ISharedObjectSourceUserControl
    {
        SharedObjectSource Source { get; }

        /// <summary>Checks the entered source; shows the problem to the user and returns false when it is not valid.</summary>
        bool ValidateSource();

        string ErrorMessageCaption { get; set; }
    }
}
