using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	internal class SourcePositionTool
	{
		private long _lPos;

		public SourcePositionTool(long lPos)
		{
			_lPos = lPos;
		}

		public SourcePosition GetPositionInfo(IDataSourceObject dso)
		{
			SourcePosition src = new SourcePosition();

			src.MappingId = Id;
			// The detail byte is copied first so that it is kept for every recognised page type;
			// the else branch below replaces it.
			src.MappingDetails = (MappingPositionInfo)(_lPos & 0xFF);

			if (IsMappingInstanceTopLevel)
			{
				src.DataSourceEditorPageType = DataSourceEditorPageType.TopLevelInstances;
			}
			else if (IsMappingType)
			{
				src.DataSourceEditorPageType = DataSourceEditorPageType.MappingTypes;
			}
			else if (IsMappingTypeMember)
			{
				src.DataSourceEditorPageType = DataSourceEditorPageType.MappingTypeMembers;
			}
			else if (IsCommunciation)
			{
				src.DataSourceEditorPageType = DataSourceEditorPageType.Communication;
			}
			else
			{
				// Reached for a zero position and for InvalidPosition, whose type bits equal the
				// whole TypeMask and so match none of the four page types. The page type is then
				// left at its default.
				src.MappingDetails = MappingPositionInfo.ContainerParameter;
			}

			return src;
		}

		private abstract class BitHelper
		{
			/// <summary>
			/// Each page type uses one bit inside TypeMask, and the Is properties compare the
			/// masked value for equality. Setting more than one of these bits therefore matches no
			/// page.
			/// </summary>
			public const long MappingInstanceTopLevel = 0x100000000000L;
			public const long MappingType = 0x200000000000L;
			public const long MappingTypeMember = 0x400000000000L;
			public const long Communication = 0x800000000000L;
			public const long TypeMask = 0xF00000000000L;

			public const long Invalid = 0xF00000000000L;

			/// <summary>
			/// Covers bits 12 to 43, so ids are shifted left by 12 and anything above 32 bits is
			/// dropped.
			/// </summary>
			public const long IdMask = 0xFFFFFFFF000L;

			public const long MappingDataMask = 0xFF;
		}

		private bool IsMappingInstanceTopLevel
		{
			get
			{
				return (_lPos & BitHelper.TypeMask) == BitHelper.MappingInstanceTopLevel;
			}
		}

		private bool IsMappingType
		{
			get
			{
				return (_lPos & BitHelper.TypeMask) == BitHelper.MappingType;
			}
		}

		private bool IsMappingTypeMember
		{
			get
			{
				return (_lPos & BitHelper.TypeMask) == BitHelper.MappingTypeMember;
			}
		}

		private bool IsCommunciation
		{
			get
			{
				return (_lPos & BitHelper.TypeMask) == BitHelper.Communication;
			}
		}

		private int Id
		{
			get
			{
				// Reverses the shift in the Create methods. For example, 0x200000005003 masks to
				// 0x5000 and shifts to 5.
				return (int)((_lPos & BitHelper.IdMask) >> 12);
			}
		}

		public long Position
		{
			get { return _lPos; }
		}

		public string PositionPragma
		{
			get
			{
                // Doubled braces are escapes in string.Format, so a position of 5 renders as {p
                // 5}.
                return string.Format("{{p {0}}}", _lPos);
			}
		}

		public static string EmptyPositionPragma
		{
			get
			{
				// A position of 0 carries no type bits and is read back as a container parameter
				// by GetPositionInfo.
				SourcePositionTool x = new SourcePositionTool(0L);
				return x.PositionPragma;
			}
		}

		public MappingPositionInfo MappingInfo
		{
			set
			{
				// Clears the low 8 bits and then ORs in the low 8 bits of the new value, so the
				// page type and id are kept. For example, 0x200000005003 set to 7 becomes
				// 0x200000005007.
				_lPos &= ~BitHelper.MappingDataMask;
				_lPos |= (int)value & BitHelper.MappingDataMask;
			}
		}

		public static long CreateForMapping(ISourcePositionInfo info)
		{
			long lPos = 0L;

			// A page type that is not one of the four cases leaves lPos at 0, which
			// GetPositionInfo reads as a container parameter.
			switch (info.DataSourceEditorPageType)
			{
				case DataSourceEditorPageType.TopLevelInstances:
					lPos = BitHelper.MappingInstanceTopLevel | ((info.MappingId << 12) & BitHelper.IdMask) | ((int)info.MappingDetails & BitHelper.MappingDataMask);
					break;
				case DataSourceEditorPageType.MappingTypes:
					// For example, id 5 on the mapping types page with details 3 gives
					// 0x200000000000 | 0x5000 | 3 = 0x200000005003.
					lPos = BitHelper.MappingType | ((info.MappingId << 12) & BitHelper.IdMask) | ((int)info.MappingDetails & BitHelper.MappingDataMask);
					break;
				case DataSourceEditorPageType.MappingTypeMembers:
					lPos = BitHelper.MappingTypeMember | ((info.MappingId << 12) & BitHelper.IdMask) | ((int)info.MappingDetails & BitHelper.MappingDataMask);
					break;
				case DataSourceEditorPageType.Communication:
					lPos = BitHelper.Communication | ((info.MappingId << 12) & BitHelper.IdMask) | ((int)info.MappingDetails & BitHelper.MappingDataMask);
					break;
			}

			return lPos;
		}

		public static SourcePositionTool CreateForMappingInstanceTopLevel(IMappingInstanceToplevel mappingInstance, MappingPositionInfo info)
		{
			// Needs the concrete class to read Id; any other implementation, or null, gives
			// InvalidPosition.
			MappingInstanceToplevel mit = mappingInstance as MappingInstanceToplevel;
			if (mit == null)
			{
				return InvalidPosition;
			}
			return new SourcePositionTool(BitHelper.MappingInstanceTopLevel | ((mit.Id << 12) & BitHelper.IdMask) | ((int)info & BitHelper.MappingDataMask));
		}

		public static SourcePositionTool CreateForMappingTypeMember(IMappingInstanceMember mappingInstance, MappingPositionInfo info)
		{
			MappingInstanceMember mit = mappingInstance as MappingInstanceMember;
			if (mit == null)
			{
				return InvalidPosition;
			}
			return new SourcePositionTool(BitHelper.MappingTypeMember | ((mit.Id << 12) & BitHelper.IdMask) | ((int)info & BitHelper.MappingDataMask));
		}

		public static SourcePositionTool CreateForMappingType(IMappingTypeBase mappingType, MappingPositionInfo info)
		{
			// Unlike the two methods above, any IMappingTypeBase is accepted here, because Id is
			// read through the interface; only null gives InvalidPosition.
			if (mappingType == null)
			{
				return InvalidPosition;
			}
			return new SourcePositionTool(BitHelper.MappingType | ((mappingType.Id << 12) & BitHelper.IdMask) | ((int)info & BitHelper.MappingDataMask));
		}

		public static SourcePositionTool InvalidPosition
		{
			get
			{
				// A new object is returned on each read, so changing its MappingInfo does not
				// affect other callers.
				return new SourcePositionTool(BitHelper.Invalid);
			}
		}
	}

}
