// 処理時間の計測。CreateTester で計測を始め、TestEnd で経過時間をログに出す。
using System.Diagnostics;

namespace Sollavo.Lib.Etc
{
	public class TimeTester
	{
		private string _Name;
		private Stopwatch _Watch;

		/// <summary>
		/// Timing starts here and runs until TestEnd; a second TestEnd logs the same stopped time.
		/// </summary>
		public static TimeTester CreateTester(string name)
		{
			TimeTester tester = new TimeTester();
			tester._Name = name;
			tester._Watch = Stopwatch.StartNew();
			return tester;
		}

		public void TestEnd()
		{
			_Watch.Stop();
			// The elapsed time is logged in whole milliseconds.
			DebugTool.Log(string.Format("TimeTester {0}: {1}ms", _Name, _Watch.ElapsedMilliseconds));
		}
	}
}
