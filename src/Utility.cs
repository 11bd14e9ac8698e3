/*
 * Resolves files beside the add-in's assembly, reads text resources embedded in it, and sets the
 * encoding used for written files.
 */
using System.IO;
using System.Text;

namespace JSLint.VS2010
{
	internal static class Utility
	{
		public static readonly string RootPath = Path.GetDirectoryName(typeof(Utility).Assembly.Location);
		public static readonly string JSLintWshPath = GetFilename(@"jslint-wsh.js");
		// The system's encoding, without the byte order mark that Mono's UTF-8 default writes.
		public static readonly Encoding Encoding = Encoding.Default is UTF8Encoding ? new UTF8Encoding(false) : Encoding.Default;

		public static string GetFilename(string name)
		{
			return Path.Combine(RootPath, name);
		}

		public static string ReadResourceFile(string name)
		{
			// A name that matches no embedded resource yields a null stream, so the StreamReader
			// constructor throws.
			return new StreamReader(typeof(Utility).Assembly.GetManifestResourceStream(name)).ReadToEnd();
		}
	}
}
