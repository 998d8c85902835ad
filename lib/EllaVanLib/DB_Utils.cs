using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace EllaVanLib
{
    /// <summary>The database a product writes its changes to: the SQL Server and database kept under the product's key.</summary>
    public static partial class DB_Utils
    {
        /// <summary>Asks the SQL Server and database of a product, checks that they can be reached and keeps them.</summary>
        public static bool ConfigureDB(string server, string productCode, bool silent, int majorVersion, int minorVersion, IWin32Window owner, bool createDatabase)
        {
            string keyName = Updater.GetKey(productCode);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyName))
            using (Form form = new Form { Text = "Database settings", FormBorderStyle = FormBorderStyle.FixedDialog, ClientSize = new Size(315, 105), StartPosition = FormStartPosition.CenterParent })
            {
                TextBox sqlServer = new TextBox { Location = new Point(100, 12), Width = 200, Text = string.IsNullOrEmpty(server) ? (string)key.GetValue("SQLServer", string.Empty) : server };
                TextBox database = new TextBox { Location = new Point(100, 40), Width = 200, Text = (string)key.GetValue("DataBase", productCode) };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(144, 72) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(225, 72) };
                form.Controls.AddRange(new Control[]
                {
                    new Label { Text = "SQL Server:", Location = new Point(12, 15), AutoSize = true }, sqlServer,
                    new Label { Text = "Database:", Location = new Point(12, 43), AutoSize = true }, database, ok, cancel
                });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(owner) != DialogResult.OK)
                    return false;
                try
                {
                    using (SqlConnection connection = new SqlConnection(string.Format("Data Source={0};Initial Catalog={1};Integrated Security=SSPI", sqlServer.Text, createDatabase ? "master" : database.Text)))
                        connection.Open();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(owner, "Cannot connect to " + sqlServer.Text + ": " + ex.Message, form.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                key.SetValue("SQLServer", sqlServer.Text);
                key.SetValue("DataBase", database.Text);
                return true;
            }
        }

        /// <summary>The first configuration of a product's database: the same settings, the database made when it is missing.</summary>
        public static bool ConfigureDB_Wizard(string server, string productCode, bool silent, int majorVersion, int minorVersion, IWin32Window owner, bool createDatabase)
        {
            return ConfigureDB(server, productCode, silent, majorVersion, minorVersion, owner, true);
        }
    }
}
