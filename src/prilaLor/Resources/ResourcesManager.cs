/*
 * Exposes the images, sounds and icon embedded in the executing assembly as static properties.
 * Every property passes a fixed manifest resource name to one of three private loaders. Each
 * loader opens the resource stream, builds a Bitmap, Sound or Icon from it and closes the stream.
 * Nothing is cached: each read of a property loads and builds a new object, so every caller gets
 * its own instance.
 */
using System.IO;
using System.Reflection;
using System.Drawing;

namespace prilaLor.Resources
{
	public class ResourcesManager
	{
		/// <summary>
		/// Prefix shared by every manifest resource name below; the full name is this prefix plus
		/// the file name, e.g. prilaLor.resources.icon.ico for the icon.
		/// </summary>
		private const string ASSEMBLY_NAME					= "prilaLor.resources.";
		
		private const string RADAR_ICON_RESOURCE_NAME			= ASSEMBLY_NAME + @"icon.ico";
		private const string RADAR_BACKGROUND_RESOURCE_NAME		= ASSEMBLY_NAME + @"radar_back.bmp";
		private const string RADAR_FOREGROUND_RESOURCE_NAME		= ASSEMBLY_NAME + @"radar_front.bmp";
		private const string CAMOUFLAGE_RESOURCE_NAME			= ASSEMBLY_NAME + @"Groene camouflage_mirrored.jpg";
		private const string METALLIC_BACKGROUND_240_320_RESOURCE_NAME	= ASSEMBLY_NAME + @"240x320.Metalic Background.jpg";
		private const string METALLIC_BACKGROUND_480_640_RESOURCE_NAME	= ASSEMBLY_NAME + @"480x640.Metalic Background.jpg";
		private const string FENVARIO_240_240_BACKGROUND_RESOURCE_NAME	= ASSEMBLY_NAME + @"About.240x240.Background.jpg";
		private const string FENVARIO_240_320_BACKGROUND_RESOURCE_NAME	= ASSEMBLY_NAME + @"About.240x320.Background.jpg";
		private const string FENVARIO_320_240_BACKGROUND_RESOURCE_NAME	= ASSEMBLY_NAME + @"About.320x240.Background.jpg";
		private const string FENVARIO_320_320_BACKGROUND_RESOURCE_NAME	= ASSEMBLY_NAME + @"About.320x320.Background.jpg";
		private const string FENVARIO_640_480_BACKGROUND_RESOURCE_NAME	= ASSEMBLY_NAME + @"About.640x480.Background.jpg";
		
		private const string CONNECTED_SOUND_RESOURCE_NAME		= ASSEMBLY_NAME + @"connected.wav"; 
		private const string NO_CONNECTION_SOUND_RESOURCE_NAME	= ASSEMBLY_NAME + @"noconnection.wav";
		private const string RADAR_RAY_SOUND_RESOURCE_NAME		= ASSEMBLY_NAME + @"radar_short.wav";
	
		/// <summary>
		/// Reads the named resource from the assembly that contains this code and decodes it,
		/// closing the stream once the constructor returns. The name must match an embedded
		/// resource exactly, including the prefix and case.
		/// </summary>
		private static Bitmap LoadBitmap(string name)
		{
			Stream objectStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
			Bitmap retVal = new Bitmap(objectStream);
			objectStream.Close();

			return retVal;
		}

		/// <summary>
		/// Same open, construct, close sequence as LoadBitmap, but the stream goes to the Sound
		/// constructor.
		/// </summary>
		private static Sound LoadSound(string name)
		{
			Stream objectStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
			Sound retVal = new Sound(objectStream);
			objectStream.Close();

			return retVal;
		}
		/// <summary>
		/// Same sequence again, producing an Icon.
		/// </summary>
		private static Icon LoadIcon(string name)
		{
			Stream objectStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
			Icon retVal = new Icon(objectStream);
			objectStream.Close();

			return retVal;
		}
		
				
		#region properties
		/// <summary>
		/// Each getter in this region calls a loader on every access, so reading a property twice
		/// decodes twice and yields two separate objects.
		/// </summary>
		public static Bitmap RadarBackground
		{
			get { return LoadBitmap(RADAR_BACKGROUND_RESOURCE_NAME);}
		}

		public static Bitmap RadarForeground
		{
			get { return LoadBitmap(RADAR_FOREGROUND_RESOURCE_NAME);}
		}

		public static Bitmap CamouflageBackground
		{
			get { return LoadBitmap(CAMOUFLAGE_RESOURCE_NAME);}
		}

		public static Bitmap MetallicBackground_240_320
		{
			get { return LoadBitmap(METALLIC_BACKGROUND_240_320_RESOURCE_NAME);}
		}

		public static Bitmap MetallicBackground_480_640
		{
			get { return LoadBitmap(METALLIC_BACKGROUND_480_640_RESOURCE_NAME);}
		}

		public static Bitmap FenvarioBackground_240_240
		{
			get { return LoadBitmap(FENVARIO_240_240_BACKGROUND_RESOURCE_NAME);}
		}

		public static Bitmap FenvarioBackground_240_320
		{
			get { return LoadBitmap(FENVARIO_240_320_BACKGROUND_RESOURCE_NAME);}
		}

		public static Bitmap FenvarioBackground_320_240
		{
			get { return LoadBitmap(FENVARIO_320_240_BACKGROUND_RESOURCE_NAME);}
		}

		public static Bitmap FenvarioBackground_640_480
		{
			get { return LoadBitmap(FENVARIO_640_480_BACKGROUND_RESOURCE_NAME);}
		}

		/// <summary>
		/// Like the bitmaps, each access builds a new Sound from the embedded wave data.
		/// </summary>
		public static Sound Connected
		{
			get { return LoadSound(CONNECTED_SOUND_RESOURCE_NAME);} 
		}

		public static Sound NoConnection
		{
			get { return LoadSound(NO_CONNECTION_SOUND_RESOURCE_NAME);} 
		}

		public static Sound RadarRay
		{
			get { return LoadSound(RADAR_RAY_SOUND_RESOURCE_NAME);}
		}

		/// <summary>
		/// Reads the resource named by RADAR_ICON_RESOURCE_NAME.
		/// </summary>
		public static Icon EasyWiFi
		{
			get { return LoadIcon(RADAR_ICON_RESOURCE_NAME);}
		}

		#endregion
	}
}
