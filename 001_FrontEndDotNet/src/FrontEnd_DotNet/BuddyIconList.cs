/*
 * Builds a shared 48x48, 32-bit image list of buddy avatars, with five variants per avatar, and
 * hands out indexes into it. On the first request for an avatar, getIconIndex loads its embedded
 * image several times. It greys some of the copies, passes others to SystemIconList helpers with
 * an overlay image, and appends all five in a fixed order. The start index is then cached in a
 * hashtable keyed by id, and later requests only add an offset to it. The private constructor
 * loads the overlay images before any variant is built, and Dispose releases the image list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;

namespace FrontEnd_DotNet
{
	public class BuddyIconList: System.IDisposable
	{
        public static BuddyIconList Instance
        {
            get
            {
                return _instance;
            }
        }

		/// <summary>
		/// Values run from 0 with no gaps, so loadAll can count up to LAST_ITEM; each member's name
		/// plus ".Image" is also its resource key.
		/// </summary>
		public enum BuddyIconId {
			buddy_onlineBuddy = 0,
			angelBuddy = 1,
			astrologerBuddy = 2,
			businessmanBuddy = 3,
			businessman2Buddy = 4,
			devilBuddy = 5,
			doctorBuddy = 6,
			dude1Buddy = 7,
			dude2Buddy = 8,
			dude3Buddy = 9,
			dude4Buddy = 10,
			dude5Buddy = 11,
			ghostBuddy = 12,
			graduateBuddy = 13,
			guardBuddy = 14,
			holmesBuddy = 15,
			knightBuddy = 16,
			knight2Buddy = 17,
			magicianBuddy = 18,
			nurse1Buddy = 19,
			nurse2Buddy = 20,
			pawnBuddy = 21,
			pawn_glass_blueBuddy = 22,
			pawn_glass_greenBuddy = 23,
			pawn_glass_redBuddy = 24,
			pawn_glass_whiteBuddy = 25,
			pawn_glass_yellowBuddy = 26,
			pilot1Buddy = 27,
			pilot2Buddy = 28,
			policeman_bobbyBuddy = 29,
			policeman_germanBuddy = 30,
			policeman_usaBuddy = 31,
			security_agentBuddy = 32,
			spyBuddy = 33,
			surgeon1Buddy = 34,
			surgeon2Buddy = 35,
			user1Buddy = 36,
			user2Buddy = 37,
			user3Buddy = 38,
			user_headphonesBuddy = 39,
			user_headsetBuddy = 40,
			workerBuddy = 41,
			diskBuddy = 42,
			folderBuddy = 43,
			bbWebstore = 44,
			// END MARKER DO NOT MOVE!
			LAST_ITEM = 45,
		};
		private Image fullOverlayIm;
		private Image incomingOverlayIm;
		private ImageList imageList;
		private Hashtable imageMap;

		public static string fullOverlayImage = "redcrossBuddy.Image";
		public static string incomingOverlayImage = "back.Image";

		/// <summary>
		/// Created by the static initializer, so the overlay resources load when the class is first
		/// used.
		/// </summary>
		private static BuddyIconList _instance = new BuddyIconList();

        public void loadAll() 
		{
			// Flag values are irrelevant here because a cache miss builds all five variants at
			// once.
			for(int i=0;i < (int)BuddyIconId.LAST_ITEM ; i++)
			{
				getIconIndex((BuddyIconId)i, false, false, false);
			}
		}

        /**
    	* get an index in an image list composing the icon.
    	* If the icon is not in the master list it is loaded
    	* and hence changed the imageList.
    	* @param id id in the BuddyIconId enum
    	* @param online set to true return an icon with background, or grayscale
    	* @param full set to true, add a "Go Away overlay"
    	* @param incoming set to true add a big arrow
    	*/
		
		public int getIconIndex(BuddyIconId id, bool online, bool full, bool incoming)
		{
			// check cache for icon
			Object o = this.imageMap[id];
			int index;
			
			if ( null == o )
			{
				// Count is read before adding, so it is the slot of the first variant; e.g. with
				// 10 images already present, this avatar fills 10 to 14 and 10 is stored.
				index = this.imageList.Images.Count;
				// load normal icons
				Image im = loadImage(id, true);
                   this.imageList.Images.Add(im);

				// Calls loadImage again rather than reusing im, which was already added plainly.
				Image fullim = this.loadImage(id, true);
				SystemIconList.addOverlayToImage(fullim,this.fullOverlayIm,false);
                   this.imageList.Images.Add(fullim);

				im = loadImage(id, false);
                   this.imageList.Images.Add(im);

				fullim = this.loadImage(id, false);
				SystemIconList.addOverlayToImage(fullim,this.fullOverlayIm,false);
                   this.imageList.Images.Add(fullim);

				// The incoming variant starts from the grey image, so incoming always yields the
				// offline look.
				Image inim = this.loadImage(id,false);
				SystemIconList.addOverlayToImage(inim, this.incomingOverlayIm, true, 0, 32);
                   this.imageList.Images.Add(inim);

				this.imageMap[id] = index;
				o=index;
			}
			// Offsets: +0 online, +1 online and full, +2 offline, +3 offline and full, +4
			// incoming, which wins over the other flags; e.g. stored 10, online false, full true
			// gives 13.
			index = (int) o;
			// incoming icon ovverides everything
			if ( incoming )
				index += 4;
			else if ( online && full ) // do we aooreciate called online *but* unavailable?
                index += 1;
			else if ( !online && !full ) // offline, not full.
				index +=  2;
			else if ( !online && full ) // offline and unavailble !
				index +=  3;
			
			return  index;
               
		}

		public  ImageList getImageList()
		{
			return this.imageList;
		}

		private Image loadImage(String resourceName)
		{
			// A new ResourceManager is built on every load, reading "FrontEnd_DotNet.Resources"
			// from this assembly.
			ResourceManager rm = new ResourceManager("FrontEnd_DotNet.Resources",
				this.GetType().Assembly);
			Image im = (Image)rm.GetObject(resourceName);
			return im;	
		}
		
		
		/**
* load an image, as grayscale when offline
*/
		private Image loadImage(BuddyIconId id, bool online)
		{
			Image im;
			String resName;
			Image ret;
			// For example, angelBuddy becomes "angelBuddy.Image".
			resName = Enum.GetName(typeof(BuddyIconId),id)+".Image";
			im = loadImage(resName);
			if (!online)
			{
				ret = SystemIconList.ConvertToGrayscale(im);
			}else
			{
				ret = im;
			}
			return ret;
		}
		private BuddyIconList()
		{
			this.imageMap = new Hashtable();
			this.imageList = new ImageList();
			this.imageList.ColorDepth = ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new Size(48, 48);
			this.imageList.TransparentColor = Color.Transparent;
			// Loaded here so getIconIndex can use them on its first cache miss.
			this.fullOverlayIm = this.loadImage(fullOverlayImage);
			this.incomingOverlayIm = loadImage(incomingOverlayImage);
               
		}

		private void releaseImages()
		{
			if (imageList != null)
				imageList.Dispose();
		}

		/// <summary>
		/// Only a true argument releases anything; with no finalizer declared, this runs through
		/// the public Dispose.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				releaseImages();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

	}
}
