/*
 * Runs JSLint over JavaScript inside Visual Studio, either while a build runs or on demand from
 * three commands, and reports each finding as an entry the user can follow to its file and line.
 * The build event handlers record the build scope and then analyze either the whole solution once
 * per build or only the project whose configuration is starting. Commands pass through
 * QueryStatus, which decides whether they are shown, and then through Exec, which runs them:
 * options opens a form, file analyzes the selected Solution Explorer items, and fragment analyzes
 * the editor selection. Every finding and every caught exception ends in WriteError. WriteError
 * writes to an output pane when the Warnings option is on and that pane exists, and to the task
 * list otherwise.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;
using Extensibility;

namespace JSLint.VS2010
{
	public partial class Connect : IDTExtensibility2, IDTCommandTarget
	{
		/// <summary>
		/// Automation root through which the solution, the tool windows and the active document are
		/// reached.
		/// </summary>
		private DTE2 _dte2;
		private AddIn _addIn;
		private BuildEvents _buildEvents;
		/// <summary>
		/// Scope of the current build, set when the build begins and read on each
		/// project-configuration event.
		/// </summary>
		private vsBuildScope _buildScope;
		/// <summary>
		/// Set once the solution has been analyzed in the current build and reset at each build
		/// begin, so a solution or batch build analyzes only once.
		/// </summary>
		private bool _solutionAnalyzed;

		public Connect()
		{
		}

		/// <summary>
		/// Must run before the project-configuration events of the same build, because those events
		/// read the scope and the flag set here.
		/// </summary>
		void buildEvents_OnBuildBegin(vsBuildScope Scope, vsBuildAction Action)
		{
			_buildScope = Scope;
			_solutionAnalyzed = false;
		}

		/// <summary>
		/// Scopes other than solution, batch and project fall through the switch, and no analysis
		/// is done for them.
		/// </summary>
		private void buildEvents_OnBuildProjConfigBegin(string Project, string ProjectConfig, string Platform, string SolutionConfig)
		{
			if (!Options.Current.Enabled)
			{
				return;
			}

			// For solution and batch scope the whole solution is analyzed on the first
			// project-configuration event of the build only, so each file is reported once.
			switch (_buildScope)
			{
				case vsBuildScope.vsBuildScopeSolution:
				case vsBuildScope.vsBuildScopeBatch:
					if (!_solutionAnalyzed)
						AnalyzeSolution();
					_solutionAnalyzed = true;
					break;
				// The project is found by comparing its unique name with the event's project
				// argument; if no project matches, nothing is analyzed.
				case vsBuildScope.vsBuildScopeProject:
					Projects projects = _dte2.Solution.Projects;
					// Automation collections are indexed from 1, hence the loop runs from 1 to
					// Count inclusive.
					for (int i = 1; i <= projects.Count; i++)
					{
						Project proj = projects.Item(i);
						if (proj.UniqueName.Equals(Project))
						{
							AnalyzeProject(proj.ProjectItems);
							// This break leaves only the for loop; the switch is left by the break
							// that follows it.
							break;
						}
					}
					break;
			}
		}

		TextDocument ActiveTextDocument { get { return (TextDocument)_dte2.ActiveDocument.Object("TextDocument"); } }
		/// <summary>
		/// Items currently selected in Solution Explorer, read as an array of UIHierarchyItem.
		/// </summary>
		Array ActiveUIHierarchyItems
		{
			get
			{
				UIHierarchy solutionExplorer = (UIHierarchy)_dte2.ToolWindows.GetToolWindow(Constants.vsWindowKindSolutionExplorer);
				return (Array)solutionExplorer.SelectedItems;
			}
		}
		UIHierarchyItem ActiveUIHierarchyItem { get { return (UIHierarchyItem)ActiveUIHierarchyItems.GetValue(0); } }

		/// <summary>
		/// Results from all projects are added one after another; nothing is cleared at the start
		/// of a build.
		/// </summary>
		private void AnalyzeSolution()
		{
			Projects projects = _dte2.Solution.Projects;
			for (int i = 1; i <= projects.Count; i++)
			{
				AnalyzeProject(projects.Item(i).ProjectItems);
			}
		}

		/// <summary>
		/// The tree is walked depth first, so an item's children are analyzed before its next
		/// sibling.
		/// </summary>
		private void AnalyzeProject(ProjectItems items)
		{
			for (int i = 1; i <= items.Count; i++)
			{
				ProjectItem item = items.Item(i);

				// Only items ending in .js with exactly one file are analyzed; the items inside
				// folders are visited too.
				if (item.Name.EndsWith(".js", StringComparison.OrdinalIgnoreCase) && item.FileCount == 1)
				{
					AnalyzeFile(item.FileNames[0]);
				}
				if (item.ProjectItems != null)
					AnalyzeProject(item.ProjectItems);
			}
		}

		/// <summary>
		/// Any exception, including the analyzer's timeout, becomes a single entry, so the
		/// remaining files of a project still get analyzed.
		/// </summary>
		private void AnalyzeFile(string filename)
		{
			try
			{
				JSLintAnalyzer analyzer = new JSLintAnalyzer();
				IEnumerable<JSLintError> output = analyzer.AnalyzeScriptFile(filename);
				foreach (JSLintError error in output)
				{
					WriteError(error.Evidence, error.Line, error.Message, filename);
				}
			}
			catch (Exception e)
			{
				WriteException(e);
			}
		}

		private void AnalyzeFragment(string fragment)
		{
			try
			{
				JSLintAnalyzer analyzer = new JSLintAnalyzer();
				IEnumerable<JSLintError> output = analyzer.AnalyzeScript(fragment);
				foreach (JSLintError error in output)
				{
					// Errors are numbered from 1 at the fragment's first line, so the selection's top
					// line less one is added to map them back into the file.
					WriteError(error.Evidence, error.Line + ActiveTextDocument.Selection.TopPoint.Line - 1, error.Message, _dte2.ActiveDocument.ProjectItem.FileNames[0]);
				}
			}
			catch (Exception e)
			{
				WriteException(e);
			}
		}

		private void WriteException(Exception e)
		{
			WriteError(string.Empty, 0, e.Message, string.Empty);
		}

		/// <summary>
		/// The pane is matched by its GUID, compared case-insensitively.
		/// </summary>
		private OutputWindowPane GetOutputWindowPane()
		{
			OutputWindow outputWindow = _dte2.Windows.Item(Constants.vsWindowKindOutput).Object as OutputWindow;

			foreach (OutputWindowPane p in outputWindow.OutputWindowPanes)
			{
				if (p.Guid.Equals("{1BD8A850-02D1-11D1-BEE7-00A0C913D1F8}", StringComparison.OrdinalIgnoreCase))
					return p;
			}

			// Returns null when no pane has that GUID, as before the first build.
			return null;
		}

		private void WriteError(string evidence, int line, string message, string filename)
		{
			// A message "Missing semicolon." with evidence "a = 1" becomes "JSLint: Missing
			// semicolon.", a tab, then "a = 1".
			message = "JSLint: " + message + "\t" + evidence;

			// The pane is looked up only when Warnings is on; when Warnings is off or the pane is
			// missing, the entry goes to the task list with high priority instead of medium.
			OutputWindowPane pane = Options.Current.Warnings ? GetOutputWindowPane() : null;
			if (pane != null)
			{
				pane.OutputTaskItemString(evidence, vsTaskPriority.vsTaskPriorityMedium, "JSLint", vsTaskIcon.vsTaskIconSquiggle, filename, line, message, true);
			}
			else
			{
				TaskList tasklist = (TaskList)_dte2.Windows.Item(Constants.vsWindowKindTaskList).Object;
				tasklist.TaskItems.Add("JSLint", evidence, message, vsTaskPriority.vsTaskPriorityHigh, null, true, filename, line, true, true);
			}
		}

		/// <summary>
		/// Only the output pane is cleared, and only when Warnings is on; entries already in the
		/// task list stay.
		/// </summary>
		private void ClearErrors()
		{
			if (Options.Current.Warnings)
				GetOutputWindowPane()?.Clear();
		}

		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
		}

		// Called after add-in is added or removed.
		public void OnAddInsUpdate(ref Array custom)
		{
		}

		// Called after startup is complete if the host was already loaded and the add-in was very recently added to it.
		public void OnStartupComplete(ref Array custom)
		{
		}

		// Called just before the host application shuts down or the add-in is unloaded.
		public void OnBeginShutdown(ref Array custom)
		{
		}

		/// <summary>
		/// Status is set only when no text is requested, and unknown command names leave it
		/// untouched.
		/// </summary>
		public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
		{
			if (neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
			{
				switch (commandName)
				{
					case "JSLint.VS2010.Connect.JSLintOptions":
						status = vsCommandStatus.vsCommandStatusEnabled | vsCommandStatus.vsCommandStatusSupported;
						break;
					// The file command is hidden as soon as any selected item's name does not end
					// in ".js", a case-sensitive check unlike the build-time one; an empty
					// selection leaves it enabled.
					case "JSLint.VS2010.Connect.JSLintFile":
						status = vsCommandStatus.vsCommandStatusSupported;
						foreach (UIHierarchyItem item in ActiveUIHierarchyItems)
						{
							if (!item.Name.EndsWith(".js"))
							{
								status |= vsCommandStatus.vsCommandStatusInvisible;
								return;
							}
						}
						status |= vsCommandStatus.vsCommandStatusEnabled;
						return;
					case "JSLint.VS2010.Connect.JSLintFragment":
						// The fragment command is enabled only while the editor selection holds
						// text and is hidden otherwise.
						status = vsCommandStatus.vsCommandStatusSupported | (ActiveTextDocument.Selection.Text.Length > 0 ? vsCommandStatus.vsCommandStatusEnabled : vsCommandStatus.vsCommandStatusInvisible);
						return;
				}
			}
		}

		public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
		{
			// handled becomes true only for the three known commands under the default execute
			// option.
			handled = false;

			if (executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
			{
				switch (commandName)
				{
					case "JSLint.VS2010.Connect.JSLintOptions":
						// Show opens the form without blocking, so Exec returns at once.
						OptionsForm optionsForm = new OptionsForm();
						optionsForm.Show();
						handled = true;
						return;
					case "JSLint.VS2010.Connect.JSLintFile":
						// Earlier results are cleared first, then each selected item ending in
						// ".js" is analyzed in selection order and the others are skipped.
						ClearErrors();
						foreach (UIHierarchyItem selItem in ActiveUIHierarchyItems)
						{
							ProjectItem item = (ProjectItem)selItem.Object;
							if (item.Name.EndsWith(".js"))
							{
								AnalyzeFile(item.FileNames[0]);
							}
						}
						handled = true;
						return;
					case "JSLint.VS2010.Connect.JSLintFragment":
						ClearErrors();
						AnalyzeFragment(ActiveTextDocument.Selection.Text);
						handled = true;
						return;
				}
			}
		}
	}
}
