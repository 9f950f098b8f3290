/*
 * Produces uniform and normally distributed random doubles from one Random shared by all
 * instances. Uniform draws scale NextDouble into a range. Normal draws use the polar rejection
 * form of Box-Muller, which makes two independent deviates per accepted pair: it returns one and
 * caches the other in the instance for the next call. The shared Random is guarded by locking on
 * itself, and the cache by a per-instance lock.
 */
using System;

namespace MathUtil
{
    public sealed class RandomNumberGenerator
    {
        /// <summary>
        /// Static, so every instance draws from one sequence; System.Random is not thread-safe,
        /// hence the lock in StandardUniformDeviate.
        /// </summary>
        static Random random = new Random();
        
        bool hasAnotherNormalDeviate;
        double otherNormalDeviate;

        /// <summary>
        /// Create standard uniform random numbers
        /// </summary>
        /// <returns></returns>
        public double StandardUniformDeviate()
        {
            lock (RandomNumberGenerator.random)
            {
                return RandomNumberGenerator.random.NextDouble();
            }
        }

        /// <summary>
        /// NextDouble lies in [0, 1), so the result lies in [min, max).
        /// </summary>
        public double UniformDeviate(double min, double max)
        {
            return (max - min) * StandardUniformDeviate() + min;
        }

        private object syncOtherNormalDeviate = new object();

        /// <summary>
        /// Create standard normal random numbers
        /// </summary>
        /// <remarks>thread-safe</remarks>
        /// <returns></returns>
        public double StandardNormalDeviate()  /// Box-Muller
        {
            double r, v1, v2, fac;

            lock (this.syncOtherNormalDeviate)
            {
                // Every second call returns the partner deviate cached by the previous call.
                if (this.hasAnotherNormalDeviate)
                {
                    this.hasAnotherNormalDeviate = false;
                    return this.otherNormalDeviate;
                }

                // Rejects pairs outside the unit disk or at its centre: r ≥ 1 breaks the transform
                // and r = 0 would take Log(0). About π/4 of pairs are accepted.
                do
                {
                    v1 = this.UniformDeviate(-1, 1);
                    v2 = this.UniformDeviate(-1, 1);
                    r = v1 * v1 + v2 * v2;
                } while (r >= 1 || r == 0);
                // Scales the accepted point so that v1·fac and v2·fac are two independent standard
                // normals.
                fac = System.Math.Sqrt(-2.0 * System.Math.Log(r) / r);

                this.hasAnotherNormalDeviate = true;
                this.otherNormalDeviate = v1 * fac;
                return v2 * fac;
			}
        }

        /// <remarks>thread-safe</remarks>
        /// <param name="mean"></param>
        /// <param name="stdev"></param>
        /// <returns></returns>
        public double NormalDeviate(double mean, double stdev)  /// 正規分布
        {
            // Shifts and scales a standard normal; a negative stdev mirrors it around the mean.
            return mean + stdev * this.StandardNormalDeviate();
        }
    }
}
