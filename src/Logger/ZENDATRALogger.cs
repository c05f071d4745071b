/*
 * Appends timestamped messages to a log file under App_Data, but only when debug output was
 * enabled at construction, and can delete that file or report its path; the path is fixed once in
 * the constructor.
 */
using Nop.Core;
using System;
using System.IO;

namespace MelveVo.Plugin.Misc.GooglePaginationTag.Logger
{
	public class ZENDATRALogger
	{
		private readonly bool Debug;
		private string LogFile;
		private string LogFilePath;

		public ZENDATRALogger(bool showDebugInfo = false)
		{
			Debug = showDebugInfo;
			LogFile = PluginLog.SystemName;
			LogFile = LogFile.Replace("MelveVo.Plugin.Misc.", "");
			// If removing the prefix leaves an empty name, a fixed name is used so the path never
			// ends in just ".log".
			if (LogFile.Length == 0)
			{
				LogFile = "ZENDATRA";
			}
			LogFilePath = CommonHelper.MapPath("~/App_Data/" + LogFile + ".log");
		}

		/// <summary>
		/// Adding message to debug log
		/// </summary>
		/// <param name="message">Message for logging</param>

		public void LogMessage(string message)
		{
			// Any failure is swallowed, so logging never throws to the caller.
			try
			{
				if (Debug)
				{
					DateTime CurrentTime = DateTime.Now;
					message = string.Format("[{0}]{1}{2}", CurrentTime.ToString("dd.MM.yyy HH:mm:ss"), Environment.NewLine, message);
					try
					{
						if (File.Exists(LogFilePath))
						{
							FileInfo f = new FileInfo(LogFilePath);
							// Above 10 MB (10,485,760 bytes) the whole file is deleted, so the
							// append below starts a new file.
							if (f.Length > 1024 * 1024 * 10)
							{
								f.Delete();
							}
						}
					}
					catch
					{
					}
					// Append mode creates the file if it is missing, and FileShare.Read lets
					// others read it during the write.
					using (FileStream sw = new FileStream(LogFilePath, FileMode.Append, FileAccess.Write, FileShare.Read))
					{
						using (StreamWriter m_streamWriter = new StreamWriter(sw))
						{
							m_streamWriter.WriteLine(message);
						}
					}
				}
			}
			catch
			{
				//ignore
			}
		}

		/// <summary>
		/// Clearing debug log filel
		/// </summary>

		public void ClearLogFile()
		{
			try
			{
				if (!File.Exists(LogFilePath))
				{
					return;
				}
				File.Delete(LogFilePath);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Get debug log file path
		/// </summary>
		/// <returns>File path</returns>

		public string GetLogFilePath()
		{
			return LogFilePath;
		}
	}
}
