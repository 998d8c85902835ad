namespace FSCRLib.NetAppFunctions.Helper.NonSDK
{
	public enum NetAppResultStatus { Passed, Failed }

	public enum ClusterConstraint { None, OnlyOne, SamePreferred, SameRequired, Unknown }

	public class OptionResult : Result
	{
		public ClusterConstraint clusterConstraint;

		public OptionResult(Result res)
			: base(res)
		{
		}
	}

	public class CommandResult : Result
	{
		public string cliOutput;
		public int cliResultValue;

		public CommandResult(Result res)
			: base(res)
		{
		}
	}
}
