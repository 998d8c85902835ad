using System;
using System.Collections.Generic;

namespace EllaVan.SnapInLib
{
	/// <summary>
	/// Common intreface for CheckedComboBox's Data Sources
	/// </summary>
	public interface ICheckedComboBoxDataSource
	{
		/// <summary>
		/// Event that should be fired when value in Values changed.
		/// Need to call DoCheckedComboBoxRefresh for this FormView control
		/// </summary>
		event EventHandler ValueChangedEvent;


		/// <summary>
		/// List of Values that would be displayed in the checked combo box.
		/// For examplt CheckedComboBox.DoCheckedComboBoxRefresh will get 
		/// data from this property
		/// </summary>
		List<CheckedComboBoxItem> Values
		{
			// Assigning a new list counts as a change too. Raise ValueChangedEvent afterwards, or
			// the combo box keeps showing the old items.
			get;
			set;
		}
	}
}
