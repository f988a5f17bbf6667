/*
 * Keeps a window of the last SampleCount samples, which starts filled with zeros, and updates the
 * mean in constant time. Each new sample replaces the oldest one, and the average is adjusted by
 * their difference divided by the window size. Early averages are therefore pulled toward zero:
 * with a window of 4, a first sample of 8 gives 2.
 */
using System.Collections.Generic;
using System;

namespace PeltaRia
{
	public class MovingAverage
	{
		private int sampleCount;
		private LinkedList<double> samples;
		private double lastAverage;

		public int SampleCount
		{
			get { return this.sampleCount; }
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException("value");

				// Assigning a different size refills the window with zeros and resets the average.
				// Assigning the same size keeps the current samples.
				if (value != this.sampleCount)
				{
					this.sampleCount = value;
					this.samples.Clear();
					for (int i = 0; i < this.sampleCount; i++)
					{
						this.samples.AddLast(0d);
					}
					this.lastAverage = 0d;
				}
			}
		}

		public MovingAverage(int sampleCount)
		{
			this.samples = new LinkedList<double>();
			this.SampleCount = sampleCount;
		}

		public double UpdateAverage(double newSample)
		{
			LinkedListNode<Double> node = this.samples.First;
			double oldSample = node.Value;
			// The removed node is reused for the new sample, so the list always holds exactly
			// SampleCount nodes.
			this.samples.RemoveFirst();

			node.Value = newSample;
			this.samples.AddLast(node);

			double average = this.lastAverage - (oldSample / this.sampleCount) + (newSample / this.sampleCount);
			this.lastAverage = average;

			return average;
		}
	}
}
