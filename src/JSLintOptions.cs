/*
 * Holds one switch per JSLint option and turns the switches into the script that runs JSLint under
 * Windows Script Host. EnsureJSLintWsh reflects over every public property, so adding a property
 * adds an option to the generated object. It rewrites the script file beside the assembly only
 * when the new text differs.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace JSLint.VS2010
{
	// The boolean options of the bundled JSLint edition, under JSLint's names.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class JSLintOptions
	{
		public bool Anon { get; set; }
		public bool Bitwise { get; set; }
		public bool Browser { get; set; }
		public bool Continue { get; set; }
		public bool Css { get; set; }
		public bool Debug { get; set; }
		public bool Devel { get; set; }
		public bool Eqeq { get; set; }
		public bool Es5 { get; set; }
		public bool Evil { get; set; }
		public bool Forin { get; set; }
		public bool Fragment { get; set; }
		public bool Newcap { get; set; }
		public bool Node { get; set; }
		public bool Nomen { get; set; }
		public bool On { get; set; }
		public bool Passfail { get; set; }
		public bool Plusplus { get; set; }
		public bool Properties { get; set; }
		public bool Regexp { get; set; }
		public bool Rhino { get; set; }
		public bool Undef { get; set; }
		public bool Unparam { get; set; }
		public bool Sloppy { get; set; }
		public bool Stupid { get; set; }
		public bool Sub { get; set; }
		public bool Todo { get; set; }
		public bool Vars { get; set; }
		public bool White { get; set; }
		public bool Windows { get; set; }

		// Writes the WSH script (JSLint, these options, the driver) when it is missing or differs.
		public void EnsureJSLintWsh()
		{
			// Each property becomes a lower-case pair, such as 'sloppy': true when Sloppy is set,
			// and the pairs are joined with commas in reflection order into a JavaScript object
			// literal.
			string options = string.Join(", ", GetType().GetProperties().Select(p => "'" + p.Name.ToLowerInvariant() + "': " + p.GetValue(this, null).ToString().ToLowerInvariant()));
			string script = Utility.ReadResourceFile(@"jslint.js") + "\nvar options = {" + options + "};\n" + Utility.ReadResourceFile(@"jslint-wsh.js");
			// Comparing first leaves an unchanged script file untouched.
			if (!File.Exists(Utility.JSLintWshPath) || File.ReadAllText(Utility.JSLintWshPath) != script)
				File.WriteAllText(Utility.JSLintWshPath, script, Utility.Encoding);
		}
	}
}
