using System.Windows.Forms;

namespace JSLint.VS2010
{
	// Shows the options in a property grid and saves them when it closes.
	public class OptionsForm : Form
	{
		public OptionsForm()
		{
			Text = "JSLint Options";
			Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = Options.Current });
			FormClosed += delegate { Options.Current.Save(); };
		}
	}
}
