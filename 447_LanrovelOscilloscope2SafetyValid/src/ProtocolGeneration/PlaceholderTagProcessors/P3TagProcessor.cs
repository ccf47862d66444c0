/*
 * Replaces a P3 placeholder in a Word document with one of two embedded images, chosen by a
 * boolean condition. ProcessTag parses the tag and resolves the condition from device data or from
 * a named safety function or safety test. It then picks the true-image or false-image name from
 * the tag, and AddImage writes that resource into a new image part and inserts an inline drawing
 * right after the placeholder text in its run. If no image name results or the insertion fails,
 * the placeholder's parent element is removed. On success only the placeholder text is removed, so
 * the drawing stays in the run.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Pictures;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Text = DocumentFormat.OpenXml.Wordprocessing.Text;
using Run = DocumentFormat.OpenXml.Wordprocessing.Run;
using Drawing = DocumentFormat.OpenXml.Wordprocessing.Drawing;
using Image = System.Drawing.Image;
using Size = System.Drawing.Size;
using Picture = DocumentFormat.OpenXml.Drawing.Pictures.Picture;
using Graphic = DocumentFormat.OpenXml.Drawing.Graphic;
using BlipFill = DocumentFormat.OpenXml.Drawing.Pictures.BlipFill;
using ShapeProperties = DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties;
using NonVisualPictureProperties = DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureProperties;
using NonVisualDrawingProperties = DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties;
using NonVisualPictureDrawingProperties = DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureDrawingProperties;
using GraphicData = DocumentFormat.OpenXml.Drawing.GraphicData;

namespace Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors
{
    /// <summary>
    /// Handles P3 tags using the protocolGenerationArguments and lookup helpers inherited from
    /// TagProcessor.
    /// </summary>
    internal class P3TagProcessor : TagProcessor
    {
        internal P3TagProcessor(ProtocolGenerationArguments protocolGenerationArguments, Dictionary<string, string> additionalInputs) : base(protocolGenerationArguments, additionalInputs)
        {
        }

        internal override void ProcessTag(Text placeholder, WordprocessingDocument wordProcessingDocument)
        {
            // Null covers several cases: an unknown object key, a path with too few segments, an
            // unparsable device value, an unmatched function property, or a tag with no image slot
            // for the branch taken.
            string imageName = GetImageNameFromPlaceholderBasedOnCondition(placeholder.Text);
            if (imageName == null)
            {
                // remove the element holding the placeholder tag
                placeholder?.Parent?.Remove();
                return;
            }

            // AddImage returns false when there is no main document part, when the resource stream
            // is missing, or when the placeholder's parent is not a Run.
            if (AddImage(imageName, placeholder, wordProcessingDocument) == false)
            {
                placeholder?.Parent?.Remove();
                return;
            }
            // Only the Text is removed here, so the run survives and keeps the drawing that was
            // inserted after the text.
            placeholder.Remove();
        }

        /// <summary> Structure of the placeholder is :P3;objectname_objectpath.property;<pathofimagewhenconditionistrue>;<pathofimagewhenconditionisfalse> </summary>
        /// <remarks> example :P3;DeviceData.IOExOption.EBA_IOEx_Safety_PresenceStatus;<true_image>;<false_image></remarks>
        private string GetImageNameFromPlaceholderBasedOnCondition(string placeholderTag)
        {
            // remove the braces and extra ' ' from end and beginning and then split
            var slices = placeholderTag.Replace("{", string.Empty).Replace("}", string.Empty)
                                        .Trim().Split(';');
            // reading property <object name>.<property name>
            var propertyPath = slices[1].Split('.');
            // A path with a single segment, such as "DeviceData" with no dot, resolves to no
            // image.
            if (propertyPath.Length < 2)
            {
                return null;
            }

            string referenceObjectKey = propertyPath[0];
            switch (referenceObjectKey)
            {
                case "DeviceData":
                    // Only propertyPath[1] is passed to the lookup, so further segments are
                    // ignored for DeviceData. The value must parse with bool.TryParse as "true" or
                    // "false" in any letter case; anything else falls to break and returns null.
                    if (bool.TryParse(GetElementValueFromDoc(protocolGenerationArguments.DeviceData, propertyPath[1]), out bool value))
                    {
                        return GetImageNameBasedOnBoolValue(value, slices);
                    }
                    break;
                case "FunctionData":                    
                    var functionName = propertyPath[1];
                    var safetyFunction = GetSafetyFunctionByName(functionName);
                    // A FunctionData tag needs a third path segment naming the property. With only
                    // two path segments the tag resolves to no image.
                    if (propertyPath.Length < 3)
                    {
                        break;
                    }
                    // IsUsed is answered from the function itself, before any test is looked up.
                    // If the function is not found, "IsUsed" reaches the test switch below,
                    // matches no case and yields null.
                    if (safetyFunction != null && propertyPath[2] == "IsUsed")
                    {
                        return GetImageNameBasedOnBoolValue(safetyFunction.IsUsed, slices);
                    }
                    var safetyTest = GetSafetyTestByName(functionName);
                    // Test-based properties are evaluated only when a test exists and
                    // IsTestAvailable is true. An unrecognised third segment matches no case and
                    // yields null.
                    if (safetyTest != null && safetyTest.IsTestAvailable)
                    {
                        switch (propertyPath[2])
                        {
                            case "NotValidatedYet": 
                                return GetImageNameBasedOnBoolValue(safetyTest.IsTestNotValidatedYet, slices);
                            case "Passed": 
                                return GetImageNameBasedOnBoolValue(safetyTest.TestStatus == TestStatus.Passed, slices);
                            case "Failed": 
                                return GetImageNameBasedOnBoolValue(safetyTest.TestStatus == TestStatus.Failed, slices);
                            case "MustBeValidated":
                                // MustBeValidated is read through the test's own SafetyFunction,
                                // not the safetyFunction looked up above.
                                return GetImageNameBasedOnBoolValue(safetyTest.SafetyFunction.MustBeValidated, slices);
                        }
                    }
                    
                    break;

                // Object keys other than DeviceData and FunctionData produce no image.
                default: return null;
            }
            return null;
        }

        /// <summary>
        /// tagParts is the whole split tag: [0] is the tag name, [1] the property path, [2] the
        /// true image and [3] the false image. For example, "P3;X.Y;a.png" with a false value has
        /// length 3, which is below 4, so the method returns null. Trim strips spaces that surround
        /// the image names.
        /// </summary>
        private static string GetImageNameBasedOnBoolValue(bool value, string[] tagParts)
        {
            if (value && tagParts.Length >= 3)
            {
                return tagParts[2].Trim();
            }
            else if (!value && tagParts.Length >= 4)
            {
                return tagParts[3].Trim();
            }
            return null;
        }

        #region Adding Image        

        private bool AddImage(string imageName, Text placeholderNode, WordprocessingDocument wordprocessingDocument, bool useFullA4size = false)
        {
            if (wordprocessingDocument?.MainDocumentPart is MainDocumentPart mainDocumentPart)
            {
                // The new part's relationship id is later written into the blip, which links the
                // drawing to this image data.
                ImagePart imagePart = mainDocumentPart.AddImagePart(ImagePartType.Png);

                Image image;
                using (Stream imgStream = EmbeddedResourceManger.GetImageStream(imageName))
                {
                    if (imgStream == null)
                    {
                        return false;
                    }
                    imagePart.FeedData(imgStream);
                    // FeedData consumes the stream. Rewinding lets Image.FromStream decode it from
                    // the start, which is needed only to get the pixel size used for the drawing's
                    // extent.
                    imgStream.Position = 0;
                    image = Image.FromStream(imgStream);
                }

                OpenXmlElement opxel = placeholderNode.Parent;
                // A drawing is inserted only when the placeholder's direct parent is a Run.
                // Otherwise the method falls through and returns false, and ProcessTag then
                // removes the parent.
                if (opxel is Run)
                {
                    Size imageSize = image.Size;
                    string sId = mainDocumentPart.GetIdOfPart(imagePart);
                    // The relationship id also serves as the drawing's name.
                    Drawing imageElement = GetImageElement(sId, sId, imageSize);
                    // InsertAfter puts the drawing immediately after the placeholder text inside
                    // the same run, so the image appears where the tag was.
                    Drawing drawingResult = opxel.InsertAfter(imageElement, placeholderNode);
                    image.Dispose();
                    return drawingResult != null;
                }
            }
            return false;
        }

        private DocumentFormat.OpenXml.Wordprocessing.Drawing GetImageElement(string relationshipId, string imageName, Size size)
        {
            // Pixel sizes are converted to EMUs at 9525 per pixel, which is 914400 EMU per inch
            // divided by 96 DPI. For example, a 200x100 image becomes 1,905,000 x 952,500 EMU. The
            // image's own resolution metadata is not used.
            Int64Value width = size.Width * 9525;
            Int64Value height = size.Height * 9525;
            return new DocumentFormat.OpenXml.Wordprocessing.Drawing(
                new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline()
                {
                    DistanceFromTop = 0U,
                    DistanceFromBottom = 0U,
                    DistanceFromLeft = 0U,
                    DistanceFromRight = 0U,
                    EditId = "50D07946",
                    Extent = new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent() { Cx = width, Cy = height },
                    EffectExtent = new DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent() { LeftEdge = 0L, TopEdge = 0L, RightEdge = 0L, BottomEdge = 0L },
                    DocProperties = new DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties() { Id = 1U, Name = imageName },
                    NonVisualGraphicFrameDrawingProperties = new DocumentFormat.OpenXml.Drawing.Wordprocessing.NonVisualGraphicFrameDrawingProperties(new GraphicFrameLocks() { NoChangeAspect = true }),
                    Graphic = new Graphic(
                        new GraphicData(
                            new Picture(
                                new NonVisualPictureProperties(
                                    new NonVisualDrawingProperties() { Id = 0U, Name = imageName },
                                    new NonVisualPictureDrawingProperties()),
                                new BlipFill(
                                    new Blip(
                                        new BlipExtensionList(
                                            new BlipExtension() { Uri = "{28A0092B-C50C-407E-A947-70E740481C1C}" })
                                    )
                                    {
                                        // Embed holds the relationship id from AddImage, which
                                        // ties this blip to the image part that holds the PNG
                                        // bytes.
                                        Embed = relationshipId,
                                        CompressionState = BlipCompressionValues.Print
                                    },
                                    new Stretch(
                                        new FillRectangle())),
                                new ShapeProperties(
                                    new Transform2D(
                                        new Offset() { X = 0L, Y = 0L },
                                        new Extents() { Cx = width, Cy = height }),
                                    new PresetGeometry(
                                        new AdjustValueList()
                                    )
                                    { Preset = ShapeTypeValues.Rectangle })
                            )
                        )
                        { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }
                    )
                }
            );
        }

        #endregion
    }

}
