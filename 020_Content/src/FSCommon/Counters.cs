using System;

namespace FSCRLib
{
	/// <summary>
	/// Counter for exceptions
	/// </summary>
	public class ExceptionCounter<T> where T: Exception
	{
		#region Properties
			//!< The last thrown exception
		private T _Exception;	
			//!< The max number of throwed exception
		private uint _LimitOfThrowed;
			//!< The current number of throwed exception
		private uint _Throwed;
		#endregion

		#region Methods
		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="limit">The number of exceptions</param>
		public ExceptionCounter(uint limit)
		{
			this._LimitOfThrowed = limit;
		}
		/// <summary>
		/// Returns the current number of thrown exceptions
		/// </summary>
		/// <returns></returns>
		private uint Left()
		{
			return _Throwed;
		}
		#endregion
		#region Operations
		/// <summary>
		/// Indicates whether the limit of thrown exceptions is reached
		/// </summary>
		public bool IsFilled
		{
			get
			{
				// With a limit of 0 the counter is filled from the start.
				return _Throwed >= _LimitOfThrowed;
			}
		}
		/// <summary>
		/// Increments in place and returns the same instance, so prefix and postfix use both
		/// advance the one shared count.
		/// </summary>
		public static ExceptionCounter<T> operator ++(ExceptionCounter<T> ec)
		{
			ec._Throwed++;
			return ec;
		}
		#endregion
	}
}
