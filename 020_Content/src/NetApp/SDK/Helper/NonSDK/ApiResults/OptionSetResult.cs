/*
 * Option-write result: the shared status fields plus the filer's optional message text.
 */
namespace FSCRLib.NetAppFunctions.Helper.NonSDK
{
	public class OptionSetResult:OptionResult
	{
		public string message;

		public OptionSetResult(OptionResult or)
			: base(or)
		{
			this.clusterConstraint = or.clusterConstraint;
		}
	}
}
