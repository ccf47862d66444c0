/*
 * Warns when colors with alpha below 255 are used while the visualization manager has
 * semi-transparent drawing on but the target cannot draw it. Init runs the base setup first and
 * then caches the manager's SemiTransparentDrawingActive setting. ConcreteFeatureSupported asks
 * the provider directly. CheckBecauseNotSupported reads an alpha value from the node's own color,
 * from each child of a GradientColor node, or from each font color of a Font node. It adds at most
 * one warning per node, and values of unrecognised types count as fully opaque.
 */
using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using PELTELOR.ElreVia.VisualStyles;


namespace PELTELOR.ElreVia.VisualObject
{
	internal class SemiTransparentConstraintChecker : VisuClientDependentBaseConstraintChecker
	{
		/// <summary>
		/// False until Init runs; while false, CheckBecauseNotSupported does nothing.
		/// </summary>
		private bool _bSemiTransparencyIsActive = false;
		public SemiTransparentConstraintChecker()
		{
		}
		public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
		{
			base.Init(targetProviders, errorHandler);
			// Evaluated after base.Init, once per Init instead of once per node.
			_bSemiTransparencyIsActive = IsActivatedInVisuManager();
		}

		protected override bool ConcreteFeatureSupported(IAvailableTargetConstraintsProvider7 provider)
		{
			System.Diagnostics.Debug.Assert(provider != null, "provider != null");
			return provider.SupportSemiTransparentDrawing;
		}

		protected override void CheckBecauseNotSupported(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
		{
			if (true == _bSemiTransparencyIsActive)
			{
				bool bDoError = false;
				// A ShowTransparencyNode match only sets bDoError. The warning is added inside the
				// EditorType branch below, so it is reported only when the node also has an
				// EditorType attribute.
				if (node.Attributes.HasAttribute("ShowTransparencyNode"))
				{
					if (node is IBasicTypeNode && ((IBasicTypeNode)node).Value != null)
					{
						object typeValue = ((IBasicTypeNode)node).Value;
						// Starts at 255 so that a value of unknown type counts as opaque.
						int iAlphaValue = 255;
						if (typeValue.GetType() == typeof(uint))
						{
							// A uint color keeps alpha in its top byte. For example, 0x80FF0000
							// shifted right by 24 gives 0x80, which is 128; that is below 255 and
							// sets the flag.
							iAlphaValue = (int)(System.Convert.ToUInt32(typeValue) >> 24);
						}
						else if (typeValue.GetType() == typeof(Color))
						{
							Color colorInteger = (Color)typeValue;
							iAlphaValue = colorInteger.A;
						}
						else if (typeValue is INamedStyleColor)
						{
							Color colorNamedStyle = ((INamedStyleColor)typeValue).OriginalColor;
							iAlphaValue = colorNamedStyle.A;
						}

						if (iAlphaValue < 255)
						{
							bDoError = true;
						}
					}
				}

				if (node.Attributes.HasAttribute("EditorType"))
				{
					if (node.Attributes.GetAttributeValue("EditorType") == "GradientColor")
					{
						if (node is IStructuredTypeNode)
						{
							IStructuredTypeNode s = node as IStructuredTypeNode;
							if (s.ChildCount > 0)
							{
								// Each child is tested with the same alpha rule, and one
								// translucent gradient color is enough to flag the node.
								for (int i = 0; i < s.ChildCount; i++)
								{
									ITypeNode child = s.GetChild(i);
									if (child is IBasicTypeNode && ((IBasicTypeNode)child).Value != null)
									{
										object typeValue = ((IBasicTypeNode)child).Value;
										int iAlphaValue = 255;
										if (typeValue.GetType() == typeof(uint))
										{
											iAlphaValue = (int)(System.Convert.ToUInt32(typeValue) >> 24);
										}
										else if (typeValue.GetType() == typeof(Color))
										{
											Color colorInteger = (Color)typeValue;
											iAlphaValue = colorInteger.A;
										}
										else if (typeValue is INamedStyleColor)
										{
											Color colorNamedStyle = ((INamedStyleColor)typeValue).OriginalColor;
											iAlphaValue = colorNamedStyle.A;
										}

										if (iAlphaValue < 255)
										{
											bDoError = true;
										}
									}
								}
							}
						}
					}
					else if (node.Attributes.GetAttributeValue("EditorType") == "Font")
					{
						if (node is IStructuredTypeNode)
						{
							IStructuredTypeNode s = node as IStructuredTypeNode;
							if (s.ChildCount > 0)
							{
								for (int i = 0; i < s.ChildCount; i++)
								{
									ITypeNode child = s.GetChild(i);
									if (child is IBasicTypeNode && ((IBasicTypeNode)child).Value != null)
									{
										object oColor = null;
										// Named style fonts supply FontColor and plain font
										// descriptions supply Color. Any other child value leaves
										// oColor null, and the child counts as opaque.
										if (((IBasicTypeNode)child).Value is INamedStyleFont)
										{
											oColor = (((IBasicTypeNode)child).Value as INamedStyleFont).FontColor;
										}
										else if (((IBasicTypeNode)child).Value is IFontDescription)
										{
											oColor = (((IBasicTypeNode)child).Value as IFontDescription).Color;
										}

										int iAlphaValue = 255;
										if (oColor != null)
										{
											if (oColor.GetType() == typeof(uint))
											{
												iAlphaValue = (int)(System.Convert.ToUInt32(oColor) >> 24);
											}
											else if (oColor.GetType() == typeof(Color))
											{
												Color colorInteger = (Color)oColor;
												iAlphaValue = colorInteger.A;
											}
											else if (oColor is INamedStyleColor)
											{
												Color colorNamedStyle = ((INamedStyleColor)oColor).OriginalColor;
												iAlphaValue = colorNamedStyle.A;
											}
										}

										if (iAlphaValue < 255)
										{
											bDoError = true;
										}
									}
								}
							}
						}
					}

					//doError
					if (bDoError)
					{
						// Reported once per node, however many translucent colors were found.
						this._errorHandler.AddError(VisualErrorSeverity.Warning, Strings.UnsupportetSemiTransparentDrawing_Error,
						GetSourcePosition(iElemIndexOrID, node));
					}
				}
			}
		}

		/// <summary>
		/// is feature activated in visu manager ? ( if there is already a visumanager object)
		/// </summary>
		private bool IsActivatedInVisuManager()
		{
			// Null settings, or settings that do not implement IVisualManagerViewSettings10, leave
			// the feature inactive.
			IVisualManagerViewSettings10 managerSettings = GetVisualManagerViewSettings() as IVisualManagerViewSettings10;
			if (managerSettings != null)
				return managerSettings.SemiTransparentDrawingActive;
			return false;
		}
	}
}
