/*
 * Draws integers and doubles from one shared cryptographic random number generator by filling a
 * byte buffer of the target size and reinterpreting its bits.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Calbedex.Shared.Util {
    public static class RandomGenerator {
        static readonly RandomNumberGenerator generator;
        static RandomGenerator() {
            generator = RandomNumberGenerator.Create();
        }
        public static int GetNext() {
            byte[] bits = new byte[4];
            generator.GetBytes(bits);
            // All 32 bits are random, so the result spans the whole int range, negatives included.
            return BitConverter.ToInt32(bits, 0);
        }
        public static UInt32 GetNextUnsigned() {
            byte[] bits = new byte[4];
            generator.GetBytes(bits);
            return BitConverter.ToUInt32(bits, 0);
        }
        public static long GetNextLong() {
            byte[] bits = new byte[8];
            generator.GetBytes(bits);
            return BitConverter.ToInt64(bits, 0);
        }
        public static UInt64 GetNextLongUnsigned() {
            byte[] bits = new byte[8];
            generator.GetBytes(bits);
            return BitConverter.ToUInt64(bits, 0);
        }
        public static double GetNextDouble() {
            byte[] bits = new byte[8];
            generator.GetBytes(bits);
            // Keeps the top 53 random bits and divides by 2^53, giving a value from 0 up to (2^53
            // − 1)/2^53, never 1.0.
            UInt64 val = BitConverter.ToUInt64(bits, 0) >> 11;
            return val / (double)(1ul << 53);
        }
    }
}
