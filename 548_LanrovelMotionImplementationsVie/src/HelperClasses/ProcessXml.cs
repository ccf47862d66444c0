/*
 * Reads two XML files with LINQ to XML. CreateMap turns Curves, Curve, Views, View, Categories,
 * Category and SupportedModelTypeKey elements into linked rows of a ViewMapDataSet. It adds each
 * parent row first, so that its generated key can be copied into the child rows that follow.
 * CreateImageList collects Image elements that carry both Path and Index attributes into an
 * ImageList. Both methods log an XmlException at Fatal level and then return their still-empty
 * result; other exceptions reach the caller.
 */
namespace Lanrovel.Motion.Implementations.View.HelperClasses
{
    #region #using Directives
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    
    using Entities;

    using NLog;

    #endregion

    /// <summary>
    /// Processes the XML files describing curves, views and images and returns data structures
    /// built from them.
    /// </summary>
    public static class ProcessXml
    {
        #region Fields
        #region Private fields
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion
        #endregion

        #region Methods
        #region Public methods
        #region Interface
        /// <summary>
        /// Each element kind is matched with Descendants, so it is found at any depth below its
        /// container, not only as a direct child. Each parent row is added before its child query
        /// is enumerated, and the key copying depends on that order.
        /// </summary>
        public static ViewMapDataSet CreateMap(string fileName)
        {
            var viewMap = new ViewMapDataSet();

            try
            {
                // A malformed document throws XmlException here, before any row exists, so the
                // catch returns an empty dataset. A missing file raises a different exception,
                // which is not caught.
                var xDoc = XDocument.Load(fileName);

                var items =
                    from curves in xDoc.Descendants("Curves")
                    select curves;

                foreach (var curves in items)
                {
                    // Each Curves element gets its own auto-numbered Curves row, and its Curve
                    // rows then receive that Curves_Id.
                    var curvesRow = viewMap.Curves.AddCurvesRow();

                    // The ModelTypeKey attribute is read twice: once parsed as an integer in the
                    // current culture to choose a description, and once kept as the raw string. A
                    // missing attribute throws NullReferenceException and a non-numeric value
                    // throws FormatException; neither is caught. Example: ModelTypeKey 12 yields
                    // CurveStrings.QuadraticParabola and the key string 12.
                    var curve =
                        from curvesElement in curves.Descendants("Curve")
                        select new
                                    {
                                        Description =
                                            GetDescription(
                                                Int32.Parse(
                                                    curvesElement.Attribute("ModelTypeKey").Value,
                                                    CultureInfo.CurrentCulture)),
                                        ModelTypeKey = curvesElement.Attribute("ModelTypeKey").Value
                                    };

                    // ToList runs the lazy query before any row is added, so a parse failure stops
                    // the loop before any Curve row for that Curves element exists.
                    curve.ToList().ForEach(c => viewMap.Curve.AddCurveRow(c.Description, c.ModelTypeKey, curvesRow));
                }
                // Get the Views node
                var viewsNodes =
                    from views in xDoc.Descendants("Views")
                    select views;

                foreach (var views in viewsNodes)
                {
                    var viewsRow = viewMap.Views.AddViewsRow();
                    // Get the <View> nodes.
                    var viewNodes =
                        from view in views.Descendants("View")
                        select new
                                    {
                                        view,
                                        ViewName =
                                            view.Attribute("Name").Value
                                    };

                    // Get the categories for each view.
                    foreach (var viewNode in viewNodes)
                    {
                        // A View without a Name attribute throws NullReferenceException when the
                        // view query is enumerated.
                        var viewRow = viewMap.View.AddViewRow(viewNode.ViewName, viewsRow);

                        var categoriesNodes = from categories in viewNode.view.Descendants("Categories")
                                              select categories;

                        foreach (var categoriesNode in categoriesNodes)
                        {
                            // AddCategoriesRow copies the view row's column at index 1 into
                            // View_Id.
                            var modeCategoriesRow = viewMap.Categories.AddCategoriesRow(viewRow);

                            var categoryNodes = from category in categoriesNode.Descendants("Category")
                                                select category;

                            foreach (var categoryNode in categoryNodes)
                            {
                                // A Category without a Name attribute is stored with an empty name
                                // instead of failing.
                                var categoryName = categoryNode.Attribute("Name") == null
                                                       ? String.Empty
                                                       : categoryNode.Attribute("Name").Value;

                                var modeCategoryRow = viewMap.Category.AddCategoryRow(categoryName, modeCategoriesRow);

                                var drawModeNodes = from validModes in categoryNode.Descendants("SupportedModelTypeKey")
                                                    select validModes;

                                // Each SupportedModelTypeKey takes its Category_Id from column 1
                                // of the category row just added. Example: the first Category in
                                // the file gets Category_Id 0, so all of its supported keys are
                                // stored with Category_Id 0.
                                drawModeNodes.ToList().ForEach(validMode => viewMap.SupportedModelTypeKey.AddSupportedDrawModeRow(validMode.Attribute("ModelTypeKey").Value,
                                                                                                        modeCategoryRow));
                            }
                        }
                    }
                }
            }
            catch (XmlException ex)
            {
                Logger.Fatal("Invalid Shapes.xml", ex);
            }
            return viewMap;
        }

