using System;

namespace PELTELOR.ElreVia.VisualElem
{
	#region Enumerations
	/// <summary>
	/// Container for the possible Values of attributes that are stored in the attribute database.
	/// </summary>
	/// <remarks>
	/// Convention for the contained types:
	/// AC, where AC is the attribute class
	/// AC will contain a subclass for the Attribute named AC, that 
	/// will contain an subclass for every possible value of this attribute.
	/// </remarks>
	public abstract class AttributeValues 
	{
        /// <summary>
        /// Enumerates possible values of the group Behavior.
        /// </summary>
        public abstract class AssignDestination 
        { 
            public const string Init = "Init";
            public const string Update = "Update";
        };

        /// <summary>
        /// Enum for the editors of the Visualization tree
        /// </summary>
        public abstract class EditorType
        {
            public const string Font = "Font";
            public const string Color = "Color";
            public const string Visualization = "Visualization";
            public const string Input = "Input";
            public const string DynamicTextList = "DynamicTextList";
            public const string Image = "Image";
            public const string ImageWithDefaultValue = "ImageWithDefaultValue";
            public const string MultiLineString = "MultiLineString";
            public const string Trace = "Trace";
            public const string Trace2 = "Trace2";
            public const string TraceAppearance = "TraceAppearance";
            public const string XYChartConfig = "XYChartConfig";
            public const string Time = "Time";
            public const string AttachedElementInstance = "AttachedElementInstance";
            public const string DataArray = "DataArray";
            /// <summary>
            /// Unlike the other entries, this value ends in a semicolon, so comparisons must use
            /// the exact string.
            /// </summary>
            public const string MultiSelectionDialog = "MultiSelectionDialog;";
            public const string ActiveX = "ActiveX";
            public const string GradientColor = "GradientColor";
            public const string Application = "Application";
            public const string Application2 = "Application2";
            public const string DataSource = "DataSource";
            public const string TrendRecording = "TrendRecording";
            public const string TrendRecording2 = "TrendRecording2";
            public const string IntValueRange = "IntValueRange";
            public const string DynamicImageList = "DynamicImageList";
            public const string StyleOrOwnValue = "StyleOrOwnValue";
        	/// <summary>
        	/// The constant name differs from its value "Transparency"; the stored string is what
        	/// gets compared.
        	/// </summary>
        	public const string TransparencyEditor = "Transparency";
            public const string DateTimeFormat = "DateTimeFormat";
        	public const string SliderScaleProportion = "SliderScaleProportion";
        	public const string ImageConstantOrVariable = "ImageConstantOrVariable";
        };

		/// <summary>
		/// Enumerates possible boolean values ("True", "False").
		/// </summary>
		/// <remarks>
		/// There is no need for a true enum, since the attribute databse
		/// only stores values in the form of a string.
		/// </remarks>
		public abstract class Boolean
		{
			/// <summary>
			/// The value of the attribute is "True".
			/// </summary>
			public const string True = "True";

			/// <summary>
			/// The value of the attribute is "False".
			/// </summary>
			public const string False = "False";
		};

		/// <summary>
		/// Describes the typse of geometric elements. This is needed to apply Multielement editing
		/// correctly
		/// </summary>
		public abstract class ElementType
		{
			/// <summary>
			/// The element is a rectangle.
			/// </summary>
			public const string RectangleType = "RectangleType";

			/// <summary>
			/// The element is a frame.
			/// </summary>
			public const string FrameType = "FrameType";

			/// <summary>
			/// The element is a pie.
			/// </summary>
			public const string PieType = "PieType";
		}


	}
	
    /// <summary>
    /// Helper class tho handle attributes that are distributed (recursive)
    /// </summary>
    internal abstract class RecursiveAttributes
    {
        /// <summary>The attribute whose '|'-separated child names are hidden recursively in the legacy
        /// visualization only (read by the type tree generator).</summary>
        public const string HideChildByNameLegacyVisuOnly = Attributes.RecursivelyHideByNameInLegacyVisuOnly;

        private static System.Collections.Hashtable s_htAttrs;
        static RecursiveAttributes()
        {
            s_htAttrs = new System.Collections.Hashtable();
            s_htAttrs ["Storable"] = true;
            s_htAttrs ["Animation"] = true;
            s_htAttrs ["Category"] = true;
            s_htAttrs ["ExpressionAllowed"] = true;
            s_htAttrs["FlagBase"] = true;

            // This flag set must list the same attributes as the name table above, so that both
            // IsRecursive overloads agree.
            s_caRecursiveAttributes =
            CommonAttributes.Storable |
                CommonAttributes.Animation |
                CommonAttributes.Category |
                CommonAttributes.ExpressionAllowed |
                CommonAttributes.FlagBase;
        }

