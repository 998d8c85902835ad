/*
 * Declares three calls that implementers provide: two void updates and one returning bool.
 */
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace SyslogLib
{
	public interface ISyslogCommunication
	{
		void UpdateOptions();
		void UpdateComputerList();
		bool GetAdevtFiles();
	
	}


}
