using System;
using System.Globalization;
using System.IO;

namespace FSCRLib
{
	/// <summary>
	/// Let you write to a CSV or tab-delimited file without worry about having the special characters. Double-quotes inside a value are doubled and the value is placed within double-quotes.
	/// </summary>
	public class CSVBuilder
	{
		#region	member variables
		//-----------------------------------------------------------------
		// member variables
		//-----------------------------------------------------------------

		private string m_strFilePath = string.Empty;
		/// <summary>
		/// Defaults to the current culture's list separator; Fix() may replace it in the
		/// constructor.
		/// </summary>
		private string m_Seperator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
		private StreamWriter m_objStreamWriter;
		private bool m_IsDisposed = false;
		private bool m_FirstCellInRow = true;

		#endregion

		#region	Construction/destructing
		//-----------------------------------------------------------------
		// Construction/destructing
		//-----------------------------------------------------------------
		/// <summary>
		/// Creates an instance that writes to the given file
		/// </summary>
		public CSVBuilder(string outputFile)
		{
			m_strFilePath = outputFile;

			// Runs before any value is written, so every cell uses the same separator.
			Fix();
			m_objStreamWriter = new StreamWriter(outputFile);
		}

		#endregion

		#region	methods
		//-----------------------------------------------------------------
		//methods
		//-----------------------------------------------------------------

		/// <summary>
		/// adds the value to the current line.
		/// </summary>
		public void AppendValue(string value)
		{
			if (m_IsDisposed)
				throw new ObjectDisposedException(ToString());

			// The separator goes before every cell except the first in a row, so rows have no
			// leading or trailing separator.
			if (m_FirstCellInRow)
				m_FirstCellInRow = false;
			else
				m_objStreamWriter.Write(m_Seperator);

			// The value must not be null. A value holding the separator, a quote or a newline is
			// quoted and its quotes doubled, e.g. a"b becomes "a""b".
			if (value.Contains(m_Seperator) ||  value.Contains("\"") || value.Contains(Environment.NewLine) )
			{
				value = value.Replace("\"", "\"\"");
				value = "\"" + value + "\"";
			}
			
			m_objStreamWriter.Write(value);
		}

		/// <summary>
		/// Terminates the current row and starts a new row.
		/// </summary>
		public void InsertNewLine()
		{
			if (m_IsDisposed)
				throw new ObjectDisposedException(ToString());	
			
			m_objStreamWriter.Write(Environment.NewLine);
			m_FirstCellInRow = true;
		}

		/// <summary>
		/// If the list separator equals the decimal separator (both "," for example), ";" is used
		/// so decimal numbers are not split into two cells.
		/// </summary>
		private void Fix()
		{
			if (!m_Seperator.Equals(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
				return;
			m_Seperator = ";";
		}

		#endregion

		#region	Properties
		//-----------------------------------------------------------------
		//Properties
		//-----------------------------------------------------------------

		#endregion

		#region	event handlers
		//-----------------------------------------------------------------
		//event handlers
		//-----------------------------------------------------------------
		#endregion


		#region Dispose Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!m_IsDisposed)
				if (disposing)
					if (m_objStreamWriter != null)
					{
						// Flush sits in try so the writer is still disposed if flushing throws.
						try
						{
							m_objStreamWriter.Flush();
						}
						finally
						{
							m_objStreamWriter.Dispose();
						}
					}
			// Set on the finalizer path too; that path never touches the writer.
			m_IsDisposed = true;
		}

		~CSVBuilder()
		{
			Dispose(false);
		}

		#endregion
	}
}
