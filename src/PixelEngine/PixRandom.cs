/*
 * Seeded pseudo-random generator. Each Next or NextDouble call steps one shared uint seed by a
 * multiply and a modulo. The other methods build ranges, signs, Gaussian values, vectors, list
 * picks and shuffles on top of those two calls. Passing the same seed to SetSeed replays the same
 * sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
namespace PixelEngine
{
    /// <summary>
    /// Randome Number Generator.  Can set seed for repeatable results.
    /// </summary>
    public class PixRandom
    {
        private uint seed;
        public PixRandom()
        {
            RandomizeSeed();
        }

        public PixRandom(uint seed)
        {
            SetSeed(seed);
        }

        public void RandomizeSeed()
        {
            // Seeds from the clock's tick count, so two generators created on the same tick
            // produce the same sequence.
            seed = (uint)(DateTime.Now.Ticks % UInt32.MaxValue);
        }

        public void SetSeed(uint newSeed)
        {
            seed = newSeed;
        }

        public uint GetSeed()
        {
            return seed;
        }

        public float Next()
        {
            // The multiply is a uint operation, which in the default unchecked context wraps
            // modulo 2^32 before the % UInt32.MaxValue is applied. The seed then lies between 0
            // and UInt32.MaxValue - 1.
            seed = (seed * 16807U) % UInt32.MaxValue;
            return (float)seed / UInt32.MaxValue;
        }

        public double NextDouble()
        {
            seed = (seed * 16807U) % UInt32.MaxValue;
            return (seed / (double)UInt32.MaxValue);
        }

        public int Next(int maxValue)
        {
            // For a positive maxValue the result runs from 0 to maxValue - 1; for example,
            // NextDouble 0.999 with maxValue 6 gives 5.
            return (int)(NextDouble() * maxValue);
        }

        public float RandomBracket(float midPoint, float delta)
        {
            // Uniform between midPoint - delta and midPoint + delta.
            return midPoint - delta + Next() * delta * 2;
        }

        public float RandomBracket(float midPoint, float minDelta, float maxDelta)
        {
            // Picks a distance between minDelta and maxDelta, then picks a side. For example,
            // midPoint 10, minDelta 2 and maxDelta 4 give a value in 6 to 8 or in 12 to 14.
            float delta = minDelta + Next() * (maxDelta - minDelta);

            if (Next() < 0.5f) return midPoint + delta;
            return midPoint - delta;
        }

        public float Gaussian(float mean, float stdDev)
        {
            // Box–Muller transform. Taking 1 - Next() keeps u1 above 0 whenever Next is below 1,
            // so Math.Log gets a positive argument.
            float u1 = 1.0f - Next();
            float u2 = 1.0f - Next();
            float randStdNormal = (float)Math.Sqrt(-2.0 * Math.Log(u1)) * (float)Math.Sin(2.0 * Math.PI * u2);
            return mean + stdDev * randStdNormal;
        }

        public Vector2 RandomVector(float minLength, float maxLength)
        {
            float vectorLength = minLength + (Next() * (maxLength - minLength));
            return PixUtil.GetAngleUnitVector(Next() * MathHelper.TwoPi) * vectorLength;
        }

        /// <summary>
        /// Returns a random Vector3, with random direction and a length between minLength and maxLength.
        /// </summary>
        public Vector3 RandomVector3(float minLength, float maxLength)
        {
            float vectorLength = minLength + (Next() * (maxLength - minLength));

            // The direction comes from normalising a random point in the unit cube centred on the
            // origin.
            Vector3 vec = new Vector3(-0.5f) + new Vector3(Next(), Next(), Next());
            vec.Normalize();

            return vec * vectorLength;
        }

        public object GetRandomElement(IList list)
        {
            if (list == null || list.Count == 0)
                return null;

            return list[Next(list.Count)];
        }

        public T GetRandomElement<T>(IList<T> list) where T : class
        {
            if (list == null || list.Count == 0)
                return null;

            return list[Next(list.Count)];
        }

        /// <summary>
        /// Returns a random element from the list that passes the filter 
        /// </summary>
        public T GetRandomElement<T>(IEnumerable<T> list, Func<T, bool> filter) where T : class
        {
            // Enumerates list twice: first to count matches, then to walk to the chosen one. The
            // list must yield the same items both times, and filter must give the same answer for
            // each item.
            int numPassedFilter = 0;
            foreach (T element in list)
            {
                if (filter(element))
                    ++numPassedFilter;
            }

            if (numPassedFilter == 0)
                return null;

            int random = Next(numPassedFilter);
            foreach (T element in list)
            {
                if (filter(element))
                {
                    if (random == 0)
                        return element;
                    --random;
                }
            }

            return null;
        }

        /// <summary>
        /// Randomizes an IList
        /// </summary>
        /// <param name="list">The list you want to randomize</param>
        public void RandomizeList(IList list)
        {
            int n = list.Count;
            // Fisher–Yates shuffle: working from the end, each step swaps position n with a random
            // position from 0 to n.
            while (n > 1)
            {
                n--;
                int k = Next(n + 1);
                object value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
