using System;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using Lanrovel.PlcDesigner.CamEditor.Contracts;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
	/// <summary>
	/// <para>
	/// Defines a cam reference in the device object tree. <see cref="CamRef"/> represents a cam file,
	/// which can be loaded on the device.
	/// </para>
	/// </summary>
	[TypeGuid("{EED18214-5853-418d-BD13-2B392AC9074A}")]
	[StorageVersion("3.9.0.0")]
	public class CamRef : RefBase, Contracts.ICamRef, IHasAssociatedOnlineHelpTopic
	{
		internal const string TypeName = "CamRef";

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CamRef"/> class.
		/// </summary>
		public CamRef()
		{
			// set trackfile properties
			this.TimeBasedHorizontalScaling = false;

			this.VerticalScaling = 1;
			this.MotionProfileTrackVisibility = true;
			this.DerivationTrackVisibility = true;
			this.TappetTrackVisibility = false;
			// Default profile visibility is 7, the value the view starts with before the user
			// changes it.
			this.ProfileVisibility = 7;

			// -1 marks the splitter distances as not yet set by the user.
			this.OuterSplitterDistance = -1;
			this.InnerSplitterDistance = -1;
			// The column visibility is a bit mask; the default sets the low 24 bits, so every
			// column up to the 24th starts visible.
			this.TableViewColumnVisibililty = 0x00ffffff;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Gets the unique GUID of this type.
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				// Reads the guid from this class's TypeGuid attribute, so it always matches the
				// attribute value above.
				return ((TypeGuidAttribute)(typeof(CamRef).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the maximum number of segments per wrap.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(MaximumAmountOfSegments))]
		[StorageVersion("3.9.0.0")]
		public int MaximumAmountOfSegments { get; set; }

		/// <summary>
		/// Gets or sets the maximum number of points per segment.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(MaximumAmountOfPoints))]
		[StorageVersion("3.9.0.0")]
		public int MaximumAmountOfPoints { get; set; }

		/// <summary>
		/// Gets or sets whether the displayed cam is reloadable.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(IsReloadable))]
		[StorageVersion("3.9.0.0")]
		public bool IsReloadable { get; set; }
		#endregion

		#region Overrides

		/// <inheritdoc/>
		public override bool CheckName(string stName)
		{
			if (!Common.IsValidIdentifier(stName))
			{
				return false;
			}

			if (this.MetaObject is null)
			{
				Debug.Fail("CamRef - Cannot check name if CamRef is not added to design");
				// Without a meta object there is no project context to search, so the name is
				// accepted after the debug assertion.
				return true;
			}
			if (this.MotionDataContainer is null)
			{
				// Without a data container there is no scope for the uniqueness rule, so any valid
				// identifier is accepted.
				return true;
			}
			Guid dataContainerGuid = this.MotionDataContainer.ObjectGuid;

			foreach (Guid guid in Common.ObjectManager.GetAllObjects(this.ProjectHandle, stName))
			{
				IMetaObject metaObject = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, guid);
				if (metaObject?.Object != null)
				{
					if (metaObject.Object is Contracts.ICamRef || metaObject.Object is Contracts.ITappetRef)
					{
						//only throw exception when the object is a cam or tappet ref in the same data container.
						if (Common.GetMotionDataContainer(metaObject.ProjectHandle, metaObject.ObjectGuid).ObjectGuid == dataContainerGuid)
						{
							// Names need only be unique among cam and tappet references inside the
							// same motion data container; objects with the same name elsewhere are
							// allowed.
							throw new ObjectNameNotUniqueException(this.ProjectHandle, Guid.NewGuid(), stName);
						}
					}
				}
			}

			return true;
		}

		#region IObject methods and properties

		/// <inheritdoc cref="IObject.AcceptsTopLevel(int)"/>>
		public bool AcceptsTopLevel(int nProjectHandle)
		{
			// A cam reference cannot be placed at the top level of a project; it must sit below
			// another object.
			return false;
		}

		/// <inheritdoc cref="MetaObject.ProjectHandle"/>>
		private int ProjectHandle => this.MetaObject is null ? Common.GetPrimaryProjectHandle() : this.MetaObject.ProjectHandle;

		#endregion

		#endregion

		#region Declaration Creation
		/// <summary>
		/// Property for computing arraysize
		/// </summary>
		private int ArraySize
		{
			get
			{
				if (!this.IsReloadable)
				{
					return this.MaximumAmountOfSegments + 1;
				}

				// A reloadable cam reserves twice the entries, e.g. 10 segments give (10 + 1) * 2
				// = 22 instead of 11.
				return (this.MaximumAmountOfSegments + 1) * 2;
			}
		}


		/// <summary>
		/// Creates a declaration source according to the model settings.
		/// </summary>
		internal override string GetDeclarationSourceCode()
		{
			//Make sure curves settings are up to date
			IObjectManager om = Common.ObjectManager;
			try
			{
				// The track name is re-read on every generation so a renamed track shows up in the
				// file name; an empty guid means no track is assigned.
				IMetaObject trackfileMeta = this.CurveTrackGuid != Guid.Empty ? om.GetObjectToRead(this.MetaObject.ProjectHandle, this.CurveTrackGuid) : null;
				this.DefaultTrackfileName = trackfileMeta?.Object is Contracts.ICamTrack trackfile ? trackfile.Name : string.Empty;
			}
			catch (InvalidObjectGuidException)
			{
				// A guid whose track no longer exists is cleared, so the declaration falls back to
				// an empty file name and later calls skip the lookup.
				this.DefaultTrackfileName = string.Empty;
				this.CurveTrackGuid = Guid.Empty;
			}
			IConverterToIEC conv = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

			StringBuilder declatationBuilder = new StringBuilder();
			declatationBuilder.Append("VAR_GLOBAL\r\n");
			// The array needs at least one element, so a size below 1 is clamped to 1, which can
			// happen when MaximumAmountOfSegments is zero or negative.
			string dataArraySize = conv.GetInteger(this.ArraySize < 1 ? 1 : this.ArraySize, TypeClass.DInt);
			// The data array name is the object name plus "_Data"; the reference declared next
			// points at its first element, so both names must stay in step.
			_ = declatationBuilder.Append("   ").Append(this.MetaObject.Name).Append("_Data :ARRAY[1..").Append(dataArraySize).Append("] OF L_MC2P_CamDataObject;\r\n");
			_ = declatationBuilder.Append("   ").Append(this.MetaObject.Name).Append(" :L_MC2P_CamRefFromFile := (");
			if (!string.IsNullOrEmpty(this.DefaultTrackfileName))
			{
				_ = declatationBuilder.Append("sFileName := '").Append(this.DefaultTrackfileName).Append(".lcp").Append("', ");
			}
			else
			{
				_ = declatationBuilder.Append("sFileName := '', ");
			}
			// The count given to the controller is the same clamped size as the array bound, so it
			// never exceeds the declared array.
			_ = declatationBuilder.Append("itfCamData := ").Append(this.MetaObject.Name).Append("_Data[1], udiCamDataCount := ").Append(dataArraySize);
			_ = declatationBuilder.Append(", xReloadable := ").Append(this.IsReloadable ? "TRUE" : "FALSE").Append(");\r\n");
			_ = declatationBuilder.Append("END_VAR\r\n");

			return declatationBuilder.ToString();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the guid of the curve track, stored as the default track guid.
		/// </summary>
		public Guid CurveTrackGuid
		{
			get
			{
				return this.DefaultTrackGuid;
			}
			set
			{
				this.DefaultTrackGuid = value;
			}
		}

		#endregion
		#region Update MaximumSegment
		/// <summary>
		/// Gets or sets whether the maximum segment limit was changed.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(IsMaxLimitChanged))]
		[StorageVersion("3.9.0.0")]
		public bool IsMaxLimitChanged { get; set; }

		/// <summary>
		/// int to save camtrack max limit.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(CamTrackMaxSegmentLimit))]
		[StorageVersion("3.9.0.0")]
		public int CamTrackMaxSegmentLimit { get; set; }

		/// <summary>
		/// Updates the <see cref="ICamRef"/> object with the maximum segment limit of associated <see cref="ICamTrack"/> object.
		/// </summary>
		/// <param name="objectId">current associated track.</param>
		/// <param name="maxSegments">associated track's count.</param>
		/// <param name="camRefId">current associated camref of track.</param>
		public void UpdateMaxSegment(Guid objectId, int maxSegments, Guid camRefId)
		{
			this.IsMaxLimitChanged = true;
			this.CamTrackMaxSegmentLimit = maxSegments;

			var om = Common.ObjectManager;

			var metaObject = om.GetObjectToModify(this.MetaObject.ProjectHandle, camRefId);
			if (metaObject is not null)
			{
				try
				{
					if (metaObject.Object is ICamRef camRef)
					{
						om.SetObject(camRef.MetaObject, true, this);
					}
				}
				finally
				{
					// The object obtained for modification is always released, even if SetObject
					// above throws, so it is not left locked for editing.
					if (metaObject.IsToModify == true)
					{
						Common.ObjectManager.SetObject(metaObject, false, this);
					}
				}
			}
		}
		#endregion
		#region ICamEdit related serialization and properities

		#region ITrackSetting Properities
		/// <summary>
		/// Gets or sets whether the time-based horizontal scaling is used.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(TimeBasedHorizontalScaling))]
		[StorageVersion("3.9.0.0")]
		public bool TimeBasedHorizontalScaling { get; set; }

		/// <summary>
		/// Gets or sets the vertical scaling value as multiple, calculation result is saved in VerticalScale.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(VerticalScaling))]
		[StorageVersion("3.9.0.0")]
		public int VerticalScaling { get; set; }

		/// <summary>
		/// Gets or sets the visibility of motion profile trackfile
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(MotionProfileTrackVisibility))]
		[StorageVersion("3.9.0.0")]
		public bool MotionProfileTrackVisibility { get; set; }

		/// <summary>
		/// Gets or sets the visibility of curve trackfile.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(DerivationTrackVisibility))]
		[StorageVersion("3.9.0.0")]
		public bool DerivationTrackVisibility { get; set; }

		/// <summary>
		/// Gets or sets the visibility of tappet trackfile
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(TappetTrackVisibility))]
		[StorageVersion("3.9.0.0")]
		public bool TappetTrackVisibility { get; set; }

		/// <summary>
		/// Gets or sets the profile visibility
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(ProfileVisibility))]
		[StorageVersion("3.9.0.0")]
		public int ProfileVisibility { get; set; }

		/// <summary>
		/// Gets or sets the distance of the seperator representing the plot area/table
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(InnerSplitterDistance))]
		[StorageVersion("3.9.0.0")]
		public int InnerSplitterDistance { get; set; }

		/// <summary>
		/// Gets or sets the distance of the seperator representing the plot area and either the master or slave axes table
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(OuterSplitterDistance))]
		[StorageVersion("3.9.0.0")]
		public int OuterSplitterDistance { get; set; }

		/// <summary>
		/// Gets or sets the columns visibitity in the table view
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("TableViewColumnList")]
		[StorageVersion("3.9.0.0")]
		public int TableViewColumnVisibililty { get; set; }

		#endregion

		#region IScaling Properties

		/// <summary>
		/// Gets or sets the scaling of x axis
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(XScaleActualRangeMin))]
		[StorageVersion("3.9.0.0")]
		public float XScaleActualRangeMin { get; set; }

		/// <summary>
		/// Gets or sets the scaling of x axis
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(XScaleActualRangeMax))]
		[StorageVersion("3.9.0.0")]
		public float XScaleActualRangeMax { get; set; }

		/// <summary>
		/// Gets or sets the scaling of y axis
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(YScaleActualRangeMin))]
		[StorageVersion("3.9.0.0")]
		public float YScaleActualRangeMin { get; set; }

		/// <summary>
		/// Gets or sets the scaling of y axis
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization(nameof(YScaleActualRangeMax))]
		[StorageVersion("3.9.0.0")]
		public float YScaleActualRangeMax { get; set; }
		#endregion
		#endregion


		#region IHasAssociatedOnlineHelpTopic

		/// <inheritdoc/>
		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		/// <inheritdoc/>
		public string GetOnlineHelpUrl()
		{
			return "LanrovelCamEditor.chm::/LanrovelCamEditor_100070.html#wp1083035";
		}

		#endregion
	}
}
