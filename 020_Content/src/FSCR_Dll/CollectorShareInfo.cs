/*
 * Walks the directories of a share and hands each set of entry details to a dumper, writing path
 * text and errors to the dumper's error writer.
 */
using System;
using System.Text;

using System.DirectoryServices;
using System.Security.Principal;
using System.Diagnostics;

namespace FSCRLib
{
	public class CollectorShareInfo
	{
		/// <summary>
		/// Entry point that takes an ObjectThread as untyped state. Any failure, including state of
		/// another type, is only traced.
		/// </summary>
		public void CollectShareInfo(object state)
		{
            try
            {
                ObjectThread o = state as ObjectThread;
                CollectShareInfo(o.ShareContents, o.dumper);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceInformation("CollectShareInfo " + e.StackTrace);
            }
		}


		public void CollectShareInfo(ShareContent shc, FSDumper dumper)
		{
			int dir_index = -1;
			try
			{
                StringBuilder cur_path = new StringBuilder();
				while (shc.NextDir(cur_path))
				{
					dir_index++;
					dumper.SaveDump(shc.GetDetails());
					string cp = cur_path.ToString();
					// The builder is reused for each NextDir call, so it is emptied after each
					// read.
					cur_path.Length = 0; // clear curent strimg
					if (!string.IsNullOrEmpty(cp.Trim().Trim(new char[] { '\r', '\n' })))
						dumper.swErr.WriteLine(cp);
				}
			}
			catch (Exception ex)
			{
				string err_cur = string.Empty;
				try 
				{
					// dir_index counts the completed NextDir calls and indexes the details array
					// to name the failing entry. A failure while logging is only traced.
					if (dir_index > -1) err_cur = shc.GetDetails()[dir_index].dir + "\\" + shc.GetDetails()[dir_index].name;
					string err_str = DateTime.Now.ToString() + ";" + err_cur + ";" + ex.Message;
					dumper.swErr.WriteLine(err_str);
				}
				catch (Exception e2 ) {
                    System.Diagnostics.Trace.TraceInformation("CollectShareInfo " + e2.StackTrace + " sc" + ex.StackTrace);
				}
			}
		}

	}
}
