/*
 * Defines the data-contract shapes that describe one cell of a tree table row. A Type tag names
 * the kind of cell, and each subclass adds the fields that kind needs: a label, a Base64 image, a
 * checked flag or a renderer-supplied dictionary. The ShouldSerialize methods follow the Json.NET
 * convention for conditional serialization, so members they reject are left out of the output
 * instead of being written as null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
	/// <summary>
	/// Convenience base class that can be used either to create serializable
	/// objects or to deserialize them.
	/// </summary>
	[DataContract]
	internal abstract class AbstractTreeTableViewColumnInfo
	{
		[DataMember(Name = "Type", Order = 0)]
		public string Type { get; set; }

		/// <summary>
		/// Only SpecificTreeTableViewColumnInfo fills this; the other shapes leave it null, so it
		/// is omitted for them.
		/// </summary>
		[DataMember(Name = "Content", Order = 1)]
		public Dictionary<string, string> Content { get; set; }

		public bool ShouldSerializeType()
		{
			return (Type != null);
		}

		public bool ShouldSerializeContent()
		{
			return (Content != null);
		}
	}

	[DataContract]
	internal class GeneralTreeTableViewColumnInfo: AbstractTreeTableViewColumnInfo
	{
		[DataMember(Name = "Label", Order = 2)]
		public string Label { get; set; }

		/// <summary>
		/// An empty string is still written, because ShouldSerializeLabel skips only null.
		/// </summary>
		public GeneralTreeTableViewColumnInfo(string stLabel)
		{
			Label = stLabel;
		}

		public bool ShouldSerializeLabel()
		{
			return (Label != null);
		}
	}

	[DataContract]
	internal class LabelTreeTableViewColumnInfo: GeneralTreeTableViewColumnInfo
	{
		public LabelTreeTableViewColumnInfo(string stLabel) : base(stLabel)
		{
			Type = "Label";
		}
	}

	[DataContract]
	internal class IconLabelTreeTableViewColumnInfo: GeneralTreeTableViewColumnInfo
	{
		[DataMember(Name = "Image", Order = 3)]
		public string Image { get; set; }

		/// <summary>
		/// Starts from an empty label, so a null data or a non-string Label still serializes Label
		/// as "". Image is then omitted, because ShouldSerializeImage also skips empty strings.
		/// </summary>
		public IconLabelTreeTableViewColumnInfo(IconLabelTreeTableViewCellData data) : base("")
		{
			Type = "IconLabel";
			if (null != data)
			{
				if (data.Label is string)
				{
					Label = data.Label.ToString();
				}

				if (data.Image != null)
				{
					Image = UtilitiesContrib.ImageConverterHelper.ImageToBase64Sting(data.Image);
				}
			}
		}

		public bool ShouldSerializeImage()
		{
			return !string.IsNullOrEmpty(Image);
		}
	}

	[DataContract]
	internal class CheckBoxTreeTableViewColumnInfo: GeneralTreeTableViewColumnInfo
	{
		/// <summary>
		/// There is no ShouldSerialize method for this member, so Checked is written for every
		/// checkbox cell, including false.
		/// </summary>
		[DataMember(Name = "Checked", Order = 3)]
		public bool Checked { get; set; }

		public CheckBoxTreeTableViewColumnInfo(bool bChecked) : base("")
		{
			Type = "CheckBox";
			Checked = bChecked;
		}
	}

	[DataContract]
	internal class SpecificTreeTableViewColumnInfo: AbstractTreeTableViewColumnInfo
	{
		public SpecificTreeTableViewColumnInfo(
			ITreeTableViewRenderer3	specificRenderer, 
			ITreeTableViewNode		node, 
			int						nColumnIndex)
		{
			// The assert runs only in debug builds. The renderer chooses both the Type tag and the
			// Content entries for this node and column.
			System.Diagnostics.Debug.Assert(specificRenderer != null);
			Type = specificRenderer.RendererType;
			Content = specificRenderer.GetSerializedRepresentation(node, nColumnIndex);
		}
	}
}
