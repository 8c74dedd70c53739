using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions
{
    /// <summary>
    /// UIDocument 的扩展方法类。
    /// </summary>
    internal static class UIDocumentExtensions
    {
        /// <summary>
        /// 高亮显示图元列表。
        /// </summary>
        /// <param name="uiDocument">用户界面表现。</param>
        /// <param name="elementIds">图元列表。</param>
        /// <param name="settings">覆盖设置。</param>
        public static void Highlight(this UIDocument uiDocument, List<Element> elementIds,
            OverrideGraphicSettings settings = null)
        {
            // Each element gets its own overrides and its own refresh of the active view.
            elementIds.ForEach(element => Highlight(uiDocument, element, settings));
        }

        /// <summary>
        /// 高亮显示图元。
        /// </summary>
        /// <param name="uiDocument">用户界面表现。</param>
        /// <param name="element">图元。</param>
        /// <param name="settings">覆盖设置。</param>
        public static void Highlight(this UIDocument uiDocument, Element element, OverrideGraphicSettings settings = null)
        {
            var document = uiDocument.Document;
            // Without settings, the element's current overrides in the active view are extended
            // with 50% surface transparency, blue fill and lines, and the document's solid fill pattern.
            settings = settings ?? document.ActiveView
                           .GetElementOverrides(element.Id)
                           .SetSurfaceTransparency(50)
                           .SetProjectionFillColor(new Color(0, 0, 255))
                           .SetProjectionFillPatternId(new FilteredElementCollector(document)
                               .OfClass(typeof(FillPatternElement))
                               .Cast<FillPatternElement>()
                               .FirstOrDefault(p => p.GetFillPattern().IsSolidFill)?.Id ?? ElementId.InvalidElementId)
                           .SetProjectionLineColor(new Color(0, 0, 255));
            element.SetOverrides(settings);
            uiDocument.RefreshActiveView();
        }

        /// <summary>
        /// 放大镜头指定范围。
        /// </summary>
        /// <param name="uiDocument">用户界面表现。</param>
        /// <param name="corners">角点列表。</param>
        public static void Zoom(this UIDocument uiDocument, List<XYZ> corners)
        {
            // Only the open view that matches the active view is zoomed; if none matches, nothing
            // happens. The list needs at least two points, and the first two are used as opposite
            // corners.
            uiDocument.GetOpenUIViews()
                .FirstOrDefault(uv => uv.ViewId.Equals(uiDocument.ActiveView.Id))
                ?.ZoomAndCenterRectangle(corners[0], corners[1]);
        }
    }
}
