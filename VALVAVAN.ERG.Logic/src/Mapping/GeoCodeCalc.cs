/*
 * Static helpers convert between degrees and radians, and a constant gives the Earth radius in
 * kilometres for distance maths.
 */
namespace VALVAVAN.ERG.Logic.Mapping
{
    public class GeoCodeCalc
    {
        public static double EARTH_RADIUS_IN_KILOMETERS = 6371.0088; 
  
        public static double ToDegrees(double radians)
        {
            return radians * 180 / System.Math.PI;
        }

        public static double ToRadian(double degrees)
        {
            return degrees * (System.Math.PI / 180);
        }

        /// <summary>
        /// The sign follows argument order: DiffRadian(10, 30) is about 0.349, and swapping the
        /// arguments makes it negative.
        /// </summary>
        public static double DiffRadian(double first, double second)
        {
            return ToRadian(second) - ToRadian(first);
        }
    }
}
