using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace EllaVan.SqlWizard.SharedData.SRS
{
	[GeneratedCode("wsdl", "2.0.50727.42")]
	[DebuggerStepThrough]
	public class CreateReportHistorySnapshotCompletedEventArgs : AsyncCompletedEventArgs
	{
		private object[] results;

		public string Result
		{
			get
			{
				RaiseExceptionIfNecessary();
				return (string)results[0];
			}
		}

		public Warning[] Warnings
		{
			get
			{
				RaiseExceptionIfNecessary();
				return (Warning[])results[1];
			}
		}

		internal CreateReportHistorySnapshotCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
		{
			this.results = results;
		}
	}
}
