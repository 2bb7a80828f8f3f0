/*
 * Static logging wrappers over Unity's Debug plus a simple named timer. Info and Warn print only
 * while enabled, which defaults to debug builds; Error and Exception always print. TimingStart
 * stores a start time under a name and TimingEnd logs the elapsed milliseconds for that name and
 * removes it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Jalbelio.Base;

public class Logger : MHModel
{
    public static bool enabled = Debug.isDebugBuild;
	public static bool timingsEnabled = Debug.isDebugBuild;

	public static Dictionary<string, long> timings = new Dictionary<string, long>();
	
	public static void Info(string value)
	{
		if (enabled)
		{
			Debug.Log(value);
		}
	}

	public static void Error(string value)
	{
		Debug.LogError(value);
	}

	public static void Warn(string value)
	{
		if (enabled)
		{
			Debug.LogWarning(value);
		}
	}
	
	public static void Exception(Exception value)
	{
		Debug.LogException(value);
	}

	/// <summary>
	/// Without customText, the name is the calling method's class and method, read from the stack
	/// frame one level up. TimingEnd must then be called from that same method, or with the same
	/// text.
	/// </summary>
	public static void TimingStart (string customText = "")
	{
		if (timingsEnabled) {
			string functionName = string.Empty;

			if (customText == string.Empty) {
				var stackFrame = new System.Diagnostics.StackFrame(1);

				var methodBase = stackFrame.GetMethod();
				functionName += methodBase.DeclaringType.Name;
				functionName += "::" + stackFrame.GetMethod().Name;
			}
			else {
				functionName += customText;
			}

			// A second start under the same name makes Add throw; the warning is logged and the
			// first start time is kept.
			try {
				timings.Add(functionName, DateTimeUtil.GetUnixTimestampMillis());
			}
			catch (Exception) {
				Logger.Warn ("Function: " + functionName + " Already exists");
			}
		}
	}

	public static void TimingEnd (string customText = "")
	{
		if (timingsEnabled) {
			string functionName = string.Empty;

			if (customText == string.Empty) {
				var stackFrame = new System.Diagnostics.StackFrame(1);

				var methodBase = stackFrame.GetMethod();
				functionName += methodBase.DeclaringType.Name;
				functionName += "::" + stackFrame.GetMethod().Name;
			}
			else {
				functionName += customText;
			}

			if (!timings.ContainsKey(functionName)) {
				Logger.Warn ("Function: " + functionName + " doesn't exist");
				return;
			}

			// Removing the entry lets the same name be timed again; TimingEnd without a matching
			// start only warns.
			var elapsedMs = DateTimeUtil.GetUnixTimestampMillis() - timings[functionName];
			timings.Remove(functionName);
			Logger.Info("Timings: Function: " + functionName + ": " + elapsedMs + " ms");
		}
	}
}
