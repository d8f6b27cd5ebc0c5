// UNIX時間 (1970-01-01 00:00:00 UTC からの秒数) との変換。
using System;

namespace Sollavo.Lib.Etc
{
	public static class UnixtimeUtil
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static long ToUnixtime(DateTime time)
		{
			// Local and unspecified times are converted to UTC first, and the cast truncates
			// fractional seconds toward zero.
			return (long)(time.ToUniversalTime() - Epoch).TotalSeconds;
		}
	}
}
