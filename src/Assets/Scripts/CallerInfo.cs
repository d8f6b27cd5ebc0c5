// 呼び出し元のメソッド名 (DebugTool のログ用)
using System.Diagnostics;
using System.Reflection;

namespace NDebug
{
	public static class CallerInfo
	{
		// skipFrames: Describe を呼んだメソッドから数えて飛ばすフレーム数
		public static string Describe(int skipFrames)
		{
			// The +1 skips Describe's own frame. Describe(0) names its direct caller, and
			// Describe(1), as DebugTool uses it, names the caller of that method.
			MethodBase method = new StackFrame(skipFrames + 1).GetMethod();
			if (method == null)
			{
				return string.Empty;
			}
			// A method with no declaring type gives just its name.
			return method.DeclaringType == null ? method.Name : method.DeclaringType.FullName + "." + method.Name;
		}
	}
}
