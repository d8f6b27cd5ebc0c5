// Stand-in for SocketIO4Net's ErrorEventArgs: an error's message and exception.
using System;

namespace SocketIOClient
{
	public class ErrorEventArgs : EventArgs
	{
		public readonly string Message;
		public readonly Exception Exception;

		public ErrorEventArgs(string message, Exception exception)
		{
			Message = message;
			Exception = exception;
		}
	}
}
