/*
 * Runs the program named by the first argument with the remaining arguments, tries to bring its
 * window to the front, waits for it to exit and returns its exit code as this process's exit code.
 * Failures to start give negative ExitCode values.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Mivolix.EdgeDashboard
{
	class Program
	{
		static void Main(string[] args)
		{
			Environment.ExitCode = ProcessRelay(args);
		}

		enum ExitCode
		{
			NoError = 0,
			Exception = -10000,
			InvalidArguments = -10001,
			UserCancel = -100000,
		}

		static int ProcessRelay(string[] args)
		{
			if (args.Length < 1) return (int)ExitCode.InvalidArguments;

			using (var process = new Process())
			{
				process.StartInfo.FileName = args[0];
				// Arguments containing a space are wrapped in quotes before joining, so
				// {"app.exe","a b","c"} passes "a b" c.
				if (2 <= args.Length) process.StartInfo.Arguments = string.Join(" ", args.Skip(1).Select(arg => arg.Contains(" ") ? string.Format("\"{0}\"", arg) : arg));

				try
				{
					process.Start();

					// Failures here are only traced, so the wait for exit still runs.
					try
					{
						process.WaitForInputIdle();
						// Up to ten activation tries, 300 ms apart. A failed try is ignored and
						// retried, and the first success ends the loop.
						for (var i = 0; i < 10; i++)
						{
							Thread.Sleep(300);

							try
							{
								Microsoft.VisualBasic.Interaction.AppActivate(process.Id);
								break;
							}
							catch { }
						}
					}
					catch (Exception e)
					{
						Trace.WriteLine(e);
					}

					process.WaitForExit();

					return process.ExitCode;
				}
				catch (Win32Exception e)
				{
					Trace.WriteLine(e);
					// Start failing with native error 1223 maps to UserCancel, and any other Win32
					// error maps to Exception.
					if (e.NativeErrorCode == 1223) return (int)ExitCode.UserCancel;
					return (int)ExitCode.Exception;
				}
				catch (Exception e)
				{
					Trace.WriteLine(e);
					return (int)ExitCode.Exception;
				}
			}
		}
	}
}
