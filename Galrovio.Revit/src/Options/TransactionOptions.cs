using Autodesk.Revit.DB;

namespace Braletor.Galrovio.Revit.Options
{
    /// <summary>
    /// The transaction's name and the preprocessor that sees its failures.
    /// </summary>
    public class TransactionOptions
    {
        public TransactionOptions(string name, IFailuresPreprocessor failuresPreprocessor)
        {
            Name = name;
            FailuresPreprocessor = failuresPreprocessor;
        }

        public string Name { get; }

        public IFailuresPreprocessor FailuresPreprocessor { get; }
    }
}
