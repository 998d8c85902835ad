using System.Windows.Forms;
using Microsoft.Win32;

namespace EllaVanLib
{
    /// <summary>
    /// Address box that remembers the entries typed before (per user, under RegKeyName) and offers them in its list.
    /// </summary>
    public class EmailEditBox : ComboBox
    {
        const string KeyPath = @"Software\EllaVan\Recent";

        string regKeyName = string.Empty;

        public bool AutoSave { get; set; }

        public string DefaultEmail { get; set; } = string.Empty;

        public bool EditMode { get; set; }

        public bool OnlyNumbers { get; set; }

        public string RegKeyName
        {
            get { return regKeyName; }
            set
            {
                regKeyName = value;
                if (string.IsNullOrEmpty(value)) return;
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
                {
                    string[] saved = key?.GetValue(value) as string[];
                    if (saved == null) return;
                    foreach (string entry in saved)
                        if (!Items.Contains(entry)) Items.Add(entry);
                }
            }
        }

        /// <summary>Keeps the text typed among the box's recent entries.</summary>
        public void SaveChanges()
        {
            string text = Text.Trim();
            if (string.IsNullOrEmpty(regKeyName) || text.Length == 0 || text == DefaultEmail) return;
            if (!Items.Contains(text)) Items.Add(text);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                string[] list = new string[Items.Count];
                for (int i = 0; i < Items.Count; i++) list[i] = Items[i].ToString();
                key.SetValue(regKeyName, list, RegistryValueKind.MultiString);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (OnlyNumbers && !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && "()-+ ".IndexOf(e.KeyChar) < 0)
                e.Handled = true;
            base.OnKeyPress(e);
            if (AutoSave && e.KeyChar == (char)Keys.Enter) SaveChanges();
        }
    }
}
