/*
 * Contract for checking a text box's text, returning whether it passes.
 */
namespace Braletor.Galrovio.UI.Controls
{
    public interface ITextBoxInputValidator
    {
        bool Validate(string text);
    }
}
