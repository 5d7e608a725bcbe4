/*
 * Appends timestamped entries to one log file per day. The directory comes from settings with
 * environment variables expanded, and OutputDir can replace it. Each write rebuilds the file name
 * from the current date, creates the directory if it is missing and appends one line. Write
 * failures go to Trace instead of reaching the caller.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Mivolix.EdgeDashboard
{
    static class Log
    {
        static string _outputDir = Environment.ExpandEnvironmentVariables(Properties.Settings.Default.LogDir);

        public static string OutputDir
        {
            get { return _outputDir; }
            set { _outputDir = value; }
        }

        private static string FilePath
        {
            // With the default format, the name is "Service_" plus the yyyyMMdd date plus ".log",
            // so a new file begins each day.
            get { return Path.Combine(OutputDir, string.Format(Properties.Settings.Default.LogFileFormat, DateTime.Now.ToString("yyyyMMdd"))); }
        }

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
                // Placeholder 0 is the newline, put last, so each entry "[time] [category]
                // message" ends its own line.
                string content = string.Format("[{1}] [{2}] {3}{0}", Environment.NewLine, DateTime.Now.ToString(), category, log);

                if (!Directory.Exists(OutputDir))
                {
                    Directory.CreateDirectory(OutputDir);
                }

                File.AppendAllText(FilePath, content);
            }
            catch (Exception e)
            {
                // Swallowing the exception keeps a logging failure from breaking the service code
                // that called Log.
                Trace.WriteLine(e);
            }
        }
    }
}
