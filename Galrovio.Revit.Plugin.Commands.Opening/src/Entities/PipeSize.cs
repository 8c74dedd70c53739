namespace Braletor.Galrovio.Revit.Plugin.Commands.Entities
{
    /// <summary>
    /// An entry of the pipe size table, in millimetres. Part of the persisted options, so it has
    /// a parameterless constructor and settable properties.
    /// </summary>
    public class PipeSize
    {
        public PipeSize()
        {
        }

        public PipeSize(double nominalDiameter, double outerDiameter)
        {
            NominalDiameter = nominalDiameter;
            OuterDiameter = outerDiameter;
        }

        public double NominalDiameter { get; set; }

        public double OuterDiameter { get; set; }
    }
}
