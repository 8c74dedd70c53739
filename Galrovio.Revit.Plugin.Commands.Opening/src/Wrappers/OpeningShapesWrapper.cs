/*
 * Wraps an OpeningShapes value so that ToString returns its Name() text wherever the object is
 * shown through its string form.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Wrappers
{
    using Enums;

    public class OpeningShapesWrapper
    {
        public OpeningShapesWrapper(OpeningShapes openingShape)
        {
            OpeningShape = openingShape;
        }

        public OpeningShapes OpeningShape { get; }

        public override string ToString() => OpeningShape.Name();
    }
}
