namespace PELTELOR.ElreVia.VisualElem.Texteditor
{
	using System;
	using System.Drawing;
	using DW = System.Drawing;
	using WF = System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Engine;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.Core.Engine;
	using PELTELOR.ElreVia.PropertyView;
	// The element model's own service locator and strings (the visual object's are of the same names).
	using APEnvironment = PELTELOR.ElreVia.VisualElem.APEnvironment;
	using Strings = PELTELOR.ElreVia.VisualElem.Strings;
	
	/// <summary>
	/// A instance of this class will be called when the font of a visualization element of the editor type changes.
	/// It makes sure to react on unknown font.
	/// </summary>
    [TypeGuidAttribute("{E5FDFD26-5E37-4826-ABC0-1581B0BCD1FA}")]
    internal sealed class FontComplexPropertyChangeListener : IComplexPropertyChangeListener
    {
        /// <summary>The property path to the font name property.</summary>
        private const string PATH_FONTNAME = "m_Font.Name";

        /// <summary>The property path to the font height property.</summary>
        private const string PATH_FONTHEIGHT = "m_Font.Height";
        
        /// <summary>Default value for font height.</summary>
        private const int DEFAULT_FONT_HEIGHT = 12;

        /// <summary>Object to get the devices reference font data. "-", "i", "a", "Z", "%", "#", "a", "B", "l", "m", ",", "." </summary>
        private static readonly System.Drawing.Icon GRAPHICS_PROVIDING_ICON;

