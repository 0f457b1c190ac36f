/*
 * Serves one shared pair of small and large Windows Forms image lists holding icons for file
 * extensions, folders, drives and special folders, optionally stamped with a registered overlay.
 * Callers ask for an index through the getIcon-based lookups and then read the image at that index
 * from whichever list suits them, since addIcons always appends to both lists at once. Overlays
 * must be registered by id before any lookup names that id. Static helpers also stamp overlays
 * onto images and make grey copies of bitmaps.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Globalization;

using helper;

namespace FrontEnd_DotNet
{
	public partial class SystemIconList : IDisposable
	{
		private class OverlayEntry
		{
			public Image small, large;
		}

#region STATIC_MEMBERS
		/// <summary>
		/// Single shared instance, created by the static constructor and reached through Instance.
		/// </summary>
		static SystemIconList staticInstance;
		static String DIRECTORY_TAG;
		static String FILE_TAG;
		static String DRIVE_TAG;
		static String SPECIAL_TAG;
		public static SystemIconList Instance	{ get { return staticInstance; } }
		
		#endregion

		// ===================================== dynamic stuff ==============

		Hashtable customOverlaysMap;
		/// <summary>
		/// Small list; entries stay index-aligned with imageListLarge.
		/// </summary>
		ImageList imageList;
		ImageList imageListLarge;

		Hashtable mapImageIndex;

		/// <summary>
		/// The tags are assigned before the instance is built, so they are set before any lookup
		/// can use them.
		/// </summary>
		static SystemIconList()
		{
			DIRECTORY_TAG = "*DIRECTORY";
			FILE_TAG = "*FILE";
			DRIVE_TAG = "*DRIVE";
		    SPECIAL_TAG = "*SPECIAL";
			staticInstance = new SystemIconList();
		}

		/// <summary>
		/// The extension is the text after the last dot, so "a.tar.gz" gives "gz", "file." gives an
		/// empty extension, and a name with no dot falls back to the generic file tag.
		/// </summary>
		public int getIconIndex(String filename, ValueType overlayID)
		{
			int iconIndex;
			int dot = filename.LastIndexOf(".", StringComparison.Ordinal);
			String ext = null;
			if (dot == -1)
			{
				iconIndex = getIcon(FILE_TAG, overlayID);
			}
			else
			{
				ext = filename.Substring(dot+1);
				iconIndex = getIcon(ext, overlayID);
			}
			
			return iconIndex;
		}
		
		public int getIconIndex(String filename)
		{
			return getIconIndex(filename, null);
		}
		
		public int getFolderIconIndex(ValueType overlayID)
		{
			return getIcon(DIRECTORY_TAG, overlayID );
		}
		
		public int getFolderIconIndex()
		{
			return getFolderIconIndex(null);
		}
		
		public int getDriveIconIndex(ValueType overlayID)
		{
			return getIcon(DRIVE_TAG, overlayID);
		}
		
		public int getDriveIconIndex()
		{
			return getDriveIconIndex(null);
		}

		/// <summary>
		/// The folder is encoded as SPECIAL_TAG plus its numeric enum value, so Desktop (0) becomes
		/// "*SPECIAL0"; addIcons parses that number back out.
		/// </summary>
		public int getSpecialFolderIconIndex(Environment.SpecialFolder folder, ValueType overlayID)
		{
			return getIcon(SPECIAL_TAG + ((int)folder).ToString(CultureInfo.InvariantCulture), overlayID);
		}

		public int getSpecialFolderIconIndex(Environment.SpecialFolder folder)
		{
			return getSpecialFolderIconIndex(folder, null);
		}		
		
		/// <summary>
		/// getShellInfo is called with false flags and is expected to return no icon, filling only
		/// dispName through the ref argument.
		/// </summary>
		public String getSpecialFolderName(Environment.SpecialFolder folder)
		{
			String dispName = null;
			if (getShellInfo(folder, ref dispName, false, false) != null)
				throw new Exception("Expected to get shell info");
			if (dispName == null)
				throw new Exception("Couldn't get system folder name");
			return dispName;
		}


		/// <summary>
		/// Registering an id again replaces its entry; ids used as overlays must be registered
		/// first, or addIcons throws.
		/// </summary>
		public void registerOverlay(int id, Image smallImage, Image largeImage)
		{
			OverlayEntry ov = new OverlayEntry();
			ov.small = smallImage;
			ov.large = largeImage;
			customOverlaysMap[id] = ov;
		}

		
		public ImageList getImageList()
		{
			return imageList;
		}

		public ImageList getLargeImageList()
		{
			return imageListLarge;
		}

		/// <summary>
		/// At 144 DPI the width ratio is 144/96 = 1.5, which picks the large list; 120 DPI gives
		/// 1.25 and the small list.
		/// </summary>
		public ImageList getImageListForDPI(ContainerControl c)
		{
			ImageList list;
			double dpiScale = c.CurrentAutoScaleDimensions.Width / 96.0;

			if (dpiScale >= 1.5)
			{
				list = getLargeImageList();
			}
			else
			{
				list = getImageList();
			}
			return list;
		}

		private void disposeImageLists()
		{
		    imageList?.Dispose();
		    imageListLarge?.Dispose();
		}

		/// <summary>
		/// Builds both icon sizes for a tag or extension, applies the overlay if one is given, and
		/// appends them to both lists, returning the shared index.
		/// </summary>
		private int addIcons(System.String itemName, System.ValueType overlay)
		{
			Icon icon, iconLarge;

			string dispName = null;

			// These are reference comparisons, so only the tag instances themselves match, not
			// equal text built elsewhere.
			if ((object)itemName == (object)DIRECTORY_TAG)
			{
				iconLarge = getFileIcon(@"C:\somedir", true, true);
				icon = getFileIcon(@"C:\somedir", false, true);
			}
			else if ((object)itemName == (object)DRIVE_TAG)
			{
				iconLarge = getDriveIcon(true);
				icon = getDriveIcon(false);
			}
			else if ((object)itemName == (object)FILE_TAG)
			{
				iconLarge = getFileIcon("dummy", true, false);
				icon = getFileIcon("dummy", false, false);
			}
		    else if (itemName.StartsWith(SPECIAL_TAG, StringComparison.Ordinal))
		    {
		        Environment.SpecialFolder folder =
		            (Environment.SpecialFolder)int.Parse(itemName.Substring(SPECIAL_TAG.Length),
		                System.Globalization.CultureInfo.InvariantCulture);
		        iconLarge = getShellInfo(folder, ref dispName, true, true);
		        icon = getShellInfo(folder, ref dispName, true, false);
		    }
		    else
			{
				// A plain extension is resolved by asking for the icon of a sample name ending in
				// that extension.
				iconLarge = getFileIcon("dummy."+itemName, true, false);
				icon = getFileIcon("dummy."+itemName, false, false);
			}

			if (overlay != null)
			{
				// Unboxing requires the boxed value to be an int; any other boxed type throws.
				int id = (int)overlay;
				if (customOverlaysMap.ContainsKey(id) == false)
				{
					throw new Exception("Overlay id not set");
				}
				OverlayEntry ov  = (OverlayEntry)customOverlaysMap[id];
				iconLarge = addOverlayToIcon(iconLarge, ov.small, true);
				icon = addOverlayToIcon(icon, ov.large, false);
			}

			return addCustomImage(iconLarge, icon);
		}
		
		/// <summary>
		/// Both lists must hold the same count so one index addresses both; if each holds 5 images,
		/// the new pair goes in at 5 and 5 is returned.
		/// </summary>
		public int addCustomImage(Icon smallIcon, Icon largeIcon)
		{
			int index = imageList.Images.Count;
			if (imageListLarge.Images.Count != index)
			{
				throw new Exception("Expected values to match");
			}
			imageList.Images.Add(smallIcon);
			imageListLarge.Images.Add(largeIcon);
			return index;
		}
		
		public int addCustomImage(Image smallImage, Image largeImage)
		{
			int index = imageList.Images.Count;
			if (imageListLarge.Images.Count != index)
			{
				throw new Exception("Expected values to match");
			}
			imageList.Images.Add(smallImage);
			imageListLarge.Images.Add(largeImage);
			return index;
		}

		/// <summary>
		/// The overlay is stretched to 16x16 or 32x32 and drawn at (x, y) directly onto im.
		/// </summary>
		public static void addOverlayToImage(Image im, Image overlay, [MarshalAs(UnmanagedType.U1)] bool small, int x, int y)
		{
			int scale;
			Graphics g = Graphics.FromImage(im);
			if (small)
				scale = 16;
			else
				scale = 32;
			int iconSize;
			if (small)
				iconSize = 16;
			else
				iconSize = 32;
			g.DrawImage(overlay, x, y, iconSize, scale);
			g.Dispose();
		}

		public static void addOverlayToImage(Image im, Image overlay, [MarshalAs(UnmanagedType.U1)] bool small)
		{
			addOverlayToImage(im, overlay, small, 0, 0);
		}

		/// <summary>
		/// Draws onto a bitmap copy of the icon and returns a new Icon built from that bitmap's
		/// handle; the passed icon is not drawn on.
		/// </summary>
		public static Icon addOverlayToIcon(Icon icon, Image overlay, [MarshalAs(UnmanagedType.U1)] bool small)
		{
			Bitmap bmp = icon.ToBitmap();

			addOverlayToImage(bmp, overlay, small);
			Icon res = Icon.FromHandle(bmp.GetHicon());
			bmp.Dispose();

			return res;
		}

		/// <summary>
		/// Uses weights 0.30/0.59/0.11 and keeps alpha; pure red (255,0,0) gives 76, or 98 when
		/// lightened by 1.3, which is capped at 255.
		/// </summary>
		public static Image ConvertToGrayscale(Bitmap source, [MarshalAs(UnmanagedType.U1)] bool lighten)
		{
			Bitmap bmOut = new Bitmap(source.Width, source.Height);
			for (int y = 0; y < bmOut.Height; y++)
			{
				for (int x = 0; x < bmOut.Width; x++)
				{
					Color color = source.GetPixel(x, y);
					int gray = (int)((color.R * 0.30) + (color.G * 0.59) + (color.B  * 0.11));
					if (lighten)
					{
						gray = Math.Min((int)(gray * 1.3), 255);
					}

					Color grayColor = Color.FromArgb(color.A, gray, gray, gray);
					bmOut.SetPixel(x, y, grayColor);
				}
			}

			return bmOut;
		}

		public static Image ConvertToGrayscale(Bitmap source)
		{
			return ConvertToGrayscale(source, false);
		}

		/// <summary>
		/// Copying into a new Bitmap lets the pixel loop run on any Image type.
		/// </summary>
		public static Image ConvertToGrayscale(Image source, [MarshalAs(UnmanagedType.U1)] bool lighten)
		{
			using (Bitmap copy = new Bitmap(source))
			{
				return ConvertToGrayscale(copy, lighten);
			}
		}

		public static Image ConvertToGrayscale(Image source)
		{
			return ConvertToGrayscale(source, false);
		}

		/// <summary>
		/// The index comes from the shared lookup, so the same index reads the matching image from
		/// the large list.
		/// </summary>
		public Image getDriveImageLarge()
		{
			return getLargeImageList().Images[getDriveIconIndex()];
		}

		public Image getDriveImageSmall()
		{
			return getImageList().Images[getDriveIconIndex()];
		}

		/// <summary>
		/// Converts an icon from the int overload of getDriveIcon straight to a bitmap, without
		/// touching the lists.
		/// </summary>
		public Image getDriveImageShellLarge()
		{
			return getDriveIcon(4).ToBitmap();
		}
	
		public Image getFolderImageLarge()
		{
			return getLargeImageList().Images[getFolderIconIndex()];
		}
		
		public Image getFolderImageSmall()
		{
			return getImageList().Images[getFolderIconIndex()];
		}
		
		public Image getImageLarge(String filename)
		{
			return getLargeImageList().Images[getIconIndex(filename)];
		}
		
		public Image getImageSmall(String filename)
		{
			return getImageList().Images[getIconIndex(filename)];
		}
		
		#region IDisposable Support 
		/// <summary>
		/// Only the image lists are released, and only when disposing is true.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing == true)
			{
				disposeImageLists();
			}
		}
		
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		/// <summary>
		/// The large list is set to 32x32 while the small list keeps its default size; 32-bit depth
		/// keeps icon transparency.
		/// </summary>
		private SystemIconList()
		{
			imageList = new ImageList();
			imageList.ColorDepth = ColorDepth.Depth32Bit;
			imageListLarge = new ImageList();
			imageListLarge.ColorDepth = ColorDepth.Depth32Bit;

			imageListLarge.ImageSize = new Size(32, 32);


			mapImageIndex = new Hashtable();
			customOverlaysMap = new Hashtable();
		}
	
		/// <summary>
		/// Maps the size flag to 0 for small and 1 for large before calling the int overload.
		/// </summary>
		private Icon getDriveIcon([MarshalAs(UnmanagedType.U1)] bool small)
		{
			int i;
			if (small)
			{
				i = 0;
			}
			else
			{
				i = 1;
			}
			return getDriveIcon(i);
		}

	}
}
