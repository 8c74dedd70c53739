/*
 * Orders version strings by converting them to double under the current culture, so "1.10" (1.1)
 * sorts below "1.9". Blank strings count as 0.0.
 */
using System;
using System.Collections.Generic;

namespace Braletor.Galrovio.Revit.Plugin
{
    internal class DefaultVersionComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (string.IsNullOrWhiteSpace(x)) x = "0.0";
            if (string.IsNullOrWhiteSpace(y)) y = "0.0";
            double d1;
            try
            {
                d1 = Convert.ToDouble(x);
            }
            catch (Exception)
            {
                // An unparsable x always ranks lower, even when y is unparsable too.
                return -1;
            }

            double d2;
            try
            {
                d2 = Convert.ToDouble(y);
            }
            catch (Exception)
            {
                return 1;
            }
            return d1.CompareTo(d2);
        }
    }
}
