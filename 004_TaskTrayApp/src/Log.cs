/*
 * Appends timestamped, categorized lines to a daily log file in a configurable folder, creating
 * the folder when it is missing.
 */
using System;
using System.Diagnostics;
using System.IO;
namespace TaskTrayApp
{
    static class Log
    {
        public static string OutputDir { get => _outputDir; set => _outputDir = value; }
        private static string _outputDir = Environment.ExpandEnvironmentVariables(Properties.Settings.Default.LogDir);
        /// <summary>
        /// The path is recomputed for each write by inserting today's date as yyyyMMdd into
        /// LogFileFormat, so output moves to a new file when the date changes.
        /// </summary>
        private static string FilePath { get => Path.Combine(OutputDir, string.Format(Properties.Settings.Default.LogFileFormat, DateTime.Now.ToString("yyyyMMdd"))); }
        public static void Info(string log)
        {
            OutputLog("info", log);
        }
        public static void Error(string log)
        {
            OutputLog("error", log);
        }
        private static void OutputLog(string category, string log)
        {
            try
            {
                if (!Directory.Exists(OutputDir))
                {
                    Directory.CreateDirectory(OutputDir);
                }
                File.AppendAllText(FilePath, $"[{DateTime.Now.ToString()}] [{category}] {log}{Environment.NewLine}");
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }
    }
}