        /// <summary>
        /// check whether an attribute is distributed or not
        /// </summary>
        public static bool IsRecursive ( string stAttr )
        {
            return s_htAttrs.ContainsKey ( stAttr );
        }


        private static CommonAttributes s_caRecursiveAttributes;
        /// <summary>
        /// check whether an attribute is distributed or not
        /// </summary>
        public static bool IsRecursive ( CommonAttributes ca )
        {
            // True if any flag in ca is recursive, so a combined mask counts as recursive when
            // only one of its flags is.
            return ( ( s_caRecursiveAttributes & ca ) != 0 );
        }

    }

    /// <summary>
    /// Helper class to handle default value attributes
    /// </summary>
    internal abstract class DefaultValueAttributes
    {
        private static System.Collections.Hashtable s_htAttrs;
        static DefaultValueAttributes()
        {
            s_htAttrs = new System.Collections.Hashtable();
            s_htAttrs ["Editable"] = AttributeValues.Boolean.True;
            s_htAttrs ["EditableChildren"] = AttributeValues.Boolean.True;
            s_htAttrs ["Visible"] = AttributeValues.Boolean.True;
            s_htAttrs ["VisibleChildren"] = AttributeValues.Boolean.True;

            // Keep this in step with the name table above so that both IsDefaultValue overloads
            // agree.
            s_caDefaultAttrs =
                CommonAttributes.Editable |
                CommonAttributes.EditableChildren |
                CommonAttributes.Visible |
                CommonAttributes.VisibleChildren;
        }

        private static CommonAttributes s_caDefaultAttrs;

        /// <summary>
        /// Check whether the given Attribute is a default value or not
        /// </summary>
        public static bool IsDefaultValue ( CommonAttributes ca )
        {
            // True when ca overlaps any default flag, not only when all of its flags are defaults.
            return ( ( s_caDefaultAttrs & ca ) != 0 );
        }

        public static bool IsDefaultValue ( string stAttr )
        {
            return s_htAttrs.ContainsKey ( stAttr );
        }

        public static string DefaultValue ( string stAttr )
        {
            if ( s_htAttrs.ContainsKey ( stAttr ) )
                return ( string ) s_htAttrs [ stAttr ];
            // Unknown attributes also fall back to "True", so this cannot tell a listed attribute
            // from an unlisted one; use IsDefaultValue for that.
            return AttributeValues.Boolean.True;
        }
    }

	internal class ImplicitAttributesAdder:IImplicitAttributesAdder
	{
		public System.Collections.Hashtable GetImplicitAttributes(string stAttr, string stValue)
		{
			System.Collections.Hashtable ht;
			ht = (System.Collections.Hashtable) s_htToAdd[stAttr];
			if(ht == null)
				ht = new System.Collections.Hashtable();

			// Never returns null: an attribute with no implied entries yields a fresh empty table.
			// A found table is the shared static instance, so callers that modify it change it for
			// every later lookup.
			return ht;
		}

		private static System.Collections.Hashtable s_htToAdd;
		static ImplicitAttributesAdder()
		{
			s_htToAdd = new System.Collections.Hashtable();
			System.Collections.Hashtable htAttrsAnimation 
				= new System.Collections.Hashtable();
			htAttrsAnimation["ExpressionAllowed"] = AttributeValues.Boolean.True;

			s_htToAdd["Animation"] = htAttrsAnimation;
			
			// This line mutates the same table already stored under "Animation", so "Animation",
			// "TextIdNode" and "TooltipIdNode" all share one instance and all get both
			// "ExpressionAllowed" and "IgnoreOffline". Mutating any of them changes the others.
			htAttrsAnimation["IgnoreOffline"] = string.Empty;

			s_htToAdd["TextIdNode"] = htAttrsAnimation;
			s_htToAdd["TooltipIdNode"] = htAttrsAnimation;

			// add for "old" projects
			System.Collections.Hashtable htAttrsAnimationBasic 
				= new System.Collections.Hashtable();
			htAttrsAnimationBasic["ExpressionAllowed"] = AttributeValues.Boolean.True;
			htAttrsAnimationBasic["DirectlyAssignable"] = AttributeValues.Boolean.True;
			htAttrsAnimationBasic["Animation"] = AttributeValues.Boolean.True;
			// The legacy "AnimationBasic" attribute expands to the newer flags, including
			// "Animation" itself, which in turn has its own implied set.
			s_htToAdd["AnimationBasic"] = htAttrsAnimationBasic;
		}
	}

