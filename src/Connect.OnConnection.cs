/*
 * Joins the add-in to the host. It keeps the host and add-in objects, listens for the start of
 * each build and of each project's build, and registers the JSLintFile, JSLintFragment and
 * JSLintOptions commands.
 */
using System;
using EnvDTE;
using EnvDTE80;
using Extensibility;

namespace JSLint.VS2010
{
	public partial class Connect
	{
		public void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
		{
			_dte2 = (DTE2)Application;
			_addIn = (AddIn)AddInInst;
			_buildEvents = _dte2.Events.BuildEvents;
			_buildEvents.OnBuildBegin += buildEvents_OnBuildBegin;
			_buildEvents.OnBuildProjConfigBegin += buildEvents_OnBuildProjConfigBegin;

			object[] contextGUIDS = new object[0];
			foreach (string name in new[] { "JSLintFile", "JSLintFragment", "JSLintOptions" })
			{
				// A command left registered by an earlier connection throws here, and skipping it
				// lets the remaining names still be added.
				try
				{
					((Commands2)_dte2.Commands).AddNamedCommand2(_addIn, name, name, name, true, 59, ref contextGUIDS);
				}
				catch (ArgumentException)
				{
					// The command exists already: it is kept.
				}
			}
		}
	}
}
