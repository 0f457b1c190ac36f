/*
 * The library's example: a VistaTreeView with a few nodes in a window. Where the OS major version
 * is 6 or more, a left double-click on a node does nothing: the tree swallows the message.
 */
using System;
using System.Windows.Forms;

namespace DalnoVan.MiscControls.Example
{
	public static class Program
	{
		public static Form CreateForm()
		{
			VistaTreeView tree = new VistaTreeView();
			tree.Dock = DockStyle.Fill;
			TreeNode documents = tree.Nodes.Add("Documents");
			documents.Nodes.Add("Letters");
			documents.Nodes.Add("Photos");
			tree.Nodes.Add("Music");

			Form form = new Form();
			form.Text = "VistaTreeView example";
			form.Controls.Add(tree);
			return form;
		}

		[STAThread]
		static void Main()
		{
			Application.Run(CreateForm());
		}
	}
}
