/*
 * Stand-in of the Windows shell, which this machine does not have: its icons and names
 * (SHGetFileInfo, the system image lists and the special folders' display names), and Explorer's
 * side of the integration, which hands the paths selected there to the client. Every icon is a
 * blank placeholder of the size asked for; a special folder is named as the shell names it.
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

namespace helper
{
	/// <summary>
	/// The paths selected in Explorer that its integration hands to the client: a native vector of
	/// wide strings (first at +12, last at +16, 28 bytes apart).
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
	internal struct SelectedPathList { }

	/// <summary>
	/// Stand-in of Explorer's side of the integration: it builds the selection it hands over.
	/// </summary>
	internal static unsafe class ShellSelection
	{
		public static SelectedPathList* Create(IList<string> paths)
		{
			SelectedPathList* list = (SelectedPathList*)NativeHeap.Allocate(24);
			byte* first = (byte*)NativeHeap.Allocate((uint)(28 * paths.Count));
			for (int i = 0; i < paths.Count; i++)
				NativeString.Assign((NativeCollections.WideString*)(first + 28 * i), paths[i]);
			*(int*)((byte*)list + 12) = (int)first;
			*(int*)((byte*)list + 16) = (int)(first + 28 * paths.Count);
			*(int*)((byte*)list + 20) = *(int*)((byte*)list + 16);
			return list;
		}
	}
}

internal unsafe partial class Module1
{
	/// <summary>
	/// Splits Explorer's selection into the files and the folders selected.
	/// </summary>
	internal static void toLists(helper.SelectedPathList* selection, List<string> files, List<string> dirs)
	{
		for (int item = *(int*)((byte*)selection + 12); item != *(int*)((byte*)selection + 16); item += 28)
		{
			string path = ReadNativeString((NativeCollections.WideString*)item);
			(System.IO.Directory.Exists(path) ? dirs : files).Add(path);
		}
	}
}
