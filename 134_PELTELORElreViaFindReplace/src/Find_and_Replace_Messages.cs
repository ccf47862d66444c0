/*
 * Defines the message types and categories that carry find and replace output.
 * FindResultsMessageCategory hands out one of sixteen fixed category objects per search
 * description. It reuses a matching slot if there is one, otherwise claims an unused slot,
 * otherwise advances the ring and reuses the last slot. FindResultsMessage records one hit: object
 * stub, packed position, length, and the content text read when it is built. The occurrence
 * summary, replace error and permission warning messages carry counts, a reason string, or just
 * the object's identity.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Diagnostics;
using System.Xml.Serialization;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FindReplace
{
	public abstract class FindResultsMessageCategory : IMessageCategory
	{
		#region Members

		/// <summary>
		/// Sixteen distinct subclasses, each with its own TypeGuid, so every slot is a separate
		/// category. The array is static, so assigned descriptions last for the process.
		/// </summary>
		private static readonly FindResultsMessageCategory[] CATEGORIES = new FindResultsMessageCategory[] {
			new FindResults1MessageCategory(), new FindResults2MessageCategory(), new FindResults3MessageCategory(), new FindResults4MessageCategory(),
			new FindResults5MessageCategory(), new FindResults6MessageCategory(), new FindResults7MessageCategory(), new FindResults8MessageCategory(),
			new FindResults9MessageCategory(), new FindResults10MessageCategory(), new FindResults11MessageCategory(), new FindResults12MessageCategory(),
			new FindResults13MessageCategory(), new FindResults14MessageCategory(), new FindResults15MessageCategory(), new FindResults16MessageCategory(),
									};

		#endregion

		#region Properties

		public Icon Icon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FindReplace.Resources.FindSmall.ico"); }
		}

		/// <summary>
		/// The category's display text is its search description, which is null until GetCategory
		/// assigns the slot.
		/// </summary>
		public string Text
		{
			get { return _stSearchParamDesc; }
		}

		private string _stSearchParamDesc;

		public string SearchParamDesc
		{
			get { return _stSearchParamDesc; }
			set { _stSearchParamDesc = value; }
		}

		/// <summary>
		/// Three passes. An exact match on the description by string equality returns that slot.
		/// Otherwise the first slot with a null description is claimed. Otherwise the ring is
		/// advanced and the last slot takes the new description. For example, three different
		/// descriptions fill slots 0 to 2, and repeating the second returns slot 1 again.
		/// </summary>
		public static FindResultsMessageCategory GetCategory(string stSearchParamDesc)
		{
			if (stSearchParamDesc == null)
				throw new ArgumentNullException("stSearchParamDesc");
			foreach (FindResultsMessageCategory cat in CATEGORIES)
				if (cat.SearchParamDesc == stSearchParamDesc)
					return cat;
			foreach (FindResultsMessageCategory cat in CATEGORIES)
			{
				if (cat.SearchParamDesc == null)
				{
					cat.SearchParamDesc = stSearchParamDesc;
					return cat;
				}
			}
			MessageStorageWrapper.AdvanceRingBuffer(CATEGORIES);
			CATEGORIES[CATEGORIES.Length - 1].SearchParamDesc = stSearchParamDesc;
			return CATEGORIES[CATEGORIES.Length - 1];
		}

		#endregion
	}

	#region Categories

	[TypeGuid("{0B4F7286-39B6-4849-833C-DA14B0252650}")]
	public class FindResults1MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{F029DF34-5A39-4e0f-9E63-FC5AB7B9461C}")]
	public class FindResults2MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{35D53A89-8EF0-4f79-8A45-530492E22CA6}")]
	public class FindResults3MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{BDE22AA1-B27E-4ea2-8C98-8BFF8F9CAB89}")]
	public class FindResults4MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{5C6EF8B0-96A3-4663-A14B-2F95FCE00F9E}")]
	public class FindResults5MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{3109D494-A6CD-47c4-B694-91E4130A2867}")]
	public class FindResults6MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{D91E440A-298F-4711-94F2-51625EFC9181}")]
	public class FindResults7MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{0E586DD0-2569-4c1b-8609-F69968A8B841}")]
	public class FindResults8MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{6D730AFC-3E46-44dc-96F8-5B853D69BD17}")]
	public class FindResults9MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{C0F86177-D13A-40ba-AE45-E7DE6A117747}")]
	public class FindResults10MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{E6803D00-0CB1-43dd-830E-23093BB70530}")]
	public class FindResults11MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{3EE837DC-8CF8-44a1-9181-25D7F61B705D}")]
	public class FindResults12MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{E774283B-0B38-4329-BF03-B83B6C67F0E8}")]
	public class FindResults13MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{DB816812-22BD-4dc2-A4E1-792D16D95CA0}")]
	public class FindResults14MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{273E6D94-4BFA-4948-B3CE-E5887D8927E3}")]
	public class FindResults15MessageCategory : FindResultsMessageCategory
	{ }

	[TypeGuid("{23DE5DC2-1439-4a85-8AC1-AD46599A8FDF}")]
	public class FindResults16MessageCategory : FindResultsMessageCategory
	{ }

	#endregion

	#region Messages
	[TypeGuid("{AB1DA137-DF38-4fa6-BE0B-414C4EA7BD10}")]
	public class FindResultsMessage : IMessage
	{
		#region Members

		private IMetaObjectStub _mos;
		/// <summary>
		/// A packed value; Position and PositionOffset split it with PositionHelper.SplitPosition
		/// on every read.
		/// </summary>
		private long _nPosition;
		private short _nLength;

		private string _stText;

		#endregion

		#region Construction
		public FindResultsMessage()
		{ }

		/// <summary>
		/// mos must not be null. The length is stored as a short, matching the Length property.
		/// </summary>
		public FindResultsMessage(IMetaObjectStub mos, long nPosition, int nLength)
		{
			if (mos == null)
				throw new ArgumentNullException("mos");
			_mos = mos;
			_nPosition = nPosition;
			_nLength = (short)nLength;
			// The line text is read once here. nLength is reset to 0 before GetContentString is
			// called with the packed position and false. A null result, or any exception such as a
			// missing object, leaves Text empty rather than null.
			try
			{
				IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(_mos.ProjectHandle, _mos.ObjectGuid);
				Debug.Assert(obj != null);
				nLength = 0;
				_stText = obj.Object.GetContentString(ref nPosition, ref nLength, false);
				if (_stText == null)
					_stText = string.Empty;
			}
			catch
			{ _stText = string.Empty; }
		}

		#endregion

		public short Length
		{
			get { return _nLength; }
		}

		public long Position
		{
			get
			{
				long pos;
				short posOff;
				PositionHelper.SplitPosition(_nPosition, out pos, out posOff);
				return pos;
			}
		}

		public Severity Severity
		{
			get { return Severity.Information; }
		}

		public Guid ObjectGuid
		{
			get { return _mos.ObjectGuid; }
		}

		public short PositionOffset
		{
			get
			{
				long pos;
				short posOff;
				PositionHelper.SplitPosition(_nPosition, out pos, out posOff);
				return posOff;
			}
		}

		public string Text
		{
			get { return _stText; }
		}

		public int ProjectHandle
		{
			get { return _mos.ProjectHandle; }
		}

	}
	
	[TypeGuid("{83E23F87-CEA0-48ef-BD54-6334FABD3493}")]
	public class FindResultsOccurrencesMessage : IMessage
	{
		#region Members

		private int _nTotalFound;
		private int _nMatchingObjects;
		private int _nTotalObjectsSearched;

		#endregion

		public FindResultsOccurrencesMessage()
		{}

		/// <summary>
		/// Text formats these counts into the resource string in this order: total found, matching
		/// objects, objects searched.
		/// </summary>
		public FindResultsOccurrencesMessage(int nTotalFound, int nMatchingObjects, int nTotalObjectsSearched)
		{
			_nTotalFound = nTotalFound;
			_nMatchingObjects = nMatchingObjects;
			_nTotalObjectsSearched = nTotalObjectsSearched;
		}

		public short Length
		{
			get { return 0; }
		}

		/// <summary>
		/// A summary line tied to no object: position 0, empty Guid and project handle -1.
		/// </summary>
		public long Position
		{
			get { return 0; }
		}

		public Severity Severity
		{
			get { return Severity.Comment; }
		}

		public Guid ObjectGuid
		{
			get { return Guid.Empty; }
		}

		public short PositionOffset
		{
			get { return 0; }
		}

		public string Text
		{
			get { return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindResultsOccurrences"), _nTotalFound, _nMatchingObjects, _nTotalObjectsSearched); }
		}

		public int ProjectHandle
		{
			get { return -1; }
		}

	}

	[TypeGuid("{8EC418EF-9091-4108-BB45-8273CCA6C9BB}")]
	public class ReplaceErrorMessage : IMessage
	{
		#region Members

		private IMetaObjectStub _mos;
		private string _stReason;

		#endregion

		#region Construction

		public ReplaceErrorMessage()
		{ }

		/// <summary>
		/// mos must not be null; stReason may be null and is formatted into Text as it is.
		/// </summary>
		public ReplaceErrorMessage(IMetaObjectStub mos, string stReason)
		{
			if (mos == null)
				throw new ArgumentNullException("mos");
			_mos = mos;
			_stReason = stReason;
		}

		#endregion

		public short Length
		{
			get { return 0; }
		}

		public long Position
		{
			// Error entries point at the object but at no place in it, so Position is -1 and
			// Length is 0.
			get { return -1; }
		}

		public Severity Severity
		{
			get { return Severity.Error; }
		}

		public Guid ObjectGuid
		{
			get { return _mos.ObjectGuid; }
		}

		public short PositionOffset
		{
			get { return 0; }
		}

		public string Text
		{
			get { return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OccurrenceCouldNotBeReplaced"), _stReason); }
		}

		public int ProjectHandle
		{
			get { return _mos.ProjectHandle; }
		}

	}
	#endregion

	#region Errors
	
	[TypeGuid("31B1BAD1-7F0F-4B7B-8FEC-1A9CB13DC594")]
	public class FindPermissionErrorMessage : IMessage
	{
		private readonly int _projectHandle;
		private readonly Guid _objectGuid;

		public FindPermissionErrorMessage() { }
		/// <summary>
		/// Only the project handle and object Guid are kept. mos is read directly, so it must not
		/// be null.
		/// </summary>
		public FindPermissionErrorMessage(IMetaObjectStub mos)
		{
			_projectHandle = mos.ProjectHandle;
			_objectGuid = mos.ObjectGuid;
		}
		
		public short Length
		{
			get { return 0; }
		}

		public long Position
		{
			get { return -1; }
		}

		public Severity Severity
		{
			// Reported as a warning with fixed resource text; only the object identity varies
			// between messages.
			get { return Severity.Warning; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public short PositionOffset
		{
			get { return 0; }
		}

		public string Text
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindAllPermissionDenied"); }
		}

		public int ProjectHandle
		{
			get { return _projectHandle; }
		}
	}

	#endregion
}
