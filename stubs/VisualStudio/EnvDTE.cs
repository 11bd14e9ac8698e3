// Stand-in for the Visual Studio automation types that the add-in calls: real names, plain classes.
using System;
using System.Collections.Generic;

namespace Extensibility
{
	public enum ext_ConnectMode { ext_cm_Startup = 1 }
	public enum ext_DisconnectMode { }
	public interface IDTExtensibility2 { void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom); }
}

namespace EnvDTE
{
	public interface IDTCommandTarget
	{
		void QueryStatus(string CmdName, vsCommandStatusTextWanted NeededText, ref vsCommandStatus StatusOption, ref object CommandText);
		void Exec(string CmdName, vsCommandExecOption ExecuteOption, ref object VariantIn, ref object VariantOut, ref bool Handled);
	}

	[Flags]
	public enum vsCommandStatus { vsCommandStatusSupported = 1, vsCommandStatusEnabled = 2, vsCommandStatusInvisible = 16 }
	public enum vsCommandStatusTextWanted { vsCommandStatusTextWantedNone }
	public enum vsCommandExecOption { vsCommandExecOptionDoDefault }
	public enum vsBuildScope { vsBuildScopeSolution = 1, vsBuildScopeBatch, vsBuildScopeProject }
	public enum vsBuildAction { vsBuildActionBuild = 1 }
	public enum vsTaskPriority { vsTaskPriorityMedium = 2, vsTaskPriorityHigh }
	public enum vsTaskIcon { vsTaskIconSquiggle = 2 }
	public abstract class Constants { public const string vsWindowKindOutput = "{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}", vsWindowKindSolutionExplorer = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}", vsWindowKindTaskList = "{4A9B7E51-AA16-11D0-A8C5-00A0C921A4D2}"; }

	// The automation collections are 1-based.
	public class Collection<T> : List<T> { public T Item(object index) { return this[(int)index - 1]; } }
	public class Projects : Collection<Project> { }
	public class ProjectItems : Collection<ProjectItem> { }
	public class OutputWindowPanes : Collection<OutputWindowPane> { }
	public class Windows : Dictionary<string, Window> { public Window Item(object index) { return this[(string)index]; } }

	public class AddIn { public string ProgID; }
	public class Command { public string Name; }
	public class Events { public BuildEvents BuildEvents = new BuildEvents(); }
	public class Solution { public Projects Projects = new Projects(); }
	public class Project { public string UniqueName; public ProjectItems ProjectItems = new ProjectItems(); }
	public class ProjectItem { public string Name; public string[] FileNames; public short FileCount = 1; public ProjectItems ProjectItems = new ProjectItems(); }
	public class TextDocument { public TextSelection Selection; }
	public class TextSelection { public string Text; public VirtualPoint TopPoint; }
	public class VirtualPoint { public int Line; }
	public class UIHierarchy { public object SelectedItems; }
	public class UIHierarchyItem { public string Name; public object Object; }
	public class Window { public object Object; }
	public class OutputWindow { public OutputWindowPanes OutputWindowPanes = new OutputWindowPanes(); }
	public class TaskList { public TaskItems TaskItems = new TaskItems(); }

	public class Document
	{
		public ProjectItem ProjectItem;
		public TextDocument TextDocument;
		/// <summary>
		/// ModelKind is ignored here and the TextDocument always comes back, while in Visual Studio
		/// the object returned depends on the kind asked for.
		/// </summary>
		public object Object(string ModelKind) { return TextDocument; }
	}

	public delegate void _dispBuildEvents_OnBuildBeginEventHandler(vsBuildScope Scope, vsBuildAction Action);
	public delegate void _dispBuildEvents_OnBuildProjConfigBeginEventHandler(string Project, string ProjectConfig, string Platform, string SolutionConfig);

	public class BuildEvents
	{
		public event _dispBuildEvents_OnBuildBeginEventHandler OnBuildBegin;
		public event _dispBuildEvents_OnBuildProjConfigBeginEventHandler OnBuildProjConfigBegin;

		// The host's part: one build of these projects.
		public void Build(vsBuildScope scope, IEnumerable<Project> projects)
		{
			OnBuildBegin(scope, vsBuildAction.vsBuildActionBuild);
			foreach (Project project in projects)
				OnBuildProjConfigBegin(project.UniqueName, "Debug", "Any CPU", "Debug");
		}
	}

	// The pane and the list keep each entry as a line "FILE(LINE): DESCRIPTION".
	public class OutputWindowPane : List<string>
	{
		public string Guid;
		/// <summary>
		/// Only a built line is stored, and Text is ignored, while in Visual Studio this call shows
		/// Text in the pane and also adds an item to the Task List.
		/// </summary>
		public void OutputTaskItemString(string Text, vsTaskPriority Priority, string SubCategory, vsTaskIcon Icon, string FileName, int Line, string Description, bool Force) { Add(FileName + "(" + Line + "): " + Description + "\n"); }
	}

	public class TaskItems : List<string>
	{
		/// <summary>
		/// Nothing is returned here, unlike Visual Studio, which gives back the new task item.
		/// </summary>
		public void Add(string Category, string SubCategory, string Description, vsTaskPriority Priority, object Icon, bool Checkable, string File, int Line, bool CanUserDelete, bool FlushItem) { Add(File + "(" + Line + "): " + Description + "\n"); }
	}
}

namespace EnvDTE80
{
	using EnvDTE;

	public class ToolWindows : Dictionary<string, object> { public object GetToolWindow(string Name) { return this[Name]; } }

	public class DTE2
	{
		public Document ActiveDocument;
		public Commands2 Commands = new Commands2();
		public Events Events = new Events();
		public Solution Solution = new Solution();
		public ToolWindows ToolWindows = new ToolWindows();
		public Windows Windows = new Windows();
	}

	public class Commands2 : List<Command>
	{
		public Command AddNamedCommand2(AddIn AddInInstance, string Name, string ButtonText, string Tooltip, bool MSOButton, object Bitmap, ref object[] ContextUIGUIDs)
		{
			Command command = new Command { Name = AddInInstance.ProgID + "." + Name };
			if (Exists(c => c.Name == command.Name))
				throw new ArgumentException(command.Name + " exists.");
			Add(command);
			return command;
		}
	}
}
