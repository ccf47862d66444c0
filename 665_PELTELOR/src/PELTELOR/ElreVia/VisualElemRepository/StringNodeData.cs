using System;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// The DynamicArrayEntry class is used for internal persistency reasons only (type cannot be covered via type resolution)! 
    /// </summary>
    [TypeGuid("{07E7BE8B-636A-4C9D-A051-17FE2BB2288D}")]
    [StorageVersion("3.3.0.0")]
    class DynamicArrayEntry : GenericObject2
    {
        [DefaultSerialization("Instance")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        String _stInstance;
        [DefaultSerialization("Count")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        int _iCurrentCount;
        [DefaultSerialization("Type")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        String _stType;
    }
    
    /// <summary>
    /// The StringNode class is used for internal persistency reasons only (type cannot be covered via type resolution)! 
    /// </summary>
    [TypeGuid("{A86434BD-8965-4d7b-A87B-A2998BC3C984}")]
    [StorageVersion("3.3.0.0")]
    sealed class StringNode : GenericObject2
    {
        [DefaultSerialization("Path")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        String _stPath;
        /// <summary>
        /// Stored under the key "Text" although the field is an integer size. The key has to match
        /// the stored data as written.
        /// </summary>
        [DefaultSerialization("Text")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        int _iSize;
    }
    
    /// <summary>
    /// Legacy storage type. The "Text" and "Tooltip" keys stay mapped so that old data still
    /// parses, but their values are not kept.
    /// </summary>
    [TypeGuid("{D69B4C87-8F76-4834-BD40-73715B88AE57}")]
    [StorageVersion("3.3.0.0")]
    sealed class StringNodeData: GenericObject2
    {
        #region Old members - DO NOT OVERWRITE but use if reading; only used for enforced path for constant string settings; old code has it's own text and tooltip nodes which DO NOT depend on this
        #region Old members :: obsolete
        /// <summary>
        /// LEGACY PROPERTY SPEC.
        /// <para>Old 3.3 (FP1) storage does store manually merged path strings where the project is not yet reevaluated to get the actual node types.</para>
        /// <para>Old 3.3 (FP1) also did store the P which the node was initially in (later nodes should lookup till top level and may redirect).</para>
        /// <para>shall return an empty stirng if not given</para>
        /// </summary>
        [DefaultSerialization("Text")]
        [StorageVersion("3.3.0.0")]
        internal String TextNodePath
        {
            // The getter always yields an empty string and the setter discards what is read, so
            // stored text paths are read past and never retained.
            get { return string.Empty; }
            set { }
        }
        /// <summary>
        /// LEGACY PROPERTY SPEC.
        /// <para>Old 3.3 (FP1) storage does store manually merged path strings where the project is not yet reevaluated to get the actual node types.</para>
        /// <para>Old 3.3 (FP1) also did store the P which the node was initially in (later nodes should lookup till top level and may redirect).</para>
        /// <para>shall return an empty stirng if not given</para>
        /// </summary>
        [DefaultSerialization("Tooltip")]
        [StorageVersion("3.3.0.0")]
        internal String TooltipNodePath
        {
            // Same as TextNodePath: stored tooltip paths are read and dropped, and an empty string
            // is always returned.
            get { return string.Empty; }
            set { }
        }
        #endregion

        /// <summary>
        /// Unlike the array fields in the other types, this one has no initializer and stays null
        /// until it is assigned.
        /// </summary>
        [DefaultSerialization("StringNodes")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        ArrayList _alStringNodes;
        [DefaultSerialization("VariableName")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        String _stVarName;
        #endregion
    }
    
    /// <summary>
    /// The DynamicArrayInformation class is used for internal persistency reasons only (type cannot be covered via type resolution)! 
    /// </summary>
    [TypeGuid("{71E49860-8427-40B2-B03E-1992FC5ADE54}")]
    [StorageVersion("3.3.0.0")]
    class DynamicArrayInformation : GenericObject2
    {
        [DefaultSerialization("BaseType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        String _stBaseType;
        [DefaultSerialization("Expression")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        String _stExpression;
        [DefaultSerialization("DefaultSize")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        int _iDefaultSize;
    }

    [TypeGuid("{6AFE236A-C80F-4165-A66F-6A6A0A6EF048}")]
    [StorageVersion("3.3.0.0")]
    public class RepositoryDynamicArrayInformation : GenericObject2
    {
        /// <summary>
        /// This field has no DefaultDuplication attribute, unlike most of the fields in these
        /// storage types.
        /// </summary>
        [DefaultSerialization("TypeCountTable")]
        [StorageVersion("3.3.0.0")]
        Hashtable _htInfo = new Hashtable();
    }

}
