using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.DataBase.SP;
using SPAdmin.Reflection.Comparison.Methods;

/// <summary>
/// Imports the changes between a server's consecutive snapshots into the database that Configure DB set (full version).
/// </summary>
internal sealed class DatabaseImportForm : Form
{
    /// <summary>The connection string of the configured database; null when none is configured.</summary>
    public readonly string ConnectionString;
    private readonly ListBox servers = new ListBox { Location = new Point(12, 12), Size = new Size(260, 120) };

    public DatabaseImportForm(MailNotifier settings)
    {
        string connection = DB_Utils.GetDBConnectString(string.Empty, Program.JobName);
        if (!string.IsNullOrEmpty(connection))
            ConnectionString = connection;
        Text = BoolLabels.Title();
        ClientSize = new Size(284, 175);
        servers.Items.AddRange(ScopeCollection.GetServicesName());
        Button import = new Button { Text = "Import", Location = new Point(197, 140) };
        import.Click += (sender, e) => Import();
        Controls.AddRange(new Control[] { servers, import });
    }

    private void Import()
    {
        string server = servers.SelectedItem as string;
        if (server == null)
            return;
        List<DateTime> dates = ScopeCollection.GetSnapshotsFromServer(server);
        int count = 0;
        using (SqlConnection connection = new SqlConnection(ConnectionString))
        {
            connection.Open();
            for (int i = 1; i < dates.Count; i++)
            {
                string newer = Path.Combine(ScopeCollection.GetServerFolder(server), ScopeCollection.GetChangeFileName(dates[i]));
                string older = Path.Combine(ScopeCollection.GetServerFolder(server), ScopeCollection.GetChangeFileName(dates[i - 1]));
                ICollection<ReportString> changes = ReportBuilder.CompareFarmsSilently(RootObjectStore.LoadCompressed(newer), RootObjectStore.LoadCompressed(older), null);
                foreach (ReportString change in changes ?? new List<ReportString>())
                    foreach (ReportProperty property in change.Properties)
                    {
                        SqlCommand insert = new SqlCommand("INSERT INTO SPChanges (ChangeTime, Server, ObjectPath, ChangeType, Property, OldValue, NewValue) VALUES (@t, @s, @p, @c, @n, @o, @v)", connection);
                        insert.Parameters.AddWithValue("@t", dates[i]);
                        insert.Parameters.AddWithValue("@s", change.Server);
                        insert.Parameters.AddWithValue("@p", change.ResourcePath);
                        insert.Parameters.AddWithValue("@c", change.Type.ToString());
                        insert.Parameters.AddWithValue("@n", property.DisplayName);
                        insert.Parameters.AddWithValue("@o", property.From);
                        insert.Parameters.AddWithValue("@v", property.To);
                        count += insert.ExecuteNonQuery();
                    }
            }
        }
        MessageBox.Show(this, count + " changes imported.", Text);
    }
}
