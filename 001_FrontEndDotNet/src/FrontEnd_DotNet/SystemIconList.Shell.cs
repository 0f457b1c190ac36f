using System;
using System.Drawing;

using helper;

namespace FrontEnd_DotNet
{
	public partial class SystemIconList
	{
		/// <summary>
		/// One image pair per name and overlay; the name is handed to addIcons unchanged, since it
		/// tells the tags apart by reference.
		/// </summary>
		private int getIcon(String itemName, ValueType overlayID)
		{
			string key = itemName + "|" + overlayID;
			object index = mapImageIndex[key];
			if (index == null)
			{
				index = addIcons(itemName, overlayID);
				mapImageIndex[key] = index;
			}
			return (int)index;
		}

		private Icon getShellInfo(Environment.SpecialFolder folder, ref String displayName, bool wantIcon, bool large)
		{
			displayName = Shell.DisplayName(folder);
			if (!wantIcon)
				return null;
			return Shell.BlankIcon(large ? 32 : 16);
		}

		private Icon getFileIcon(String path, bool large, bool isDirectory)
		{
			return Shell.BlankIcon(large ? 32 : 16);
		}

		/// <summary>
		/// The shell's image list sizes: 0 large, 1 small, 4 jumbo.
		/// </summary>
		private Icon getDriveIcon(int size)
		{
			switch (size)
			{
				case 0: return Shell.BlankIcon(32);
				case 1: return Shell.BlankIcon(16);
				default: return Shell.BlankIcon(256);
			}
		}
	}
}
