/*
 * Lets code tell a command to raise CanExecuteChanged on demand. DelegateCommand implements it.
 */
namespace Braletor.Galrovio.UI.Interfaces
{
    public interface IRaiseCanExecuteChanged
    {
        void RaiseCanExecuteChanged();
    }
}
