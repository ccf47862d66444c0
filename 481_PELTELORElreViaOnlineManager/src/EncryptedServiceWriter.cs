/*
 * Serializes a tagged service once at construction, hands the bytes to encryption and then serves
 * them as a fixed block. The service must also be an ISizeProvider, because its ActualHeaderSize
 * is passed with the buffer to EncryptAndUpdateTags; the buffer is sized from service.Size before
 * the service writes into it. Size and MaxContentSize both equal the buffer length, AvailableBytes
 * is zero so no further content fits, and WriteTo copies the buffer unchanged.
 */
using System.IO;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineManager
{
	public class EncryptedServiceWriter: IServiceWriter
	{
		private readonly byte[] _bytesOnlineService;

		public EncryptedServiceWriter( ITaggedServiceWriter service, X509EncryptionInfo x509EncryptionInfo )
		{
			if  ( !(service is Core.Online.ISizeProvider) )
				throw new System.InvalidOperationException(Strings.X509OpAborted_MissingFeatureSupport);

			_bytesOnlineService = new byte[service.Size];
			using  (ChunkedMemoryStream msOnlineService = new ChunkedMemoryStream(_bytesOnlineService))
				using ( BinaryWriter writer = new BinaryWriter( msOnlineService ) )
				{
					 service.WriteTo(writer);
				}
			x509EncryptionInfo.EncryptAndUpdateTags( _bytesOnlineService, ((Core.Online.ISizeProvider)service).ActualHeaderSize );
		}

		#region IServiceWriter Members
		public int AvailableBytes
		{
			get { return 0; }
		}

		public int MaxContentSize
		{
			get { return _bytesOnlineService.Length; }
		}

		public IComplexNodeWriter Parent
		{
			get { return null; }
		}
		#endregion

		#region IServiceNodeWriter Members

		public int Size
		{
			get { return _bytesOnlineService.Length; }
		}

		public void WriteTo(BinaryWriter writer)
		{
			 writer.Write( _bytesOnlineService, 0, _bytesOnlineService.Length );
		}
		#endregion
	}
}
