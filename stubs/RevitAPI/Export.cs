// Stand-in for Revit's API (not Autodesk's code): the export options that the add-in sets.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum ZoomFitType { FitToPage, Zoom }

    public enum ImageFileType { BMP, JPEGLossless, PNG, TIFF }

    public enum ImageResolution { DPI_72, DPI_150, DPI_300, DPI_600 }

    public enum ExportRange { CurrentView, VisibleRegionOfCurrentView, SetOfViews }

    /// <summary>
    /// Empty in this stub, unlike Revit's class, which holds IFC settings; the stub's Export
    /// ignores it.
    /// </summary>
    public class IFCExportOptions
    {
    }

    public class ImageExportOptions
    {
        public ZoomFitType ZoomType { get; set; }
        public string FilePath { get; set; }
        public ImageFileType ShadowViewsFileType { get; set; }
        public ImageFileType HLRandWFViewsFileType { get; set; }
        public ImageResolution ImageResolution { get; set; }
        public ExportRange ExportRange { get; set; }

        internal IList<ElementId> ViewIds { get; private set; } = new List<ElementId>();

        public void SetViewsAndSheets(IList<ElementId> viewIds)
        {
            ViewIds = viewIds;
        }
    }
}
