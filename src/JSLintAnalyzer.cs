/*
 * Runs JSLint by copying the script into a temporary file with a fixed name under the root path,
 * then starting a command script that takes a JSLint host script and that file. Error lines from
 * standard error are read on a pool thread and parsed into JSLintError values while the calling
 * thread waits for the process to exit. Both public methods lock the analyzer instance around the
 * write-then-run sequence, because they use the same temporary file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace JSLint.VS2010
{
	internal sealed class JSLintAnalyzer
	{
		/// <summary>
		/// In milliseconds, and applied separately to the process wait and to the reader wait, so a
		/// single run can wait up to 16 seconds.
		/// </summary>
		private const int Timeout = 8000;
		private static readonly string CshPath;
		private static readonly string InputFile;

		static JSLintAnalyzer()
		{
			CshPath = Utility.GetFilename(@"csh.cmd");
			InputFile = @"JSLint-in.js";
		}

		/// <summary>
		/// The command script is written from resources only when it is missing, so an existing
		/// copy is kept.
		/// </summary>
		private static void EnsureFiles()
		{
			Options.Current.JSLintOptions.EnsureJSLintWsh();
			if (!File.Exists(CshPath))
				File.WriteAllText(CshPath, Utility.ReadResourceFile(@"csh.cmd"), Encoding.Default);
		}

		internal IEnumerable<JSLintError> AnalyzeScriptFileInternal(string filename)
		{
			EnsureFiles();

			Process process = new Process { EnableRaisingEvents = false };
			// The host script path is quoted, followed by "<" and the quoted input file path.
			string arguments = string.Format(@"""{0}"" <""{1}""", Utility.JSLintWshPath, filename);
			process.StartInfo = new ProcessStartInfo(CshPath, arguments)
			{
				UseShellExecute = false,
				RedirectStandardError = true,
				RedirectStandardOutput = true,
				CreateNoWindow = true
			};

			List<JSLintError> errors = new List<JSLintError>(16);
			ManualResetEvent readDone = new ManualResetEvent(false);
			try
			{
				process.Start();

				// Standard error is drained on a pool thread so that a full pipe cannot block the
				// process while this thread waits for it to exit.
				ThreadPool.QueueUserWorkItem(o =>
				{
					try
					{
						using (StreamReader sr = (StreamReader)o)
						{
							string[] lines = sr.ReadToEnd().Split('\n');
							foreach (string line in lines)
							{
								// Blank lines are skipped, and each other line is parsed as one
								// error.
								if (!string.IsNullOrWhiteSpace(line))
									errors.Add(JSLintError.Parse(line));
							}
						}
					}
					finally
					{
						// Set in finally so the waiting thread is released even when reading or
						// parsing throws.
						readDone.Set();
					}
				}, process.StandardError);

				if (!process.WaitForExit(Timeout))
				{
					process.Kill();
					throw new ApplicationException("JSLint timeout.");
				}
				// If the reader does not finish within the timeout, the errors collected so far
				// are returned.
				if (readDone.WaitOne(Timeout))
					readDone.Close();
			}
			finally
			{
				process.Close();
			}

			return errors;
		}

		public IEnumerable<JSLintError> AnalyzeScriptFile(string filename)
		{
			lock (this)
			{
				string tempFilename = Path.Combine(Utility.RootPath, InputFile);
				// The file is copied through its text, so the copy is written in Utility.Encoding.
				File.WriteAllText(tempFilename, File.ReadAllText(filename), Utility.Encoding);
				return AnalyzeScriptFileInternal(tempFilename);
			}
		}

		public IEnumerable<JSLintError> AnalyzeScript(string script)
		{
			lock (this)
			{
				string tempFilename = Path.Combine(Utility.RootPath, InputFile);
				File.WriteAllText(tempFilename, script, Utility.Encoding);
				return AnalyzeScriptFileInternal(tempFilename);
			}
		}
	}
}
