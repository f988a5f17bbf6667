/*
 * An immutable double-precision 3D vector. Its components are read-only after construction, and
 * ToString formats them with the current culture.
 */
using System;

namespace PeltaRia.Geometry
{
	
	public struct Vector3
	{
		private double x;
		private double y;
		private double z;

		public double X
		{
			get
			{
				return this.x;
			}
		}
		
		public double Y
		{
			get
			{
				return this.y;
			}
		}
		
		public double Z
		{
			get
			{
				return this.z;
			}
		}

		public Vector3(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public override string ToString()
		{
			return String.Format(null, "{0}, {1}, {2}", this.x, this.y, this.z);
		}
	}
}
