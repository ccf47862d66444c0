/*
 * Helper objects that do interface work for a builder. HelperBase keeps the builder, its context
 * and the builder's element as it was when the helper was made. Helpers that add top-level
 * children go through the builder's InsertChild, so the builder's child order is kept; they create
 * a container such as Custom or a parameter set on first use. AddComponentHelper instead appends
 * straight to the stored element. Each helper keeps its own uniqueness records, so duplicates are
 * caught only within one helper instance.
 */
using System;
using System.Xml;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    class HelperBase
    {
        protected BuilderBase _builder;
        protected BuilderContext _context;
        protected NodeBuilder _xmlElement;

        /// <summary>
        /// _xmlElement is read from builder.Value once; if the builder sets its element later, this
        /// copy does not follow.
        /// </summary>
        public HelperBase(BuilderBase builder)
        {
            _builder = builder;
            _context = _builder.Context;
            _xmlElement = builder.Value;
        }
    }

    class SetDescriptionHelper : HelperBase
                               , IBuilderSetDescription
    {
        private NodeBuilder _xmlDescription;

        public SetDescriptionHelper(BuilderBase builder)
            : base(builder)
        { }

        #region IBuilderSetDescription Members

        /// <summary>
        /// The reference is cloned under the name Description and placed through InsertChild, and a
        /// second call throws. A null description yields null from AddStringRef, so nothing is
        /// recorded and a later call is still accepted.
        /// </summary>
        public void SetDescription(
            /* in  */ IBuilderStringRef description)
        {
            if (_xmlDescription == null)
            {
                _xmlDescription = _builder.AddStringRef(null, "Description", description);
                _builder.InsertChild(_xmlDescription);
            }
            else
            {
                throw new ArgumentException("Only one Description per Parameter is allowed");
            }
        }

        #endregion
    }

    class CustomTypeHelper : HelperBase
                           , IBuilderAddCustomType
    {
        private NodeBuilder _xmlCustom;

        public CustomTypeHelper(BuilderBase builder)
            : base(builder)
        { }

        #region IBuilderAddCustomType Members

        public void AddCustomType(
            /* in  */ XmlElement xmlCustomType)
        {
            if (_xmlCustom == null)
            {
                _xmlCustom = new NodeBuilder("Custom");
                _builder.InsertChild(_xmlCustom);
            }

            NodeBuilder xmlTmp = new NodeBuilder(xmlCustomType.Name, xmlCustomType);
            _xmlCustom.AppendChild(xmlTmp);
        }

        /// <summary>
        /// The Custom container is created even for null or empty text, which is then skipped.
        /// Non-empty text goes to AppendChild without being parsed here, unlike the XmlElement
        /// overload.
        /// </summary>
        public void AddCustomType(string stCustomType)
        {
            if (_xmlCustom == null)
            {
                _xmlCustom = new NodeBuilder("Custom");
                _builder.InsertChild(_xmlCustom);
            }
            if (stCustomType != null && stCustomType != String.Empty)
                _xmlCustom.AppendChild(stCustomType);
        }

        #endregion
    }

    class AddParameterHelper : HelperBase
                             , IBuilderAddParameter2, IBuilderAddParameter
    { 
        private NodeBuilder _xmlParameterSet;
        /// <summary>
        /// Name of the wrapping element; null or empty makes each parameter a direct child of the
        /// builder.
        /// </summary>
        private readonly String _stParameterSet;
        private readonly LSortedList<Int32, object> _paramIds;
        private readonly LSortedList<String, object> _paramSecs;

        public AddParameterHelper(BuilderBase builder, String stParameterSet)
            : base(builder)
        {
            _stParameterSet = stParameterSet;
            _paramIds = new LSortedList<Int32, object>();
            _paramSecs = new LSortedList<String, object>();
        }

        /// <summary>
        /// With a set name, the wrapper is created and placed through InsertChild on first use. All
        /// parameters and sections are then appended to it in call order.
        /// </summary>
        private void InsertParameter(NodeBuilder xmlParameter)
        {
            if (_stParameterSet == null || _stParameterSet == "")
            {
                _builder.InsertChild(xmlParameter);
                return;
            }

            if (_xmlParameterSet == null)
            {
                _xmlParameterSet = new NodeBuilder(_stParameterSet);
                _builder.InsertChild(_xmlParameterSet);
            }

            _xmlParameterSet.AppendChild(xmlParameter);
        }

        #region IBuilderAddParameter
        /// <summary>
        /// Checks run in this order: duplicate id (per helper), null name, then type syntax through
        /// the context. The id is recorded only after the node is inserted, so an exception from
        /// ParameterBuilder leaves the id free.
        /// </summary>
        public IBuilderParameter AddParameter(int nParameterId, String stType, IBuilderStringRef name, IBuilderValueType defaultValueType)
        {
            if (_paramIds.ContainsKey(nParameterId))
            {
                throw new ArgumentException("nParameterId has to be unique according Parameterset");
            }

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (!_context.IsTypeSyntaxOk(stType))
            {
                throw new ArgumentException("stType is not a correct Type");
            }

            ParameterBuilder parameterBuilder = new ParameterBuilder(_context, nParameterId, stType, name, defaultValueType);
            InsertParameter(parameterBuilder.Value);

            _paramIds.Add(nParameterId, null);

            return parameterBuilder;
        }

        public IBuilderParameterSection AddParameterSection(IBuilderStringRef name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Sections are kept unique by the reference's Name; name is expected to be a
            // StringRefBuilder.
            String stName = (name as StringRefBuilder).Name;
            if (_paramSecs.ContainsKey(stName))
            {
                throw new ArgumentException("name has to be unique according all ParameterSections");
            }

            ParameterSectionBuilder psb = new ParameterSectionBuilder(_context, name);
            InsertParameter(psb.Value);

            _paramSecs.Add(stName, null);

            return psb;
        }

        /// <summary>
        /// Needs the parameter set element, which exists only after a parameter or section was
        /// added with a set name. The attribute can be written once.
        /// </summary>
        public void SetInitOnOnlineChange(bool bInitOnOnlineChange)
        {
            if (_xmlParameterSet.GetAttribute("InitOnOnlineChange") == null)
            {
                _xmlParameterSet.AddBoolAttribute("InitOnOnlineChange", bInitOnOnlineChange);
            }
            else
            {
                throw new ArgumentException("Only one InitOnOnlineChange attribute per Parameterset is allowed");
            }
        }
        #endregion
    }

    class AddComponentHelper : HelperBase
                             , IBuilderAddComponent
    {
        private readonly LSortedList<String, object> _memberNames;

        public AddComponentHelper(BuilderBase builder)
            : base(builder)
        {
            _memberNames = new LSortedList<string, object>();
        }

        #region IBuilderAddComponent Members

        /// <summary>
        /// Identifiers are unique per helper. The component node is appended, in call order, to the
        /// element captured when the helper was constructed.
        /// </summary>
        public IBuilderComponent AddComponent(String stIdentifier, String stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName)
        {
            if (_memberNames.ContainsKey(stIdentifier))
            {
                throw new ArgumentException("stIdentifier has to be unique according theother components");
            }

            ComponentBuilder cb = new ComponentBuilder(_context, stIdentifier, stType, defaultValue, visibleName);
            _xmlElement.AppendChild(cb.Value);
            _memberNames.Add(stIdentifier, null);

            return cb;
        }
        #endregion
    }
}
