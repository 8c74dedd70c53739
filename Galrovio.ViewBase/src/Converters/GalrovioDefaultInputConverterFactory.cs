using System;
using System.Windows.Data;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.Converters
{
    /// <summary>
    /// No property type needs converting by default, so every value passes
    /// through GalrovioInputConverter unchanged.
    /// </summary>
    public class GalrovioDefaultInputConverterFactory : IGalrovioConverterFactory
    {
        private GalrovioDefaultInputConverterFactory()
        {
        }

        public static GalrovioDefaultInputConverterFactory Factory { get; } = new GalrovioDefaultInputConverterFactory();

        public IValueConverter GetConverter(Type type)
        {
            return null;
        }
    }
}
