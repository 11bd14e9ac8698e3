/*
 * Keeps the add-in's settings as one shared instance. The instance is read lazily from an XML file
 * beside the assembly, or made with defaults, and Save writes it back.
 */
using System.IO;
using System.Xml.Serialization;

namespace JSLint.VS2010
{
	// The add-in's settings, saved beside it.
	public class Options
	{
		private static readonly string SettingsPath = Utility.GetFilename(@"JSLint.VS2010.xml");
		private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Options));
		private static Options _current;

		public Options()
		{
			// XmlSerializer also calls this constructor, so settings missing from the file keep
			// these defaults.
			Enabled = Warnings = true;
			JSLintOptions = new JSLintOptions();
		}

		public static Options Current
		{
			get { return _current ?? (_current = File.Exists(SettingsPath) ? (Options)Serializer.Deserialize(new StringReader(File.ReadAllText(SettingsPath))) : new Options()); }
		}

		public bool Enabled { get; set; }
		public bool Warnings { get; set; }
		public JSLintOptions JSLintOptions { get; set; }

		public void Save()
		{
			using (StreamWriter writer = new StreamWriter(SettingsPath))
				Serializer.Serialize(writer, this);
		}
	}
}
