/*
 * Supplies non-negative random integers and doubles from the cryptographic RNG. Bytes are fetched
 * 1024 at a time into a buffer, and each Next call consumes four of them. All the overloads reduce
 * to Next(), and Dispose releases the RNG.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Platinum_DirectApi_Sample;
using Platinum_DirectApi_Sample.Properties;

namespace Platinum_DirectApi_Sample.Helper
{
    public class SecureRandom : IDisposable
    {
        private const int BUFFERSIZE = 1024;

        private byte[] randomBuffer;
        private int bufferOffset;
        private RNGCryptoServiceProvider rngCryptoServiceProvider;

        public SecureRandom()
        {
            this.randomBuffer = new byte[BUFFERSIZE];
            this.rngCryptoServiceProvider = new RNGCryptoServiceProvider();
            // Starting the offset at the end forces the first Next call to fill the buffer.
            this.bufferOffset = this.randomBuffer.Length;
        }

        public int Next()
        {
            // 1024 is a multiple of 4, so the offset reaches the end exactly and a read never runs
            // past it; each refill serves 256 values.
            if (this.bufferOffset >= this.randomBuffer.Length)
            {
                this.GetRandomBytes();
            }
            // Clearing the sign bit gives a value in 0..Int32.MaxValue.
            int val = BitConverter.ToInt32(this.randomBuffer, this.bufferOffset) & 0x7fffffff;
            this.bufferOffset += sizeof(int);
            return val;
        }

        public int Next(int maxValue)
        {
            // The remainder lies in 0..maxValue-1; a maxValue of 0 throws DivideByZeroException.
            return this.Next() % maxValue;
        }

        public int Next(int minValue, int maxValue)
        {
            if (maxValue < minValue)
            {
                throw new ArgumentOutOfRangeException(Resources.ErrorMaxValueNegative);
            }

            int range = maxValue - minValue;
            // The result runs from minValue to maxValue-1. For example, Next(5, 10) returns 5 +
            // Next(5), which is 5..9; equal bounds return minValue.
            return range == 0 ? minValue : minValue + this.Next(range);
        }

        public double NextDouble()
        {
            int val = this.Next();
            // Can reach exactly 1.0 when Next returns Int32.MaxValue, so the range is 0 to 1
            // inclusive.
            return val / (double)Int32.MaxValue;
        }

        private void GetRandomBytes()
        {
            this.rngCryptoServiceProvider.GetBytes(this.randomBuffer);
            this.bufferOffset = 0;
        }

        private void GetRandomBytes(byte[] bytes)
        {
            this.rngCryptoServiceProvider.GetBytes(bytes);
        }

        public void Dispose()
        {
            this.rngCryptoServiceProvider.Dispose();
        }
    }
}