    internal class AttributeSetConverter :IAttributeConverter
    {
        private static System.Collections.Hashtable s_htAttrMappings;
        private static System.Collections.Hashtable s_htValueMappings;

        /// <summary>
        /// Constructor
        /// </summary>
        static AttributeSetConverter()
        {
            s_htAttrMappings = new System.Collections.Hashtable();
            s_htValueMappings = new System.Collections.Hashtable();

            // The new name "Assigndestination" is written in a different case from the
            // AssignDestination class; Hashtable lookups are case-sensitive.
            s_htAttrMappings[ "Animation" ] = "Assigndestination";
            s_htValueMappings[ "Animation" ] = AttributeValues.AssignDestination.Update;
        }
        /// <summary>
        /// This method converts the given old aatribute into a new one.
        /// </summary>
        /// <param name="stAttr">The attribute we want to convert.</param>
        /// <returns>Conversion</returns>
        public string GetConvertedAttribute ( string stAttr )
        {
            if ( stAttr == null )
                throw new ArgumentNullException ( "stAttr" );

            // Attributes that are not mapped are returned unchanged, so the call is an identity
            // for them. Example: "Animation" becomes "Assigndestination", and "Visible" stays
            // "Visible".
            string st = (string) s_htAttrMappings[stAttr];
            if (st == null)
                return stAttr;
            return st;
        }

        /// <summary>
        /// This method converts the given old value into a new one.
        /// </summary>
        /// <param name="stAttr">The attribute in wich the value is 
        /// stored in the attribute database.</param>
        /// <param name="stValue">The value we want to convert.</param>
        /// <returns>Conversion of the given value</returns>
        public string GetConvertedValue ( string stAttr, string stValue )
        {
            if ( stAttr == null )
                throw new ArgumentNullException ( "stAttr" );

            if ( stValue == null )
                throw new ArgumentNullException ( "stValue" );

            // The mapping is keyed by the attribute name, not the old value: every value of
            // "Animation" becomes "Update" whatever it was. Attributes that are not mapped keep
            // their value.
            string st = ( string ) s_htValueMappings[ stAttr ];
            if ( st == null )
                return stValue;
            return st;
        }
    }
	#endregion

    public class XmlDumpGeneratorVisitor : ITypeNodeVisitor
    {
        /// <summary>
        /// Member for dump generation
        /// </summary>
        private System.Xml.XmlWriter m_writer;

        /// <summary>
        /// Constructor with Xml writer
        /// </summary>
        public XmlDumpGeneratorVisitor(System.Xml.XmlWriter xml)
        {
            m_writer = xml;
            // The "Root" element is opened here but never closed by this class, so the owner of
            // the writer must end it before the document is complete.
            m_writer.WriteStartElement("Root");
        }

        #region ITypeNodeVisitor Members
        /// <summary>
        /// Visitor function for basic type
        /// </summary>
        public void visit(IBasicTypeNode node)
        {
            m_writer.WriteStartElement("BasicType");
            if(node.Name != null && node.Name.Length > 0)
                m_writer.WriteAttributeString("name", node.Name);
            m_writer.WriteAttributeString("type", node.Type.Name);
            // Text content is written before any child elements, which keeps the value as the
            // leading text of the BasicType element.
            if(node.Value != null && node.Value.ToString().Length > 0)
                m_writer.WriteString(node.Value.ToString());
            WriteAttributes(node);
            m_writer.WriteEndElement();
        }

