using System;
using System.Windows.Forms;
using System.Drawing;

namespace FrontEnd_DotNet
{
	/// <summary>
	/// Used as a step in the process of a user picking an icon/avatar for their backup.
	/// </summary>
	public class BuddyIconChooserListView : ListView
	{
		private BuddyIconList buddyIconList;
		private PictureBox pictureBox;
		private BuddyIconList.BuddyIconId chosen;

		public BuddyIconChooserListView(BuddyIconList buddyIconList,BuddyIconList.BuddyIconId selectedIcon,PictureBox pictureBox)
		{
			this.pictureBox = pictureBox;

			View = View.LargeIcon;
			MultiSelect = false;

			this.buddyIconList = buddyIconList;
			LargeImageList = buddyIconList.getImageList();
			HideSelection = false;

			ListViewItem lvi = null;
			for (int i=0;i < (int)BuddyIconList.BuddyIconId.LAST_ITEM;i++)
			{
				BuddyIconList.BuddyIconId iconId = (BuddyIconList.BuddyIconId)i;
				lvi = new ListViewItem();

				switch (iconId)
				{
					// don't display local and network drives
					case BuddyIconList.BuddyIconId.diskBuddy:
						// local drives
						break;
					case BuddyIconList.BuddyIconId.folderBuddy:
						// network drives
						break;
					default:
						lvi.ImageIndex = buddyIconList.getIconIndex(iconId,true,false,false);
						lvi.Tag = iconId;
						Items.Add(lvi);
						break;
				}
			}
			chosen = selectedIcon;

			SelectedIndexChanged += new EventHandler(this_SelectedIndexChanged);

			setupPictureBox();
		}

		/// <summary>
		/// Gets the icon chosen by the user.
		/// </summary>
		public BuddyIconList.BuddyIconId getSelectedIcon() {
			return chosen;
		}

		private void this_SelectedIndexChanged(object sender,EventArgs e) {
			ListView.SelectedIndexCollection idx = SelectedIndices;
			if (idx.Count == 1) {
				chosen = (BuddyIconList.BuddyIconId)Items[idx[0]].Tag;
				setupPictureBox();
			}
		}

		private void setupPictureBox() {
			int imageOffset = buddyIconList.getIconIndex(chosen,true,false,false);
			pictureBox.Image = buddyIconList.getImageList().Images[imageOffset];
		}
	}
}
