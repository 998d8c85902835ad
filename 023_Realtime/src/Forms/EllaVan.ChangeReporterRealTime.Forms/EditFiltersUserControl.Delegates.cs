/*
 * Declares a parameterless void callback type for filter-change notifications.
 */
namespace EllaVan.ChangeReporterRealTime.Forms                 
{
    public delegate void FiltersChanged();
}
