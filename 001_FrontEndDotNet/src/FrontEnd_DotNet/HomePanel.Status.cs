/*
 * The other half of the home page: refreshData fills the progress bars, the space figures and the
 * list of files still waiting from the engine's figures and picks the status shown at the top;
 * setStatusPanel shows one status with its picture, text, tooltip and the link that
 * statusLinkHandler acts on.
 */
namespace FrontEnd_DotNet {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Windows.Forms;
	using SafetyNet;

	public partial class HomePanel {

		/// <summary>
		/// At most this many waiting files are listed.
		/// </summary>
		private const int maxPendingListed = 100;

		/// <summary>
		/// Refreshes the figures and the status from the engine; with refreshList the list of
		/// waiting files too, when it is shown.
		/// </summary>
		public void refreshData(bool refreshList) {
			Engine engine = Engine.Instance;
			Figures figures = engine.Figures();

			setProgressPercent(figures.FilesBackedUp, figures.FilesToBackUp, backupProgress, backupsProgressLabel);
			setProgressPercent(figures.FilesFullyBackedUp, figures.FilesToBackUp, fullProgress, fullLabel);
			setProgressSpaceLeft(figures.SpaceUsed, figures.SpaceAllowed, mySpaceProgress, mySpaceLabel);
			setProgressSpaceLeft(figures.SpaceGiven, figures.SpaceAllowed, buddiesSpaceProgress, buddiesSpaceLabel);

			if (refreshList && backupsViewExpanded) {
				fillPendingList(figures.Pending);
			}

			List<LocationInfo> locations = engine.Locations().FindAll(l => !l.IncomingOnly);
			if (engine.Paused) {
				setStatusPanel(StatusType.PAUSED, null);
			} else if (engine.BackupSets.Count == 0) {
				setStatusPanel(StatusType.NO_BACKUPS_CHOSEN, null);
			} else if (locations.Count == 0) {
				setStatusPanel(StatusType.NO_BUDDIES_CHOSEN, null);
			} else if (figures.SpaceUsed >= figures.SpaceAllowed) {
				setStatusPanel(StatusType.NO_BACKUP_SPACE, null);
			} else if (!locations.Exists(l => l.Online)) {
				setStatusPanel(StatusType.WAITING_BUDDIES, null);
			} else if (engine.Busy || figures.Pending.Count > 0) {
				setStatusPanel(StatusType.BACKING_UP, figures.Pending.Count);
			} else {
				setStatusPanel(StatusType.ALL_BACKED_UP, null);
			}
		}

		private void fillPendingList(List<string> pending) {
			listView1.BeginUpdate();
			try {
				listView1.Items.Clear();
				for (int i = 0; i < pending.Count && i < maxPendingListed; i++) {
					string name = Path.GetFileName(pending[i]);
					ListViewItem item = new ListViewItem(name, SystemIconList.Instance.getIconIndex(name));
					item.SubItems.Add(Path.GetDirectoryName(pending[i]));
					listView1.Items.Add(item);
				}
				if (pending.Count > maxPendingListed) {
					listView1.Items.Add(String.Format(CultureInfo.CurrentCulture,
						"... and {0:#,0} more", pending.Count - maxPendingListed));
				}
			} finally {
				listView1.EndUpdate();
			}
		}

		/// <summary>
		/// Shows a status: count is the number of files for BACKING_UP; details, when given,
		/// replaces the status' own tooltip.
		/// </summary>
		private void setStatusPanel(HomePanel.StatusType status, System.ValueType count, string details) {
			string text;
			string tip;
			string link = null;
			string linkTip = null;
			Image picture;

			switch (status) {
				case StatusType.PAUSED:
					text = "Backups are paused";
					tip = "Nothing is being backed up until you resume.";
					link = "Resume";
					linkTip = "Start backing up again.";
					picture = BBIcons.warning24;
					break;
				case StatusType.NO_BACKUPS_CHOSEN:
					text = "No backups chosen";
					tip = "Choose the folders and files you want to back up.";
					link = "Choose backups";
					linkTip = "Choose what to back up.";
					picture = BBIcons.warning24;
					break;
				case StatusType.NO_BUDDIES_CHOSEN:
					text = "No buddies to back up to";
					tip = "Add a buddy or a backup location to keep copies of your files.";
					link = "Add buddies";
					linkTip = "Add buddies or backup locations.";
					picture = BBIcons.warning24;
					break;
				case StatusType.NO_BACKUP_SPACE:
					text = "Out of backup space";
					tip = "Your backups have used all the backup space you share.";
					link = "Increase backup space";
					linkTip = "Share more space with your buddies.";
					picture = BBIcons.warning24;
					break;
				case StatusType.WAITING_BUDDIES:
					text = "Waiting for buddies to come online";
					tip = "None of your buddies or backup locations can be reached now.";
					picture = BBIcons.clock24;
					break;
				case StatusType.BACKING_UP:
					text = (int)count == 0 ? "Backing up" : String.Format(CultureInfo.CurrentCulture,
						"Backing up: {0:#,0} {1} to go", count, (int)count == 1 ? "file" : "files");
					tip = "Files are being copied to your buddies.";
					link = "Bandwidth limits";
					linkTip = "Change how fast files are sent.";
					picture = BBIcons.clockRun24;
					break;
				case StatusType.ALL_BACKED_UP:
					text = "All files are backed up";
					tip = "Every file you chose has all its backup copies.";
					picture = BBIcons.tick24;
					break;
				default:
					text = "";
					tip = null;
					picture = null;
					break;
			}
			if (details != null) {
				tip = details;
			}

			currentStatus = status;
			statusLabel.Text = text;
			statusPicture.Image = picture;
			toolTip.SetToolTip(statusLabel, tip);
			toolTip.SetToolTip(statusPicture, tip);

			backupStatusLink.Visible = link != null;
			if (link != null) {
				backupStatusLink.Text = link;
				// The small font keeps a long link on the status line
				int width = TextRenderer.MeasureText(text, statusLabel.Font).Width
					+ TextRenderer.MeasureText(link, normalSizeLinkFont).Width + 20;
				backupStatusLink.Font = width > tableLayoutPanel2.Width ? smallSizeLinkFont : normalSizeLinkFont;
				toolTip.SetToolTip(backupStatusLink, linkTip);
			}
		}
	}
}
