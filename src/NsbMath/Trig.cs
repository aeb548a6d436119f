/*
 * Converts an angle from degrees to radians by multiplying by pi over 180.
 */
using System;

namespace NsbMath
{
    public static class Trig
    {
        public static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
