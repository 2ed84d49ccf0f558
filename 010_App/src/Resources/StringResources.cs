/*
 * Serves texts from one shared UTF-8 byte table through parameterless static accessors, and keeps
 * each decoded text in a shared string array indexed by the accessor's number. Accessors 0 to 363
 * each carry a fixed byte offset and length. The first time one of them runs, DecodeAndCache turns
 * its byte range into a string and stores it in the slot. Every later call returns the stored
 * string. The other accessors, numbered ones from 428 and named ones from 1599, only read their
 * slot and never decode, so they return whatever has been stored there. Both EncodedBytes and
 * CachedStrings must be assigned before any accessor runs, because no code in this class creates
 * either array.
 */
using System.Runtime.InteropServices;

namespace Resources
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal partial class StringResources {
      /// <summary>
      /// Holds the UTF-8 bytes of texts 0 to 363, laid end to end in index order. Entry 0 covers
      /// bytes 0 to 30. Entry 1 starts at 31 (0 + 31) and covers 31 to 54, and so on up to entry
      /// 363, which starts at 6807 with length 28. The table therefore needs at least 6835 bytes.
      /// No two entries share a byte and none leave a gap. If one text is lengthened or shortened
      /// by n bytes, the offset of every later decoding accessor must move by n. A null array makes
      /// Encoding.GetString throw ArgumentNullException on the first decode.
      /// </summary>
      internal static byte[] EncodedBytes;
      /// <summary>
      /// Holds one slot per accessor, indexed by the same number as the accessor's name. It needs
      /// at least 2178 slots (0 to 2177), and every slot must start as null so that the first call
      /// decodes. A slot that is already filled is returned as it is and never checked against the
      /// bytes again, so changing EncodedBytes later does not refresh texts already served.
      /// </summary>
      internal static string[] CachedStrings;
      /// <summary>
      /// Decodes length bytes of EncodedBytes starting at offset, stores the string in
      /// CachedStrings[index], and returns that same string. Every decoding accessor passes its own
      /// number as index together with its offset and length, so the three must stay matched. A
      /// wrong index would fill another accessor's slot, and that accessor would then return this
      /// text and never decode its own bytes. The method does no checking of its own: null arrays,
      /// bad ranges and an index past the end of CachedStrings fail inside the runtime calls.
      /// </summary>
      private static string DecodeAndCache(int index, int offset, int length) {
        // The length counts bytes, not characters. A text whose UTF-8 form uses multi-byte
        // sequences yields fewer chars than length; for example, a letter encoded in two bytes
        // adds 2 to length but only 1 to the string. GetString throws ArgumentOutOfRangeException
        // when offset or length is negative, or when offset + length runs past the end of the
        // array. Encoding.UTF8 replaces malformed sequences with U+FFFD instead of throwing, so an
        // offset that splits a multi-byte sequence shows up as replacement characters, not as an
        // error.
        string value = System.Text.Encoding.UTF8.GetString(EncodedBytes, offset, length);
        // The store happens only after decoding succeeds. A call that throws therefore leaves the
        // slot null, and the next call simply tries again. There is no lock. Two threads that both
        // find the slot null will both decode, and the later store replaces the earlier one.
        // Callers on different threads can thus hold two separate string objects with equal
        // content, so comparing returned texts by reference is not reliable.
        CachedStrings[index] = value;
        // Returns the very instance just stored. A later call on the same thread, finding the slot
        // filled, hands back the same reference.
        return value;
      }
      /// <summary>
      /// Sets the pattern shared by accessors 0 to 363. The ?? operator reads the slot once and
      /// calls DecodeAndCache only when the slot is null. Here index 0 with offset 0 and length 31
      /// decodes bytes 0 to 30. The check is for null only, so an empty string already in a slot
      /// counts as filled. Any string stored into slot 0 by other code is returned as well, in
      /// place of these bytes.
      /// </summary>
      public static string GetString0() { return CachedStrings[0] ?? DecodeAndCache(0,0,31); }
      /// <summary>
      /// Offset 31 is entry 0's offset plus its length (0 + 31). Length 24 covers bytes 31 to 54,
      /// so entry 2 must begin at 55.
      /// </summary>
      public static string GetString1() { return CachedStrings[1] ?? DecodeAndCache(1,31,24); }
      public static string GetString2() { return CachedStrings[2] ?? DecodeAndCache(2,55,22); }
      /// <summary>
      /// Offsets are running sums of the lengths before them: 31 + 24 + 22 = 77. Length 58 ends at
      /// byte 134, and entry 4 begins at 135.
      /// </summary>
      public static string GetString3() { return CachedStrings[3] ?? DecodeAndCache(3,77,58); }
      public static string GetString4() { return CachedStrings[4] ?? DecodeAndCache(4,135,28); }
      public static string GetString5() { return CachedStrings[5] ?? DecodeAndCache(5,163,34); }
      public static string GetString6() { return CachedStrings[6] ?? DecodeAndCache(6,197,20); }
      /// <summary>
      /// A four-byte entry at 217, right after entry 6 (197 + 20). Four bytes give four chars if
      /// every byte is below 0x80, and fewer if any multi-byte sequence is present.
      /// </summary>
      public static string GetString7() { return CachedStrings[7] ?? DecodeAndCache(7,217,4); }
      /// <summary>
      /// Seventy bytes, 221 through 290, the longest entry so far. Entry 9's offset, 291, is 221 +
      /// 70.
      /// </summary>
      public static string GetString8() { return CachedStrings[8] ?? DecodeAndCache(8,221,70); }
      public static string GetString9() { return CachedStrings[9] ?? DecodeAndCache(9,291,11); }
      public static string GetString10() { return CachedStrings[10] ?? DecodeAndCache(10,302,7); }
      public static string GetString11() { return CachedStrings[11] ?? DecodeAndCache(11,309,28); }
      public static string GetString12() { return CachedStrings[12] ?? DecodeAndCache(12,337,27); }
      public static string GetString13() { return CachedStrings[13] ?? DecodeAndCache(13,364,8); }
      public static string GetString14() { return CachedStrings[14] ?? DecodeAndCache(14,372,25); }
      public static string GetString15() { return CachedStrings[15] ?? DecodeAndCache(15,397,27); }
      public static string GetString16() { return CachedStrings[16] ?? DecodeAndCache(16,424,3); }
      public static string GetString17() { return CachedStrings[17] ?? DecodeAndCache(17,427,24); }
      /// <summary>
      /// Seventy-four bytes at 451 run to 524. Entry 19 starts at 525, which keeps the table
      /// contiguous.
      /// </summary>
      public static string GetString18() { return CachedStrings[18] ?? DecodeAndCache(18,451,74); }
      public static string GetString19() { return CachedStrings[19] ?? DecodeAndCache(19,525,14); }
      public static string GetString20() { return CachedStrings[20] ?? DecodeAndCache(20,539,27); }
      /// <summary>
      /// Length 0 at offset 566. GetString returns an empty string, which is not null, so the first
      /// call fills the slot and ?? never decodes again. The offset equals entry 22's, because a
      /// zero-length entry takes up no bytes. Even so, 566 must not exceed the array length, or
      /// GetString throws.
      /// </summary>
      public static string GetString21() { return CachedStrings[21] ?? DecodeAndCache(21,566,0); }
      /// <summary>
      /// Starts at 566, the same offset as entry 21, without any overlap, because entry 21 takes no
      /// bytes. The single byte here is 566, and entry 23 begins at 567.
      /// </summary>
      public static string GetString22() { return CachedStrings[22] ?? DecodeAndCache(22,566,1); }
      public static string GetString23() { return CachedStrings[23] ?? DecodeAndCache(23,567,5); }
      public static string GetString24() { return CachedStrings[24] ?? DecodeAndCache(24,572,32); }
      public static string GetString25() { return CachedStrings[25] ?? DecodeAndCache(25,604,25); }
      public static string GetString26() { return CachedStrings[26] ?? DecodeAndCache(26,629,10); }
      public static string GetString27() { return CachedStrings[27] ?? DecodeAndCache(27,639,4); }
      public static string GetString28() { return CachedStrings[28] ?? DecodeAndCache(28,643,8); }
      public static string GetString29() { return CachedStrings[29] ?? DecodeAndCache(29,651,44); }
      public static string GetString30() { return CachedStrings[30] ?? DecodeAndCache(30,695,34); }
      public static string GetString31() { return CachedStrings[31] ?? DecodeAndCache(31,729,23); }
      public static string GetString32() { return CachedStrings[32] ?? DecodeAndCache(32,752,30); }
      /// <summary>
      /// Two bytes, 782 and 783. Entry 34 starts at 784.
      /// </summary>
      public static string GetString33() { return CachedStrings[33] ?? DecodeAndCache(33,782,2); }
      public static string GetString34() { return CachedStrings[34] ?? DecodeAndCache(34,784,36); }
      public static string GetString35() { return CachedStrings[35] ?? DecodeAndCache(35,820,4); }
      public static string GetString36() { return CachedStrings[36] ?? DecodeAndCache(36,824,39); }
      public static string GetString37() { return CachedStrings[37] ?? DecodeAndCache(37,863,25); }
      public static string GetString38() { return CachedStrings[38] ?? DecodeAndCache(38,888,13); }
      public static string GetString39() { return CachedStrings[39] ?? DecodeAndCache(39,901,9); }
      public static string GetString40() { return CachedStrings[40] ?? DecodeAndCache(40,910,12); }
      public static string GetString41() { return CachedStrings[41] ?? DecodeAndCache(41,922,10); }
      public static string GetString42() { return CachedStrings[42] ?? DecodeAndCache(42,932,10); }
      public static string GetString43() { return CachedStrings[43] ?? DecodeAndCache(43,942,22); }
      public static string GetString44() { return CachedStrings[44] ?? DecodeAndCache(44,964,36); }
      /// <summary>
      /// Offset 1000 is 964 + 36 from entry 44. Length 38 ends at 1037, and entry 46 begins at
      /// 1038.
      /// </summary>
      public static string GetString45() { return CachedStrings[45] ?? DecodeAndCache(45,1000,38); }
      public static string GetString46() { return CachedStrings[46] ?? DecodeAndCache(46,1038,24); }
      public static string GetString47() { return CachedStrings[47] ?? DecodeAndCache(47,1062,36); }
      public static string GetString48() { return CachedStrings[48] ?? DecodeAndCache(48,1098,40); }
      public static string GetString49() { return CachedStrings[49] ?? DecodeAndCache(49,1138,18); }
      public static string GetString50() { return CachedStrings[50] ?? DecodeAndCache(50,1156,18); }
      public static string GetString51() { return CachedStrings[51] ?? DecodeAndCache(51,1174,14); }
      public static string GetString52() { return CachedStrings[52] ?? DecodeAndCache(52,1188,42); }
      public static string GetString53() { return CachedStrings[53] ?? DecodeAndCache(53,1230,24); }
      public static string GetString54() { return CachedStrings[54] ?? DecodeAndCache(54,1254,18); }
      public static string GetString55() { return CachedStrings[55] ?? DecodeAndCache(55,1272,20); }
      public static string GetString56() { return CachedStrings[56] ?? DecodeAndCache(56,1292,13); }
      public static string GetString57() { return CachedStrings[57] ?? DecodeAndCache(57,1305,19); }
      public static string GetString58() { return CachedStrings[58] ?? DecodeAndCache(58,1324,6); }
      /// <summary>
      /// A one-byte entry at 1330. A single byte decodes to one char: the matching ASCII character
      /// if it is below 0x80, otherwise U+FFFD.
      /// </summary>
      public static string GetString59() { return CachedStrings[59] ?? DecodeAndCache(59,1330,1); }
      public static string GetString60() { return CachedStrings[60] ?? DecodeAndCache(60,1331,10); }
      public static string GetString61() { return CachedStrings[61] ?? DecodeAndCache(61,1341,4); }
      public static string GetString62() { return CachedStrings[62] ?? DecodeAndCache(62,1345,36); }
      public static string GetString63() { return CachedStrings[63] ?? DecodeAndCache(63,1381,24); }
      public static string GetString64() { return CachedStrings[64] ?? DecodeAndCache(64,1405,36); }
      public static string GetString65() { return CachedStrings[65] ?? DecodeAndCache(65,1441,36); }
      public static string GetString66() { return CachedStrings[66] ?? DecodeAndCache(66,1477,21); }
      public static string GetString67() { return CachedStrings[67] ?? DecodeAndCache(67,1498,3); }
      public static string GetString68() { return CachedStrings[68] ?? DecodeAndCache(68,1501,1); }
      public static string GetString69() { return CachedStrings[69] ?? DecodeAndCache(69,1502,47); }
      public static string GetString70() { return CachedStrings[70] ?? DecodeAndCache(70,1549,37); }
      public static string GetString71() { return CachedStrings[71] ?? DecodeAndCache(71,1586,40); }
      public static string GetString72() { return CachedStrings[72] ?? DecodeAndCache(72,1626,31); }
      public static string GetString73() { return CachedStrings[73] ?? DecodeAndCache(73,1657,18); }
      public static string GetString74() { return CachedStrings[74] ?? DecodeAndCache(74,1675,14); }
      public static string GetString75() { return CachedStrings[75] ?? DecodeAndCache(75,1689,23); }
      public static string GetString76() { return CachedStrings[76] ?? DecodeAndCache(76,1712,15); }
      /// <summary>
      /// Entries 77 and 78 are single bytes at 1727 and 1728. Swapping the two offsets would swap
      /// the texts the accessors return, and no error would be raised.
      /// </summary>
      public static string GetString77() { return CachedStrings[77] ?? DecodeAndCache(77,1727,1); }
      public static string GetString78() { return CachedStrings[78] ?? DecodeAndCache(78,1728,1); }
      public static string GetString79() { return CachedStrings[79] ?? DecodeAndCache(79,1729,42); }
      public static string GetString80() { return CachedStrings[80] ?? DecodeAndCache(80,1771,24); }
      public static string GetString81() { return CachedStrings[81] ?? DecodeAndCache(81,1795,22); }
      public static string GetString82() { return CachedStrings[82] ?? DecodeAndCache(82,1817,13); }
      public static string GetString83() { return CachedStrings[83] ?? DecodeAndCache(83,1830,12); }
      public static string GetString84() { return CachedStrings[84] ?? DecodeAndCache(84,1842,20); }
      public static string GetString85() { return CachedStrings[85] ?? DecodeAndCache(85,1862,28); }
      public static string GetString86() { return CachedStrings[86] ?? DecodeAndCache(86,1890,39); }
      public static string GetString87() { return CachedStrings[87] ?? DecodeAndCache(87,1929,13); }
      public static string GetString88() { return CachedStrings[88] ?? DecodeAndCache(88,1942,21); }
      public static string GetString89() { return CachedStrings[89] ?? DecodeAndCache(89,1963,30); }
      public static string GetString90() { return CachedStrings[90] ?? DecodeAndCache(90,1993,16); }
      public static string GetString91() { return CachedStrings[91] ?? DecodeAndCache(91,2009,11); }
      public static string GetString92() { return CachedStrings[92] ?? DecodeAndCache(92,2020,11); }
      public static string GetString93() { return CachedStrings[93] ?? DecodeAndCache(93,2031,14); }
      public static string GetString94() { return CachedStrings[94] ?? DecodeAndCache(94,2045,38); }
      public static string GetString95() { return CachedStrings[95] ?? DecodeAndCache(95,2083,34); }
      public static string GetString96() { return CachedStrings[96] ?? DecodeAndCache(96,2117,36); }
      /// <summary>
      /// Sixty-eight bytes, 2153 to 2220. Entry 98 follows at 2221 with 75 bytes, ending at 2295.
      /// </summary>
      public static string GetString97() { return CachedStrings[97] ?? DecodeAndCache(97,2153,68); }
      public static string GetString98() { return CachedStrings[98] ?? DecodeAndCache(98,2221,75); }
      public static string GetString99() { return CachedStrings[99] ?? DecodeAndCache(99,2296,59); }
      public static string GetString100() { return CachedStrings[100] ?? DecodeAndCache(100,2355,46); }
      public static string GetString101() { return CachedStrings[101] ?? DecodeAndCache(101,2401,34); }
      public static string GetString102() { return CachedStrings[102] ?? DecodeAndCache(102,2435,37); }
      public static string GetString103() { return CachedStrings[103] ?? DecodeAndCache(103,2472,54); }
      public static string GetString104() { return CachedStrings[104] ?? DecodeAndCache(104,2526,17); }
      public static string GetString105() { return CachedStrings[105] ?? DecodeAndCache(105,2543,18); }
      public static string GetString106() { return CachedStrings[106] ?? DecodeAndCache(106,2561,20); }
      public static string GetString107() { return CachedStrings[107] ?? DecodeAndCache(107,2581,29); }
      public static string GetString108() { return CachedStrings[108] ?? DecodeAndCache(108,2610,16); }
      public static string GetString109() { return CachedStrings[109] ?? DecodeAndCache(109,2626,33); }
      public static string GetString110() { return CachedStrings[110] ?? DecodeAndCache(110,2659,18); }
      public static string GetString111() { return CachedStrings[111] ?? DecodeAndCache(111,2677,15); }
      public static string GetString112() { return CachedStrings[112] ?? DecodeAndCache(112,2692,29); }
      public static string GetString113() { return CachedStrings[113] ?? DecodeAndCache(113,2721,10); }
      public static string GetString114() { return CachedStrings[114] ?? DecodeAndCache(114,2731,1); }
      public static string GetString115() { return CachedStrings[115] ?? DecodeAndCache(115,2732,19); }
      public static string GetString116() { return CachedStrings[116] ?? DecodeAndCache(116,2751,48); }
      public static string GetString117() { return CachedStrings[117] ?? DecodeAndCache(117,2799,44); }
      /// <summary>
      /// Two bytes at 2843 and 2844. Entry 119 starts at 2845 with 60 bytes.
      /// </summary>
      public static string GetString118() { return CachedStrings[118] ?? DecodeAndCache(118,2843,2); }
      public static string GetString119() { return CachedStrings[119] ?? DecodeAndCache(119,2845,60); }
      public static string GetString120() { return CachedStrings[120] ?? DecodeAndCache(120,2905,58); }
      public static string GetString121() { return CachedStrings[121] ?? DecodeAndCache(121,2963,28); }
      public static string GetString122() { return CachedStrings[122] ?? DecodeAndCache(122,2991,28); }
      public static string GetString123() { return CachedStrings[123] ?? DecodeAndCache(123,3019,24); }
      public static string GetString124() { return CachedStrings[124] ?? DecodeAndCache(124,3043,24); }
      public static string GetString125() { return CachedStrings[125] ?? DecodeAndCache(125,3067,4); }
      public static string GetString126() { return CachedStrings[126] ?? DecodeAndCache(126,3071,1); }
      public static string GetString127() { return CachedStrings[127] ?? DecodeAndCache(127,3072,36); }
      public static string GetString128() { return CachedStrings[128] ?? DecodeAndCache(128,3108,18); }
      public static string GetString129() { return CachedStrings[129] ?? DecodeAndCache(129,3126,5); }
      public static string GetString130() { return CachedStrings[130] ?? DecodeAndCache(130,3131,27); }
      public static string GetString131() { return CachedStrings[131] ?? DecodeAndCache(131,3158,2); }
      public static string GetString132() { return CachedStrings[132] ?? DecodeAndCache(132,3160,8); }
      public static string GetString133() { return CachedStrings[133] ?? DecodeAndCache(133,3168,46); }
      /// <summary>
      /// Entries 134 and 135 are 81 and 85 bytes long: 3214 to 3294, then 3295 to 3379.
      /// </summary>
      public static string GetString134() { return CachedStrings[134] ?? DecodeAndCache(134,3214,81); }
      public static string GetString135() { return CachedStrings[135] ?? DecodeAndCache(135,3295,85); }
      public static string GetString136() { return CachedStrings[136] ?? DecodeAndCache(136,3380,2); }
      /// <summary>
      /// At 122 bytes, 3382 to 3503, this is the longest decoding entry in the table. Entry 138's
      /// offset is 3382 + 122 = 3504.
      /// </summary>
      public static string GetString137() { return CachedStrings[137] ?? DecodeAndCache(137,3382,122); }
      public static string GetString138() { return CachedStrings[138] ?? DecodeAndCache(138,3504,25); }
      public static string GetString139() { return CachedStrings[139] ?? DecodeAndCache(139,3529,95); }
      public static string GetString140() { return CachedStrings[140] ?? DecodeAndCache(140,3624,98); }
      /// <summary>
      /// One hundred twenty-one bytes, 3722 to 3842. The short run that follows starts at 3843.
      /// </summary>
      public static string GetString141() { return CachedStrings[141] ?? DecodeAndCache(141,3722,121); }
      /// <summary>
      /// Entries 142, 143 and 144 take 1, 2 and 1 bytes: 3843, then 3844 and 3845, then 3846. Entry
      /// 145 starts at 3847.
      /// </summary>
      public static string GetString142() { return CachedStrings[142] ?? DecodeAndCache(142,3843,1); }
      public static string GetString143() { return CachedStrings[143] ?? DecodeAndCache(143,3844,2); }
      public static string GetString144() { return CachedStrings[144] ?? DecodeAndCache(144,3846,1); }
      public static string GetString145() { return CachedStrings[145] ?? DecodeAndCache(145,3847,41); }
      public static string GetString146() { return CachedStrings[146] ?? DecodeAndCache(146,3888,46); }
      public static string GetString147() { return CachedStrings[147] ?? DecodeAndCache(147,3934,46); }
      public static string GetString148() { return CachedStrings[148] ?? DecodeAndCache(148,3980,44); }
      public static string GetString149() { return CachedStrings[149] ?? DecodeAndCache(149,4024,41); }
      public static string GetString150() { return CachedStrings[150] ?? DecodeAndCache(150,4065,45); }
      public static string GetString151() { return CachedStrings[151] ?? DecodeAndCache(151,4110,47); }
      public static string GetString152() { return CachedStrings[152] ?? DecodeAndCache(152,4157,27); }
      public static string GetString153() { return CachedStrings[153] ?? DecodeAndCache(153,4184,39); }
      public static string GetString154() { return CachedStrings[154] ?? DecodeAndCache(154,4223,54); }
      public static string GetString155() { return CachedStrings[155] ?? DecodeAndCache(155,4277,38); }
      public static string GetString156() { return CachedStrings[156] ?? DecodeAndCache(156,4315,46); }
      public static string GetString157() { return CachedStrings[157] ?? DecodeAndCache(157,4361,2); }
      public static string GetString158() { return CachedStrings[158] ?? DecodeAndCache(158,4363,43); }
      public static string GetString159() { return CachedStrings[159] ?? DecodeAndCache(159,4406,25); }
      public static string GetString160() { return CachedStrings[160] ?? DecodeAndCache(160,4431,14); }
      public static string GetString161() { return CachedStrings[161] ?? DecodeAndCache(161,4445,4); }
      public static string GetString162() { return CachedStrings[162] ?? DecodeAndCache(162,4449,5); }
      public static string GetString163() { return CachedStrings[163] ?? DecodeAndCache(163,4454,11); }
      public static string GetString164() { return CachedStrings[164] ?? DecodeAndCache(164,4465,41); }
      public static string GetString165() { return CachedStrings[165] ?? DecodeAndCache(165,4506,28); }
      public static string GetString166() { return CachedStrings[166] ?? DecodeAndCache(166,4534,24); }
      public static string GetString167() { return CachedStrings[167] ?? DecodeAndCache(167,4558,12); }
      public static string GetString168() { return CachedStrings[168] ?? DecodeAndCache(168,4570,10); }
      public static string GetString169() { return CachedStrings[169] ?? DecodeAndCache(169,4580,11); }
      /// <summary>
      /// A single byte at 4591, between entry 169 (4580 + 11) and entry 171 at 4592.
      /// </summary>
      public static string GetString170() { return CachedStrings[170] ?? DecodeAndCache(170,4591,1); }
      public static string GetString171() { return CachedStrings[171] ?? DecodeAndCache(171,4592,38); }
      public static string GetString172() { return CachedStrings[172] ?? DecodeAndCache(172,4630,21); }
      public static string GetString173() { return CachedStrings[173] ?? DecodeAndCache(173,4651,53); }
      public static string GetString174() { return CachedStrings[174] ?? DecodeAndCache(174,4704,22); }
      public static string GetString175() { return CachedStrings[175] ?? DecodeAndCache(175,4726,54); }
      public static string GetString176() { return CachedStrings[176] ?? DecodeAndCache(176,4780,2); }
      public static string GetString177() { return CachedStrings[177] ?? DecodeAndCache(177,4782,7); }
      public static string GetString178() { return CachedStrings[178] ?? DecodeAndCache(178,4789,13); }
      /// <summary>
      /// Entries 179 to 182 are each three bytes: 4802, 4805, 4808 and 4811. Entry 183 follows at
      /// 4814 with two bytes.
      /// </summary>
      public static string GetString179() { return CachedStrings[179] ?? DecodeAndCache(179,4802,3); }
      public static string GetString180() { return CachedStrings[180] ?? DecodeAndCache(180,4805,3); }
      public static string GetString181() { return CachedStrings[181] ?? DecodeAndCache(181,4808,3); }
      public static string GetString182() { return CachedStrings[182] ?? DecodeAndCache(182,4811,3); }
      public static string GetString183() { return CachedStrings[183] ?? DecodeAndCache(183,4814,2); }
      /// <summary>
      /// Starts a run of eighty one-byte entries, 184 to 263. They occupy bytes 4816 to 4895, each
      /// one byte after the last, so entry k has offset 4816 + (k − 184).
      /// </summary>
      public static string GetString184() { return CachedStrings[184] ?? DecodeAndCache(184,4816,1); }
      public static string GetString185() { return CachedStrings[185] ?? DecodeAndCache(185,4817,1); }
      public static string GetString186() { return CachedStrings[186] ?? DecodeAndCache(186,4818,1); }
      public static string GetString187() { return CachedStrings[187] ?? DecodeAndCache(187,4819,1); }
      public static string GetString188() { return CachedStrings[188] ?? DecodeAndCache(188,4820,1); }
      public static string GetString189() { return CachedStrings[189] ?? DecodeAndCache(189,4821,1); }
      public static string GetString190() { return CachedStrings[190] ?? DecodeAndCache(190,4822,1); }
      public static string GetString191() { return CachedStrings[191] ?? DecodeAndCache(191,4823,1); }
      public static string GetString192() { return CachedStrings[192] ?? DecodeAndCache(192,4824,1); }
      public static string GetString193() { return CachedStrings[193] ?? DecodeAndCache(193,4825,1); }
      public static string GetString194() { return CachedStrings[194] ?? DecodeAndCache(194,4826,1); }
      public static string GetString195() { return CachedStrings[195] ?? DecodeAndCache(195,4827,1); }
      public static string GetString196() { return CachedStrings[196] ?? DecodeAndCache(196,4828,1); }
      public static string GetString197() { return CachedStrings[197] ?? DecodeAndCache(197,4829,1); }
      public static string GetString198() { return CachedStrings[198] ?? DecodeAndCache(198,4830,1); }
      public static string GetString199() { return CachedStrings[199] ?? DecodeAndCache(199,4831,1); }
      public static string GetString200() { return CachedStrings[200] ?? DecodeAndCache(200,4832,1); }
      public static string GetString201() { return CachedStrings[201] ?? DecodeAndCache(201,4833,1); }
      public static string GetString202() { return CachedStrings[202] ?? DecodeAndCache(202,4834,1); }
      public static string GetString203() { return CachedStrings[203] ?? DecodeAndCache(203,4835,1); }
      public static string GetString204() { return CachedStrings[204] ?? DecodeAndCache(204,4836,1); }
      public static string GetString205() { return CachedStrings[205] ?? DecodeAndCache(205,4837,1); }
      public static string GetString206() { return CachedStrings[206] ?? DecodeAndCache(206,4838,1); }
      public static string GetString207() { return CachedStrings[207] ?? DecodeAndCache(207,4839,1); }
      public static string GetString208() { return CachedStrings[208] ?? DecodeAndCache(208,4840,1); }
      public static string GetString209() { return CachedStrings[209] ?? DecodeAndCache(209,4841,1); }
      public static string GetString210() { return CachedStrings[210] ?? DecodeAndCache(210,4842,1); }
      public static string GetString211() { return CachedStrings[211] ?? DecodeAndCache(211,4843,1); }
      public static string GetString212() { return CachedStrings[212] ?? DecodeAndCache(212,4844,1); }
      public static string GetString213() { return CachedStrings[213] ?? DecodeAndCache(213,4845,1); }
      public static string GetString214() { return CachedStrings[214] ?? DecodeAndCache(214,4846,1); }
      public static string GetString215() { return CachedStrings[215] ?? DecodeAndCache(215,4847,1); }
      public static string GetString216() { return CachedStrings[216] ?? DecodeAndCache(216,4848,1); }
      public static string GetString217() { return CachedStrings[217] ?? DecodeAndCache(217,4849,1); }
      public static string GetString218() { return CachedStrings[218] ?? DecodeAndCache(218,4850,1); }
      public static string GetString219() { return CachedStrings[219] ?? DecodeAndCache(219,4851,1); }
      public static string GetString220() { return CachedStrings[220] ?? DecodeAndCache(220,4852,1); }
      public static string GetString221() { return CachedStrings[221] ?? DecodeAndCache(221,4853,1); }
      public static string GetString222() { return CachedStrings[222] ?? DecodeAndCache(222,4854,1); }
      public static string GetString223() { return CachedStrings[223] ?? DecodeAndCache(223,4855,1); }
      /// <summary>
      /// Inside the one-byte run: 4816 + (225 − 184) = 4857, as the offset here shows.
      /// </summary>
      public static string GetString224() { return CachedStrings[224] ?? DecodeAndCache(224,4856,1); }
      public static string GetString225() { return CachedStrings[225] ?? DecodeAndCache(225,4857,1); }
      public static string GetString226() { return CachedStrings[226] ?? DecodeAndCache(226,4858,1); }
      public static string GetString227() { return CachedStrings[227] ?? DecodeAndCache(227,4859,1); }
      public static string GetString228() { return CachedStrings[228] ?? DecodeAndCache(228,4860,1); }
      public static string GetString229() { return CachedStrings[229] ?? DecodeAndCache(229,4861,1); }
      public static string GetString230() { return CachedStrings[230] ?? DecodeAndCache(230,4862,1); }
      public static string GetString231() { return CachedStrings[231] ?? DecodeAndCache(231,4863,1); }
      public static string GetString232() { return CachedStrings[232] ?? DecodeAndCache(232,4864,1); }
      public static string GetString233() { return CachedStrings[233] ?? DecodeAndCache(233,4865,1); }
      public static string GetString234() { return CachedStrings[234] ?? DecodeAndCache(234,4866,1); }
      public static string GetString235() { return CachedStrings[235] ?? DecodeAndCache(235,4867,1); }
      public static string GetString236() { return CachedStrings[236] ?? DecodeAndCache(236,4868,1); }
      public static string GetString237() { return CachedStrings[237] ?? DecodeAndCache(237,4869,1); }
      public static string GetString238() { return CachedStrings[238] ?? DecodeAndCache(238,4870,1); }
      public static string GetString239() { return CachedStrings[239] ?? DecodeAndCache(239,4871,1); }
      public static string GetString240() { return CachedStrings[240] ?? DecodeAndCache(240,4872,1); }
      public static string GetString241() { return CachedStrings[241] ?? DecodeAndCache(241,4873,1); }
      public static string GetString242() { return CachedStrings[242] ?? DecodeAndCache(242,4874,1); }
      public static string GetString243() { return CachedStrings[243] ?? DecodeAndCache(243,4875,1); }
      public static string GetString244() { return CachedStrings[244] ?? DecodeAndCache(244,4876,1); }
      public static string GetString245() { return CachedStrings[245] ?? DecodeAndCache(245,4877,1); }
      public static string GetString246() { return CachedStrings[246] ?? DecodeAndCache(246,4878,1); }
      public static string GetString247() { return CachedStrings[247] ?? DecodeAndCache(247,4879,1); }
      public static string GetString248() { return CachedStrings[248] ?? DecodeAndCache(248,4880,1); }
      public static string GetString249() { return CachedStrings[249] ?? DecodeAndCache(249,4881,1); }
      public static string GetString250() { return CachedStrings[250] ?? DecodeAndCache(250,4882,1); }
      public static string GetString251() { return CachedStrings[251] ?? DecodeAndCache(251,4883,1); }
      public static string GetString252() { return CachedStrings[252] ?? DecodeAndCache(252,4884,1); }
      public static string GetString253() { return CachedStrings[253] ?? DecodeAndCache(253,4885,1); }
      public static string GetString254() { return CachedStrings[254] ?? DecodeAndCache(254,4886,1); }
      public static string GetString255() { return CachedStrings[255] ?? DecodeAndCache(255,4887,1); }
      public static string GetString256() { return CachedStrings[256] ?? DecodeAndCache(256,4888,1); }
      public static string GetString257() { return CachedStrings[257] ?? DecodeAndCache(257,4889,1); }
      public static string GetString258() { return CachedStrings[258] ?? DecodeAndCache(258,4890,1); }
      public static string GetString259() { return CachedStrings[259] ?? DecodeAndCache(259,4891,1); }
      public static string GetString260() { return CachedStrings[260] ?? DecodeAndCache(260,4892,1); }
      public static string GetString261() { return CachedStrings[261] ?? DecodeAndCache(261,4893,1); }
      public static string GetString262() { return CachedStrings[262] ?? DecodeAndCache(262,4894,1); }
      /// <summary>
      /// Last of the one-byte run, at 4816 + (263 − 184) = 4895.
      /// </summary>
      public static string GetString263() { return CachedStrings[263] ?? DecodeAndCache(263,4895,1); }
      /// <summary>
      /// Entry 264 begins at 4896, right after the eighty single bytes (4816 + 80). It takes four
      /// bytes, ending at 4899.
      /// </summary>
      public static string GetString264() { return CachedStrings[264] ?? DecodeAndCache(264,4896,4); }
      public static string GetString265() { return CachedStrings[265] ?? DecodeAndCache(265,4900,25); }
      public static string GetString266() { return CachedStrings[266] ?? DecodeAndCache(266,4925,24); }
      public static string GetString267() { return CachedStrings[267] ?? DecodeAndCache(267,4949,22); }
      public static string GetString268() { return CachedStrings[268] ?? DecodeAndCache(268,4971,21); }
      public static string GetString269() { return CachedStrings[269] ?? DecodeAndCache(269,4992,33); }
      public static string GetString270() { return CachedStrings[270] ?? DecodeAndCache(270,5025,14); }
      public static string GetString271() { return CachedStrings[271] ?? DecodeAndCache(271,5039,22); }
      public static string GetString272() { return CachedStrings[272] ?? DecodeAndCache(272,5061,21); }
      public static string GetString273() { return CachedStrings[273] ?? DecodeAndCache(273,5082,24); }
      public static string GetString274() { return CachedStrings[274] ?? DecodeAndCache(274,5106,23); }
      public static string GetString275() { return CachedStrings[275] ?? DecodeAndCache(275,5129,23); }
      public static string GetString276() { return CachedStrings[276] ?? DecodeAndCache(276,5152,11); }
      public static string GetString277() { return CachedStrings[277] ?? DecodeAndCache(277,5163,13); }
      public static string GetString278() { return CachedStrings[278] ?? DecodeAndCache(278,5176,16); }
      public static string GetString279() { return CachedStrings[279] ?? DecodeAndCache(279,5192,31); }
      public static string GetString280() { return CachedStrings[280] ?? DecodeAndCache(280,5223,34); }
      public static string GetString281() { return CachedStrings[281] ?? DecodeAndCache(281,5257,36); }
      public static string GetString282() { return CachedStrings[282] ?? DecodeAndCache(282,5293,30); }
      public static string GetString283() { return CachedStrings[283] ?? DecodeAndCache(283,5323,30); }
      public static string GetString284() { return CachedStrings[284] ?? DecodeAndCache(284,5353,36); }
      public static string GetString285() { return CachedStrings[285] ?? DecodeAndCache(285,5389,33); }
      public static string GetString286() { return CachedStrings[286] ?? DecodeAndCache(286,5422,36); }
      public static string GetString287() { return CachedStrings[287] ?? DecodeAndCache(287,5458,35); }
      public static string GetString288() { return CachedStrings[288] ?? DecodeAndCache(288,5493,4); }
      public static string GetString289() { return CachedStrings[289] ?? DecodeAndCache(289,5497,24); }
      public static string GetString290() { return CachedStrings[290] ?? DecodeAndCache(290,5521,6); }
      public static string GetString291() { return CachedStrings[291] ?? DecodeAndCache(291,5527,16); }
      /// <summary>
      /// Sixty-seven bytes, 5543 to 5609, the longest entry past 4000. Entry 293 starts at 5610.
      /// </summary>
      public static string GetString292() { return CachedStrings[292] ?? DecodeAndCache(292,5543,67); }
      public static string GetString293() { return CachedStrings[293] ?? DecodeAndCache(293,5610,36); }
      public static string GetString294() { return CachedStrings[294] ?? DecodeAndCache(294,5646,43); }
      public static string GetString295() { return CachedStrings[295] ?? DecodeAndCache(295,5689,18); }
      public static string GetString296() { return CachedStrings[296] ?? DecodeAndCache(296,5707,30); }
      public static string GetString297() { return CachedStrings[297] ?? DecodeAndCache(297,5737,10); }
      public static string GetString298() { return CachedStrings[298] ?? DecodeAndCache(298,5747,11); }
      public static string GetString299() { return CachedStrings[299] ?? DecodeAndCache(299,5758,17); }
      public static string GetString300() { return CachedStrings[300] ?? DecodeAndCache(300,5775,20); }
      public static string GetString301() { return CachedStrings[301] ?? DecodeAndCache(301,5795,27); }
      public static string GetString302() { return CachedStrings[302] ?? DecodeAndCache(302,5822,16); }
      public static string GetString303() { return CachedStrings[303] ?? DecodeAndCache(303,5838,17); }
      public static string GetString304() { return CachedStrings[304] ?? DecodeAndCache(304,5855,16); }
      public static string GetString305() { return CachedStrings[305] ?? DecodeAndCache(305,5871,52); }
      public static string GetString306() { return CachedStrings[306] ?? DecodeAndCache(306,5923,40); }
      public static string GetString307() { return CachedStrings[307] ?? DecodeAndCache(307,5963,20); }
      public static string GetString308() { return CachedStrings[308] ?? DecodeAndCache(308,5983,6); }
      /// <summary>
      /// Fifty-two bytes at 5989, which is entry 308's offset 5983 plus its 6 bytes. Entry 310
      /// starts at 6041.
      /// </summary>
      public static string GetString309() { return CachedStrings[309] ?? DecodeAndCache(309,5989,52); }
      public static string GetString310() { return CachedStrings[310] ?? DecodeAndCache(310,6041,15); }
      public static string GetString311() { return CachedStrings[311] ?? DecodeAndCache(311,6056,15); }
      public static string GetString312() { return CachedStrings[312] ?? DecodeAndCache(312,6071,14); }
      public static string GetString313() { return CachedStrings[313] ?? DecodeAndCache(313,6085,34); }
      public static string GetString314() { return CachedStrings[314] ?? DecodeAndCache(314,6119,21); }
      public static string GetString315() { return CachedStrings[315] ?? DecodeAndCache(315,6140,32); }
      public static string GetString316() { return CachedStrings[316] ?? DecodeAndCache(316,6172,23); }
      public static string GetString317() { return CachedStrings[317] ?? DecodeAndCache(317,6195,22); }
      public static string GetString318() { return CachedStrings[318] ?? DecodeAndCache(318,6217,20); }
      public static string GetString319() { return CachedStrings[319] ?? DecodeAndCache(319,6237,40); }
      public static string GetString320() { return CachedStrings[320] ?? DecodeAndCache(320,6277,9); }
      public static string GetString321() { return CachedStrings[321] ?? DecodeAndCache(321,6286,11); }
      public static string GetString322() { return CachedStrings[322] ?? DecodeAndCache(322,6297,34); }
      public static string GetString323() { return CachedStrings[323] ?? DecodeAndCache(323,6331,15); }
      public static string GetString324() { return CachedStrings[324] ?? DecodeAndCache(324,6346,29); }
      public static string GetString325() { return CachedStrings[325] ?? DecodeAndCache(325,6375,12); }
      public static string GetString326() { return CachedStrings[326] ?? DecodeAndCache(326,6387,26); }
      public static string GetString327() { return CachedStrings[327] ?? DecodeAndCache(327,6413,14); }
      public static string GetString328() { return CachedStrings[328] ?? DecodeAndCache(328,6427,34); }
      /// <summary>
      /// Three bytes, 6461 to 6463. Entry 330 follows at 6464.
      /// </summary>
      public static string GetString329() { return CachedStrings[329] ?? DecodeAndCache(329,6461,3); }
      public static string GetString330() { return CachedStrings[330] ?? DecodeAndCache(330,6464,22); }
      public static string GetString331() { return CachedStrings[331] ?? DecodeAndCache(331,6486,18); }
      public static string GetString332() { return CachedStrings[332] ?? DecodeAndCache(332,6504,11); }
      public static string GetString333() { return CachedStrings[333] ?? DecodeAndCache(333,6515,12); }
      public static string GetString334() { return CachedStrings[334] ?? DecodeAndCache(334,6527,21); }
      public static string GetString335() { return CachedStrings[335] ?? DecodeAndCache(335,6548,19); }
      public static string GetString336() { return CachedStrings[336] ?? DecodeAndCache(336,6567,4); }
      public static string GetString337() { return CachedStrings[337] ?? DecodeAndCache(337,6571,9); }
      public static string GetString338() { return CachedStrings[338] ?? DecodeAndCache(338,6580,10); }
      public static string GetString339() { return CachedStrings[339] ?? DecodeAndCache(339,6590,11); }
      public static string GetString340() { return CachedStrings[340] ?? DecodeAndCache(340,6601,12); }
      public static string GetString341() { return CachedStrings[341] ?? DecodeAndCache(341,6613,14); }
      public static string GetString342() { return CachedStrings[342] ?? DecodeAndCache(342,6627,13); }
      public static string GetString343() { return CachedStrings[343] ?? DecodeAndCache(343,6640,11); }
      public static string GetString344() { return CachedStrings[344] ?? DecodeAndCache(344,6651,8); }
      public static string GetString345() { return CachedStrings[345] ?? DecodeAndCache(345,6659,7); }
      /// <summary>
      /// Two bytes at 6666 and 6667. Entry 347 starts at 6668.
      /// </summary>
      public static string GetString346() { return CachedStrings[346] ?? DecodeAndCache(346,6666,2); }
      public static string GetString347() { return CachedStrings[347] ?? DecodeAndCache(347,6668,9); }
      public static string GetString348() { return CachedStrings[348] ?? DecodeAndCache(348,6677,8); }
      public static string GetString349() { return CachedStrings[349] ?? DecodeAndCache(349,6685,11); }
      public static string GetString350() { return CachedStrings[350] ?? DecodeAndCache(350,6696,18); }
      /// <summary>
      /// Entries 351 to 359 are two, three or four bytes each, running from 6714 to 6739 with no
      /// gaps. Their lengths sum to 26 (2+3+2+3+3+3+4+3+3), and 6714 + 26 = 6740, the offset of
      /// entry 360.
      /// </summary>
      public static string GetString351() { return CachedStrings[351] ?? DecodeAndCache(351,6714,2); }
      public static string GetString352() { return CachedStrings[352] ?? DecodeAndCache(352,6716,3); }
      public static string GetString353() { return CachedStrings[353] ?? DecodeAndCache(353,6719,2); }
      public static string GetString354() { return CachedStrings[354] ?? DecodeAndCache(354,6721,3); }
      public static string GetString355() { return CachedStrings[355] ?? DecodeAndCache(355,6724,3); }
      public static string GetString356() { return CachedStrings[356] ?? DecodeAndCache(356,6727,3); }
      public static string GetString357() { return CachedStrings[357] ?? DecodeAndCache(357,6730,4); }
      public static string GetString358() { return CachedStrings[358] ?? DecodeAndCache(358,6734,3); }
      public static string GetString359() { return CachedStrings[359] ?? DecodeAndCache(359,6737,3); }
      /// <summary>
      /// Offset 6740 is entry 359's 6737 plus 3, which confirms that the short run above ends
      /// without a gap.
      /// </summary>
      public static string GetString360() { return CachedStrings[360] ?? DecodeAndCache(360,6740,24); }
      public static string GetString361() { return CachedStrings[361] ?? DecodeAndCache(361,6764,20); }
      public static string GetString362() { return CachedStrings[362] ?? DecodeAndCache(362,6784,23); }
      /// <summary>
      /// Last decoding entry: 6807 + 28 = 6835, so EncodedBytes needs at least 6835 bytes. Slots
      /// 364 to 427 have no accessor in this class, though they are still counted in the array's
      /// size.
      /// </summary>
      public static string GetString363() { return CachedStrings[363] ?? DecodeAndCache(363,6807,28); }
      /// <summary>
      /// The accessors below have no entry in EncodedBytes: each returns its slot as it stands and
      /// decodes nothing. Named accessors use the slots after 1598, one each, in this order.
      /// </summary>
      public static string GetString428() { return CachedStrings[428]; }
      /// <summary>
      /// No accessor here reads slot 429, so the numbered accessors are not consecutive. Each
      /// method's number still equals the slot it reads. Unlike the decoding accessors, a null slot
      /// stays null, and calling again does not fill it.
      /// </summary>
      public static string GetString430() { return CachedStrings[430]; }
      /// <summary>
      /// Slots 431 and 432 are skipped; this accessor reads 433.
      /// </summary>
      public static string GetString433() { return CachedStrings[433]; }
      public static string GetString434() { return CachedStrings[434]; }
      public static string GetString435() { return CachedStrings[435]; }
      public static string GetString436() { return CachedStrings[436]; }
      public static string GetString437() { return CachedStrings[437]; }
      public static string GetString438() { return CachedStrings[438]; }
      /// <summary>
      /// Slots 439 and 440 are skipped; this accessor reads 441.
      /// </summary>
      public static string GetString441() { return CachedStrings[441]; }
      public static string GetString442() { return CachedStrings[442]; }
      public static string GetString443() { return CachedStrings[443]; }
      public static string GetString444() { return CachedStrings[444]; }
      public static string GetString445() { return CachedStrings[445]; }
      public static string GetString446() { return CachedStrings[446]; }
      public static string GetString447() { return CachedStrings[447]; }
      public static string GetString448() { return CachedStrings[448]; }
      public static string GetString449() { return CachedStrings[449]; }
      public static string GetString450() { return CachedStrings[450]; }
      public static string GetString451() { return CachedStrings[451]; }
      public static string GetString452() { return CachedStrings[452]; }
      public static string GetString453() { return CachedStrings[453]; }
      public static string GetString454() { return CachedStrings[454]; }
      public static string GetString455() { return CachedStrings[455]; }
      public static string GetString456() { return CachedStrings[456]; }
      public static string GetString457() { return CachedStrings[457]; }
      public static string GetString458() { return CachedStrings[458]; }
      public static string GetString459() { return CachedStrings[459]; }
      public static string GetString460() { return CachedStrings[460]; }
      public static string GetString461() { return CachedStrings[461]; }
      /// <summary>
      /// The numbers jump from 461 to 568. Slots 462 to 567 take up array space, but no accessor in
      /// this class reads them.
      /// </summary>
      public static string GetString568() { return CachedStrings[568]; }
      public static string GetString569() { return CachedStrings[569]; }
      public static string GetString570() { return CachedStrings[570]; }
      public static string GetString571() { return CachedStrings[571]; }
      public static string GetString572() { return CachedStrings[572]; }
      public static string GetString573() { return CachedStrings[573]; }
      public static string GetString574() { return CachedStrings[574]; }
      public static string GetString575() { return CachedStrings[575]; }
      public static string GetString576() { return CachedStrings[576]; }
      public static string GetString577() { return CachedStrings[577]; }
      public static string GetString578() { return CachedStrings[578]; }
      public static string GetString579() { return CachedStrings[579]; }
      public static string GetString580() { return CachedStrings[580]; }
      public static string GetString581() { return CachedStrings[581]; }
      public static string GetString582() { return CachedStrings[582]; }
      public static string GetString583() { return CachedStrings[583]; }
      public static string GetString584() { return CachedStrings[584]; }
      public static string GetString585() { return CachedStrings[585]; }
      /// <summary>
      /// The numbers jump again, from 585 to 626. Slots 586 to 625 have no accessor here.
      /// </summary>
      public static string GetString626() { return CachedStrings[626]; }
      public static string GetString627() { return CachedStrings[627]; }
      public static string GetString628() { return CachedStrings[628]; }
      public static string GetString629() { return CachedStrings[629]; }
      public static string GetString630() { return CachedStrings[630]; }
      public static string GetString631() { return CachedStrings[631]; }
      public static string GetString632() { return CachedStrings[632]; }
      public static string GetString633() { return CachedStrings[633]; }
      public static string GetString634() { return CachedStrings[634]; }
      public static string GetString635() { return CachedStrings[635]; }
      public static string GetString636() { return CachedStrings[636]; }
      public static string GetString637() { return CachedStrings[637]; }
      public static string GetString638() { return CachedStrings[638]; }
      public static string GetString639() { return CachedStrings[639]; }
      public static string GetString640() { return CachedStrings[640]; }
      public static string GetString641() { return CachedStrings[641]; }
      public static string GetString642() { return CachedStrings[642]; }
      public static string GetString643() { return CachedStrings[643]; }
      public static string GetString644() { return CachedStrings[644]; }
      public static string GetString645() { return CachedStrings[645]; }
      public static string GetString646() { return CachedStrings[646]; }
      public static string GetString647() { return CachedStrings[647]; }
      public static string GetString648() { return CachedStrings[648]; }
      public static string GetString649() { return CachedStrings[649]; }
      public static string GetString650() { return CachedStrings[650]; }
      public static string GetString651() { return CachedStrings[651]; }
      public static string GetString652() { return CachedStrings[652]; }
      public static string GetString653() { return CachedStrings[653]; }
      public static string GetString654() { return CachedStrings[654]; }
      public static string GetString655() { return CachedStrings[655]; }
      public static string GetString656() { return CachedStrings[656]; }
      public static string GetString657() { return CachedStrings[657]; }
      public static string GetString658() { return CachedStrings[658]; }
      public static string GetString659() { return CachedStrings[659]; }
      public static string GetString660() { return CachedStrings[660]; }
      public static string GetString661() { return CachedStrings[661]; }
      public static string GetString662() { return CachedStrings[662]; }
      public static string GetString663() { return CachedStrings[663]; }
      public static string GetString664() { return CachedStrings[664]; }
      /// <summary>
      /// The largest jump among the numbered accessors: from 664 to 1420. Slots 665 to 1419 have no
      /// accessor in this class.
      /// </summary>
      public static string GetString1420() { return CachedStrings[1420]; }
      /// <summary>
      /// Reads slot 1440. The slots on either side, 1421 to 1439 and 1441 to 1461, have no accessor
      /// here.
      /// </summary>
      public static string GetString1440() { return CachedStrings[1440]; }
      /// <summary>
      /// Begins a run of 25 consecutive slots, 1462 to 1486, each read by the accessor with the
      /// same number.
      /// </summary>
      public static string GetString1462() { return CachedStrings[1462]; }
      public static string GetString1463() { return CachedStrings[1463]; }
      public static string GetString1464() { return CachedStrings[1464]; }
      public static string GetString1465() { return CachedStrings[1465]; }
      public static string GetString1466() { return CachedStrings[1466]; }
      public static string GetString1467() { return CachedStrings[1467]; }
      public static string GetString1468() { return CachedStrings[1468]; }
      public static string GetString1469() { return CachedStrings[1469]; }
      public static string GetString1470() { return CachedStrings[1470]; }
      public static string GetString1471() { return CachedStrings[1471]; }
      public static string GetString1472() { return CachedStrings[1472]; }
      public static string GetString1473() { return CachedStrings[1473]; }
      public static string GetString1474() { return CachedStrings[1474]; }
      public static string GetString1475() { return CachedStrings[1475]; }
      public static string GetString1476() { return CachedStrings[1476]; }
      public static string GetString1477() { return CachedStrings[1477]; }
      public static string GetString1478() { return CachedStrings[1478]; }
      public static string GetString1479() { return CachedStrings[1479]; }
      public static string GetString1480() { return CachedStrings[1480]; }
      public static string GetString1481() { return CachedStrings[1481]; }
      public static string GetString1482() { return CachedStrings[1482]; }
      public static string GetString1483() { return CachedStrings[1483]; }
      public static string GetString1484() { return CachedStrings[1484]; }
      public static string GetString1485() { return CachedStrings[1485]; }
      public static string GetString1486() { return CachedStrings[1486]; }
      /// <summary>
      /// After 1486 the numbers resume at 1597, so slots 1487 to 1596 are not read here.
      /// </summary>
      public static string GetString1597() { return CachedStrings[1597]; }
      /// <summary>
      /// Slot 1598 is the highest slot read by a numbered accessor. Slot 1599 belongs to the first
      /// named accessor below.
      /// </summary>
      public static string GetString1598() { return CachedStrings[1598]; }
      /// <summary>
      /// Reads slot 1599, the start of the named range. It returns the slot's current contents on
      /// every call, so a string stored there later is visible at once. If nothing has been stored,
      /// it returns null. Callers that use the result directly, for example its Length, throw
      /// NullReferenceException in that case.
      /// </summary>
      public static string AcceptSessionsFailedMessage() { return CachedStrings[1599]; }
      public static string AuthenticationRejectedLockedMessage() { return CachedStrings[1600]; }
      public static string AuthenticationTypeLabel() { return CachedStrings[1601]; }
      public static string AutoConnectDisabled() { return CachedStrings[1602]; }
      public static string AutoConnectOffValue() { return CachedStrings[1603]; }
      public static string ChannelRequestRejectedLockedMessage() { return CachedStrings[1604]; }
      public static string ConnectFailed() { return CachedStrings[1605]; }
      public static string CreateDownloadDirectoryFailedMessage() { return CachedStrings[1606]; }
      public static string DownloadManagerStatePrefix() { return CachedStrings[1607]; }
      public static string DownloadServerStatePrefix() { return CachedStrings[1608]; }
      public static string FullPathIsNullMessage() { return CachedStrings[1609]; }
      /// <summary>
      /// Eleven named accessors come before this one, so it reads slot 1599 + 11 = 1610.
      /// </summary>
      public static string GN() { return CachedStrings[1610]; }
      /// <summary>
      /// Reads slot 1611 and returns it unchanged. Nothing here checks that the string is non-empty
      /// or non-null.
      /// </summary>
      public static string GetRandomTextAlphabet() { return CachedStrings[1611]; }
      public static string GetRandomTextRangeAlphabet() { return CachedStrings[1612]; }
      public static string HB() { return CachedStrings[1613]; }
      public static string HC() { return CachedStrings[1614]; }
      public static string HD() { return CachedStrings[1615]; }
      public static string HE() { return CachedStrings[1616]; }
      public static string HF() { return CachedStrings[1617]; }
      public static string HG() { return CachedStrings[1618]; }
      public static string HH() { return CachedStrings[1619]; }
      public static string HI() { return CachedStrings[1620]; }
      public static string HJ() { return CachedStrings[1621]; }
      public static string Hb() { return CachedStrings[1622]; }
      public static string Hc() { return CachedStrings[1623]; }
      public static string Hd() { return CachedStrings[1624]; }
      public static string He() { return CachedStrings[1625]; }
      public static string Hf() { return CachedStrings[1626]; }
      public static string Hg() { return CachedStrings[1627]; }
      public static string Hh() { return CachedStrings[1628]; }
      public static string Hi() { return CachedStrings[1629]; }
      public static string IA() { return CachedStrings[1630]; }
      public static string IB() { return CachedStrings[1631]; }
      public static string IC() { return CachedStrings[1632]; }
      public static string ID() { return CachedStrings[1633]; }
      public static string IE() { return CachedStrings[1634]; }
      public static string IF() { return CachedStrings[1635]; }
      public static string IG() { return CachedStrings[1636]; }
      public static string IH() { return CachedStrings[1637]; }
      public static string II() { return CachedStrings[1638]; }
      public static string IJ() { return CachedStrings[1639]; }
      public static string IK() { return CachedStrings[1640]; }
      public static string IL() { return CachedStrings[1641]; }
      public static string IM() { return CachedStrings[1642]; }
      public static string IN() { return CachedStrings[1643]; }
      public static string IO() { return CachedStrings[1644]; }
      public static string IP() { return CachedStrings[1645]; }
      public static string IQ() { return CachedStrings[1646]; }
      public static string IR() { return CachedStrings[1647]; }
      public static string IS() { return CachedStrings[1648]; }
      public static string IT() { return CachedStrings[1649]; }
      public static string IU() { return CachedStrings[1650]; }
      public static string IV() { return CachedStrings[1651]; }
      public static string IW() { return CachedStrings[1652]; }
      public static string IX() { return CachedStrings[1653]; }
      public static string IY() { return CachedStrings[1654]; }
      public static string IZ() { return CachedStrings[1655]; }
      public static string Ia() { return CachedStrings[1656]; }
      public static string Ib() { return CachedStrings[1657]; }
      public static string Ic() { return CachedStrings[1658]; }
      public static string Id() { return CachedStrings[1659]; }
      public static string Ie() { return CachedStrings[1660]; }
      /// <summary>
      /// If reads 1661: 1599 plus the 62 named accessors declared before it.
      /// </summary>
      public static string If() { return CachedStrings[1661]; }
      public static string Ig() { return CachedStrings[1662]; }
      public static string Ih() { return CachedStrings[1663]; }
      public static string Ii() { return CachedStrings[1664]; }
      public static string Ij() { return CachedStrings[1665]; }
      public static string Ik() { return CachedStrings[1666]; }
      public static string Il() { return CachedStrings[1667]; }
      public static string Im() { return CachedStrings[1668]; }
      public static string In() { return CachedStrings[1669]; }
      /// <summary>
      /// Slot 1670 follows In at 1669, one slot per named accessor in declaration order.
      /// </summary>
      public static string InputCastFailed() { return CachedStrings[1670]; }
      public static string InvalidInputWhenSelecting() { return CachedStrings[1671]; }
      public static string InvalidPathMessage() { return CachedStrings[1672]; }
      public static string InvalidWhiteListItemMessage() { return CachedStrings[1673]; }
      public static string Io() { return CachedStrings[1674]; }
      public static string Ip() { return CachedStrings[1675]; }
      public static string Iq() { return CachedStrings[1676]; }
      public static string Ir() { return CachedStrings[1677]; }
      /// <summary>
      /// Is reads 1678, separate from IS at 1648, despite the names differing only in case.
      /// </summary>
      public static string Is() { return CachedStrings[1678]; }
      public static string It() { return CachedStrings[1679]; }
      public static string Iu() { return CachedStrings[1680]; }
      public static string Iv() { return CachedStrings[1681]; }
      public static string Iw() { return CachedStrings[1682]; }
      public static string Ix() { return CachedStrings[1683]; }
      public static string Iy() { return CachedStrings[1684]; }
      public static string Iz() { return CachedStrings[1685]; }
      public static string JA() { return CachedStrings[1686]; }
      public static string JB() { return CachedStrings[1687]; }
      public static string JC() { return CachedStrings[1688]; }
      public static string JD() { return CachedStrings[1689]; }
      public static string JE() { return CachedStrings[1690]; }
      public static string JF() { return CachedStrings[1691]; }
      public static string JG() { return CachedStrings[1692]; }
      public static string JH() { return CachedStrings[1693]; }
      public static string JI() { return CachedStrings[1694]; }
      public static string JJ() { return CachedStrings[1695]; }
      public static string JK() { return CachedStrings[1696]; }
      public static string JL() { return CachedStrings[1697]; }
      public static string JM() { return CachedStrings[1698]; }
      public static string JN() { return CachedStrings[1699]; }
      public static string JO() { return CachedStrings[1700]; }
      public static string JP() { return CachedStrings[1701]; }
      public static string JQ() { return CachedStrings[1702]; }
      public static string JR() { return CachedStrings[1703]; }
      public static string JS() { return CachedStrings[1704]; }
      public static string JT() { return CachedStrings[1705]; }
      public static string JU() { return CachedStrings[1706]; }
      public static string JV() { return CachedStrings[1707]; }
      public static string JW() { return CachedStrings[1708]; }
      public static string JX() { return CachedStrings[1709]; }
      public static string JY() { return CachedStrings[1710]; }
      public static string JZ() { return CachedStrings[1711]; }
      public static string Ja() { return CachedStrings[1712]; }
      public static string Jb() { return CachedStrings[1713]; }
      public static string Jc() { return CachedStrings[1714]; }
      public static string Jd() { return CachedStrings[1715]; }
      public static string Je() { return CachedStrings[1716]; }
      public static string Jf() { return CachedStrings[1717]; }
      public static string Jg() { return CachedStrings[1718]; }
      public static string Jh() { return CachedStrings[1719]; }
      public static string Ji() { return CachedStrings[1720]; }
      public static string Jj() { return CachedStrings[1721]; }
      public static string Jk() { return CachedStrings[1722]; }
      public static string Jl() { return CachedStrings[1723]; }
      public static string Jm() { return CachedStrings[1724]; }
      public static string Jn() { return CachedStrings[1725]; }
      public static string Jo() { return CachedStrings[1726]; }
      public static string Jp() { return CachedStrings[1727]; }
      public static string Jq() { return CachedStrings[1728]; }
      public static string Jr() { return CachedStrings[1729]; }
      public static string Js() { return CachedStrings[1730]; }
      public static string Jt() { return CachedStrings[1731]; }
      public static string Ju() { return CachedStrings[1732]; }
      public static string Jv() { return CachedStrings[1733]; }
      public static string Jw() { return CachedStrings[1734]; }
      public static string Jx() { return CachedStrings[1735]; }
      public static string Jy() { return CachedStrings[1736]; }
      public static string Jz() { return CachedStrings[1737]; }
      public static string KA() { return CachedStrings[1738]; }
      public static string KB() { return CachedStrings[1739]; }
      public static string KC() { return CachedStrings[1740]; }
      public static string KD() { return CachedStrings[1741]; }
      public static string KE() { return CachedStrings[1742]; }
      public static string KF() { return CachedStrings[1743]; }
      public static string KG() { return CachedStrings[1744]; }
      public static string KH() { return CachedStrings[1745]; }
      /// <summary>
      /// One hundred forty-seven named accessors precede KI, giving 1599 + 147 = 1746.
      /// </summary>
      public static string KI() { return CachedStrings[1746]; }
      public static string KJ() { return CachedStrings[1747]; }
      public static string KK() { return CachedStrings[1748]; }
      public static string KL() { return CachedStrings[1749]; }
      public static string KM() { return CachedStrings[1750]; }
      public static string KN() { return CachedStrings[1751]; }
      public static string KO() { return CachedStrings[1752]; }
      public static string KP() { return CachedStrings[1753]; }
      public static string KQ() { return CachedStrings[1754]; }
      public static string KR() { return CachedStrings[1755]; }
      public static string KS() { return CachedStrings[1756]; }
      public static string KT() { return CachedStrings[1757]; }
      public static string KU() { return CachedStrings[1758]; }
      public static string KV() { return CachedStrings[1759]; }
      public static string KW() { return CachedStrings[1760]; }
      public static string KX() { return CachedStrings[1761]; }
      public static string KY() { return CachedStrings[1762]; }
      public static string KZ() { return CachedStrings[1763]; }
      public static string Ka() { return CachedStrings[1764]; }
      public static string Kb() { return CachedStrings[1765]; }
      public static string Kc() { return CachedStrings[1766]; }
      public static string Kd() { return CachedStrings[1767]; }
      public static string Ke() { return CachedStrings[1768]; }
      public static string Kf() { return CachedStrings[1769]; }
      public static string Kg() { return CachedStrings[1770]; }
      public static string Kh() { return CachedStrings[1771]; }
      public static string Ki() { return CachedStrings[1772]; }
      public static string Kj() { return CachedStrings[1773]; }
      public static string Kk() { return CachedStrings[1774]; }
      public static string Kl() { return CachedStrings[1775]; }
      public static string Km() { return CachedStrings[1776]; }
      public static string Kn() { return CachedStrings[1777]; }
      public static string Ko() { return CachedStrings[1778]; }
      public static string Kp() { return CachedStrings[1779]; }
      public static string Kq() { return CachedStrings[1780]; }
      public static string Kr() { return CachedStrings[1781]; }
      public static string Ks() { return CachedStrings[1782]; }
      public static string Kt() { return CachedStrings[1783]; }
      public static string Ku() { return CachedStrings[1784]; }
      public static string Kv() { return CachedStrings[1785]; }
      public static string Kw() { return CachedStrings[1786]; }
      public static string Kx() { return CachedStrings[1787]; }
      public static string Ky() { return CachedStrings[1788]; }
      public static string Kz() { return CachedStrings[1789]; }
      public static string LA() { return CachedStrings[1790]; }
      public static string LB() { return CachedStrings[1791]; }
      public static string LC() { return CachedStrings[1792]; }
      public static string LD() { return CachedStrings[1793]; }
      public static string LE() { return CachedStrings[1794]; }
      public static string LF() { return CachedStrings[1795]; }
      public static string LG() { return CachedStrings[1796]; }
      public static string LH() { return CachedStrings[1797]; }
      public static string LI() { return CachedStrings[1798]; }
      public static string LJ() { return CachedStrings[1799]; }
      public static string LK() { return CachedStrings[1800]; }
      public static string LL() { return CachedStrings[1801]; }
      public static string LM() { return CachedStrings[1802]; }
      public static string LN() { return CachedStrings[1803]; }
      public static string LO() { return CachedStrings[1804]; }
      public static string LP() { return CachedStrings[1805]; }
      public static string LQ() { return CachedStrings[1806]; }
      public static string LR() { return CachedStrings[1807]; }
      public static string LS() { return CachedStrings[1808]; }
      public static string LT() { return CachedStrings[1809]; }
      public static string LU() { return CachedStrings[1810]; }
      public static string LV() { return CachedStrings[1811]; }
      public static string LW() { return CachedStrings[1812]; }
      public static string LX() { return CachedStrings[1813]; }
      public static string LY() { return CachedStrings[1814]; }
      public static string LZ() { return CachedStrings[1815]; }
      public static string La() { return CachedStrings[1816]; }
      public static string Lb() { return CachedStrings[1817]; }
      public static string Lc() { return CachedStrings[1818]; }
      public static string Ld() { return CachedStrings[1819]; }
      public static string Le() { return CachedStrings[1820]; }
      public static string Lf() { return CachedStrings[1821]; }
      public static string Lg() { return CachedStrings[1822]; }
      public static string Lh() { return CachedStrings[1823]; }
      public static string Li() { return CachedStrings[1824]; }
      public static string Lj() { return CachedStrings[1825]; }
      public static string Lk() { return CachedStrings[1826]; }
      public static string Ll() { return CachedStrings[1827]; }
      public static string Lm() { return CachedStrings[1828]; }
      public static string Ln() { return CachedStrings[1829]; }
      public static string Lo() { return CachedStrings[1830]; }
      /// <summary>
      /// Reads slot 1831. Because slots follow declaration order one by one, inserting a new named
      /// accessor between two others leaves it no free slot. Every later accessor's index would
      /// have to shift by one, along with the strings stored in those slots.
      /// </summary>
      public static string LockCancelledSuffix() { return CachedStrings[1831]; }
      public static string LockCompletedSuffix() { return CachedStrings[1832]; }
      public static string LockPendingSuffix() { return CachedStrings[1833]; }
      public static string LockTransitionText() { return CachedStrings[1834]; }
      public static string Lp() { return CachedStrings[1835]; }
      public static string Lq() { return CachedStrings[1836]; }
      public static string Lr() { return CachedStrings[1837]; }
      public static string Ls() { return CachedStrings[1838]; }
      public static string Lt() { return CachedStrings[1839]; }
      public static string Lu() { return CachedStrings[1840]; }
      public static string Lv() { return CachedStrings[1841]; }
      public static string Lw() { return CachedStrings[1842]; }
      public static string Lx() { return CachedStrings[1843]; }
      public static string Ly() { return CachedStrings[1844]; }
      public static string Lz() { return CachedStrings[1845]; }
      /// <summary>
      /// Two hundred forty-seven named accessors come before this one: 1599 + 247 = 1846.
      /// </summary>
      public static string MonitorOrNetworkChanged() { return CachedStrings[1846]; }
      public static string NetworkPortKey() { return CachedStrings[1847]; }
      public static string NetworkWritePortKey() { return CachedStrings[1848]; }
      public static string NoPublicKeyText() { return CachedStrings[1849]; }
      public static string OS() { return CachedStrings[1850]; }
      public static string OW() { return CachedStrings[1851]; }
      public static string OX() { return CachedStrings[1852]; }
      public static string OY() { return CachedStrings[1853]; }
      public static string OZ() { return CachedStrings[1854]; }
      public static string OnStateReceivedTransition() { return CachedStrings[1855]; }
      public static string Ov() { return CachedStrings[1856]; }
      public static string Ow() { return CachedStrings[1857]; }
      public static string Ox() { return CachedStrings[1858]; }
      public static string Oy() { return CachedStrings[1859]; }
      public static string Oz() { return CachedStrings[1860]; }
      public static string PA() { return CachedStrings[1861]; }
      public static string PB() { return CachedStrings[1862]; }
      public static string PC() { return CachedStrings[1863]; }
      public static string PD() { return CachedStrings[1864]; }
      public static string PE() { return CachedStrings[1865]; }
      public static string PF() { return CachedStrings[1866]; }
      public static string PG() { return CachedStrings[1867]; }
      public static string PH() { return CachedStrings[1868]; }
      public static string PI() { return CachedStrings[1869]; }
      public static string PJ() { return CachedStrings[1870]; }
      public static string PK() { return CachedStrings[1871]; }
      public static string PL() { return CachedStrings[1872]; }
      public static string PM() { return CachedStrings[1873]; }
      public static string PN() { return CachedStrings[1874]; }
      public static string PU() { return CachedStrings[1875]; }
      public static string Pa() { return CachedStrings[1876]; }
      /// <summary>
      /// Reads slot 1877 and hands back null if nothing has been stored. Callers that format this
      /// text must handle that case themselves.
      /// </summary>
      public static string PathIsNullMessage() { return CachedStrings[1877]; }
      public static string PathNotFoundMessage() { return CachedStrings[1878]; }
      public static string PathNotInWhiteListMessage() { return CachedStrings[1879]; }
      public static string Pb() { return CachedStrings[1880]; }
      public static string Pc() { return CachedStrings[1881]; }
      public static string Pd() { return CachedStrings[1882]; }
      public static string Pe() { return CachedStrings[1883]; }
      public static string PendingResumeCancelling() { return CachedStrings[1884]; }
      public static string Pf() { return CachedStrings[1885]; }
      public static string Pg() { return CachedStrings[1886]; }
      public static string Ph() { return CachedStrings[1887]; }
      public static string Pi() { return CachedStrings[1888]; }
      public static string Pj() { return CachedStrings[1889]; }
      public static string Pk() { return CachedStrings[1890]; }
      public static string Pl() { return CachedStrings[1891]; }
      public static string Pm() { return CachedStrings[1892]; }
      public static string Pn() { return CachedStrings[1893]; }
      public static string PortOccupiedMessage() { return CachedStrings[1894]; }
      public static string Pt() { return CachedStrings[1895]; }
      public static string Pu() { return CachedStrings[1896]; }
      public static string RF() { return CachedStrings[1897]; }
      public static string RG() { return CachedStrings[1898]; }
      public static string RH() { return CachedStrings[1899]; }
      public static string RI() { return CachedStrings[1900]; }
      public static string RJ() { return CachedStrings[1901]; }
      public static string RK() { return CachedStrings[1902]; }
      public static string RL() { return CachedStrings[1903]; }
      public static string RM() { return CachedStrings[1904]; }
      /// <summary>
      /// Reads slot 1905, which is 1599 + 306, the 307th named accessor.
      /// </summary>
      public static string RemoteId() { return CachedStrings[1905]; }
      public static string ResumeAllReceivedTransition() { return CachedStrings[1906]; }
      public static string ResumeAllUndefinedTransition() { return CachedStrings[1907]; }
      public static string ResumeCancelling() { return CachedStrings[1908]; }
      public static string ResumeManagerNotRunning() { return CachedStrings[1909]; }
      public static string ResumeManagerStarted() { return CachedStrings[1910]; }
      public static string ResumeManagerStopped() { return CachedStrings[1911]; }
      public static string ResumeSelectReceivedTransition() { return CachedStrings[1912]; }
      public static string Rf() { return CachedStrings[1913]; }
      public static string Rg() { return CachedStrings[1914]; }
      public static string Rh() { return CachedStrings[1915]; }
      public static string Ri() { return CachedStrings[1916]; }
      public static string Rj() { return CachedStrings[1917]; }
      public static string Rk() { return CachedStrings[1918]; }
      public static string Rl() { return CachedStrings[1919]; }
      public static string Ru() { return CachedStrings[1920]; }
      /// <summary>
      /// Reads slot 1921 (1599 + 322). Like all non-decoding accessors, it does no bounds check
      /// beyond the array's own. An array shorter than 1922 slots makes this call throw
      /// IndexOutOfRangeException.
      /// </summary>
      public static string ServerAlreadyStartedMessage() { return CachedStrings[1921]; }
      public static string ServerExceptionMessage() { return CachedStrings[1922]; }
      public static string ServerNotStartedMessage() { return CachedStrings[1923]; }
      public static string SessionAuthenticatingPrefix() { return CachedStrings[1924]; }
      public static string SftpChannelClosedMessage() { return CachedStrings[1925]; }
      public static string SftpChannelOpenedMessage() { return CachedStrings[1926]; }
      /// <summary>
      /// Reads slot 1927 and returns whatever string is stored there, unchanged.
      /// </summary>
      public static string SftpSubsystemName() { return CachedStrings[1927]; }
      public static string SshTraceLogFileName() { return CachedStrings[1928]; }
      public static string SshTraceSourceName() { return CachedStrings[1929]; }
      public static string StartTransitionText() { return CachedStrings[1930]; }
      public static string StateCreated() { return CachedStrings[1931]; }
      public static string StayInState() { return CachedStrings[1932]; }
      public static string StopServerFailedMessage() { return CachedStrings[1933]; }
      public static string StopTransitionText() { return CachedStrings[1934]; }
      public static string StoppingServerMessage() { return CachedStrings[1935]; }
      public static string SubsystemRequestType() { return CachedStrings[1936]; }
      public static string SwitchingState() { return CachedStrings[1937]; }
      public static string TransitionArrowText() { return CachedStrings[1938]; }
      public static string TransitionHandled() { return CachedStrings[1939]; }
      public static string TransitionResult() { return CachedStrings[1940]; }
      public static string UndefinedTransition() { return CachedStrings[1941]; }
      public static string UnlockTransitionText() { return CachedStrings[1942]; }
      /// <summary>
      /// Reads slot 1943. From here on the method names begin with lowercase letters, but the slot
      /// still rises by one per method.
      /// </summary>
      public static string ee() { return CachedStrings[1943]; }
      public static string gO() { return CachedStrings[1944]; }
      public static string gg() { return CachedStrings[1945]; }
      public static string hT() { return CachedStrings[1946]; }
      public static string hU() { return CachedStrings[1947]; }
      public static string hV() { return CachedStrings[1948]; }
      public static string hW() { return CachedStrings[1949]; }
      public static string hX() { return CachedStrings[1950]; }
      public static string hY() { return CachedStrings[1951]; }
      public static string hZ() { return CachedStrings[1952]; }
      public static string hb() { return CachedStrings[1953]; }
      public static string hs() { return CachedStrings[1954]; }
      public static string ht() { return CachedStrings[1955]; }
      public static string hu() { return CachedStrings[1956]; }
      public static string hv() { return CachedStrings[1957]; }
      public static string hw() { return CachedStrings[1958]; }
      public static string hx() { return CachedStrings[1959]; }
      public static string hy() { return CachedStrings[1960]; }
      public static string hz() { return CachedStrings[1961]; }
      public static string iA() { return CachedStrings[1962]; }
      public static string iB() { return CachedStrings[1963]; }
      public static string iC() { return CachedStrings[1964]; }
      public static string iD() { return CachedStrings[1965]; }
      public static string iE() { return CachedStrings[1966]; }
      public static string iF() { return CachedStrings[1967]; }
      public static string iG() { return CachedStrings[1968]; }
      public static string iH() { return CachedStrings[1969]; }
      public static string iI() { return CachedStrings[1970]; }
      public static string iJ() { return CachedStrings[1971]; }
      public static string iK() { return CachedStrings[1972]; }
      public static string iL() { return CachedStrings[1973]; }
      public static string iM() { return CachedStrings[1974]; }
      public static string iN() { return CachedStrings[1975]; }
      public static string iO() { return CachedStrings[1976]; }
      public static string iP() { return CachedStrings[1977]; }
      public static string iQ() { return CachedStrings[1978]; }
      public static string iR() { return CachedStrings[1979]; }
      public static string iS() { return CachedStrings[1980]; }
      public static string iT() { return CachedStrings[1981]; }
      public static string iU() { return CachedStrings[1982]; }
      public static string iV() { return CachedStrings[1983]; }
      public static string iW() { return CachedStrings[1984]; }
      public static string iX() { return CachedStrings[1985]; }
      public static string iY() { return CachedStrings[1986]; }
      public static string iZ() { return CachedStrings[1987]; }
      public static string ia() { return CachedStrings[1988]; }
      public static string ib() { return CachedStrings[1989]; }
      public static string ic() { return CachedStrings[1990]; }
      public static string id() { return CachedStrings[1991]; }
      public static string ie() { return CachedStrings[1992]; }
      public static string ig() { return CachedStrings[1993]; }
      public static string ih() { return CachedStrings[1994]; }
      /// <summary>
      /// Three hundred ninety-six named accessors precede ii, giving slot 1995.
      /// </summary>
      public static string ii() { return CachedStrings[1995]; }
      public static string ij() { return CachedStrings[1996]; }
      public static string ik() { return CachedStrings[1997]; }
      public static string il() { return CachedStrings[1998]; }
      public static string im() { return CachedStrings[1999]; }
      public static string io() { return CachedStrings[2000]; }
      public static string ip() { return CachedStrings[2001]; }
      public static string iq() { return CachedStrings[2002]; }
      public static string ir() { return CachedStrings[2003]; }
      public static string it() { return CachedStrings[2004]; }
      public static string iu() { return CachedStrings[2005]; }
      public static string iv() { return CachedStrings[2006]; }
      public static string iw() { return CachedStrings[2007]; }
      public static string ix() { return CachedStrings[2008]; }
      public static string iy() { return CachedStrings[2009]; }
      public static string iz() { return CachedStrings[2010]; }
      public static string jA() { return CachedStrings[2011]; }
      public static string jB() { return CachedStrings[2012]; }
      public static string jC() { return CachedStrings[2013]; }
      public static string jD() { return CachedStrings[2014]; }
      public static string jE() { return CachedStrings[2015]; }
      public static string jF() { return CachedStrings[2016]; }
      public static string jG() { return CachedStrings[2017]; }
      public static string jH() { return CachedStrings[2018]; }
      public static string jI() { return CachedStrings[2019]; }
      public static string jJ() { return CachedStrings[2020]; }
      public static string jK() { return CachedStrings[2021]; }
      public static string jL() { return CachedStrings[2022]; }
      public static string jM() { return CachedStrings[2023]; }
      public static string jN() { return CachedStrings[2024]; }
      public static string jO() { return CachedStrings[2025]; }
      public static string jP() { return CachedStrings[2026]; }
      public static string jQ() { return CachedStrings[2027]; }
      public static string jR() { return CachedStrings[2028]; }
      public static string jS() { return CachedStrings[2029]; }
      public static string jT() { return CachedStrings[2030]; }
      public static string jU() { return CachedStrings[2031]; }
      public static string jV() { return CachedStrings[2032]; }
      public static string jW() { return CachedStrings[2033]; }
      public static string jX() { return CachedStrings[2034]; }
      public static string jY() { return CachedStrings[2035]; }
      public static string jZ() { return CachedStrings[2036]; }
      public static string ja() { return CachedStrings[2037]; }
      public static string jb() { return CachedStrings[2038]; }
      public static string jc() { return CachedStrings[2039]; }
      public static string jd() { return CachedStrings[2040]; }
      public static string je() { return CachedStrings[2041]; }
      public static string jf() { return CachedStrings[2042]; }
      public static string jg() { return CachedStrings[2043]; }
      public static string jh() { return CachedStrings[2044]; }
      /// <summary>
      /// Reads slot 2045 (1599 + 446).
      /// </summary>
      public static string ji() { return CachedStrings[2045]; }
      public static string jj() { return CachedStrings[2046]; }
      public static string jk() { return CachedStrings[2047]; }
      public static string jl() { return CachedStrings[2048]; }
      public static string jm() { return CachedStrings[2049]; }
      public static string jn() { return CachedStrings[2050]; }
      public static string jo() { return CachedStrings[2051]; }
      public static string jp() { return CachedStrings[2052]; }
      public static string jq() { return CachedStrings[2053]; }
      public static string jr() { return CachedStrings[2054]; }
      public static string js() { return CachedStrings[2055]; }
      public static string jt() { return CachedStrings[2056]; }
      public static string ju() { return CachedStrings[2057]; }
      public static string jv() { return CachedStrings[2058]; }
      public static string jw() { return CachedStrings[2059]; }
      public static string jx() { return CachedStrings[2060]; }
      public static string jy() { return CachedStrings[2061]; }
      public static string jz() { return CachedStrings[2062]; }
      public static string kA() { return CachedStrings[2063]; }
      public static string kB() { return CachedStrings[2064]; }
      public static string kC() { return CachedStrings[2065]; }
      public static string kD() { return CachedStrings[2066]; }
      public static string kE() { return CachedStrings[2067]; }
      public static string kF() { return CachedStrings[2068]; }
      public static string kG() { return CachedStrings[2069]; }
      public static string kH() { return CachedStrings[2070]; }
      public static string kI() { return CachedStrings[2071]; }
      public static string kJ() { return CachedStrings[2072]; }
      public static string kK() { return CachedStrings[2073]; }
      public static string kL() { return CachedStrings[2074]; }
      public static string kM() { return CachedStrings[2075]; }
      public static string kN() { return CachedStrings[2076]; }
      public static string kO() { return CachedStrings[2077]; }
      public static string kP() { return CachedStrings[2078]; }
      public static string kQ() { return CachedStrings[2079]; }
      public static string kR() { return CachedStrings[2080]; }
      public static string kS() { return CachedStrings[2081]; }
      public static string kT() { return CachedStrings[2082]; }
      public static string kU() { return CachedStrings[2083]; }
      public static string kV() { return CachedStrings[2084]; }
      public static string kW() { return CachedStrings[2085]; }
      public static string kX() { return CachedStrings[2086]; }
      public static string kY() { return CachedStrings[2087]; }
      public static string kZ() { return CachedStrings[2088]; }
      public static string ka() { return CachedStrings[2089]; }
      public static string kb() { return CachedStrings[2090]; }
      public static string kc() { return CachedStrings[2091]; }
      public static string kd() { return CachedStrings[2092]; }
      public static string ke() { return CachedStrings[2093]; }
      public static string kf() { return CachedStrings[2094]; }
      /// <summary>
      /// Reads slot 2095: 1599 + 496.
      /// </summary>
      public static string kg() { return CachedStrings[2095]; }
      public static string kh() { return CachedStrings[2096]; }
      public static string ki() { return CachedStrings[2097]; }
      public static string kj() { return CachedStrings[2098]; }
      public static string kk() { return CachedStrings[2099]; }
      public static string kl() { return CachedStrings[2100]; }
      public static string km() { return CachedStrings[2101]; }
      public static string kn() { return CachedStrings[2102]; }
      public static string ko() { return CachedStrings[2103]; }
      public static string kp() { return CachedStrings[2104]; }
      public static string kq() { return CachedStrings[2105]; }
      public static string kr() { return CachedStrings[2106]; }
      public static string ks() { return CachedStrings[2107]; }
      public static string kt() { return CachedStrings[2108]; }
      public static string ku() { return CachedStrings[2109]; }
      public static string kv() { return CachedStrings[2110]; }
      public static string kw() { return CachedStrings[2111]; }
      public static string kx() { return CachedStrings[2112]; }
      public static string ky() { return CachedStrings[2113]; }
      public static string kz() { return CachedStrings[2114]; }
      public static string lA() { return CachedStrings[2115]; }
      public static string lB() { return CachedStrings[2116]; }
      public static string lC() { return CachedStrings[2117]; }
      public static string lD() { return CachedStrings[2118]; }
      public static string lE() { return CachedStrings[2119]; }
      public static string lF() { return CachedStrings[2120]; }
      public static string lG() { return CachedStrings[2121]; }
      public static string lH() { return CachedStrings[2122]; }
      public static string lI() { return CachedStrings[2123]; }
      public static string lJ() { return CachedStrings[2124]; }
      public static string lK() { return CachedStrings[2125]; }
      public static string lL() { return CachedStrings[2126]; }
      public static string lM() { return CachedStrings[2127]; }
      public static string lN() { return CachedStrings[2128]; }
      public static string lO() { return CachedStrings[2129]; }
      public static string lP() { return CachedStrings[2130]; }
      public static string lQ() { return CachedStrings[2131]; }
      public static string la() { return CachedStrings[2132]; }
      public static string lb() { return CachedStrings[2133]; }
      public static string lc() { return CachedStrings[2134]; }
      public static string ld() { return CachedStrings[2135]; }
      public static string le() { return CachedStrings[2136]; }
      public static string lf() { return CachedStrings[2137]; }
      public static string lg() { return CachedStrings[2138]; }
      public static string lh() { return CachedStrings[2139]; }
      public static string li() { return CachedStrings[2140]; }
      public static string lj() { return CachedStrings[2141]; }
      public static string lk() { return CachedStrings[2142]; }
      public static string ll() { return CachedStrings[2143]; }
      public static string lm() { return CachedStrings[2144]; }
      public static string ln() { return CachedStrings[2145]; }
      public static string lo() { return CachedStrings[2146]; }
      public static string lp() { return CachedStrings[2147]; }
      /// <summary>
      /// Reads slot 2148, which is 549 named accessors after 1599.
      /// </summary>
      public static string mJ() { return CachedStrings[2148]; }
      public static string mL() { return CachedStrings[2149]; }
      public static string mR() { return CachedStrings[2150]; }
      public static string mj() { return CachedStrings[2151]; }
      public static string ml() { return CachedStrings[2152]; }
      /// <summary>
      /// Reads slot 2153. The decoding entry with offset 2153 has nothing to do with this slot:
      /// offsets index bytes, while this number indexes strings.
      /// </summary>
      public static string oA() { return CachedStrings[2153]; }
      public static string oB() { return CachedStrings[2154]; }
      public static string oX() { return CachedStrings[2155]; }
      public static string oY() { return CachedStrings[2156]; }
      public static string oZ() { return CachedStrings[2157]; }
      public static string oa() { return CachedStrings[2158]; }
      public static string ox() { return CachedStrings[2159]; }
      public static string oy() { return CachedStrings[2160]; }
      public static string oz() { return CachedStrings[2161]; }
      /// <summary>
      /// Reads slot 2162 (1599 + 563).
      /// </summary>
      public static string qD() { return CachedStrings[2162]; }
      public static string qE() { return CachedStrings[2163]; }
      public static string qF() { return CachedStrings[2164]; }
      public static string qG() { return CachedStrings[2165]; }
      public static string qH() { return CachedStrings[2166]; }
      public static string qI() { return CachedStrings[2167]; }
      public static string qc() { return CachedStrings[2168]; }
      public static string qd() { return CachedStrings[2169]; }
      public static string qe() { return CachedStrings[2170]; }
      public static string qf() { return CachedStrings[2171]; }
      public static string qg() { return CachedStrings[2172]; }
      public static string qh() { return CachedStrings[2173]; }
      public static string qi() { return CachedStrings[2174]; }
      /// <summary>
      /// The @ prefix is C#'s verbatim-identifier syntax. It lets this method and the two after it
      /// be named if, in and is, even though these are keywords. Callers must write the @ as well,
      /// as in StringResources.@if(). This method reads slot 2175.
      /// </summary>
      public static string @if() { return CachedStrings[2175]; }
      /// <summary>
      /// Reads slot 2176. This is distinct from IN (1643) and In (1669).
      /// </summary>
      public static string @in() { return CachedStrings[2176]; }
      /// <summary>
      /// Its index, 2177, is the largest read anywhere in the class. It is also the last of the 579
      /// named accessors, since 1599 + 578 = 2177.
      /// </summary>
      public static string @is() { return CachedStrings[2177]; }
    }
}
