/*
 * Debug logging helpers that prefix messages with >>>; LoA and LoF also add the calling method,
 * found from the stack.
 */
using UnityEngine;
using System.Diagnostics;
using System.Reflection;

public class SfsDebug {

	public static void LoA(string message)
	{
		// Frame 1 is the method that called LoA; its file name and line come back as null and 0
		// when no debug symbols are available.
		StackFrame stack = new StackFrame(1, true);
		MethodBase method = stack.GetMethod();
		string fileName = stack.GetFileName();
		int lineNumber = stack.GetFileLineNumber();
		string methodName = method.DeclaringType.FullName + "." + method.Name;
		UnityEngine.Debug.Log(">>> " + fileName + "(" + lineNumber + "):\n>>> "+ methodName + "\n>>> " + message);
	}

	public static void LoF(string message)
	{
		// Same caller lookup as LoA, but the result is written on one line and without the file
		// name.
		StackFrame stack = new StackFrame(1, true);
		MethodBase method = stack.GetMethod();
		int lineNumber = stack.GetFileLineNumber();
		string methodName = method.DeclaringType.FullName + "." + method.Name;
		UnityEngine.Debug.Log(">>> " + methodName + "("+ lineNumber + "):" + message);
	}

	public static void Log(string message)
	{
		UnityEngine.Debug.Log(">>> " + message);
	}

	public static void Log()
	{
		UnityEngine.Debug.Log(">>> ----------------------------------------");
	}
}
