/*
 * Editor contract: InitializeEdit loads a template, and the AlertTemplate getter returns the
 * edited result.
 */
namespace EllaVan.ChangeReporterRealTime.Forms
{
    public interface IAlertTemplateEditor<AlertTemplateType>
        where AlertTemplateType : ICustomAlertTemplate
    {
        AlertTemplateType AlertTemplate
        {
            get;
        }
        
        void InitializeEdit(AlertTemplateType alertTemplate);
    }
}
