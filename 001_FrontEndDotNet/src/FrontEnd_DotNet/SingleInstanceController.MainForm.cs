/*
 * Builds the application's main form, handing it the command-line arguments.
 */
namespace FrontEnd_DotNet
{
	internal partial class SingleInstanceController
	{
		protected override void OnCreateMainForm ()
		{
			this.MainForm = new MainForm(this.CommandLineArgs);
		}
	}
}
