/*
 * Converts radians to degrees by multiplying by 180/π, so π gives 180.
 */
namespace PeltaRia.Geometry
{
	public static class Radians
	{
		public static double ToDegrees( double value )
		{
			const double ratio = 57.295779513082323;
			return value * ratio;
		}
	}
}
