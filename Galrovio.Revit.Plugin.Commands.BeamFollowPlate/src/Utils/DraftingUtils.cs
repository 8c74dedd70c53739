using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Utils
{
    /// <summary>
    /// Draws lines into the model as generic-model shapes, to look at the follow computation.
    /// </summary>
    internal static class DraftingUtils
    {
        public static void DrawModelLine(Document document, XYZ start, XYZ end)
        {
            if (start.DistanceTo(end) > 0.01)
            {
                DrawModelLine(document, Line.CreateBound(start, end));
            }
        }

        public static void DrawModelLine(Document document, Line line)
        {
            DirectShape.CreateElement(document, new ElementId(BuiltInCategory.OST_GenericModel))
                .SetShape(new List<GeometryObject> { line });
        }

        /// <summary>
        /// With <paramref name="withTransaction"/> the lines are drawn in a transaction of their own.
        /// </summary>
        public static void DrawModelLines(Document document, IEnumerable<Line> lines, bool withTransaction)
        {
            var lineList = lines?.Where(line => line != null).ToList() ?? new List<Line>();
            if (!withTransaction)
            {
                lineList.ForEach(line => DrawModelLine(document, line));
                return;
            }

            using (var transaction = new Transaction(document, "Draft lines"))
            {
                transaction.Start();
                lineList.ForEach(line => DrawModelLine(document, line));
                transaction.Commit();
            }
        }
    }
}
