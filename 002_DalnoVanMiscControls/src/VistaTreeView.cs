/*
 * Tree view that swallows left-button double-clicks when the OS major version is 6 or higher.
 */
using System;
using System.Windows.Forms;

namespace DalnoVan.MiscControls {
	public class VistaTreeView:TreeView {
		private bool isVista;
		public VistaTreeView() {
			if (Environment.OSVersion.Version.Major >= 6) {
				isVista = true;
			}
		}

		protected override void WndProc(ref Message m) {
			//WM_LBUTTONDBLCLK 515
			if (isVista && m.Msg == 515) {
				// Not calling base.WndProc keeps the default double-click handling from running.
				m.Result = IntPtr.Zero;
			}
			else {
				base.WndProc(ref m);
			}
		}
	}
}
