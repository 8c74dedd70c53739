namespace Braletor.Galrovio.Revit.Plugin.Commands.Options
{
    /// <summary>
    /// Values for the slope setting type, with uniform and covariant adjustment as the two choices.
    /// </summary>
    public enum SlopeSettingTypes
    {
        /// <summary>
        /// 统一调整
        /// </summary>
        Uniform,
        /// <summary>
        /// 协同调整
        /// </summary>
        Covariant
    }
}
