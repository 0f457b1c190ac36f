/*
 * Tree view with three-state check boxes (checked, unchecked, indeterminate) that draws its nodes
 * itself (DrawMode OwnerDrawAll): plus/minus, check box, image and text, where TreeView looks for
 * clicks on them. An indeterminate node is unchecked as far as node.Checked goes. With
 * UpdateIntermediates, checking a node by hand gives its children its state and its parents the
 * state their children make up; without it the owner sets every state.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace DalnoVan.MiscControls {
	public class SpecialTreeView:VistaTreeView {
		private bool updateIntermediates = true;
		private HashSet<TreeNode> indeterminate = new HashSet<TreeNode>();
		private int handling;

		public bool UpdateIntermediates {
			get { return updateIntermediates; }
			set { updateIntermediates = value; }
		}

		public CheckState GetState(TreeNode node) {
			if (indeterminate.Contains(node)) {
				return CheckState.Indeterminate;
			}
			return node.Checked ? CheckState.Checked : CheckState.Unchecked;
		}

		public void SetState(TreeNode node, CheckState state) {
			node.Checked = state == CheckState.Checked;
			if (state == CheckState.Indeterminate) {
				indeterminate.Add(node);
			}
			else {
				indeterminate.Remove(node);
			}
			Invalidate();
		}

		// A check changed while a check event is handled is the program's doing, whatever the
		// action Mono carries over from the click on the same node.
		protected override void OnBeforeCheck(TreeViewCancelEventArgs e) {
			TreeViewCancelEventArgs args = handling > 0 ? new TreeViewCancelEventArgs(e.Node, e.Cancel, TreeViewAction.Unknown) : e;
			handling++;
			try {
				base.OnBeforeCheck(args);
			}
			finally {
				handling--;
			}
			e.Cancel = args.Cancel;
		}

		protected override void OnAfterCheck(TreeViewEventArgs e) {
			TreeViewEventArgs args = handling > 0 ? new TreeViewEventArgs(e.Node, TreeViewAction.Unknown) : e;
			handling++;
			try {
				indeterminate.Remove(e.Node);
				if (updateIntermediates && args.Action != TreeViewAction.Unknown) {
					setChildren(e.Node, e.Node.Checked);
					for (TreeNode parent = e.Node.Parent; parent != null; parent = parent.Parent) {
						SetState(parent, stateOfChildren(parent));
					}
					Invalidate();
				}
				base.OnAfterCheck(args);
			}
			finally {
				handling--;
			}
		}

		private void setChildren(TreeNode node, bool check) {
			foreach (TreeNode child in node.Nodes) {
				child.Checked = check;
				setChildren(child, check);
			}
		}

		private CheckState stateOfChildren(TreeNode node) {
			CheckState first = GetState(node.Nodes[0]);
			foreach (TreeNode child in node.Nodes) {
				if (GetState(child) != first) {
					return CheckState.Indeterminate;
				}
			}
			return first;
		}

		protected override void OnDrawNode(DrawTreeNodeEventArgs e) {
			TreeNode node = e.Node;
			if (e.Bounds.IsEmpty) {
				return;
			}
			Graphics g = e.Graphics;
			Rectangle text = node.Bounds;
			int middle = e.Bounds.Top + e.Bounds.Height / 2;
			// Right to left from the text: the image, the check box, then the plus/minus one indent back.
			int imageX = text.Left - (ImageList != null ? ImageList.ImageSize.Width + 3 : 0);
			int linesX = imageX - (CheckBoxes ? 19 : 0);
			using (Brush back = new SolidBrush(BackColor)) {
				g.FillRectangle(back, e.Bounds);
			}

			if (ShowPlusMinus && node.Nodes.Count > 0 && (ShowRootLines || node.Parent != null)) {
				Rectangle box = new Rectangle(linesX - Indent + 5, middle - 4, 8, 8);
				g.FillRectangle(SystemBrushes.Window, box);
				g.DrawRectangle(SystemPens.ControlDark, box);
				g.DrawLine(SystemPens.WindowText, box.Left + 2, middle, box.Right - 2, middle);
				if (!node.IsExpanded) {
					g.DrawLine(SystemPens.WindowText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
				}
			}
			if (CheckBoxes) {
				CheckBoxState box;
				switch (GetState(node)) {
					case CheckState.Checked: box = CheckBoxState.CheckedNormal; break;
					case CheckState.Indeterminate: box = CheckBoxState.MixedNormal; break;
					default: box = CheckBoxState.UncheckedNormal; break;
				}
				Size glyph = CheckBoxRenderer.GetGlyphSize(g, box);
				CheckBoxRenderer.DrawCheckBox(g, new Point(linesX + 4, middle - glyph.Height / 2), box);
			}
			if (ImageList != null) {
				int index = node.IsSelected && node.SelectedImageIndex >= 0 ? node.SelectedImageIndex : node.ImageIndex;
				if (index >= 0 && index < ImageList.Images.Count) {
					ImageList.Draw(g, imageX, middle - ImageList.ImageSize.Height / 2, index);
				}
			}

			Color foreColor = node.ForeColor.IsEmpty ? ForeColor : node.ForeColor;
			if (node.IsSelected && (Focused || !HideSelection)) {
				g.FillRectangle(SystemBrushes.Highlight, text);
				foreColor = SystemColors.HighlightText;
			}
			TextRenderer.DrawText(g, node.Text, node.NodeFont ?? Font, text, foreColor,
				TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
			if (node.IsSelected && Focused) {
				ControlPaint.DrawFocusRectangle(g, text);
			}
		}
	}
}
