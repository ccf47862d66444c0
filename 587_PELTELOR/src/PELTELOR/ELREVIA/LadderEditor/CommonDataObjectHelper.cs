/*
 * Packs ladder elements or whole networks into Windows Forms data objects for clipboard and
 * drag-and-drop, and unpacks them again. The content is serialized to JSON with the environment's
 * serialization service. Loose elements are first wrapped in a Sequence, while networks are
 * serialized as a bare array. For the two drag-drop formats the JSON is wrapped in a transfer
 * object that also carries the GUID of the originating object. Any other format stores the plain
 * string. The extract methods must be called with the same format string that was used to create
 * the data, or they return empty arrays.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Serialization;


namespace PELTELOR.ELREVIA.LadderEditor
{
    internal static class CommonDataObjectHelper
    {
        /// <summary>
        /// Format names for the data object; the _NW variants carry networks instead of single
        /// elements, and each kind has a drag-drop and a clipboard form.
        /// </summary>
        private const string LDDragDropFormat = "LD_DragDropData";
        private const string LDDragDropFormat_NW = "LD_NW_DragDropData_NW";
        private const string LDCopyFormat = "LD_ClipBoardData";
        private const string LDCopyFormat_NW = "LD_ClipBoardData_NW";

        /// <summary>
        /// Only the exact element drag-drop format gets the GUID wrapper; any other format string,
        /// including the network ones, stores the raw JSON under that format name.
        /// </summary>
        public static IDataObject CreateDataObject(ILadderElement[] elements, string format, Guid owningObject)
        {
            ISerializationService serializationService = APEnvironment.CreateJsonSerializationService();
            var ldSeq = new Sequence(elements);
            string serialized = serializationService.Serialize(ldSeq);

            IDataObject dataObject;
            
            if (format == LDDragDropFormat)
            {
                var dataTransferObject = new LDDragDropDataTransferObject()
                {
                    Data = serialized,
                    OwningObjectGuid = owningObject
                };

                dataObject = new DataObject(format, dataTransferObject);
            }
            else
            {
                dataObject = new DataObject(format, serialized);
            }
            
            return dataObject;
        }

        /// <summary>
        /// The array is serialized as is, without a Sequence wrapper, so ExtractNWFromDataObject
        /// must deserialize it as Network[] rather than as a Sequence.
        /// </summary>
        public static IDataObject CreateDataObject(Network[] elements, string format, Guid owningObject)
        {
            ISerializationService serializationService = APEnvironment.CreateJsonSerializationService();
            string serialized = serializationService.Serialize(elements);

            IDataObject dataObject;
            
            if (format == LDDragDropFormat_NW)
            {
                var dataTransferObject = new LDDragDropDataTransferObject()
                {
                    Data = serialized,
                    OwningObjectGuid = owningObject
                };

                dataObject = new DataObject(format, dataTransferObject);
            }
            else
            {
                dataObject = new DataObject(format, serialized);
            }
            
            return dataObject;
        }

        /// <summary>
        /// Carries the serialized JSON together with the GUID of the object the drag started from,
        /// so the drop side can compare the two.
        /// </summary>
        internal class LDDragDropDataTransferObject
        {
            // This is required for reliable moving of positions. In some environments moving object within the
            // same instance of Ladder Editor might create (according to the OS) a different object

            internal Guid OwningObjectGuid { get; set; }

            internal string Data { get; set; }
        }

        /// <summary>
        /// A network clipboard payload takes priority regardless of the format argument: when it is
        /// present, only networks are returned and the element result is an empty array. Otherwise
        /// networkData is empty and elements are read with the given format. The owning GUID is
        /// discarded in both branches.
        /// </summary>
        public static ILadderElement[] ExtractFromDataObject(IDataObject dataObject, string format, out Network[] networkData)
        {
            if (dataObject.GetDataPresent(LDCopyFormat_NW))
            {
                networkData = ExtractNWFromDataObject(dataObject, LDCopyFormat_NW, out _);
                return Array.Empty<ILadderElement>();
            }

            networkData = Array.Empty<Network>();
            return ExtractElemFromDataObject(dataObject, format, out _);
        }

        /// <summary>
        /// Only the element drag-drop and element clipboard formats are recognised; any other
        /// format returns an empty array with owningObject left as Guid.Empty. The GUID is only
        /// filled in for drag-drop data.
        /// </summary>
        public static ILadderElement[] ExtractElemFromDataObject(IDataObject dataObject, string format, out Guid owningObject)
        {
            owningObject = Guid.Empty;
            var serService = APEnvironment.CreateJsonSerializationService();

            if (format == LDDragDropFormat)
            {
                // If the stored object is not a transfer object, the as-cast yields null and the
                // method falls through to an empty array.
                var dataTransferObject = dataObject?.GetData(format) as LDDragDropDataTransferObject;

                if (dataTransferObject?.Data != null)
                {
                    Sequence ldSeq = serService.Deserialize<Sequence>(dataTransferObject.Data);
                    owningObject = dataTransferObject.OwningObjectGuid;
                    return ldSeq.Elements;
                }
            }
            else if (format == LDCopyFormat)
            {
                object data = dataObject?.GetData(format);
                // Clipboard data is expected to be the raw JSON string written by
                // CreateDataObject; a non-string payload is passed on as null.
                Sequence ldSeq = serService.Deserialize<Sequence>(data as string);
                return ldSeq.Elements;
            }

            return Array.Empty<ILadderElement>();
        }

        /// <summary>
        /// Network counterpart of ExtractElemFromDataObject, using the _NW formats and
        /// deserializing a bare Network[].
        /// </summary>
        public static Network[] ExtractNWFromDataObject(IDataObject dataObject, string format, out Guid owningObject)
        {
            owningObject = Guid.Empty;
            var serService = APEnvironment.CreateJsonSerializationService();

            if (format == LDDragDropFormat_NW)
            {
                var dataTransferObject = dataObject?.GetData(format) as LDDragDropDataTransferObject;

                if (dataTransferObject?.Data != null)
                {
                    Network[] ldSeq = serService.Deserialize<Network[]>(dataTransferObject.Data!);
                    owningObject = dataTransferObject.OwningObjectGuid;
                    return ldSeq;
                }
            }
            else if (format == LDCopyFormat_NW)
            {
                object data = dataObject?.GetData(format);
                Network[] ldSeq = serService.Deserialize<Network[]>(data as string);
                return ldSeq;
            }

            return Array.Empty<Network>();
        }

    }
}
