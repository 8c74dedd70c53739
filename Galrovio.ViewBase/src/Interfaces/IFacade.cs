namespace Braletor.Galrovio.UI.Interfaces
{
    /// <summary>
    /// T is covariant, so an IFacade of a derived model can be used as an IFacade of its base.
    /// </summary>
    public interface IFacade<out T> where T : class
    {
        #region Properties

        /// <summary>
        /// Gets the facaded model.
        /// </summary>
        T Model { get; }

        #endregion
    }
}
