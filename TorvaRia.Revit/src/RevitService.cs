namespace TorvaRia.Revit
{
    using Autodesk.Revit.DB;
    using TorvaRia.Revit.Common;
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// The RevitService provides the interface to the host Revit application.
    /// </summary>
    public class RevitService : IRevitService
    {
        private Document _document;

        /// <summary>
        /// A constructor of a class
        /// </summary>
        /// <param name="document">Host Document object.</param>
        public RevitService(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// Exports a full model to the IFC format.
        /// </summary>
        /// <returns>Filepath to the exported file.</returns>
        public string ExportIfc()
        {
            // The IFC file is named after the model file and written straight into the temp
            // folder, so a later export of the same model replaces the earlier file. An unsaved
            // document has an empty PathName, which gives the bare name ".ifc".
            var exportedFile = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(_document.PathName) + ".ifc");
            // Revit's IFC export modifies the document, so it must run inside an open transaction.
            using (Transaction t = new Transaction(_document))
            {
                t.SetName("ifcexport");
                t.Start();
                _document.Export(Path.GetDirectoryName(exportedFile), Path.GetFileName(exportedFile), new IFCExportOptions());
                t.Commit();
            }

            return exportedFile;
        }

        /// <summary>
        /// Gets all of the view plans in the host model document.
        /// </summary>
        /// <returns>List of view plans.</returns>
        public IList<ViewPlanInfo> GetAllViewPlans()
        {
            var collector = new FilteredElementCollector(_document);
            // Only the filter matters here; the collector itself is enumerated below, so the
            // returned value is discarded.
            _ = collector.OfClass(typeof(View));

            var listPlans = new List<ViewPlanInfo>();
            foreach (var item in collector)
            {
                var view = item as View;
                // Templates and views that cannot be printed are skipped, since they cannot be
                // exported as images.
                if (view != null && view.CanBePrinted && !view.IsTemplate)
                {
                    var viewPlan = new ViewPlanInfo(item.Id.IntegerValue, item.Name);
                    // The Type is the runtime class name, such as ViewPlan or ViewSection, not the
                    // view family.
                    viewPlan.Type = item.GetType().Name;
                    var viewPlanElement = item as ViewPlan;
                    if (viewPlanElement != null)
                    {
                        // Only plan views carry a level; other views keep Level unset.
                        var level = viewPlanElement.get_Parameter(BuiltInParameter.PLAN_VIEW_LEVEL);

                        if (level != null)
                        {
                            viewPlan.Level = level.AsString();
                        }
                    }

                    // add to list
                    listPlans.Add(viewPlan);
                }
            }

            return listPlans;
        }

        /// <summary>
        /// Exports a specified view plan as an image.
        /// </summary>
        /// <param name="viewPlan">Info about the view plan.</param>
        /// <returns>File path to the export image.</returns>
        public string ExportViewPlan(ViewPlanInfo viewPlan)
        {
            var viewIds = new List<ElementId>();
            viewIds.Add(new ElementId(viewPlan.ElementId));

            // CreateDirectory does nothing if the folder already exists.
            _ = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "viewplans"));

            // define image export options
            var imageOptions = new ImageExportOptions()
            {
                ZoomType = ZoomFitType.Zoom,
                FilePath = Path.Combine(Path.GetTempPath(), "viewplans", Path.GetRandomFileName()),
                ShadowViewsFileType = ImageFileType.PNG,
                HLRandWFViewsFileType = ImageFileType.PNG,
                ImageResolution = ImageResolution.DPI_600,
                ExportRange = ExportRange.SetOfViews,
            };
            imageOptions.SetViewsAndSheets(viewIds);

            // Any export failure is reported to the caller as null instead of an exception.
            try
            {
                _document.ExportImage(imageOptions);
            }
            catch (Exception)
            {
                return null;
            }

            return imageOptions.FilePath;
        }
    }
}
