/*
 * Persisted lower and upper bounds for a recipe variable, kept as text together with the type
 * class they apply to. RecipeVariable fills them from subrange borders and keeps Type in step with
 * its own type class. The bounds are stored without parsing or range checks.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LogicObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    [TypeGuid("{27F9AF88-23E7-4A13-82AA-C97C4E06A71A}")]
    [StorageVersion("3.3.0.0")]
    public class RecipeVariableBoundaries : GenericObject2, IRecipeVariableBoundaries
    {
        #region Fields

        [DefaultSerialization("Type")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        TypeClass _type;

        /// <summary>
        /// Null means no bound was set; subrange handling can also store an empty string for one
        /// side.
        /// </summary>
        [DefaultSerialization("LowerBound")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _lowerBound = null;

        [DefaultSerialization("UpperBound")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _upperBound = null;

        #endregion
        #region ctor
        /// <summary>
        /// Used when bounds are created for a known type; the parameterless constructor leaves the
        /// type at its default value.
        /// </summary>
        public RecipeVariableBoundaries(TypeClass tc)
        {
            _type = tc;
        }

        // Only for Serialization
        public RecipeVariableBoundaries()
        {
        }
        #endregion

        #region IRecipeVariableBoundaries

        public string UpperBound
        {
            get
            {
                return _upperBound;
            }
            set
            {
                _upperBound = value;
            }
        }

        public string LowerBound
        {
            get
            {
                return _lowerBound;
            }
            set
            {
                _lowerBound = value;
            }
        }

        public TypeClass Type
        {
            get { return _type; }
            set { _type = value; }
        }

        #endregion
    }
}
