using System;
using System.Text;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// A helper class for creating data for an Invalidation containing a ShowVisu command
	/// </summary>
	internal class InvalidationDataHelper
	{

		/// <summary>
		/// The data of this Invalidation
		/// </summary>
		public Byte[] ResultingData
		{
			get
			{
				// A zero tag means no command at all, so an empty payload is returned instead of a
				// bare tag.
				if(_uiTag == 0)
					return new Byte[0];
				
				if(_data == null)
					throw new InvalidOperationException();
				
				// BitConverter uses the machine's byte order, so the 4-byte tag leads the payload
				// in that order.
				var btTagBytes = BitConverter.GetBytes(this._uiTag);
				var btDataArray = new byte[btTagBytes.Length + this._data.Length];
				System.Array.Copy(btTagBytes, 0, btDataArray, 0, btTagBytes.Length);
				System.Array.Copy(this._data, 0, btDataArray, btTagBytes.Length, this._data.Length);

				return btDataArray; 
			}
		}

		/// <summary>
		/// Creates new instance for StartVisu
		/// </summary>
		/// <param name="stStartVisu">The StartVisu-name</param>
		/// <returns>The created InvalidationDataHelper</returns>
		public static InvalidationDataHelper ForStartVisu(String stStartVisu)
		{
			if(stStartVisu == null)
				throw new ArgumentNullException("stStartVisu");
			
			var idh = new InvalidationDataHelper();
			
			// Encoding.Default is the system ANSI code page, so characters outside it are not
			// kept.
			var btNameBytes = Encoding.Default.GetBytes(stStartVisu);
			// Example: "Main" gives 4 name bytes plus the terminator, a 5-byte payload and 9 bytes
			// with the tag.
			idh._data = new byte[btNameBytes.Length + 1]; // 1 zero byte at the end
			System.Array.Copy(btNameBytes, 0, idh._data, 0, btNameBytes.Length);
			idh._data[idh._data.Length - 1] = 0; // 0 char to end c-string
			
			idh._uiTag = (uint)Tags.ShowVisu;
			
			return idh;
		}

		/// <summary>
		/// Creates new instance for SetClientVersion
		/// </summary>
		public static InvalidationDataHelper ForSetClientVersion()
		{
			var idh = new InvalidationDataHelper();
			// The flags combine into tag 0x00070000, which keeps this tag apart from plain tags
			// such as ShowVisu = 1.
			idh._uiTag = (uint)(ExtensibleFlags.ExtensibleMarker | ExtensibleFlags.SetClientVersion | ExtensibleFlags.ExtensibleClientFeatures);
			// The payload is two 4-byte values: the client paint version, then the minimum length,
			// 8 bytes in all.
			var btNameBytes = BitConverter.GetBytes((uint)ClientPaintVersionUtilities.VersionNumber);
			var btLengthBytes = BitConverter.GetBytes(24u); // min-length is 24 (as defined in PaintToolkit)
			idh._data = new byte[btNameBytes.Length + btLengthBytes.Length];
			System.Array.Copy(btNameBytes, 0, idh._data, 0, btNameBytes.Length);
			System.Array.Copy(btLengthBytes, 0, idh._data, btNameBytes.Length, btLengthBytes.Length);
			return idh;
		}
		/// <summary>
		/// Starts empty rather than null so ResultingData does not throw before a factory sets the
		/// data.
		/// </summary>
		private byte[] _data = new Byte[0];
		private uint _uiTag;

		/// <summary>
		/// Constructor (private to only allow creation through the static factory functions)
		/// </summary>
		private InvalidationDataHelper()
		{}

		private enum Tags : uint
		{
			ShowVisu = 1,
		}

		[Flags]
		private enum ExtensibleFlags : uint
		{
			ExtensibleMarker = 0x00010000,
			SetClientVersion = 0x00020000,
			ExtensibleClientFeatures = 0x00040000,
		}
	}
}
