/*
 * Holds an image together with a file name and a checksum; only the image can be replaced after
 * construction.
 */
using System.Drawing;

using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.DescriptionManager.Model
{
	public class SafetyImage : ISafetyImage
	{
		public SafetyImage(Image image, string fileName, Checksum checksum)
		{
			Image = image;
			FileName = fileName;
			Checksum = checksum;
		}

		public Image Image {
			get;
			set;
		}

		public string FileName {
			get;
			private set;
		}

		public Checksum Checksum {
			get;
			private set;
		}
	}
}
