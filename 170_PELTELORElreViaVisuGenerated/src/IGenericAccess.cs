/*
 * Declares a single method that passes values in an untyped Hashtable, so neither keys nor value
 * types are checked at compile time.
 */
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IGenericAccess)]
    public interface IGenericAccess 
    {
        void SetValuesGeneric(Hashtable values);
    }
}
