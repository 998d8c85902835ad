namespace EllaVan.ChangeReporterSnapIn
{
    // The other half of the account form: where its input starts.
    public partial class SpecifyUserAccountForm
    {
        private void SpecifyUserAccountForm_Load(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(this.UserName))
                this.textBoxUserName.Select();
            else
                this.textBoxPassword.Select();
        }
    }
}
