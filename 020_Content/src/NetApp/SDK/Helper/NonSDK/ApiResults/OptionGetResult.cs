/*
 * Option-read result: the shared status fields plus the option's text value.
 */
namespace FSCRLib.NetAppFunctions.Helper.NonSDK
{
	public class OptionGetResult : OptionResult
	{
		public string value;

		public OptionGetResult(OptionResult or)
			: base(or)
		{
			this.clusterConstraint = or.clusterConstraint;
		}
	}
}