        /// <summary>
        /// Static constructor, used for initialization of static fields.
        /// </summary>
        static FontComplexPropertyChangeListener()
        {
            // Loaded once; only its bitmap is used, to obtain a Graphics object for measuring
            // text.
            GRAPHICS_PROVIDING_ICON = ((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(
                typeof(PELTELOR.ElreVia.VisualElem.Texteditor.FontComplexPropertyChangeListener),
                "PELTELOR.ElreVia.VisualElem.Resources.VarInputSmall.ico");
        }
        
        #region IComplexPropertyChangeListener Member 
        
        /// <summary>
        /// This method is called when the property changes.
        /// </summary>
        /// <param name="visualElemMemberProvider">Can be used to get access to the visualization element.</param>
        /// <param name="guidOwningObject">Identifies the object from which the property view was opened.</param>
        /// <param name="propertyViewNode">Can be used to get information about the edited property ("Display Name" or "Value").</param>
        /// <param name="typeNode">Identifies the edited property.</param>
        /// <param name="lTypeNodeId">Additional identification for the edited property.</param>
        /// <param name="typeNodeTree">Needed to get the type of VisualElemTypes of objects selected in the property view.</param>
        /// <param name="currentValue">The current value after going through the property change listener.
        /// Can be changed by the property change listener. The changed value will be the new value of the edited property.
        /// </param>
        /// <returns>If the returned value is "true" the current value will be written to the editor and
        /// the "Input Assistant" will be opened.</returns>
        public bool PropertyChanged(
            IVisualElemMemberProvider visualElemMemberProvider,
            Guid guidOwningObject,
            IPropertyViewNode propertyViewNode,
            ITypeNode typeNode, long lTypeNodeId,
            ITypeNodeTree typeNodeTree, ref object currentValue)
        {
            string stFontName = null;
            int nFontHeight = 0;

            IVisualElemMember visualElemMember = null;

            string stFontNameOld = string.Empty;
            // Falls back to an empty old name when the member cannot be obtained.
            visualElemMember = visualElemMemberProvider.GetVisualElemMember(PATH_FONTNAME, true, "Courier New");
            if (visualElemMember != null && visualElemMember != null && visualElemMember.Value != null)
            {
                stFontNameOld = System.Convert.ToString(visualElemMember.Value);
            }


            if (PATH_FONTNAME.Equals(typeNode.CompletePath))
            {
                // The name and height being checked come from the edit for the edited property and
                // from the stored member for the other one.
                stFontName = System.Convert.ToString(currentValue);
            }
            else
            {
                stFontName = stFontNameOld;
            }


            int nFontHeightOld = DEFAULT_FONT_HEIGHT;
            visualElemMember = visualElemMemberProvider.GetVisualElemMember(PATH_FONTHEIGHT, true, DEFAULT_FONT_HEIGHT);
            if (visualElemMember != null && visualElemMember != null && visualElemMember.Value != null)
            {
                nFontHeightOld = System.Convert.ToInt32(visualElemMember.Value);
            }


            if (PATH_FONTHEIGHT.Equals(typeNode.CompletePath))
            {
                nFontHeight = System.Convert.ToInt32(currentValue);
            }
            else
            {
                nFontHeight = nFontHeightOld;
            }
            
            // A zero or negative height is rejected. currentValue is set to the old height even
            // when the name was edited, so the name property would receive a number.
            if (0 >= nFontHeight)
            {
                currentValue = nFontHeightOld;
                APEnvironment.MessageService.Warning(Strings.InvalidFontSize_Error, string.Empty);
                return true;
            }
            
            // When the requested family is not installed, System.Drawing substitutes another font,
            // so a differing Name shows the font is unknown. The comparison is case sensitive.
            System.Drawing.Font font = new System.Drawing.Font(stFontName, nFontHeight,
                                                               System.Drawing.FontStyle.Regular,
                                                               System.Drawing.GraphicsUnit.Point);
            if (!stFontName.Equals(font.Name))
            {
                currentValue = PATH_FONTHEIGHT.Equals(typeNode.CompletePath) ? (object)nFontHeightOld : stFontNameOld;
                APEnvironment.MessageService.Warning(System.String.Format(Strings.UnknownFontName_Error, stFontName), string.Empty);
                return true;
            }

            using ( System.Drawing.Graphics grfx =
                     System.Drawing.Graphics.FromImage(GRAPHICS_PROVIDING_ICON.ToBitmap()) )
            {
                
                // A large bound so a single character is never clipped while measuring.
                System.Drawing.Size sSize = new System.Drawing.Size(1000, 1000);
                System.Windows.Forms.TextFormatFlags dwFlags = System.Windows.Forms.TextFormatFlags.PreserveGraphicsClipping |
                                                               System.Windows.Forms.TextFormatFlags.PreserveGraphicsTranslateTransform |
                                                               System.Windows.Forms.TextFormatFlags.NoPadding;
                
                // Every sample character must match the width of "-" after truncation to whole
                // pixels; one mismatch rejects the font.
                System.Drawing.SizeF sSizeF = System.Windows.Forms.TextRenderer.MeasureText(
                    grfx, "-",  font, sSize, dwFlags);
                
                int nWidth = (int)sSizeF.Width;
                
                bool bMonospaced = true;
                
                char[] chMono = new char[]{'i', 'a', 'Z', '%', '#', 'a', 'B', 'l', 'm', ',', '.'};
                for (int i = 0; i < chMono.Length; i++)
                {
                    sSizeF = System.Windows.Forms.TextRenderer.MeasureText(
                        grfx, chMono[i].ToString(),  font, sSize, dwFlags);
                    if (nWidth != (int) sSizeF.Width)
                    {
                        bMonospaced = false;
                    }
                }
                
                if (!bMonospaced)
                {
                    // The old value of the edited property is restored.
                    currentValue = PATH_FONTHEIGHT.Equals(typeNode.CompletePath) ? (object)nFontHeightOld : stFontNameOld;
                    APEnvironment.MessageService.Warning(Strings.NoMonospacedFont_Error, string.Empty);
                }
            }
            
            return true;
        }
        
        public void Replace(
            int nPositionOffset,
            int nLength,
            string stReplacement,
            IVisualElemMemberProvider visualElemMemberProvider,
            Guid guidOwningObject,
            ITypeNode typeNode,
            long lTypeNodeId,
            ITypeNodeTree typeNodeTree)
        {
            // Empty
        }
        
        #endregion
    }
}
