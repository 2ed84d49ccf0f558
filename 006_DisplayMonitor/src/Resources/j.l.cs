/*
 * Holds the program's text constants as one byte table, which the static constructor transforms by
 * XOR, and hands them out through numbered accessors. Each accessor returns its cached string or,
 * on first use, decodes its own slice of the table as UTF-8 and stores it. The slices lie end to
 * end: each offset is the previous offset plus the previous length, and the last slice ends at
 * 273, the table size.
 */
using System.Runtime.InteropServices; 
using System.Text;

namespace Resources
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class Strings
    {
        /// <summary>
        /// Filled and transformed in place by the static constructor before any accessor can run,
        /// so Decode only ever reads transformed bytes.
        /// </summary>
        internal static byte[] EncodedBytes;

        /// <summary>
        /// One slot per accessor, null until that string is first decoded.
        /// </summary>
        internal static string[] CachedStrings;

        /// <summary>
        /// Decodes length bytes from offset as UTF-8, stores the result at index and returns it;
        /// the caller's ?? skips this call once the slot is set.
        /// </summary>
        private static string Decode(int index, int offset, int length)
        {
            string y = Encoding.UTF8.GetString(EncodedBytes, offset, length);
            CachedStrings[index] = y;
            return y;
        }
        
        public static string DecodedString0()
        {
            return CachedStrings[0] ?? Decode(0, 0, 34);
        }
        
        public static string DecodedString1()
        {
            // Offset 34 is where slice 0 (offset 0, length 34) ends, and every later accessor's
            // offset follows the same chain.
            return CachedStrings[1] ?? Decode(1, 34, 35);
        }
        
        public static string DecodedString2()
        {
            return CachedStrings[2] ?? Decode(2, 69, 8);
        }
        
        public static string DecodedString3()
        {
            return CachedStrings[3] ?? Decode(3, 77, 24);
        }
        
        public static string DecodedString4()
        {
            return CachedStrings[4] ?? Decode(4, 101, 24);
        }
        
        public static string DecodedString5()
        {
            return CachedStrings[5] ?? Decode(5, 125, 24);
        }
        
        public static string DecodedString6()
        {
            return CachedStrings[6] ?? Decode(6, 149, 37);
        }
        
        public static string DecodedString7()
        {
            return CachedStrings[7] ?? Decode(7, 186, 1);
        }
        
        public static string DecodedString8()
        {
            return CachedStrings[8] ?? Decode(8, 187, 18);
        }
        
        public static string DecodedString9()
        {
            return CachedStrings[9] ?? Decode(9, 205, 4);
        }
        
        public static string DecodedString10()
        {
            return CachedStrings[10] ?? Decode(10, 209, 0);
        }
        
        public static string DecodedString11()
        {
            return CachedStrings[11] ?? Decode(11, 209, 2);
        }
        
        public static string DecodedString12()
        {
            return CachedStrings[12] ?? Decode(12, 211, 1);
        }
        
        public static string DecodedString13()
        {
            return CachedStrings[13] ?? Decode(13, 212, 1);
        }
        
        public static string DecodedString14()
        {
            return CachedStrings[14] ?? Decode(14, 213, 24);
        }
        
        public static string DecodedString15()
        {
            return CachedStrings[15] ?? Decode(15, 237, 24);
        }
        
        public static string DecodedString16()
        {
            return CachedStrings[16] ?? Decode(16, 261, 3);
        }

        public static string DecodedString17()
        {
            return CachedStrings[17] ?? Decode(17, 264, 1);
        }

        public static string DecodedString18()
        {
            // The last slice covers bytes 265 up to 265 + 8 = 273, exactly the table length.
            return CachedStrings[18] ?? Decode(18, 265, 8);
        }

        static Strings()
        {
            // 19 slots, one each for DecodedString0 through DecodedString18.
            string[] array = new string[19];
            CachedStrings = array;
            EncodedBytes = new byte[273]
            {
                151, 150, 225, 234, 237, 146, 145, 151, 130, 226,
                208, 209, 202, 222, 237, 230, 249, 150, 234, 220,
                202, 205, 213, 216, 196, 214, 226, 212, 197, 194,
                216, 193, 176, 171, 181, 180, 199, 204, 207, 176,
                191, 185, 160, 192, 246, 247, 232, 252, 211, 216,
                219, 180, 211, 240, 242, 244, 230, 252, 226, 218,
                243, 238, 215, 250, 159, 133, 156, 211, 206, 171,
                165, 190, 178, 175, 161, 184, 197, 218, 217, 172,
                185, 184, 197, 196, 196, 223, 174, 152, 134, 129,
                153, 148, 128, 146, 217, 163, 154, 130, 140, 243,
                238, 242, 241, 132, 129, 128, 253, 252, 252, 231,
                150, 160, 174, 169, 177, 188, 168, 186, 241, 153,
                153, 182, 169, 235, 246, 234, 233, 156, 105, 104,
                21, 20, 20, 15, 126, 72, 86, 81, 73, 68,
                80, 66, 9, 107, 91, 86, 93, 3, 30, 108,
                101, 110, 102, 118, 125, 109, 117, 66, 70, 71,
                111, 101, 124, 74, 97, 97, 120, 127, 109, 111,
                83, 100, 114, 91, 65, 107, 111, 118, 68, 93,
                87, 76, 76, 81, 83, 74, 76, 77, 82, 114,
                98, 124, 9, 14, 72, 57, 15, 29, 13, 0,
                7, 23, 5, 19, 21, 34, 32, 44, 62, 35,
                74, 83, 94, 66, 65, 52, 49, 48, 77, 76,
                76, 87, 38, 16, 62, 57, 33, 44, 56, 42,
                97, 8, 6, 10, 4, 123, 102, 122, 121, 12,
                25, 24, 101, 100, 100, 127, 14, 56, 38, 33,
                57, 52, 32, 50, 121, 6, 254, 202, 207, 147,
                142, 212, 156, 208, 152, 255, 236, 206, 193, 137,
                208, 221, 206
            };
            // Runs once, when the type is first used, so every accessor sees the table already
            // transformed.
            for (int v = 0; v < EncodedBytes.Length; v++)
            {
                // Each byte is XORed with its own index and 0xAA. Because v is an int, for indices
                // 256..272 the (byte) cast drops the bits above the low eight, so the result
                // equals an XOR with v - 256.
                EncodedBytes[v] = (byte)(EncodedBytes[v] ^ v ^ 0xAA);
            }
        }
    }

}
