using System;
using System.IO;
using JSLint.VS2010;
using VisualStudio;
using Xunit;

// Each test runs the add-in through the stand-in host, as Visual Studio joins it.
public class ConnectTests
{
	/// <summary>
	/// The tail of an entry as printed: line, message, a tab, then the offending source line.
	/// </summary>
	const string NoSemicolon = "(1): JSLint: Expected ';' and instead saw '(end)'.\tvar a = 1\n";
	const string Hidden = "vsCommandStatusSupported, vsCommandStatusInvisible\nBuild pane:\nTask List:\n";
	static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

	static string Write(string name, string text)
	{
		string path = Path.Combine(Dir, name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
		return path;
	}

	[Fact]
	public void FileCommandReportsEachFilesErrorsAndAnExceptionAtLine0()
	{
		string a = Write("a.js", "var a = 1\n"), b = Write("b.js", "\"use strict\";\nvar b = a == 1;\n"), missing = Path.Combine(Dir, "no.js");
		string output = Program.Run("JSLintFile", a, b, missing);
		Assert.Contains(a + NoSemicolon, output);
		Assert.Contains(b + "(2): JSLint: Expected '===' and instead saw '=='.\tvar b = a == 1;\n", output);
		Assert.EndsWith("\n(0): JSLint: Could not find file \"" + missing + "\"\t\n", output);
	}

	[Fact]
	public void OptionsChooseTheListAndTheJSLintOptionsOfTheNextRun()
	{
		string file = Write("o/sloppy.js", "var f = function () {\n    return 1;\n};\n");
		Options.Current.Warnings = false;
		try
		{
			// With Warnings off, the error lands in the Task List instead of the Build pane.
			Assert.EndsWith("Build pane:\nTask List:\n" + file + "(2): JSLint: Missing 'use strict' statement.\t    return 1;\n", Program.Run("Build", Path.GetDirectoryName(file)));
			Options.Current.JSLintOptions.Sloppy = true;
			// With Sloppy on, the same file yields no JSLint entry.
			Assert.DoesNotContain("JSLint:", Program.Run("Build", Path.GetDirectoryName(file)));
		}
		finally
		{
			Options.Current.Warnings = true;
			Options.Current.JSLintOptions.Sloppy = false;
		}
	}

	[Fact]
	public void FragmentErrorsAreReportedAtTheirFileLines()
	{
		string file = Write("fragment.js", "\"use strict\";\nvar a;\nvar b;\nb = a == 1;\n");
		Assert.Contains(file + "(4): JSLint: Expected '===' and instead saw '=='.\tb = a == 1;\n", Program.Run("JSLintFragment", file, "3", "4"));
	}

	[Fact]
	public void SolutionBuildReportsEachErrorOnceAndProjectBuildOnlyItsProjects()
	{
		string a = Write("p1/a.js", "var a = 1\n"), b = Write("p2/lib/b.js", "var a = 1\n"), p1 = Path.GetDirectoryName(a), p2 = Path.GetDirectoryName(Path.GetDirectoryName(b));
		Write("p1/notes.txt", "x");
		// Here b.js in a subfolder is found, notes.txt gives nothing, and each error appears once,
		// in the Build pane.
		Assert.Equal("Build pane:\n" + a + NoSemicolon + b + NoSemicolon + "Task List:\n", Program.Run("Build", p1, p2));
		Assert.Equal("Build pane:\n" + a + NoSemicolon + "Task List:\n", Program.Run("BuildProject", p1, p2));
		Options.Current.Enabled = false;
		try
		{
			Assert.Equal("Build pane:\nTask List:\n", Program.Run("Build", p1, p2));
		}
		finally
		{
			Options.Current.Enabled = true;
		}
	}

	[Fact]
	public void CommandsRunOnlyForJsSelectionsAndSelectedText()
	{
		string js = Write("c.js", "var c = 1\n"), text = Write("notes.txt", "var t = 1\n");
		Assert.EndsWith("JSLintFile: " + Hidden, Program.Run("JSLintFile", text));
		Assert.EndsWith("JSLintFile: " + Hidden, Program.Run("JSLintFile", js, text));
		// A last line before the first line gives an empty selection, which hides the command too.
		Assert.EndsWith("JSLintFragment: " + Hidden, Program.Run("JSLintFragment", js, "2", "1"));
	}

	[Fact]
	public void ParseKeepsAnotherLineWholeAtLine0()
	{
		JSLintError error = JSLintError.Parse("x.js(1, 1) Object expected\r");
		Assert.Equal(0, error.Line);
		Assert.Equal("x.js(1, 1) Object expected", error.Message);
	}
}
