using System;

namespace SevenZip
{
	/// <summary>
	/// Thrown when compressed data cannot be decoded: the stream is cut short or its bits
	/// describe something the format does not allow.
	/// </summary>
	public class DataErrorException : ApplicationException
	{
		public DataErrorException(string message) : base("Data Error : " + message) { }
	}

	/// <summary>
	/// Told how many bytes a coder has read and written so far.
	/// </summary>
	public interface ICodeProgress
	{
		void SetProgress(long inSize, long outSize);
	}
}
