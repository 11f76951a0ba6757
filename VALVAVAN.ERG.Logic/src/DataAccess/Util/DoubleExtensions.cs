/*
 * Tests whether two doubles are equal, or differ by no more than an absolute tolerance that
 * defaults to 0.000001.
 */
using System;

namespace VALVAVAN.ERG.Logic.DataAccess.Util
{
    public static class DoubleExtensions
    {

        public static bool ApproximatelyEquals(this double self, double other, double accuracy = 0.000001)
        {
            // The exact check lets equal infinities match, because their difference is NaN and
            // would fail the tolerance test.
            return self == other || Math.Abs(self - other) <= accuracy;
        }
    }
}
