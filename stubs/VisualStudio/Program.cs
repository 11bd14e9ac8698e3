// Stand-in for Visual Studio 2010: loads the add-in, runs a command or build, prints the Build pane and Task List.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Extensibility;

namespace VisualStudio
{
	public static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Console.Write(Run(args));
		}

		public static string Run(params string[] args)
		{
			DTE2 dte = new DTE2();
			OutputWindow outputWindow = new OutputWindow();
			OutputWindowPane buildPane = new OutputWindowPane { Guid = "{1BD8A850-02D1-11D1-BEE7-00A0C913D1F8}" };
			TaskList taskList = new TaskList();
			dte.Windows.Add(Constants.vsWindowKindOutput, new Window { Object = outputWindow });
			dte.Windows.Add(Constants.vsWindowKindTaskList, new Window { Object = taskList });

			AddIn addIn = new AddIn { ProgID = "JSLint.VS2010.Connect" };
			object connect = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "JSLint.VS2010.dll")).CreateInstance(addIn.ProgID);
			Array custom = new object[0];
			((IDTExtensibility2)connect).OnConnection(dte, ext_ConnectMode.ext_cm_Startup, addIn, ref custom);

			string[] names = args.Skip(1).ToArray();
			string output = "";
			if (args[0].StartsWith("Build"))
			{
				// As in Visual Studio, the Build pane exists once a build has begun.
				outputWindow.OutputWindowPanes.Add(buildPane);
				foreach (string dir in names)
					dte.Solution.Projects.Add(NewProject(dir, Directory.GetFileSystemEntries(dir)));
				bool solution = args[0] == "Build";
				dte.Events.BuildEvents.Build(solution ? vsBuildScope.vsBuildScopeSolution : vsBuildScope.vsBuildScopeProject, dte.Solution.Projects.Take(solution ? names.Length : 1));
			}
			else
			{
				bool fragment = args[0] == "JSLintFragment";
				Project project = NewProject("", fragment ? names.Take(1).ToArray() : names);
				dte.ToolWindows.Add(Constants.vsWindowKindSolutionExplorer, new UIHierarchy { SelectedItems = project.ProjectItems.Select(item => new UIHierarchyItem { Name = item.Name, Object = item }).ToArray() });
				if (fragment)
				{
					int first = int.Parse(names[1]);
					// The selection here is always whole lines joined with \n, while a selection
					// in Visual Studio may begin or end inside a line.
					string text = string.Join("\n", File.ReadAllLines(names[0]).Skip(first - 1).Take(int.Parse(names[2]) - first + 1));
					dte.ActiveDocument = new Document { ProjectItem = project.ProjectItems[0], TextDocument = new TextDocument { Selection = new TextSelection { Text = text, TopPoint = new VirtualPoint { Line = first } } } };
				}

				// Only a registered command is asked for its status, and only an enabled one runs.
				string command = addIn.ProgID + "." + args[0];
				vsCommandStatus status = 0;
				object none = null;
				bool handled = false;
				if (dte.Commands.Exists(c => c.Name == command))
					((IDTCommandTarget)connect).QueryStatus(command, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref none);
				output = command + ": " + status + "\n";
				if (status.HasFlag(vsCommandStatus.vsCommandStatusEnabled))
					((IDTCommandTarget)connect).Exec(command, vsCommandExecOption.vsCommandExecOptionDoDefault, ref none, ref none, ref handled);
				// Visual Studio runs its own message loop, but here a form opened by the command
				// is shown and Run returns only after it closes.
				if (Application.OpenForms.Count > 0)
					Application.Run(Application.OpenForms[0]);
			}
			return output + "Build pane:\n" + string.Concat(buildPane) + "Task List:\n" + string.Concat(taskList.TaskItems);
		}

		static Project NewProject(string uniqueName, string[] files)
		{
			Project project = new Project { UniqueName = uniqueName };
			project.ProjectItems.AddRange(files.Select(NewItem));
			return project;
		}

		static ProjectItem NewItem(string file)
		{
			ProjectItem item = new ProjectItem { Name = Path.GetFileName(file), FileNames = new[] { Path.GetFullPath(file) } };
			if (Directory.Exists(file))
				item.ProjectItems.AddRange(Directory.GetFileSystemEntries(file).Select(NewItem));
			return item;
		}
	}
}
