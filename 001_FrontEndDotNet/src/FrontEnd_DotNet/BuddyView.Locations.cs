/*
 * The second half of BuddyView: fills the list from the engine's backup locations and buddies
 * (incoming-only partners tagged with the "____incoming#" marker), refreshes it when the engine
 * changes, and carries out the context menu's Remove, Pause/Resume and its enabling. fillBuddyTiles
 * fills another list, such as the main window's strip of buddies, with the same tiles.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SafetyNet;

namespace FrontEnd_DotNet
{
	public partial class BuddyView
	{
		private const string incomingMarker = "____incoming#";

		/// <summary>
		/// The locations shown, by the Tag of their item.
		/// </summary>
		private Dictionary<string, LocationInfo> shownLocations = new Dictionary<string, LocationInfo>();
		private volatile bool updateQueued;

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			Engine.Instance.Changed += new EventHandler(engine_Changed);
			_update();
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			Engine.Instance.Changed -= new EventHandler(engine_Changed);
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Raised on any thread, once per file while the engine backs up. BeginInvoke rather than
		/// update's Invoke: the worker must not wait for the UI thread, which waits for the worker
		/// when the engine stops; one refresh at a time is queued.
		/// </summary>
		private void engine_Changed(object sender, EventArgs e)
		{
			if (!updateQueued && IsHandleCreated)
			{
				updateQueued = true;
				BeginInvoke(new DelClass.NoArgsDelegate(queuedUpdate));
			}
		}

		private void queuedUpdate()
		{
			updateQueued = false;
			_update();
		}

		private void _update()
		{
			List<string> selected = new List<string>();

			foreach (ListViewItem item in TheListView.SelectedItems)
			{
				selected.Add((string)item.Tag);
			}

			shownLocations.Clear();
			foreach (LocationInfo location in fillItems(TheListView, buddyViewDebugMode))
			{
				shownLocations[tagOf(location)] = location;
			}

			foreach (ListViewItem item in TheListView.Items)
			{
				item.Selected = selected.Contains((string)item.Tag);
			}
		}

		/// <summary>
		/// Fills a list (the main window's strip of buddies) with the tiles of this view: names and
		/// avatars, tagged like this view's items.
		/// </summary>
		public static void fillBuddyTiles(ListView tiles)
		{
			tiles.LargeImageList = BuddyIconList.Instance.getImageList();
			tiles.View = System.Windows.Forms.View.Tile;
			fillItems(tiles, false);
		}

		private static List<LocationInfo> fillItems(ListView list, bool debugMode)
		{
			List<LocationInfo> locations = Engine.Instance.Locations();

			list.BeginUpdate();
			list.Items.Clear();
			foreach (LocationInfo location in locations)
			{
				ListViewItem item = new ListViewItem(location.Name);
				item.Tag = tagOf(location);
				item.ImageIndex = BuddyIconList.Instance.getIconIndex((BuddyIconList.BuddyIconId)location.Icon, location.Online, location.Full, location.IncomingOnly);
				// The sub-items follow the columns of addNormalColumns or addDebugColumns.
				if (debugMode)
				{
					item.SubItems.Add(yesNo(location.Online));
					item.SubItems.Add(yesNo(location.Paused));
					item.SubItems.Add(yesNo(location.Synced));
					item.SubItems.Add(spaceLeftText(location));
					item.SubItems.Add(yesNo(location.Synced));
					// PublicTCP, PrivateTCP and RDHP: there is no network connection to describe.
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
				}
				else
				{
					item.SubItems.Add(statusText(location));
					item.SubItems.Add(spaceLeftText(location));
				}
				list.Items.Add(item);
			}
			list.EndUpdate();
			return locations;
		}

		private static string tagOf(LocationInfo location)
		{
			return location.IncomingOnly ? incomingMarker + location.Id : location.Id;
		}

		private static string yesNo(bool value)
		{
			return value ? "Yes" : "No";
		}

		private static string statusText(LocationInfo location)
		{
			if (location.IncomingOnly)
				return "Backs up here";
			if (location.Paused)
				return "Paused";
			return location.Online ? "Online" : "Offline";
		}

		private static string spaceLeftText(LocationInfo location)
		{
			return location.SpaceLeft < 0 ? "" : WindowsInterfaceHelper.fileSizeStringShort((ulong)location.SpaceLeft) + " free";
		}

		/// <summary>
		/// The selected locations and buddies, without the incoming-only partners.
		/// </summary>
		private List<LocationInfo> selectedLocations()
		{
			List<LocationInfo> locations = new List<LocationInfo>();
			LocationInfo location = null;

			foreach (ListViewItem item in TheListView.SelectedItems)
			{
				if (shownLocations.TryGetValue((string)item.Tag, out location) && !location.IncomingOnly)
				{
					locations.Add(location);
				}
			}
			return locations;
		}

		void makeIncomingOnlyBuddyFullBuddy(string pubkey)
		{
			Engine.Instance.MakeFullBuddy(pubkey);
			update();
		}

		private unsafe void deleteBuddyBuddyViewContextMenuItem_Click(object sender, System.EventArgs e)
		{
			List<LocationInfo> connected = new List<LocationInfo>();
			List<LocationInfo> toRemove = new List<LocationInfo>();

			foreach (LocationInfo location in selectedLocations())
			{
				// The backups on a disk that is not plugged in can't be deleted now.
				if (location.Local && !location.Online)
				{
					if (Module1.ConfirmRemoveDisconnectedLocation(Module1.windowsInterface, location.Name))
					{
						toRemove.Add(location);
					}
				}
				else
				{
					connected.Add(location);
				}
			}
			if (connected.Count > 0 && Module1.ConfirmRemoveBuddies(Module1.windowsInterface, connected.Count > 1))
			{
				toRemove.AddRange(connected);
			}

			foreach (LocationInfo location in toRemove)
			{
				Engine.Instance.RemoveLocation(location.Id);
			}
			update();
		}

		private void pauseResumeBuddyViewContextMenuItem_Click(object sender, System.EventArgs e)
		{
			List<LocationInfo> locations = selectedLocations();
			bool pause;

			if (locations.Count > 0)
			{
				// All the selected follow the first one's new state.
				pause = !locations[0].Paused;
				foreach (LocationInfo location in locations)
				{
					Engine.Instance.SetLocationPaused(location.Id, pause);
				}
				pauseResumeBuddyViewContextMenuItem.Text = pause ? "Resume" : "Pause";
				update();
			}
		}

		private void buddyListViewContextMenu_popup(object sender, System.EventArgs e)
		{
			ListView.SelectedListViewItemCollection selecteditems = TheListView.SelectedItems;
			LocationInfo first = null;
			bool incoming = false;

			if (selecteditems.Count > 0)
			{
				shownLocations.TryGetValue((string)selecteditems[0].Tag, out first);
				incoming = ((string)selecteditems[0].Tag).StartsWith(incomingMarker);
			}

			// Chat goes to a buddy's id: not to a disk or folder, nor through an incoming tag.
			chatContextMenuItem.Enabled = first != null && !first.Local && !incoming;
			// With one incoming-only partner selected, "Add" makes it a buddy to back up to.
			addBuddyBuddyViewContextMenuItem.Text = (selecteditems.Count == 1 && incoming) ? "Add as Backup Buddy" : "Add Buddy";
			deleteBuddyBuddyViewContextMenuItem.Enabled = first != null && !incoming;
			deleteBuddyBuddyViewContextMenuItem.Text = selecteditems.Count > 1 ? "Remove Buddies" : "Remove Buddy";
			propertiesBuddyViewContextMenuItem.Enabled = first != null && !incoming;
			pauseResumeBuddyViewContextMenuItem.Enabled = first != null && !incoming;
			pauseResumeBuddyViewContextMenuItem.Text = (first != null && first.Paused) ? "Resume" : "Pause";
		}
	}
}
