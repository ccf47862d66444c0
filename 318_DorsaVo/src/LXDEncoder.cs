using System;
using System.Collections.Generic;
using System.Text;

namespace DorsaVo
{
    /// <summary>
    /// Liefert die Representation für das LXD-Element Encoder
    /// </summary>
    public class LXDEncoder : LXDElement
    {
        #region public Const

        /// <summary>
        /// das LXD-Element Encoder
        /// </summary>
        public const string LXD_ENCODER = "Encoder";
        /// <summary>
        /// das LXD-Element TextItem
        /// </summary>
        public const string LXD_TEXTITEM = "TextItem";
        /// <summary>
        /// Attribut EncoderId
        /// </summary>
        public const string LXD_ENCODERID = "EncoderId";
        /// <summary>
        /// Attribut Movement
        /// </summary>
        public const string LXD_MOVEMENT = "Movement";
        /// <summary>
        /// Definition Linear
        /// </summary>
        public const string LXD_LINEAR = "linear";
        /// <summary>
        /// Definition Rotative
        /// </summary>
        public const string LXD_ROTATIVE = "rotative";
        #endregion

        #region enums

        /// <summary>
        /// Klasse zur Definition der Movementarten
        /// </summary>
        public enum KindOfMovement
        {
            Linear,
            Rotative
        }
        #endregion
        #region Konstruktor

        /// <summary>
        /// Gibt an, ob der Funktionsaufruf für das übergebenen Kind-Element zulässig ist.
        /// </summary>
        /// <param name="typeOfChild">Elementtyp des Kindes</param>
        /// <returns>true, falls zulässig</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // This must accept every type that CreateChild builds itself. Otherwise the DataItem
            // and TextItem children created there would not be permitted.
            if ((typeOfChild == typeof(LXDDataItem)) || (typeOfChild == typeof(LXDNamedLocalizedElement)))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        /// <param name="parentLXDElement">Elternelement</param>
        public LXDEncoder(LXDElement parentLXDElement) : base(parentLXDElement)
        {
            _elementName = LXD_ENCODER;
        }

        /// <summary>
        /// Legt Kindelement an hier DataItem
        /// </summary>
        /// <param name="childElementName">Elementname</param>
        /// <returns>Kindelement DataItem</returns>
        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement child;

            // Only DataItem and TextItem are mapped to their own types. Every other name goes to
            // the base class, so unknown names behave as they do on the base class.
            switch (childElementName)
            {
                case "DataItem":
                    child = new LXDDataItem(this);
                    break;
                case LXD_TEXTITEM:
                    child = new LXDNamedLocalizedElement(this);
                    break;
                default:
                    child = base.CreateChild(childElementName);
                    break;
            }

            return child;
        }

        #endregion
        #region öffentliche Funktionen

        /// <summary>
        /// Gibt ein Exemplar des LXDNamedLocalizedElement-Elements mit dem entsprechenden Spracheintrag zurück. Ist kein geignetes Element vorhanden, wird null geliefert.
        /// </summary>
        public LXDNamedLocalizedElement GetTextItem(string name)
        {
            // Returns the first TextItem whose Name matches. Later children with the same name are
            // never returned.
            foreach (LXDElement item in _childList)
            {
                if (item as LXDNamedLocalizedElement != null && ((LXDNamedLocalizedElement)item).Name == name)
                {
                    return (LXDNamedLocalizedElement)item;
                }
            }
            return null;
        }

        /// <summary>
        /// Gibt ein Exemplar des LXDDataItem-Elements mit dem entsprechenden Spracheintrag zurück. Ist kein geignetes Element vorhanden, wird null geliefert.
        /// </summary>
        public LXDDataItem GetDataItem(string name)
        {
            // Returns the first DataItem whose Name matches. Later duplicates are never returned.
            foreach (LXDElement item in _childList)
            {
                if (item as LXDDataItem != null && ((LXDDataItem)item).Name == name)
                {
                    return (LXDDataItem)item;
                }
            }
            return null;
        }

        /// <summary>
        /// Gibt alle TextItems des Geräts zurück.
        /// </summary>
        public ICollection<LXDNamedLocalizedElement> TextItems
        {
            get
            {
                // A new list is built on every call, in child order. Adding to it or removing from
                // it does not change the encoder's children.
                List<LXDNamedLocalizedElement> textItems = new List<LXDNamedLocalizedElement>();
                foreach (LXDElement item in _childList)
                {
                    LXDNamedLocalizedElement loc = item as LXDNamedLocalizedElement;
                    if (loc != null)
                        textItems.Add(loc);
                }
                return textItems;
            }
        }

        /// <summary>
        /// Gibt alle DataItems des Geräts zurück.
        /// </summary>
        public ICollection<LXDDataItem> DataItems
        {
            get
            {
                // A new list is built on every call, in child order. Changing it does not change
                // the children.
                List<LXDDataItem> dataItems = new List<LXDDataItem>();
                foreach (LXDElement item in _childList)
                {
                    LXDDataItem dataitem = item as LXDDataItem;
                    if (dataitem != null)
                        dataItems.Add(dataitem);
                }
                return dataItems;
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// EncoderId-Attribut
        /// </summary>
        public string EncoderId
        {
            get
            {
                // Unlike the adapter attributes, a missing EncoderId is returned as an empty
                // string, never null.
                return _attributes[LXD_ENCODERID] ?? string.Empty;
            }
            set
            {
                if (_attributes[LXD_ENCODERID] == null)
                {
                    _attributes.Add(LXD_ENCODERID, value);
                }
                else
                {
                    _attributes[LXD_ENCODERID] = value;
                }
            }
        }

        /// <summary>
        /// Movement-Attribut
        /// </summary>
        public KindOfMovement Movement
        {
            get
            {
                // Only the exact, case-sensitive value "linear" maps to Linear. A missing
                // attribute, an empty value, "Linear" or any other text all read as Rotative.
                string m = _attributes[LXD_MOVEMENT] ?? string.Empty;
                if (!String.IsNullOrEmpty(m) && m.Equals(LXD_LINEAR))
                    return KindOfMovement.Linear;

                return KindOfMovement.Rotative;
            }
            set
            {
                switch (value)
                {
                    case KindOfMovement.Linear:
                        // The attribute is always written through the indexer. The read side accepts only the
                        // lower-case constants.
                        _attributes[LXD_MOVEMENT] = LXD_LINEAR;
                        break;
                    case KindOfMovement.Rotative:
                        _attributes[LXD_MOVEMENT] = LXD_ROTATIVE;
                        break;
                    default:
                        // This branch is reached only for enum values other than Linear and
                        // Rotative. It then removes the attribute, so a later read returns
                        // Rotative.
                        if (_attributes[LXD_MOVEMENT] != null)
                        {
                            _attributes.Remove(LXD_MOVEMENT);
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
