namespace EllaVan.SnapInLib
{
	/// <summary>
	/// An item of a CheckedComboBox: the text shown and whether it is checked
	/// </summary>
	public class CheckedComboBoxItem
	{
		public CheckedComboBoxItem(string text, bool isChecked)
		{
			Text = text;
			Checked = isChecked;
		}

		public string Text { get; set; }

		public bool Checked { get; set; }

		public override string ToString()
		{
			return Text;
		}
	}
}
