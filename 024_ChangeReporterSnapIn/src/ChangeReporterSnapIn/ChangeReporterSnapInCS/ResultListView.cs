/*
 * A list view with four columns. It retitles the existing first column, adds three more, and sets
 * their widths to 200, 200, 75 and 250 before the base initializes.
 */
using Microsoft.ManagementConsole;

class ResultListView : MmcListView
{
	protected override void OnInitialize(AsyncStatus status)
	{
		InitializeColumnsAndData();
		base.OnInitialize(status);
	}

	private void InitializeColumnsAndData()
	{
		Columns[0].Title = UiResources.GetText164();
		Columns.Add(new MmcListViewColumn(UiResources.GetText099()));
		Columns.Add(new MmcListViewColumn(UiResources.GetText160()));
		Columns.Add(new MmcListViewColumn(UiResources.GetText103()));
		// Widths are set by index, so they follow the order of the Add calls above; the first
		// column must already exist for the Title and width calls to work.
		Columns[0].SetWidth(200);
		Columns[1].SetWidth(200);
		Columns[2].SetWidth(75);
		Columns[3].SetWidth(250);
	}
}
