/*
 * Keeps an in-memory log as a static list of strings. Each AddLog or HandleLog call appends a
 * separator line and then its message, stamped with UTC time. SaveLog writes a header plus every
 * stored line to IO.logPath. The list only grows here, and getLogs returns the live list, so
 * callers see later entries and can change them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public static class Logger
{
	static readonly List<string> log = new List<string>();
	public const string enterVal = "--------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------";
	public static DateTime currentDateTime
	{
		get 
		{
			return DateTime.UtcNow;
		}
	}
	public static int logStack
    {
		get { return log.Count; }
    }
	public static List<string> getLogs
    {
		get { return log; }
    }

	/// <summary>
	/// Its parameters match Unity's log-message callback: message, stack trace and LogType.
	/// </summary>
	public static void HandleLog(string logString, string stackTrace, LogType type)
    {
		string newLogMessage = $"Log : [{currentDateTime.Hour}.{currentDateTime.Minute}.{currentDateTime.Second}.{currentDateTime.Millisecond}] - Log String: {logString} Log Stack Trace: {stackTrace} Log Type: {type}";
        log.Add(enterVal);
        log.Add(newLogMessage);
    }
	public static void AddLog(string logInfo)
    {
		string newLogMessage = $"Log : [{currentDateTime.Hour}.{currentDateTime.Minute}.{currentDateTime.Second}.{currentDateTime.Millisecond}] - {logInfo}";
		log.Add(enterVal);
		log.Add(newLogMessage);
	}
	/// <summary>
	/// Writes a block: separator, name, the info line with date and time, then each entry indented
	/// by two spaces between braces.
	/// </summary>
	public static void AddLog(AdvancedLogInfo advancedLogInfo)
    {
		string addonInfo = $"{advancedLogInfo.logInfo} Current Date And Time: {currentDateTime.Date} : {currentDateTime.Hour} . {currentDateTime.Minute} .{currentDateTime.Second}";
		log.Add(enterVal);
		log.Add(advancedLogInfo.logName);
		log.Add(addonInfo);
		log.Add("{");
		foreach (var info in advancedLogInfo.infoAndValue)
        {
			log.Add("  " + info);
		}
		log.Add("}");
		
	}
	public static void AddLog(Exception exception)
    {
		string newLogMessage = $"Log : [{currentDateTime.Hour}.{currentDateTime.Minute}.{currentDateTime.Second}.{currentDateTime.Millisecond}] - {exception.Message}";
		log.Add(enterVal);
		log.Add(newLogMessage);
	}
	/// <summary>
	/// The header line comes first, then every stored line in order. An existing log file is
	/// overwritten.
	/// </summary>
	public static void SaveLog()
    {
		List<string> lines = new List<string>();
		lines.Add($"Log Date: {currentDateTime.Date} Game Version: {Application.version} Unity Version: {Application.unityVersion}");
		foreach (var item in log)
        {
			lines.Add(item);
        }
		IO.SaveArrayToTXT(IO.logPath,lines.ToArray());
	}
	public static void AddLogMessage(DebugType debugType, object value)
    {
		AddLog($"printed message type of '{debugType}' with value '{value}'");
	}
}
