namespace Braletor.Galrovio.Revit.Plugin.Commands.Options
{
    /// <summary>
    /// Passed to the slope provider together with each pipe.
    /// </summary>
    public enum SlopeDirections
    {
        /// <summary>
        /// 上坡
        /// </summary>
        SlopeUp,
        /// <summary>
        /// 下坡
        /// </summary>
        SlopeDown
    }
}
