/*
 * Wraps degree angles into 0 up to 360 and converts degrees to radians via pi/180.
 */
namespace PeltaRia.Geometry
{
	public static class Degrees
	{
		public static double NormalizeAngle( double value )
		{
			value %= 360;
			// % keeps the dividend's sign, so -30 stays -30 and is shifted to 330.
			if ( value < 0 )value += 360;
			return value;
		}

		public static double ToRadians( double value )
		{
			const double ratio =  0.017453292519943295;
			return value * ratio;
		}
	}
}
