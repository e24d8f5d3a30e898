// Stand-in for the NCMB SDK (NIFCLOUD mobile backend, Unity): the error type and the callback delegates.
using System;
using System.Collections.Generic;

namespace NCMB
{
	// SaveAsync の結果（成功なら null）
	public delegate void NCMBCallback(NCMBException error);

	// FindAsync の結果（成功なら error は null）
	public delegate void NCMBQueryCallback<T>(List<T> objects, NCMBException error);

	public class NCMBException : Exception
	{
		public string ErrorCode { get; set; }
		public string ErrorMessage { get; set; }

		public NCMBException(string code, string message) : base(message)
		{
			ErrorCode = code;
			ErrorMessage = message;
		}

		public NCMBException(Exception source) : base(source.Message, source)
		{
			ErrorCode = string.Empty;
			ErrorMessage = source.Message;
		}
	}
}
