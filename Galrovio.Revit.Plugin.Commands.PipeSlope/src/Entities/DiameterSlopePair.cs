namespace Braletor.Galrovio.Revit.Plugin.Commands.Entities
{
    /// <summary>
    /// 管径（毫米）与坡度（百分比）的映射对
    /// </summary>
    public class DiameterSlopePair
    {
        public DiameterSlopePair(double diameter, double slope)
        {
            Diameter = diameter;
            Slope = slope;
        }

        public double Diameter { get; set; }

        public double Slope { get; set; }
    }
}
