/*
 * Logs messages by priority through one scene component. The static methods check the registered
 * instance's lowest priority, add a tag, format with string.Format and forward to the Unity
 * console. While alive, the component also copies Unity log messages into a file under the
 * temporary cache path. Awake opens the file and subscribes; OnDestroy unsubscribes and closes it.
 * The static methods therefore need a live instance.
 */
using UnityEngine;
using System;
using System.IO;

public class Log : BehaviourEx
{
	private static Log __inst = null;

	// output methods
	private delegate void PrintMethod(string content);

	public enum Priority
	{
		Debug,
		Info,
		Warn,
		Error,
		Fatal,
		/// <summary>
		/// Closed ranks above Fatal, so setting it as the lowest priority silences every level.
		/// </summary>
		Closed,
	}	

	/// <summary>
	/// It defaults to Debug, the first enum value, so all levels pass until SetLowestPriority is
	/// called.
	/// </summary>
	private Priority _priority;

	private StreamWriter _logFileWriter;

	protected override void Awake()
	{
		base.Awake();
		__inst = this;
		Application.logMessageReceived += this.WriteLogToFile;
		_logFileWriter = OpenLogFile(Application.temporaryCachePath);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (__inst == this)
		{
			__inst = null;
		}
		Application.logMessageReceived -= this.WriteLogToFile;
		if (_logFileWriter != null)
		{
			CloseLogFile(_logFileWriter);
			_logFileWriter = null;
		}
	}

	public void SetLowestPriority(Priority priority)
	{
		_priority = priority;
	}

	private string GetTimeString()
	{
		DateTime now = DateTime.Now;
		return string.Format("[{0:00}:{1:00}:{2:00}.{3:000}]", now.Hour, now.Minute, now.Second, now.Millisecond);
	}

	public void WriteLogToFile(string content, string stack, LogType type)
	{
		// Plain LogType.Log entries write only the message; warnings, errors, asserts and
		// exceptions also get their stack trace.
		bool isLogTypeWithStack = (type != LogType.Log);
		_logFileWriter.WriteLine(GetTimeString() + content);
		if (isLogTypeWithStack)
		{
			_logFileWriter.WriteLine(stack);
		}
		// Flushing after each entry keeps the file current if the process ends abruptly.
		_logFileWriter.Flush();
	}

	private StreamWriter OpenLogFile(string path)
	{
		DateTime now = DateTime.Now;
		// Debug builds name the file by local time without zero padding. Other builds reuse the
		// device identifier, so each run replaces the previous file.
		string logFileName = UnityEngine.Debug.isDebugBuild ? string.Format("{0}_{1}_{2}_{3}_{4}_{5}.log", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second) : SystemInfo.deviceUniqueIdentifier + ".log";
		string logFilePath = Path.Combine(path, logFileName);
		// The false argument truncates any existing file instead of appending.
		StreamWriter logFileWriter = new StreamWriter(logFilePath, false);
		return logFileWriter;
	}

	private void CloseLogFile(StreamWriter writer)
	{
		writer.Close();
	}

	public static void Debug(object log, params object[] args)
	{
		if (__inst._priority <= Priority.Debug)
		{
			string outputContent = "[Debug] " + log;
			// The tag is added before formatting, so braces in log act as placeholders: Error("x
			// {0}", "y") logs "[Err] x y".
			string msg = string.Format(outputContent, args);
			UnityEngine.Debug.Log(msg);
		}
	}

	public static void Info(object log, params object[] args)
	{
		if (__inst._priority <= Priority.Info)
		{
			string outputContent = "[Info] " + log;
			string msg = string.Format(outputContent, args);
			UnityEngine.Debug.Log(msg);
		}
	}

	public static void Warn(object log, params object[] args)
	{
		if (__inst._priority <= Priority.Warn)
		{
			string outputContent = "[Warn] " + log;
			string msg = string.Format(outputContent, args);
			UnityEngine.Debug.LogWarning(msg);
		}
	}

	public static void Error(object log, params object[] args)
	{
		if (__inst._priority <= Priority.Error)
		{
			string outputContent = "[Err] " + log;
			string msg = string.Format(outputContent, args);
			UnityEngine.Debug.LogError(msg);
		}
	}

	public static void Fatal(object log, params object[] args)
	{
		if (__inst._priority <= Priority.Fatal)
		{
			string outputContent = "[Fatal] " + log;
			string msg = string.Format(outputContent, args);
			// Fatal uses LogError, so it appears as an error both in the console and in the file.
			UnityEngine.Debug.LogError(msg);
		}
	}

	public static void Assertion(bool condition, object log, params object[] args)
	{
	}

	public static void Fail(object log, params object[] args)
	{
		Assertion (false, log, args);
	}
}
