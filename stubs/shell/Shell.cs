/*
 * Stand-in of the Windows shell's icons and names (SHGetFileInfo, the system image lists and the
 * special folders' display names), which this machine does not have. Every icon is a blank
 * placeholder of the size asked for; a special folder is named as the shell names it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace helper
{
	internal static class Shell
	{
		private static Dictionary<int, Icon> blankIcons = new Dictionary<int, Icon>();

		public static Icon BlankIcon(int size)
		{
			lock (blankIcons)
			{
				Icon icon;
				if (!blankIcons.TryGetValue(size, out icon))
				{
					icon = Icon.FromHandle(new Bitmap(size, size).GetHicon());
					blankIcons[size] = icon;
				}
				return icon;
			}
		}

		public static string DisplayName(Environment.SpecialFolder folder)
		{
			switch (folder)
			{
				case Environment.SpecialFolder.MyComputer: return "My Computer";
				case Environment.SpecialFolder.Personal: return "My Documents";
				case Environment.SpecialFolder.MyPictures: return "My Pictures";
				case Environment.SpecialFolder.MyMusic: return "My Music";
				case Environment.SpecialFolder.MyVideos: return "My Videos";
				case Environment.SpecialFolder.DesktopDirectory: return "Desktop";
			}
			string path = Environment.GetFolderPath(folder);
			return path.Length == 0 ? folder.ToString() : System.IO.Path.GetFileName(path.TrimEnd('/', '\\'));
		}
	}
}
