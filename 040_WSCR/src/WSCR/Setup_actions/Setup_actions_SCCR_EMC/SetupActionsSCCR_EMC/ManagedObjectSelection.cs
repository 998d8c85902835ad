using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>Picks one managed object among several: the one whose task the console keeps.</summary>
internal sealed class ManagedObjectSelection : Form
{
    private readonly ListBox list = new ListBox { Location = new Point(12, 12), Size = new Size(300, 160) };
    private readonly Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(156, 182), Size = new Size(75, 23), Enabled = false };
    private readonly Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(237, 182), Size = new Size(75, 23) };

    public ManagedObjectSelection()
    {
        ClientSize = new Size(324, 217);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterScreen;
        MaximizeBox = MinimizeBox = false;
        Controls.AddRange(new Control[] { list, ok, cancel });
        AcceptButton = ok;
        CancelButton = cancel;
        list.SelectedIndexChanged += (s, e) => ok.Enabled = list.SelectedItem != null;
    }

    public List<object> ManagedObjects
    {
        get { return new List<object>(ToArray()); }
        set
        {
            list.Items.Clear();
            list.Items.AddRange(value.ToArray());
        }
    }

    public object SelectedManagedObject
    {
        get { return list.SelectedItem; }
    }

    private object[] ToArray()
    {
        object[] items = new object[list.Items.Count];
        list.Items.CopyTo(items, 0);
        return items;
    }
}