        /// <summary>
        /// Maps an integer model key to its CurveStrings text. The cases are independent, so their
        /// order does not matter, and any key not listed, such as 1, returns String.Empty.
        /// </summary>
        private static string GetDescription(int modelKey)
        {
            switch (modelKey)
            {
                case 2:
                    return CurveStrings.StraightLine;
                case 12:
                    return CurveStrings.QuadraticParabola;
                case 3:
                    return CurveStrings.Polynomial2;
                case 4:
                    return CurveStrings.Polynomial3;
                case 5:
                    return CurveStrings.Polynomial5;
                case 7:
                    return CurveStrings.Polynomial7;
                case 10:
                    return CurveStrings.SimpleSine;
                case 11:
                    return CurveStrings.Tappet;
                case 13:
                    return CurveStrings.SlopedSine;
                case 14:
                    return CurveStrings.ModifiedSineVV;
                case 15:
                    return CurveStrings.ModifiedAccelerationTrapezoidDD;
                case 16:
                    return CurveStrings.Interpolation;
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Document order is kept, and elements missing either attribute are skipped without an
        /// error. Example: an Image element with Path a.png and Index 3 is added, while one with
        /// only a Path is not.
        /// </summary>
        public static ImageList CreateImageList(string fileName)
        {
            var imageCollection = new ImageList();

            try
            {
                var xDoc = XDocument.Load(fileName);

                // Get the Image Node
                var queryPath = from image in xDoc.Descendants("Image")
                                select new
                                {
                                    image,
                                    pathAttribute = image.Attribute("Path")
                                };

                // Drops Image elements without a Path attribute and pairs the rest with their
                // Index attribute, which may still be null.
                var queryIndex = from c in queryPath
                                 where c.pathAttribute != null
                                 select new
                                 {
                                     c,
                                     indexAttribute = c.image.Attribute("Index")
                                 };


                // Drops entries without an Index, then copies both attribute values as strings
                // into new ImageListImage items.
                queryIndex.Where(c => c.indexAttribute != null)
                          .Select(c => new
                                           {
                                               Path = c.c.pathAttribute.Value, Index = c.indexAttribute.Value
                                           }).ToList().ForEach(image =>
                                                              imageCollection.Items.Add(new ImageListImage
                                                                                            {
                                                                                                Path = image.Path,
                                                                                                Index = image.Index
                                                                                            }));
            }
            catch (XmlException ex)
            {
                Logger.Fatal("Invalid Images.xml", ex);
            }
            return imageCollection;
        }
        #endregion
        #endregion
        #endregion
    }
}
