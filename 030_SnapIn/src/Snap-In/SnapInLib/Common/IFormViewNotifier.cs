/*
 * Declares a paired Subscribe and Unsubscribe that take no arguments and return nothing; each
 * implementer decides what they attach and detach.
 */
namespace EllaVan.SnapInLib
{
    public interface IFormViewNotifier
    {

        void Subscribe();

        void Unsubscribe();
    }
}
