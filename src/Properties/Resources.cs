/*
 * Reads the program's icon and images from resources embedded in the assembly under the prefix
 * Raltato.Resources. Each property loads a new object from its resource stream on every access, so
 * callers own what they get. GetStream builds the full resource name, and GetBitmap adds the .png
 * extension.
 */
using System.Drawing;
using System.IO;

namespace Raltato.Properties
{
	/// <summary>
	/// The program's images and icons, embedded from src/Resources as Raltato.Resources.name. The
	/// images are blank placeholders.
	/// </summary>
	internal class Resources
	{
		private static Stream GetStream(string fileName)
		{
			// GetManifestResourceStream returns null when no resource has this name.
			return typeof(Resources).Assembly.GetManifestResourceStream("Raltato.Resources." + fileName);
		}

		private static Bitmap GetBitmap(string name)
		{
			// GDI+ reads the bitmap from the stream as needed, so the stream stays open with the
			// bitmap.
			return new Bitmap(GetStream(name + ".png"));
		}

		internal static Icon App { get { return new Icon(GetStream("App.ico")); } }
		/// <summary>
		/// For example, start reads the resource Raltato.Resources.start.png.
		/// </summary>
		internal static Bitmap start { get { return GetBitmap("start"); } }
		internal static Bitmap start_disabled { get { return GetBitmap("start_disabled"); } }
		internal static Bitmap start_on { get { return GetBitmap("start_on"); } }
		internal static Bitmap stop { get { return GetBitmap("stop"); } }
		internal static Bitmap stop_on { get { return GetBitmap("stop_on"); } }
		internal static Bitmap pause { get { return GetBitmap("pause"); } }
		internal static Bitmap pause_disabled { get { return GetBitmap("pause_disabled"); } }
		internal static Bitmap pause_on { get { return GetBitmap("pause_on"); } }
		internal static Bitmap project { get { return GetBitmap("project"); } }
		internal static Bitmap task { get { return GetBitmap("task"); } }
		internal static Bitmap task_disabled { get { return GetBitmap("task_disabled"); } }
		internal static Bitmap note { get { return GetBitmap("note"); } }
		internal static Bitmap note_disabled { get { return GetBitmap("note_disabled"); } }
		internal static Bitmap calendar { get { return GetBitmap("calendar"); } }
		internal static Bitmap history { get { return GetBitmap("history"); } }
		internal static Bitmap hello { get { return GetBitmap("hello"); } }
	}
}
