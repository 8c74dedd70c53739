/*
 * Asynchronous validation contract yielding a pass flag paired with a string.
 */
using System;
using System.Threading.Tasks;

namespace Braletor.Galrovio.UI.Interfaces
{
    public interface IInputValidator
    {
        Task<Tuple<bool, string>> Validate();
    }
}
