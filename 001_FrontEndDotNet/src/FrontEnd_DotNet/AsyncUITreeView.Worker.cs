/*
 * The other half of AsyncUITreeView: the worker that fills the tree through the UpdateTree
 * handlers and then, unless cancelled, shows it again on the UI thread.
 */
namespace FrontEnd_DotNet
{
	public partial class AsyncUITreeView
	{
		private void asyncWork()
		{
			try
			{
				raise_UpdateTree();
				if (!Cancelled())
					treeView.Invoke(new UpdateTreeDelegate(FinishedAddingTreeItems));
			}
			finally
			{
				running = false;
			}
		}
	}
}
