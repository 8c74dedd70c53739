/*
 * Rounds a number up to the next multiple of a unit step.
 */
using System;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions
{
    internal static class DoubleExtensions
    {
        /// <summary>
        /// 2.31 with unit 0.5 gives quotient 4.62, ceiling 5, result 2.5; rounding the quotient to
        /// nine places first keeps float noise from pushing an exact multiple up a step; a zero
        /// unit throws.
        /// </summary>
        public static double RoundTo(this double doubleNumber, double unitNumber) => Math.Abs(unitNumber) > double.Epsilon
                                                                                        ? Math.Ceiling(Math.Round(doubleNumber / unitNumber, 9)) * unitNumber
                                                                                        : throw new ArgumentException();
    }
}
