/*
 * Form view contract with initialize and show hooks, a shared tag object and a caption.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IEllaVanFormView
    {
        void OnInitialize();

        void OnShow();

        object SharedTag { get; set; }

        string Caption { get; set; }
    }
}
