/*
 * Stores a background image choice as an enum and writes it as the bitmap id prefix followed by
 * the enum name. Fill reverses this by stripping the prefix and parsing the rest.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
    internal sealed class BackgroundImageElementCreatorHelper : ICreatorFillingFromElement
	{
		private string _stBimapPrefix;
		VisuEnumBackgroundImage _eBackgroundImage;

		internal BackgroundImageElementCreatorHelper(string stBimapPrefix, VisuEnumBackgroundImage eDefaultBackgroundImage)
		{
			_stBimapPrefix = stBimapPrefix;
			_eBackgroundImage = eDefaultBackgroundImage;
		}

		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			// With prefix P and enum value V, the stored id is P followed by V's name.
			AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_Background.m_stBitmapID", _stBimapPrefix + _eBackgroundImage.ToString());
		}

		internal VisuEnumBackgroundImage BackgroundImage
		{
			get { return _eBackgroundImage; }
			set { _eBackgroundImage = value; }
		}

		#region ICreatorFillingFromElement Members

		public void Fill(GenericVisualElem elem)
		{
			bool bConfigured = false;
			string stValue = AbstractVisualElemCreator.GetVisualElemStringMember2(elem, "m_Background.m_stBitmapID", out bConfigured);
			if (bConfigured)
			{
				if (false == string.IsNullOrEmpty(stValue))
				{
					// An id without the prefix, or a suffix that Enum.Parse rejects, leaves the
					// current enum value unchanged. Enum.Parse also accepts a numeric suffix.
					if (stValue.StartsWith(_stBimapPrefix))
					{
						string stEnum = stValue.Substring(_stBimapPrefix.Length);
						try
						{
							_eBackgroundImage = (VisuEnumBackgroundImage)Enum.Parse(typeof(VisuEnumBackgroundImage), stEnum);

						}
						catch (Exception)
						{

						}

					}


				}

			}

		}

		#endregion

	}
}
