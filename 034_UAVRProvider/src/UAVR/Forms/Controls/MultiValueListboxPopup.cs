using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EllaVan.UAVRProvider.Forms.Controls
{
    /// <summary>
    /// A field of several values: the chosen values (or the nothing-selected text) and a button that asks its owner for the
    /// values to choose from (DataRequest) and opens them in the MultiSelectForm.
    /// </summary>
    public class MultiValueListboxPopup : UserControl
    {
        private readonly TextBox valuesBox;
        private readonly Button popupButton;
        private List<string> selectedValues = new List<string>();
        private string nothingSelectedText = string.Empty;

        public MultiValueListboxPopup()
        {
            popupButton = new Button { Dock = DockStyle.Right, Width = 75, Name = "popupButton" };
            valuesBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Name = "valuesBox" };
            popupButton.Click += OnPopupButtonClick;
            Controls.Add(valuesBox);
            Controls.Add(popupButton);
            ShowValues();
        }

        public event Action<DataRequestEventArgs> DataRequest;

        public string PopupWindowTitle { get; set; }

        public string PopupButtonText
        {
            get { return popupButton.Text; }
            set { popupButton.Text = value; }
        }

        public string NothingSelectedText
        {
            get { return nothingSelectedText; }
            set { nothingSelectedText = value ?? string.Empty; ShowValues(); }
        }

        /// <summary>The chosen values; empty when all are taken.</summary>
        public List<string> SelectedValues
        {
            get { return selectedValues; }
            set { selectedValues = value ?? new List<string>(); ShowValues(); }
        }

        private void ShowValues()
        {
            valuesBox.Text = selectedValues.Count == 0 ? nothingSelectedText : string.Join(Environment.NewLine, selectedValues.ToArray());
        }

        private void OnPopupButtonClick(object sender, EventArgs e)
        {
            var args = new DataRequestEventArgs();
            var handler = DataRequest;
            if (handler != null)
                handler(args);
            using (var form = new MultiSelectForm())
            {
                form.Text = PopupWindowTitle;
                form.IsAllSelected = selectedValues.Count == 0;
                if (form.Show(selectedValues, args.Data ?? new string[0]) == DialogResult.OK)
                    SelectedValues = form.IsAllSelected ? new List<string>() : form.Selected.OrderBy(s => s).ToList();
            }
        }
    }
}
