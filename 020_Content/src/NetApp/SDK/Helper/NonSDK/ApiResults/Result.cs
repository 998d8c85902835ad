/*
 * Status, errno, reason and raw reply XML of one filer call; the copy constructor duplicates all
 * four fields.
 */
namespace FSCRLib.NetAppFunctions.Helper.NonSDK
{
	public class Result
	{
		public NetAppResultStatus status;
		public int errno;
		public string reason;
		public string xml;

		public Result()
		{
		}

		public Result(Result res)
		{
			this.status = res.status;
			this.errno = res.errno;
			this.reason = res.reason;
			this.xml = res.xml;
		}
	}
}
