using System.Runtime.InteropServices;

namespace Resources
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal partial class StringResources {
      /// <summary>
      /// Holds every text back to back as UTF-8, with no separators or length prefixes. Each
      /// accessor carries its own offset and byte count. It must be assigned before any accessor
      /// runs: a null array makes the first decode throw. It must hold at least 6835 bytes, the end
      /// of the last entry (6807 + 28).
      /// </summary>
      internal static byte[] EncodedBytes;
      /// <summary>
      /// Holds one slot per accessor, indexed by the same number as the accessor's name. It needs
      /// at least 364 slots (0 to 363), and every slot must start as null so that the first call
      /// decodes. A slot that is already filled is returned as it is and never checked against the
      /// bytes again, so changing EncodedBytes later does not refresh texts already served.
      /// </summary>
      internal static string[] CachedStrings;
      /// <summary>
      /// Decodes bytes offset to offset + length - 1 as UTF-8, stores the result in slot index, and
      /// returns it. The three arguments are not checked against each other. Passing the wrong
      /// index stores the text under another accessor's slot, and that accessor then returns the
      /// wrong text for the rest of the run. An offset or length that runs past the end of
      /// EncodedBytes throws ArgumentOutOfRangeException and caches nothing.
      /// </summary>
      private static string DecodeAndCache(int index, int offset, int length) {
        // Malformed UTF-8, including a multi-byte character cut off by a length that ends
        // mid-sequence, does not throw. Each bad sequence becomes U+FFFD in the result, so a wrong
        // length shows up as odd characters, not as an error.
        string value = System.Text.Encoding.UTF8.GetString(EncodedBytes, offset, length);
        // There is no lock. Two threads that miss the same slot both decode and both write. The
        // texts they produce are equal, so the extra write only costs duplicate work, and callers
        // never see a partly built string. A length of 0 yields an empty string, which is
        // non-null, so it is cached like any other text.
        CachedStrings[index] = value;
        return value;
      }
      /// <summary>
      /// Every accessor returns the cached text if there is one and decodes only on the first call.
      /// Entries are contiguous: each offset equals the previous offset plus the previous length.
      /// For example, entry 0 covers bytes 0 to 30 and entry 1 starts at 31 (0 + 31); entry 1
      /// covers 24 bytes, so entry 2 starts at 55 (31 + 24).
      /// </summary>
      public static string GetString0() { return CachedStrings[0] ?? DecodeAndCache(0,0,31); }
      /// <summary>
      /// Starts where entry 0 ends (offset 0, length 31). Inserting, removing or resizing any entry
      /// means shifting the offset of every later entry by the same byte count.
      /// </summary>
      public static string GetString1() { return CachedStrings[1] ?? DecodeAndCache(1,31,24); }
      public static string GetString2() { return CachedStrings[2] ?? DecodeAndCache(2,55,22); }
      /// <summary>
      /// This entry spans 58 bytes, 77 to 134, and the next one starts at 135 (77 + 58).
      /// </summary>
      public static string GetString3() { return CachedStrings[3] ?? DecodeAndCache(3,77,58); }
      public static string GetString4() { return CachedStrings[4] ?? DecodeAndCache(4,135,28); }
      public static string GetString5() { return CachedStrings[5] ?? DecodeAndCache(5,163,34); }
      public static string GetString6() { return CachedStrings[6] ?? DecodeAndCache(6,197,20); }
      /// <summary>
      /// This entry is 4 bytes long. Because the count is in UTF-8 bytes, it can mean anything from
      /// one to four characters, depending on the content.
      /// </summary>
      public static string GetString7() { return CachedStrings[7] ?? DecodeAndCache(7,217,4); }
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
      public static string GetString18() { return CachedStrings[18] ?? DecodeAndCache(18,451,74); }
      public static string GetString19() { return CachedStrings[19] ?? DecodeAndCache(19,525,14); }
      public static string GetString20() { return CachedStrings[20] ?? DecodeAndCache(20,539,27); }
      /// <summary>
      /// Length is 0, so this returns an empty string. It still takes slot 21, and the next entry
      /// starts at the same offset, 566.
      /// </summary>
      public static string GetString21() { return CachedStrings[21] ?? DecodeAndCache(21,566,0); }
      /// <summary>
      /// Shares offset 566 with entry 21, which is possible only because entry 21 is empty. This
      /// entry covers the single byte 566.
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
      /// A 1-byte entry decodes to one character only if that byte is below 0x80. Any other single
      /// byte is an incomplete sequence and becomes U+FFFD.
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
      public static string GetString118() { return CachedStrings[118] ?? DecodeAndCache(118,2843,2); }
      /// <summary>
      /// Entries 118 and 119 are contiguous: offset 2843 plus length 2 gives 2845.
      /// </summary>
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
      public static string GetString134() { return CachedStrings[134] ?? DecodeAndCache(134,3214,81); }
      public static string GetString135() { return CachedStrings[135] ?? DecodeAndCache(135,3295,85); }
      public static string GetString136() { return CachedStrings[136] ?? DecodeAndCache(136,3380,2); }
      /// <summary>
      /// The longest entry so far, 122 bytes (3382 to 3503). The next entry starts at 3504.
      /// </summary>
      public static string GetString137() { return CachedStrings[137] ?? DecodeAndCache(137,3382,122); }
      public static string GetString138() { return CachedStrings[138] ?? DecodeAndCache(138,3504,25); }
      public static string GetString139() { return CachedStrings[139] ?? DecodeAndCache(139,3529,95); }
      public static string GetString140() { return CachedStrings[140] ?? DecodeAndCache(140,3624,98); }
      /// <summary>
      /// 121 bytes, 3722 to 3842, so the next entry starts at 3843.
      /// </summary>
      public static string GetString141() { return CachedStrings[141] ?? DecodeAndCache(141,3722,121); }
      /// <summary>
      /// Entries 142 to 144 are 1, 2 and 1 bytes long, at offsets 3843, 3844 and 3846, and together
      /// they end at 3847.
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
      public static string GetString170() { return CachedStrings[170] ?? DecodeAndCache(170,4591,1); }
      public static string GetString171() { return CachedStrings[171] ?? DecodeAndCache(171,4592,38); }
      public static string GetString172() { return CachedStrings[172] ?? DecodeAndCache(172,4630,21); }
      public static string GetString173() { return CachedStrings[173] ?? DecodeAndCache(173,4651,53); }
      public static string GetString174() { return CachedStrings[174] ?? DecodeAndCache(174,4704,22); }
      public static string GetString175() { return CachedStrings[175] ?? DecodeAndCache(175,4726,54); }
      public static string GetString176() { return CachedStrings[176] ?? DecodeAndCache(176,4780,2); }
      public static string GetString177() { return CachedStrings[177] ?? DecodeAndCache(177,4782,7); }
      public static string GetString178() { return CachedStrings[178] ?? DecodeAndCache(178,4789,13); }
      public static string GetString179() { return CachedStrings[179] ?? DecodeAndCache(179,4802,3); }
      public static string GetString180() { return CachedStrings[180] ?? DecodeAndCache(180,4805,3); }
      public static string GetString181() { return CachedStrings[181] ?? DecodeAndCache(181,4808,3); }
      public static string GetString182() { return CachedStrings[182] ?? DecodeAndCache(182,4811,3); }
      public static string GetString183() { return CachedStrings[183] ?? DecodeAndCache(183,4814,2); }
      /// <summary>
      /// From here through entry 263, each entry is one byte at consecutive offsets 4816 to 4895.
      /// The index minus the offset stays at -4632 across the run (184 - 4816). The rule for 1-byte
      /// entries noted at entry 59 applies to each one.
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
      /// <summary>
      /// Part of the run of 1-byte entries. Its offset follows the same index-to-offset step as its
      /// neighbours.
      /// </summary>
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
      public static string GetString263() { return CachedStrings[263] ?? DecodeAndCache(263,4895,1); }
      /// <summary>
      /// The run of 1-byte entries ends at entry 263 (offset 4895 + 1 = 4896), so this 4-byte entry
      /// starts at 4896.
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
      public static string GetString346() { return CachedStrings[346] ?? DecodeAndCache(346,6666,2); }
      public static string GetString347() { return CachedStrings[347] ?? DecodeAndCache(347,6668,9); }
      public static string GetString348() { return CachedStrings[348] ?? DecodeAndCache(348,6677,8); }
      public static string GetString349() { return CachedStrings[349] ?? DecodeAndCache(349,6685,11); }
      public static string GetString350() { return CachedStrings[350] ?? DecodeAndCache(350,6696,18); }
      /// <summary>
      /// Entries 351 to 359 are 2 to 4 bytes each, at offsets 6714 to 6739. Their lengths sum to
      /// 26, which takes the next offset to 6740.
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
      public static string GetString360() { return CachedStrings[360] ?? DecodeAndCache(360,6740,24); }
      public static string GetString361() { return CachedStrings[361] ?? DecodeAndCache(361,6764,20); }
      public static string GetString362() { return CachedStrings[362] ?? DecodeAndCache(362,6784,23); }
      /// <summary>
      /// The last entry, bytes 6807 to 6834. Its end, 6835, is the minimum size of EncodedBytes. An
      /// entry added after it must start at 6835 and needs slot 364 in CachedStrings.
      /// </summary>
      public static string GetString363() { return CachedStrings[363] ?? DecodeAndCache(363,6807,28); }
    }
}