        /// <summary>
        /// Visitor function for pointer type
        /// </summary>
        public void visit(IPointerTypeNode node)
        {
            m_writer.WriteStartElement("PointerType");
            if(node.Name != null && node.Name.Length > 0)
                m_writer.WriteAttributeString("name", node.Name);
            WriteAttributes(node);
            foreach(ITypeNode subNode in node)
            {
                subNode.Accept(this);
            }
            m_writer.WriteEndElement();
        }
        /// <summary>
        /// Visitor function for array type
        /// </summary>
        public void visit(IArrayTypeNode node)
        {
            m_writer.WriteStartElement("ArrayType");
            if(node.Name != null && node.Name.Length > 0)
                m_writer.WriteAttributeString("name", node.Name);
            // The bounds are written with the current culture's number formatting.
            m_writer.WriteAttributeString("lowerbound", node.LowerBound.ToString());
            m_writer.WriteAttributeString("upperbound", node.UpperBound.ToString());
            WriteAttributes(node);
            foreach(ITypeNode subNode in node)
            {
                subNode.Accept(this);
            }
            m_writer.WriteEndElement();
        }
        /// <summary>
        /// Visitor function for structured type
        /// </summary>
        public void visit(IStructuredTypeNode node)
        {
            m_writer.WriteStartElement("StructuredType");
            if(node.Name != null && node.Name.Length > 0)
                m_writer.WriteAttributeString("name", node.Name);
            WriteAttributes(node);
            foreach(ITypeNode subNode in node)
            {
                subNode.Accept(this);
            }
            m_writer.WriteEndElement();
        }
        /// <summary>
        /// Visitor function for dynamic array type
        /// </summary>
        public void visit(IDynamicArrayNode node)
        {
            m_writer.WriteStartElement("DynamicArrayType");
            if(node.Name != null && node.Name.Length > 0)
                m_writer.WriteAttributeString("name", node.Name);
            // Unlike BasicType, the type name is optional here and is left out when no type is
            // set.
            if(node.Type != null)
                m_writer.WriteAttributeString("type", node.Type.Name);
            WriteAttributes(node);
            foreach(ITypeNode subNode in node)
            {
                subNode.Accept(this);
            }
            m_writer.WriteEndElement();
        }
        /// <summary>
        /// Visitor function for visualization node
        /// </summary>
        public void visit(IVisualizationNode node)
        {
            m_writer.WriteStartElement("VisualizationNode");
            if(node.Name != null && node.Name.Length > 0)
                m_writer.WriteAttributeString("name", node.Name);
            // Any exception while resolving the reference is swallowed and marked by an empty
            // "ErrorInReference" attribute, so one bad reference does not stop the rest of the
            // dump.
            try
            {
                PELTELOR.ElreVia.Core.Objects.IMetaObjectStub stubVisu;
                // This is written before the lookup so it is emitted even when the lookup throws;
                // if this write itself throws, neither this nor "ReferencedVisuName" is written.
                m_writer.WriteAttributeString("ReferencedVisu", node.ReferencedVisualization);

                stubVisu = Utilities.FindMetaObjectStubInAllProjects(node.ReferencedVisualization);
                // Stays "Unknown" when no project holds the referenced visualization.
                string stVisuName = "Unknown";
                if(stubVisu != null)
                    stVisuName = APEnvironment.ObjectMgr.GetFullName(stubVisu.ProjectHandle, stubVisu.ObjectGuid);
                m_writer.WriteAttributeString("ReferencedVisuName", stVisuName);
            }
            catch
            {
                m_writer.WriteAttributeString("ErrorInReference", "");
            }
            WriteAttributes(node);
            foreach(ITypeNode subNode in node)
            {
                subNode.Accept(this);
            }
            // Attributes are written both before and after the child nodes, so the attribute block
            // appears twice inside each VisualizationNode element.
            WriteAttributes(node);
            m_writer.WriteEndElement();
        }
        #endregion

        #region helper methods
        /// <summary>
        /// write attributes to xml file
        /// </summary>
        private void WriteAttributes(ITypeNode node)
        {
            // Only the concrete TypeNodeAttributes type is dumped; any other implementation leaves
            // the node without an attribute block.
            TypeNodeAttributes attr = node.Attributes as TypeNodeAttributes;
            if(attr == null)
                return;

            // write attributes
            System.Collections.Hashtable spaceholder = new System.Collections.Hashtable();
            // The entries are copied into a Hashtable first; a duplicate key makes Add throw, and
            // the output order follows the Hashtable, not the source.
            foreach(System.Collections.DictionaryEntry entry in attr)
            {
                spaceholder.Add(entry.Key, entry.Value);
            }
            // An empty attribute collection writes no "Attributes" element at all.
            if(spaceholder.Count > 0)
            {
                m_writer.WriteStartElement("Attributes");
                foreach(System.Collections.DictionaryEntry entry in spaceholder)
                {
                    string stKey   = (string) entry.Key;
                    string stValue = (string) entry.Value;

                    // Leading single and double quotes are stripped because they are not allowed
                    // at the start of an XML attribute name; other characters invalid in names
                    // still make the writer throw.
                    stKey = stKey.TrimStart('\'', '"');

                    m_writer.WriteStartElement("Attribute");
                    // The attribute key becomes the XML attribute name and its value the attribute
                    // value, giving one "Attribute" element per entry.
                    m_writer.WriteAttributeString(stKey, stValue);
                    m_writer.WriteEndElement();
                }
                m_writer.WriteEndElement();
            }
        }
        #endregion
    }
}
