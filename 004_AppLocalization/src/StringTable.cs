/*
 * Serves a fixed set of 454 strings, stored back to back as UTF-8 bytes in one shared buffer, and
 * turns each into a .NET string only when it is first requested. Each numbered accessor reads its
 * own slot in the shared cache array. When that slot is still null, the accessor hands its slot
 * number, byte offset and byte length to the single decoding helper. The helper decodes that byte
 * range, stores the string in the slot and returns it, so later calls skip decoding. Both static
 * arrays must be assigned before any accessor runs: at least 454 cache slots and at least 6872
 * bytes.
 */
using System.Runtime.InteropServices;

namespace App.Localization;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal partial class StringTable {
    /// <summary>
    /// Holds the packed UTF-8 text for every entry, laid end to end. Each accessor's offset equals
    /// the previous accessor's offset plus that accessor's length, from entry 1 at byte 0 up to
    /// entry 453, which ends at byte 6871 (6847 + 25 − 1). Neither the accessors nor the decoding
    /// helper writes this field. A null buffer makes Encoding.GetString throw
    /// ArgumentNullException, and a buffer shorter than 6872 bytes makes the later entries throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    internal static byte[] Utf8Bytes;
    /// <summary>
    /// Has one slot per accessor, indexed by the number in the accessor's name; a null slot means
    /// that entry has not been decoded yet. Entries run from 0 to 453, so the array needs at least
    /// 454 elements. With fewer, the highest accessors throw IndexOutOfRangeException on the read,
    /// before any decoding. If the field itself is null, every accessor throws
    /// NullReferenceException on that read. While a slot holds a string, its accessor never touches
    /// the byte buffer.
    /// </summary>
    internal static string[] CachedStrings;

    /// <summary>
    /// Decodes one entry and records it in the cache. The three arguments are not checked against
    /// each other, so only the calling accessor keeps the slot number and the byte range in step;
    /// each accessor below passes the same number it reads from the cache. A new accessor must pass
    /// its own slot number. Otherwise its result lands in another entry's slot, its own slot stays
    /// null, and it decodes again on every call.
    /// </summary>
    private static string DecodeString(int index, int offset, int length) {
        // Encoding.UTF8 uses a replacement fallback, so invalid bytes, or a range that cuts a
        // multi-byte sequence, come out as U+FFFD instead of throwing. Lengths count bytes, not
        // characters. One character takes one to four bytes, and a four-byte sequence yields two
        // UTF-16 chars, so a result never has more chars than its byte count. A length of 0, as
        // entry 0 passes, yields an empty string, which is not null and so is cached like any
        // other result.
        string value = System.Text.Encoding.UTF8.GetString(Utf8Bytes, offset, length);
        // The store comes before the return, so the next call to the same accessor finds a
        // non-null slot and skips decoding. If GetString throws, this line never runs and the slot
        // stays null, so a later call tries again. There is no lock: two threads that both see
        // null both decode, and the later store wins. Each gets an equal string, though not always
        // the same instance, so callers should compare by value rather than by reference.
        CachedStrings[index] = value;
        // Returns the very reference just stored, so the first caller and the cache share one
        // instance; the accessor's ?? passes it on unchanged.
        return value;
    }
    /// <summary>
    /// Entry 0 shares offset 0 with entry 1 but has length 0, so it covers no bytes. Its decoded
    /// result is stored after the first call, and every later call returns it straight from the
    /// cache.
    /// </summary>
    public static string StringEntry0() => CachedStrings[ 0] ?? DecodeString(0, 0, 0);
    /// <summary>
    /// Entry 1 occupies bytes 0–2. The layout is cumulative from here on: entry 2's offset 3 is 0 +
    /// 3, entry 3's offset 8 is 3 + 5, and so on. Changing one entry's length therefore shifts the
    /// offset of every later entry by the same amount.
    /// </summary>
    public static string StringEntry1() => CachedStrings[ 1] ?? DecodeString(1, 0, 3);
    /// <summary>
    /// Entry 2 spans bytes 3–7. GetString reads indices offset through offset + length − 1, so the
    /// next entry has to start at 8, which entry 3 does.
    /// </summary>
    public static string StringEntry2() => CachedStrings[ 2] ?? DecodeString(2, 3, 5);
    /// <summary>
    /// On a first call, slot 3 is null, so DecodeString(3, 8, 4) reads bytes 8–11, stores the
    /// result in slot 3 and returns it. A second call finds slot 3 set and returns it without
    /// reading Utf8Bytes.
    /// </summary>
    public static string StringEntry3() => CachedStrings[ 3] ?? DecodeString(3, 8, 4);
    /// <summary>
    /// A one-byte entry such as entry 4 (byte 12) can only decode to one character in the
    /// single-byte UTF-8 range U+0000–U+007F. If that byte does not stand alone as a valid
    /// sequence, it decodes to a lone U+FFFD.
    /// </summary>
    public static string StringEntry4() => CachedStrings[ 4] ?? DecodeString(4, 12, 1);
    public static string StringEntry5() => CachedStrings[ 5] ?? DecodeString(5, 13, 9);
    public static string StringEntry6() => CachedStrings[ 6] ?? DecodeString(6, 22, 4);
    /// <summary>
    /// Entry 7 is 35 bytes, 26 through 60, and entry 8 starts at 61 = 26 + 35. The decoding cost
    /// grows with the byte length and is normally paid once per slot rather than on every call.
    /// </summary>
    public static string StringEntry7() => CachedStrings[ 7] ?? DecodeString(7, 26, 35);
    public static string StringEntry8() => CachedStrings[ 8] ?? DecodeString(8, 61, 4);
    public static string StringEntry9() => CachedStrings[ 9] ?? DecodeString(9, 65, 20);
    /// <summary>
    /// Entry 10 is a single byte at 85, between a 20-byte entry ending at 84 and a 7-byte entry
    /// starting at 86.
    /// </summary>
    public static string StringEntry10() => CachedStrings[10] ?? DecodeString(10, 85, 1);
    public static string StringEntry11() => CachedStrings[11] ?? DecodeString(11, 86, 7);
    public static string StringEntry12() => CachedStrings[12] ?? DecodeString(12, 93, 12);
    public static string StringEntry13() => CachedStrings[13] ?? DecodeString(13, 105, 34);
    public static string StringEntry14() => CachedStrings[14] ?? DecodeString(14, 139, 11);
    public static string StringEntry15() => CachedStrings[15] ?? DecodeString(15, 150, 7);
    /// <summary>
    /// Entry 16 covers 58 bytes, 157–214, and entry 17 then holds the single byte at 215. Long
    /// entries and one-byte entries interleave freely, because only the running offset ties them
    /// together.
    /// </summary>
    public static string StringEntry16() => CachedStrings[16] ?? DecodeString(16, 157, 58);
    public static string StringEntry17() => CachedStrings[17] ?? DecodeString(17, 215, 1);
    public static string StringEntry18() => CachedStrings[18] ?? DecodeString(18, 216, 23);
    public static string StringEntry19() => CachedStrings[19] ?? DecodeString(19, 239, 5);
    public static string StringEntry20() => CachedStrings[20] ?? DecodeString(20, 244, 1);
    public static string StringEntry21() => CachedStrings[21] ?? DecodeString(21, 245, 28);
    public static string StringEntry22() => CachedStrings[22] ?? DecodeString(22, 273, 8);
    public static string StringEntry23() => CachedStrings[23] ?? DecodeString(23, 281, 3);
    public static string StringEntry24() => CachedStrings[24] ?? DecodeString(24, 284, 1);
    public static string StringEntry25() => CachedStrings[25] ?? DecodeString(25, 285, 25);
    public static string StringEntry26() => CachedStrings[26] ?? DecodeString(26, 310, 17);
    public static string StringEntry27() => CachedStrings[27] ?? DecodeString(27, 327, 20);
    public static string StringEntry28() => CachedStrings[28] ?? DecodeString(28, 347, 19);
    public static string StringEntry29() => CachedStrings[29] ?? DecodeString(29, 366, 4);
    public static string StringEntry30() => CachedStrings[30] ?? DecodeString(30, 370, 6);
    public static string StringEntry31() => CachedStrings[31] ?? DecodeString(31, 376, 4);
    /// <summary>
    /// A two-byte entry such as entry 32 (bytes 380–381) decodes to one character when the pair
    /// forms a valid two-byte sequence (U+0080–U+07FF). It decodes to two characters when each byte
    /// is a single-byte code point.
    /// </summary>
    public static string StringEntry32() => CachedStrings[32] ?? DecodeString(32, 380, 2);
    public static string StringEntry33() => CachedStrings[33] ?? DecodeString(33, 382, 11);
    public static string StringEntry34() => CachedStrings[34] ?? DecodeString(34, 393, 10);
    public static string StringEntry35() => CachedStrings[35] ?? DecodeString(35, 403, 1);
    public static string StringEntry36() => CachedStrings[36] ?? DecodeString(36, 404, 5);
    public static string StringEntry37() => CachedStrings[37] ?? DecodeString(37, 409, 10);
    /// <summary>
    /// Entries 37, 38 and 39 are each 10 bytes, at offsets 409, 419 and 429. Equal lengths make the
    /// offsets step by a constant, here 10, and entry 40 starts at 439.
    /// </summary>
    public static string StringEntry38() => CachedStrings[38] ?? DecodeString(38, 419, 10);
    public static string StringEntry39() => CachedStrings[39] ?? DecodeString(39, 429, 10);
    public static string StringEntry40() => CachedStrings[40] ?? DecodeString(40, 439, 7);
    public static string StringEntry41() => CachedStrings[41] ?? DecodeString(41, 446, 7);
    public static string StringEntry42() => CachedStrings[42] ?? DecodeString(42, 453, 8);
    public static string StringEntry43() => CachedStrings[43] ?? DecodeString(43, 461, 8);
    public static string StringEntry44() => CachedStrings[44] ?? DecodeString(44, 469, 10);
    public static string StringEntry45() => CachedStrings[45] ?? DecodeString(45, 479, 7);
    public static string StringEntry46() => CachedStrings[46] ?? DecodeString(46, 486, 9);
    public static string StringEntry47() => CachedStrings[47] ?? DecodeString(47, 495, 5);
    public static string StringEntry48() => CachedStrings[48] ?? DecodeString(48, 500, 3);
    public static string StringEntry49() => CachedStrings[49] ?? DecodeString(49, 503, 4);
    public static string StringEntry50() => CachedStrings[50] ?? DecodeString(50, 507, 3);
    /// <summary>
    /// Entry 51 spans 58 bytes starting at 510 and ending at 567, so entry 52 begins at 568 = 510 +
    /// 58.
    /// </summary>
    public static string StringEntry51() => CachedStrings[51] ?? DecodeString(51, 510, 58);
    public static string StringEntry52() => CachedStrings[52] ?? DecodeString(52, 568, 3);
    public static string StringEntry53() => CachedStrings[53] ?? DecodeString(53, 571, 29);
    public static string StringEntry54() => CachedStrings[54] ?? DecodeString(54, 600, 26);
    public static string StringEntry55() => CachedStrings[55] ?? DecodeString(55, 626, 3);
    public static string StringEntry56() => CachedStrings[56] ?? DecodeString(56, 629, 9);
    public static string StringEntry57() => CachedStrings[57] ?? DecodeString(57, 638, 9);
    public static string StringEntry58() => CachedStrings[58] ?? DecodeString(58, 647, 6);
    public static string StringEntry59() => CachedStrings[59] ?? DecodeString(59, 653, 3);
    public static string StringEntry60() => CachedStrings[60] ?? DecodeString(60, 656, 5);
    public static string StringEntry61() => CachedStrings[61] ?? DecodeString(61, 661, 6);
    public static string StringEntry62() => CachedStrings[62] ?? DecodeString(62, 667, 11);
    public static string StringEntry63() => CachedStrings[63] ?? DecodeString(63, 678, 6);
    /// <summary>
    /// Entries 63 through 68 are all 6 bytes, so their offsets rise by 6: 678, 684, 690, 696, 702,
    /// 708. Entry 69 then starts at 714 = 708 + 6. Equal byte lengths do not imply equal character
    /// counts once multi-byte sequences appear.
    /// </summary>
    public static string StringEntry64() => CachedStrings[64] ?? DecodeString(64, 684, 6);
    public static string StringEntry65() => CachedStrings[65] ?? DecodeString(65, 690, 6);
    public static string StringEntry66() => CachedStrings[66] ?? DecodeString(66, 696, 6);
    public static string StringEntry67() => CachedStrings[67] ?? DecodeString(67, 702, 6);
    public static string StringEntry68() => CachedStrings[68] ?? DecodeString(68, 708, 6);
    public static string StringEntry69() => CachedStrings[69] ?? DecodeString(69, 714, 4);
    public static string StringEntry70() => CachedStrings[70] ?? DecodeString(70, 718, 6);
    public static string StringEntry71() => CachedStrings[71] ?? DecodeString(71, 724, 9);
    public static string StringEntry72() => CachedStrings[72] ?? DecodeString(72, 733, 9);
    public static string StringEntry73() => CachedStrings[73] ?? DecodeString(73, 742, 9);
    public static string StringEntry74() => CachedStrings[74] ?? DecodeString(74, 751, 9);
    /// <summary>
    /// Entries 75 to 80 are 11 bytes each, running from 760 to 815 in steps of 11; entry 81 then
    /// starts at 826 = 815 + 11.
    /// </summary>
    public static string StringEntry75() => CachedStrings[75] ?? DecodeString(75, 760, 11);
    public static string StringEntry76() => CachedStrings[76] ?? DecodeString(76, 771, 11);
    public static string StringEntry77() => CachedStrings[77] ?? DecodeString(77, 782, 11);
    public static string StringEntry78() => CachedStrings[78] ?? DecodeString(78, 793, 11);
    public static string StringEntry79() => CachedStrings[79] ?? DecodeString(79, 804, 11);
    public static string StringEntry80() => CachedStrings[80] ?? DecodeString(80, 815, 11);
    public static string StringEntry81() => CachedStrings[81] ?? DecodeString(81, 826, 6);
    public static string StringEntry82() => CachedStrings[82] ?? DecodeString(82, 832, 2);
    public static string StringEntry83() => CachedStrings[83] ?? DecodeString(83, 834, 2);
    public static string StringEntry84() => CachedStrings[84] ?? DecodeString(84, 836, 11);
    public static string StringEntry85() => CachedStrings[85] ?? DecodeString(85, 847, 3);
    public static string StringEntry86() => CachedStrings[86] ?? DecodeString(86, 850, 2);
    public static string StringEntry87() => CachedStrings[87] ?? DecodeString(87, 852, 7);
    public static string StringEntry88() => CachedStrings[88] ?? DecodeString(88, 859, 3);
    public static string StringEntry89() => CachedStrings[89] ?? DecodeString(89, 862, 2);
    public static string StringEntry90() => CachedStrings[90] ?? DecodeString(90, 864, 7);
    public static string StringEntry91() => CachedStrings[91] ?? DecodeString(91, 871, 7);
    public static string StringEntry92() => CachedStrings[92] ?? DecodeString(92, 878, 8);
    public static string StringEntry93() => CachedStrings[93] ?? DecodeString(93, 886, 6);
    public static string StringEntry94() => CachedStrings[94] ?? DecodeString(94, 892, 8);
    public static string StringEntry95() => CachedStrings[95] ?? DecodeString(95, 900, 6);
    public static string StringEntry96() => CachedStrings[96] ?? DecodeString(96, 906, 5);
    public static string StringEntry97() => CachedStrings[97] ?? DecodeString(97, 911, 8);
    public static string StringEntry98() => CachedStrings[98] ?? DecodeString(98, 919, 10);
    public static string StringEntry99() => CachedStrings[99] ?? DecodeString(99, 929, 7);
    public static string StringEntry100() => CachedStrings[100] ?? DecodeString(100, 936, 7);
    public static string StringEntry101() => CachedStrings[101] ?? DecodeString(101, 943, 7);
    public static string StringEntry102() => CachedStrings[102] ?? DecodeString(102, 950, 9);
    /// <summary>
    /// Entry 103 is 18 bytes at 959 and ends at 976, which is why the run of 2-byte entries that
    /// follows starts at 977.
    /// </summary>
    public static string StringEntry103() => CachedStrings[103] ?? DecodeString(103, 959, 18);
    /// <summary>
    /// Entries 104 to 113 are ten 2-byte entries at 977, 979, and so on up to 995. The last one
    /// ends at 996, so entry 114 starts at 997 = 995 + 2.
    /// </summary>
    public static string StringEntry104() => CachedStrings[104] ?? DecodeString(104, 977, 2);
    public static string StringEntry105() => CachedStrings[105] ?? DecodeString(105, 979, 2);
    public static string StringEntry106() => CachedStrings[106] ?? DecodeString(106, 981, 2);
    public static string StringEntry107() => CachedStrings[107] ?? DecodeString(107, 983, 2);
    public static string StringEntry108() => CachedStrings[108] ?? DecodeString(108, 985, 2);
    public static string StringEntry109() => CachedStrings[109] ?? DecodeString(109, 987, 2);
    public static string StringEntry110() => CachedStrings[110] ?? DecodeString(110, 989, 2);
    public static string StringEntry111() => CachedStrings[111] ?? DecodeString(111, 991, 2);
    public static string StringEntry112() => CachedStrings[112] ?? DecodeString(112, 993, 2);
    public static string StringEntry113() => CachedStrings[113] ?? DecodeString(113, 995, 2);
    public static string StringEntry114() => CachedStrings[114] ?? DecodeString(114, 997, 4);
    public static string StringEntry115() => CachedStrings[115] ?? DecodeString(115, 1001, 6);
    public static string StringEntry116() => CachedStrings[116] ?? DecodeString(116, 1007, 4);
    public static string StringEntry117() => CachedStrings[117] ?? DecodeString(117, 1011, 3);
    public static string StringEntry118() => CachedStrings[118] ?? DecodeString(118, 1014, 2);
    public static string StringEntry119() => CachedStrings[119] ?? DecodeString(119, 1016, 1);
    /// <summary>
    /// Entries 120 to 124 mix lengths of 6, 5, 2, 2 and 6 bytes, yet their offsets 1017, 1023,
    /// 1028, 1030 and 1032 still follow the running sum.
    /// </summary>
    public static string StringEntry120() => CachedStrings[120] ?? DecodeString(120, 1017, 6);
    public static string StringEntry121() => CachedStrings[121] ?? DecodeString(121, 1023, 5);
    public static string StringEntry122() => CachedStrings[122] ?? DecodeString(122, 1028, 2);
    public static string StringEntry123() => CachedStrings[123] ?? DecodeString(123, 1030, 2);
    public static string StringEntry124() => CachedStrings[124] ?? DecodeString(124, 1032, 6);
    public static string StringEntry125() => CachedStrings[125] ?? DecodeString(125, 1038, 6);
    public static string StringEntry126() => CachedStrings[126] ?? DecodeString(126, 1044, 6);
    public static string StringEntry127() => CachedStrings[127] ?? DecodeString(127, 1050, 9);
    public static string StringEntry128() => CachedStrings[128] ?? DecodeString(128, 1059, 6);
    public static string StringEntry129() => CachedStrings[129] ?? DecodeString(129, 1065, 4);
    /// <summary>
    /// Entry 130 is 93 bytes, 1069–1161. Neither the accessors nor the helper ever resets a slot to
    /// null, so once a long entry is decoded, its string stays referenced by the cache array.
    /// </summary>
    public static string StringEntry130() => CachedStrings[130] ?? DecodeString(130, 1069, 93);
    public static string StringEntry131() => CachedStrings[131] ?? DecodeString(131, 1162, 2);
    public static string StringEntry132() => CachedStrings[132] ?? DecodeString(132, 1164, 18);
    public static string StringEntry133() => CachedStrings[133] ?? DecodeString(133, 1182, 8);
    public static string StringEntry134() => CachedStrings[134] ?? DecodeString(134, 1190, 6);
    public static string StringEntry135() => CachedStrings[135] ?? DecodeString(135, 1196, 2);
    public static string StringEntry136() => CachedStrings[136] ?? DecodeString(136, 1198, 6);
    public static string StringEntry137() => CachedStrings[137] ?? DecodeString(137, 1204, 9);
    public static string StringEntry138() => CachedStrings[138] ?? DecodeString(138, 1213, 26);
    public static string StringEntry139() => CachedStrings[139] ?? DecodeString(139, 1239, 52);
    public static string StringEntry140() => CachedStrings[140] ?? DecodeString(140, 1291, 31);
    public static string StringEntry141() => CachedStrings[141] ?? DecodeString(141, 1322, 20);
    public static string StringEntry142() => CachedStrings[142] ?? DecodeString(142, 1342, 15);
    public static string StringEntry143() => CachedStrings[143] ?? DecodeString(143, 1357, 18);
    public static string StringEntry144() => CachedStrings[144] ?? DecodeString(144, 1375, 13);
    public static string StringEntry145() => CachedStrings[145] ?? DecodeString(145, 1388, 32);
    public static string StringEntry146() => CachedStrings[146] ?? DecodeString(146, 1420, 9);
    /// <summary>
    /// Entry 147 is 42 bytes at 1429. The four entries after it (148–151) are 4, 4, 3 and 3 bytes,
    /// at 1471, 1475, 1479 and 1482.
    /// </summary>
    public static string StringEntry147() => CachedStrings[147] ?? DecodeString(147, 1429, 42);
    public static string StringEntry148() => CachedStrings[148] ?? DecodeString(148, 1471, 4);
    public static string StringEntry149() => CachedStrings[149] ?? DecodeString(149, 1475, 4);
    public static string StringEntry150() => CachedStrings[150] ?? DecodeString(150, 1479, 3);
    public static string StringEntry151() => CachedStrings[151] ?? DecodeString(151, 1482, 3);
    public static string StringEntry152() => CachedStrings[152] ?? DecodeString(152, 1485, 4);
    public static string StringEntry153() => CachedStrings[153] ?? DecodeString(153, 1489, 2);
    public static string StringEntry154() => CachedStrings[154] ?? DecodeString(154, 1491, 9);
    public static string StringEntry155() => CachedStrings[155] ?? DecodeString(155, 1500, 1);
    public static string StringEntry156() => CachedStrings[156] ?? DecodeString(156, 1501, 11);
    public static string StringEntry157() => CachedStrings[157] ?? DecodeString(157, 1512, 1);
    public static string StringEntry158() => CachedStrings[158] ?? DecodeString(158, 1513, 2);
    public static string StringEntry159() => CachedStrings[159] ?? DecodeString(159, 1515, 8);
    /// <summary>
    /// Entry 160 is 14 bytes at 1523. If the buffer were shorter than 1537 bytes, this accessor and
    /// every later one would throw ArgumentOutOfRangeException from GetString and leave its slot
    /// null, so each call would try again.
    /// </summary>
    public static string StringEntry160() => CachedStrings[160] ?? DecodeString(160, 1523, 14);
    public static string StringEntry161() => CachedStrings[161] ?? DecodeString(161, 1537, 1);
    public static string StringEntry162() => CachedStrings[162] ?? DecodeString(162, 1538, 2);
    public static string StringEntry163() => CachedStrings[163] ?? DecodeString(163, 1540, 6);
    public static string StringEntry164() => CachedStrings[164] ?? DecodeString(164, 1546, 15);
    /// <summary>
    /// Entries 165 and 166 hold one byte each, at 1561 and 1562, and entry 167 starts at 1563.
    /// </summary>
    public static string StringEntry165() => CachedStrings[165] ?? DecodeString(165, 1561, 1);
    public static string StringEntry166() => CachedStrings[166] ?? DecodeString(166, 1562, 1);
    public static string StringEntry167() => CachedStrings[167] ?? DecodeString(167, 1563, 14);
    public static string StringEntry168() => CachedStrings[168] ?? DecodeString(168, 1577, 1);
    public static string StringEntry169() => CachedStrings[169] ?? DecodeString(169, 1578, 2);
    public static string StringEntry170() => CachedStrings[170] ?? DecodeString(170, 1580, 19);
    public static string StringEntry171() => CachedStrings[171] ?? DecodeString(171, 1599, 1);
    public static string StringEntry172() => CachedStrings[172] ?? DecodeString(172, 1600, 2);
    public static string StringEntry173() => CachedStrings[173] ?? DecodeString(173, 1602, 10);
    public static string StringEntry174() => CachedStrings[174] ?? DecodeString(174, 1612, 5);
    public static string StringEntry175() => CachedStrings[175] ?? DecodeString(175, 1617, 1);
    public static string StringEntry176() => CachedStrings[176] ?? DecodeString(176, 1618, 2);
    public static string StringEntry177() => CachedStrings[177] ?? DecodeString(177, 1620, 10);
    public static string StringEntry178() => CachedStrings[178] ?? DecodeString(178, 1630, 12);
    public static string StringEntry179() => CachedStrings[179] ?? DecodeString(179, 1642, 2);
    public static string StringEntry180() => CachedStrings[180] ?? DecodeString(180, 1644, 23);
    public static string StringEntry181() => CachedStrings[181] ?? DecodeString(181, 1667, 3);
    public static string StringEntry182() => CachedStrings[182] ?? DecodeString(182, 1670, 16);
    public static string StringEntry183() => CachedStrings[183] ?? DecodeString(183, 1686, 1);
    public static string StringEntry184() => CachedStrings[184] ?? DecodeString(184, 1687, 2);
    public static string StringEntry185() => CachedStrings[185] ?? DecodeString(185, 1689, 5);
    public static string StringEntry186() => CachedStrings[186] ?? DecodeString(186, 1694, 16);
    public static string StringEntry187() => CachedStrings[187] ?? DecodeString(187, 1710, 19);
    public static string StringEntry188() => CachedStrings[188] ?? DecodeString(188, 1729, 20);
    public static string StringEntry189() => CachedStrings[189] ?? DecodeString(189, 1749, 20);
    public static string StringEntry190() => CachedStrings[190] ?? DecodeString(190, 1769, 21);
    public static string StringEntry191() => CachedStrings[191] ?? DecodeString(191, 1790, 1);
    public static string StringEntry192() => CachedStrings[192] ?? DecodeString(192, 1791, 2);
    public static string StringEntry193() => CachedStrings[193] ?? DecodeString(193, 1793, 3);
    public static string StringEntry194() => CachedStrings[194] ?? DecodeString(194, 1796, 3);
    public static string StringEntry195() => CachedStrings[195] ?? DecodeString(195, 1799, 4);
    public static string StringEntry196() => CachedStrings[196] ?? DecodeString(196, 1803, 16);
    public static string StringEntry197() => CachedStrings[197] ?? DecodeString(197, 1819, 2);
    public static string StringEntry198() => CachedStrings[198] ?? DecodeString(198, 1821, 5);
    public static string StringEntry199() => CachedStrings[199] ?? DecodeString(199, 1826, 11);
    public static string StringEntry200() => CachedStrings[200] ?? DecodeString(200, 1837, 2);
    public static string StringEntry201() => CachedStrings[201] ?? DecodeString(201, 1839, 7);
    public static string StringEntry202() => CachedStrings[202] ?? DecodeString(202, 1846, 14);
    public static string StringEntry203() => CachedStrings[203] ?? DecodeString(203, 1860, 7);
    /// <summary>
    /// Entry 204 is 24 bytes at 1867. Calling its accessor decodes only these bytes, so entries
    /// that are never requested are never decoded and their slots stay null.
    /// </summary>
    public static string StringEntry204() => CachedStrings[204] ?? DecodeString(204, 1867, 24);
    public static string StringEntry205() => CachedStrings[205] ?? DecodeString(205, 1891, 2);
    public static string StringEntry206() => CachedStrings[206] ?? DecodeString(206, 1893, 14);
    public static string StringEntry207() => CachedStrings[207] ?? DecodeString(207, 1907, 2);
    public static string StringEntry208() => CachedStrings[208] ?? DecodeString(208, 1909, 9);
    public static string StringEntry209() => CachedStrings[209] ?? DecodeString(209, 1918, 17);
    public static string StringEntry210() => CachedStrings[210] ?? DecodeString(210, 1935, 2);
    public static string StringEntry211() => CachedStrings[211] ?? DecodeString(211, 1937, 7);
    public static string StringEntry212() => CachedStrings[212] ?? DecodeString(212, 1944, 12);
    public static string StringEntry213() => CachedStrings[213] ?? DecodeString(213, 1956, 2);
    public static string StringEntry214() => CachedStrings[214] ?? DecodeString(214, 1958, 19);
    public static string StringEntry215() => CachedStrings[215] ?? DecodeString(215, 1977, 2);
    public static string StringEntry216() => CachedStrings[216] ?? DecodeString(216, 1979, 2);
    public static string StringEntry217() => CachedStrings[217] ?? DecodeString(217, 1981, 18);
    public static string StringEntry218() => CachedStrings[218] ?? DecodeString(218, 1999, 4);
    public static string StringEntry219() => CachedStrings[219] ?? DecodeString(219, 2003, 20);
    public static string StringEntry220() => CachedStrings[220] ?? DecodeString(220, 2023, 12);
    public static string StringEntry221() => CachedStrings[221] ?? DecodeString(221, 2035, 2);
    public static string StringEntry222() => CachedStrings[222] ?? DecodeString(222, 2037, 26);
    public static string StringEntry223() => CachedStrings[223] ?? DecodeString(223, 2063, 25);
    public static string StringEntry224() => CachedStrings[224] ?? DecodeString(224, 2088, 20);
    public static string StringEntry225() => CachedStrings[225] ?? DecodeString(225, 2108, 7);
    public static string StringEntry226() => CachedStrings[226] ?? DecodeString(226, 2115, 3);
    public static string StringEntry227() => CachedStrings[227] ?? DecodeString(227, 2118, 4);
    public static string StringEntry228() => CachedStrings[228] ?? DecodeString(228, 2122, 4);
    /// <summary>
    /// Entries 229 and 230 are 40 and 50 bytes, covering 2126–2165 and 2166–2215; entry 231 begins
    /// at 2216 = 2166 + 50.
    /// </summary>
    public static string StringEntry229() => CachedStrings[229] ?? DecodeString(229, 2126, 40);
    public static string StringEntry230() => CachedStrings[230] ?? DecodeString(230, 2166, 50);
    public static string StringEntry231() => CachedStrings[231] ?? DecodeString(231, 2216, 11);
    public static string StringEntry232() => CachedStrings[232] ?? DecodeString(232, 2227, 14);
    public static string StringEntry233() => CachedStrings[233] ?? DecodeString(233, 2241, 21);
    public static string StringEntry234() => CachedStrings[234] ?? DecodeString(234, 2262, 6);
    public static string StringEntry235() => CachedStrings[235] ?? DecodeString(235, 2268, 7);
    public static string StringEntry236() => CachedStrings[236] ?? DecodeString(236, 2275, 16);
    /// <summary>
    /// Entry 237 spans 79 bytes, 2291–2369, and is followed by a 1-byte entry at 2370 and a 2-byte
    /// entry at 2371.
    /// </summary>
    public static string StringEntry237() => CachedStrings[237] ?? DecodeString(237, 2291, 79);
    public static string StringEntry238() => CachedStrings[238] ?? DecodeString(238, 2370, 1);
    public static string StringEntry239() => CachedStrings[239] ?? DecodeString(239, 2371, 2);
    public static string StringEntry240() => CachedStrings[240] ?? DecodeString(240, 2373, 20);
    public static string StringEntry241() => CachedStrings[241] ?? DecodeString(241, 2393, 13);
    public static string StringEntry242() => CachedStrings[242] ?? DecodeString(242, 2406, 1);
    public static string StringEntry243() => CachedStrings[243] ?? DecodeString(243, 2407, 11);
    public static string StringEntry244() => CachedStrings[244] ?? DecodeString(244, 2418, 20);
    public static string StringEntry245() => CachedStrings[245] ?? DecodeString(245, 2438, 2);
    public static string StringEntry246() => CachedStrings[246] ?? DecodeString(246, 2440, 16);
    public static string StringEntry247() => CachedStrings[247] ?? DecodeString(247, 2456, 14);
    public static string StringEntry248() => CachedStrings[248] ?? DecodeString(248, 2470, 17);
    public static string StringEntry249() => CachedStrings[249] ?? DecodeString(249, 2487, 37);
    /// <summary>
    /// Entries 250 to 254 form a block of long entries of 81, 61, 57, 65 and 41 bytes. Together
    /// they cover 2524 through 2828 (2788 + 41 − 1).
    /// </summary>
    public static string StringEntry250() => CachedStrings[250] ?? DecodeString(250, 2524, 81);
    public static string StringEntry251() => CachedStrings[251] ?? DecodeString(251, 2605, 61);
    public static string StringEntry252() => CachedStrings[252] ?? DecodeString(252, 2666, 57);
    public static string StringEntry253() => CachedStrings[253] ?? DecodeString(253, 2723, 65);
    public static string StringEntry254() => CachedStrings[254] ?? DecodeString(254, 2788, 41);
    public static string StringEntry255() => CachedStrings[255] ?? DecodeString(255, 2829, 3);
    public static string StringEntry256() => CachedStrings[256] ?? DecodeString(256, 2832, 42);
    public static string StringEntry257() => CachedStrings[257] ?? DecodeString(257, 2874, 2);
    public static string StringEntry258() => CachedStrings[258] ?? DecodeString(258, 2876, 22);
    public static string StringEntry259() => CachedStrings[259] ?? DecodeString(259, 2898, 37);
    public static string StringEntry260() => CachedStrings[260] ?? DecodeString(260, 2935, 23);
    public static string StringEntry261() => CachedStrings[261] ?? DecodeString(261, 2958, 13);
    public static string StringEntry262() => CachedStrings[262] ?? DecodeString(262, 2971, 17);
    public static string StringEntry263() => CachedStrings[263] ?? DecodeString(263, 2988, 2);
    public static string StringEntry264() => CachedStrings[264] ?? DecodeString(264, 2990, 27);
    public static string StringEntry265() => CachedStrings[265] ?? DecodeString(265, 3017, 24);
    public static string StringEntry266() => CachedStrings[266] ?? DecodeString(266, 3041, 13);
    public static string StringEntry267() => CachedStrings[267] ?? DecodeString(267, 3054, 42);
    public static string StringEntry268() => CachedStrings[268] ?? DecodeString(268, 3096, 21);
    public static string StringEntry269() => CachedStrings[269] ?? DecodeString(269, 3117, 1);
    public static string StringEntry270() => CachedStrings[270] ?? DecodeString(270, 3118, 27);
    public static string StringEntry271() => CachedStrings[271] ?? DecodeString(271, 3145, 23);
    public static string StringEntry272() => CachedStrings[272] ?? DecodeString(272, 3168, 5);
    public static string StringEntry273() => CachedStrings[273] ?? DecodeString(273, 3173, 5);
    /// <summary>
    /// Entries 274 through 280 are seven 6-byte entries, starting at 3178 and stepping by 6 to
    /// 3214; entry 281 starts at 3220 = 3214 + 6.
    /// </summary>
    public static string StringEntry274() => CachedStrings[274] ?? DecodeString(274, 3178, 6);
    public static string StringEntry275() => CachedStrings[275] ?? DecodeString(275, 3184, 6);
    public static string StringEntry276() => CachedStrings[276] ?? DecodeString(276, 3190, 6);
    public static string StringEntry277() => CachedStrings[277] ?? DecodeString(277, 3196, 6);
    public static string StringEntry278() => CachedStrings[278] ?? DecodeString(278, 3202, 6);
    public static string StringEntry279() => CachedStrings[279] ?? DecodeString(279, 3208, 6);
    public static string StringEntry280() => CachedStrings[280] ?? DecodeString(280, 3214, 6);
    public static string StringEntry281() => CachedStrings[281] ?? DecodeString(281, 3220, 27);
    public static string StringEntry282() => CachedStrings[282] ?? DecodeString(282, 3247, 1);
    public static string StringEntry283() => CachedStrings[283] ?? DecodeString(283, 3248, 2);
    public static string StringEntry284() => CachedStrings[284] ?? DecodeString(284, 3250, 6);
    public static string StringEntry285() => CachedStrings[285] ?? DecodeString(285, 3256, 3);
    public static string StringEntry286() => CachedStrings[286] ?? DecodeString(286, 3259, 8);
    public static string StringEntry287() => CachedStrings[287] ?? DecodeString(287, 3267, 7);
    public static string StringEntry288() => CachedStrings[288] ?? DecodeString(288, 3274, 3);
    public static string StringEntry289() => CachedStrings[289] ?? DecodeString(289, 3277, 5);
    public static string StringEntry290() => CachedStrings[290] ?? DecodeString(290, 3282, 7);
    public static string StringEntry291() => CachedStrings[291] ?? DecodeString(291, 3289, 7);
    public static string StringEntry292() => CachedStrings[292] ?? DecodeString(292, 3296, 3);
    public static string StringEntry293() => CachedStrings[293] ?? DecodeString(293, 3299, 24);
    /// <summary>
    /// Entries 293 to 297 are mid-sized ranges of 24, 25, 37, 28 and 40 bytes. Together they take
    /// 154 bytes, from 3299 to 3452.
    /// </summary>
    public static string StringEntry294() => CachedStrings[294] ?? DecodeString(294, 3323, 25);
    public static string StringEntry295() => CachedStrings[295] ?? DecodeString(295, 3348, 37);
    public static string StringEntry296() => CachedStrings[296] ?? DecodeString(296, 3385, 28);
    public static string StringEntry297() => CachedStrings[297] ?? DecodeString(297, 3413, 40);
    public static string StringEntry298() => CachedStrings[298] ?? DecodeString(298, 3453, 17);
    public static string StringEntry299() => CachedStrings[299] ?? DecodeString(299, 3470, 25);
    public static string StringEntry300() => CachedStrings[300] ?? DecodeString(300, 3495, 5);
    public static string StringEntry301() => CachedStrings[301] ?? DecodeString(301, 3500, 31);
    /// <summary>
    /// Entries 301 to 305 are 31, 35, 36, 37 and 31 bytes, at 3500, 3531, 3566, 3602 and 3639, and
    /// the last ends at 3669.
    /// </summary>
    public static string StringEntry302() => CachedStrings[302] ?? DecodeString(302, 3531, 35);
    public static string StringEntry303() => CachedStrings[303] ?? DecodeString(303, 3566, 36);
    public static string StringEntry304() => CachedStrings[304] ?? DecodeString(304, 3602, 37);
    public static string StringEntry305() => CachedStrings[305] ?? DecodeString(305, 3639, 31);
    public static string StringEntry306() => CachedStrings[306] ?? DecodeString(306, 3670, 2);
    public static string StringEntry307() => CachedStrings[307] ?? DecodeString(307, 3672, 39);
    public static string StringEntry308() => CachedStrings[308] ?? DecodeString(308, 3711, 2);
    public static string StringEntry309() => CachedStrings[309] ?? DecodeString(309, 3713, 16);
    public static string StringEntry310() => CachedStrings[310] ?? DecodeString(310, 3729, 5);
    public static string StringEntry311() => CachedStrings[311] ?? DecodeString(311, 3734, 9);
    public static string StringEntry312() => CachedStrings[312] ?? DecodeString(312, 3743, 6);
    public static string StringEntry313() => CachedStrings[313] ?? DecodeString(313, 3749, 43);
    public static string StringEntry314() => CachedStrings[314] ?? DecodeString(314, 3792, 1);
    public static string StringEntry315() => CachedStrings[315] ?? DecodeString(315, 3793, 39);
    public static string StringEntry316() => CachedStrings[316] ?? DecodeString(316, 3832, 14);
    public static string StringEntry317() => CachedStrings[317] ?? DecodeString(317, 3846, 51);
    public static string StringEntry318() => CachedStrings[318] ?? DecodeString(318, 3897, 14);
    public static string StringEntry319() => CachedStrings[319] ?? DecodeString(319, 3911, 13);
    public static string StringEntry320() => CachedStrings[320] ?? DecodeString(320, 3924, 6);
    public static string StringEntry321() => CachedStrings[321] ?? DecodeString(321, 3930, 42);
    public static string StringEntry322() => CachedStrings[322] ?? DecodeString(322, 3972, 6);
    public static string StringEntry323() => CachedStrings[323] ?? DecodeString(323, 3978, 6);
    public static string StringEntry324() => CachedStrings[324] ?? DecodeString(324, 3984, 7);
    public static string StringEntry325() => CachedStrings[325] ?? DecodeString(325, 3991, 24);
    /// <summary>
    /// Entry 326 is 112 bytes, 4015–4126, the second-longest range in the table after entry 437.
    /// </summary>
    public static string StringEntry326() => CachedStrings[326] ?? DecodeString(326, 4015, 112);
    public static string StringEntry327() => CachedStrings[327] ?? DecodeString(327, 4127, 2);
    public static string StringEntry328() => CachedStrings[328] ?? DecodeString(328, 4129, 78);
    public static string StringEntry329() => CachedStrings[329] ?? DecodeString(329, 4207, 18);
    public static string StringEntry330() => CachedStrings[330] ?? DecodeString(330, 4225, 19);
    public static string StringEntry331() => CachedStrings[331] ?? DecodeString(331, 4244, 13);
    public static string StringEntry332() => CachedStrings[332] ?? DecodeString(332, 4257, 14);
    public static string StringEntry333() => CachedStrings[333] ?? DecodeString(333, 4271, 69);
    /// <summary>
    /// Entries 333, 334 and 335 are 69, 89 and 79 bytes, together 237 bytes from 4271 to 4507.
    /// </summary>
    public static string StringEntry334() => CachedStrings[334] ?? DecodeString(334, 4340, 89);
    public static string StringEntry335() => CachedStrings[335] ?? DecodeString(335, 4429, 79);
    public static string StringEntry336() => CachedStrings[336] ?? DecodeString(336, 4508, 46);
    public static string StringEntry337() => CachedStrings[337] ?? DecodeString(337, 4554, 10);
    public static string StringEntry338() => CachedStrings[338] ?? DecodeString(338, 4564, 52);
    public static string StringEntry339() => CachedStrings[339] ?? DecodeString(339, 4616, 12);
    public static string StringEntry340() => CachedStrings[340] ?? DecodeString(340, 4628, 14);
    public static string StringEntry341() => CachedStrings[341] ?? DecodeString(341, 4642, 13);
    /// <summary>
    /// Entries 340 to 346 each take between 13 and 17 bytes, and together they cover 4628 through
    /// 4734.
    /// </summary>
    public static string StringEntry342() => CachedStrings[342] ?? DecodeString(342, 4655, 15);
    public static string StringEntry343() => CachedStrings[343] ?? DecodeString(343, 4670, 16);
    public static string StringEntry344() => CachedStrings[344] ?? DecodeString(344, 4686, 15);
    public static string StringEntry345() => CachedStrings[345] ?? DecodeString(345, 4701, 17);
    public static string StringEntry346() => CachedStrings[346] ?? DecodeString(346, 4718, 17);
    public static string StringEntry347() => CachedStrings[347] ?? DecodeString(347, 4735, 3);
    public static string StringEntry348() => CachedStrings[348] ?? DecodeString(348, 4738, 22);
    public static string StringEntry349() => CachedStrings[349] ?? DecodeString(349, 4760, 1);
    /// <summary>
    /// Entry 350 is 49 bytes at 4761, right after the 1-byte entry 349 at 4760.
    /// </summary>
    public static string StringEntry350() => CachedStrings[350] ?? DecodeString(350, 4761, 49);
    public static string StringEntry351() => CachedStrings[351] ?? DecodeString(351, 4810, 14);
    public static string StringEntry352() => CachedStrings[352] ?? DecodeString(352, 4824, 18);
    public static string StringEntry353() => CachedStrings[353] ?? DecodeString(353, 4842, 6);
    public static string StringEntry354() => CachedStrings[354] ?? DecodeString(354, 4848, 17);
    public static string StringEntry355() => CachedStrings[355] ?? DecodeString(355, 4865, 19);
    public static string StringEntry356() => CachedStrings[356] ?? DecodeString(356, 4884, 29);
    public static string StringEntry357() => CachedStrings[357] ?? DecodeString(357, 4913, 15);
    public static string StringEntry358() => CachedStrings[358] ?? DecodeString(358, 4928, 10);
    public static string StringEntry359() => CachedStrings[359] ?? DecodeString(359, 4938, 4);
    public static string StringEntry360() => CachedStrings[360] ?? DecodeString(360, 4942, 13);
    public static string StringEntry361() => CachedStrings[361] ?? DecodeString(361, 4955, 19);
    public static string StringEntry362() => CachedStrings[362] ?? DecodeString(362, 4974, 12);
    public static string StringEntry363() => CachedStrings[363] ?? DecodeString(363, 4986, 12);
    public static string StringEntry364() => CachedStrings[364] ?? DecodeString(364, 4998, 23);
    public static string StringEntry365() => CachedStrings[365] ?? DecodeString(365, 5021, 19);
    /// <summary>
    /// Entry 366 covers 74 bytes from 5040 to 5113, and entry 367 starts at 5114.
    /// </summary>
    public static string StringEntry366() => CachedStrings[366] ?? DecodeString(366, 5040, 74);
    public static string StringEntry367() => CachedStrings[367] ?? DecodeString(367, 5114, 14);
    public static string StringEntry368() => CachedStrings[368] ?? DecodeString(368, 5128, 4);
    public static string StringEntry369() => CachedStrings[369] ?? DecodeString(369, 5132, 22);
    public static string StringEntry370() => CachedStrings[370] ?? DecodeString(370, 5154, 4);
    public static string StringEntry371() => CachedStrings[371] ?? DecodeString(371, 5158, 39);
    public static string StringEntry372() => CachedStrings[372] ?? DecodeString(372, 5197, 66);
    public static string StringEntry373() => CachedStrings[373] ?? DecodeString(373, 5263, 14);
    public static string StringEntry374() => CachedStrings[374] ?? DecodeString(374, 5277, 2);
    public static string StringEntry375() => CachedStrings[375] ?? DecodeString(375, 5279, 7);
    public static string StringEntry376() => CachedStrings[376] ?? DecodeString(376, 5286, 14);
    public static string StringEntry377() => CachedStrings[377] ?? DecodeString(377, 5300, 11);
    public static string StringEntry378() => CachedStrings[378] ?? DecodeString(378, 5311, 44);
    public static string StringEntry379() => CachedStrings[379] ?? DecodeString(379, 5355, 22);
    public static string StringEntry380() => CachedStrings[380] ?? DecodeString(380, 5377, 44);
    public static string StringEntry381() => CachedStrings[381] ?? DecodeString(381, 5421, 4);
    public static string StringEntry382() => CachedStrings[382] ?? DecodeString(382, 5425, 3);
    public static string StringEntry383() => CachedStrings[383] ?? DecodeString(383, 5428, 5);
    public static string StringEntry384() => CachedStrings[384] ?? DecodeString(384, 5433, 34);
    public static string StringEntry385() => CachedStrings[385] ?? DecodeString(385, 5467, 3);
    public static string StringEntry386() => CachedStrings[386] ?? DecodeString(386, 5470, 3);
    public static string StringEntry387() => CachedStrings[387] ?? DecodeString(387, 5473, 1);
    public static string StringEntry388() => CachedStrings[388] ?? DecodeString(388, 5474, 3);
    public static string StringEntry389() => CachedStrings[389] ?? DecodeString(389, 5477, 5);
    public static string StringEntry390() => CachedStrings[390] ?? DecodeString(390, 5482, 6);
    public static string StringEntry391() => CachedStrings[391] ?? DecodeString(391, 5488, 4);
    public static string StringEntry392() => CachedStrings[392] ?? DecodeString(392, 5492, 21);
    public static string StringEntry393() => CachedStrings[393] ?? DecodeString(393, 5513, 41);
    public static string StringEntry394() => CachedStrings[394] ?? DecodeString(394, 5554, 14);
    public static string StringEntry395() => CachedStrings[395] ?? DecodeString(395, 5568, 36);
    public static string StringEntry396() => CachedStrings[396] ?? DecodeString(396, 5604, 7);
    public static string StringEntry397() => CachedStrings[397] ?? DecodeString(397, 5611, 7);
    /// <summary>
    /// Entries 398 and 399 are 49 and 54 bytes, covering 5618–5666 and 5667–5720.
    /// </summary>
    public static string StringEntry398() => CachedStrings[398] ?? DecodeString(398, 5618, 49);
    public static string StringEntry399() => CachedStrings[399] ?? DecodeString(399, 5667, 54);
    public static string StringEntry400() => CachedStrings[400] ?? DecodeString(400, 5721, 7);
    public static string StringEntry401() => CachedStrings[401] ?? DecodeString(401, 5728, 8);
    public static string StringEntry402() => CachedStrings[402] ?? DecodeString(402, 5736, 7);
    public static string StringEntry403() => CachedStrings[403] ?? DecodeString(403, 5743, 6);
    public static string StringEntry404() => CachedStrings[404] ?? DecodeString(404, 5749, 8);
    public static string StringEntry405() => CachedStrings[405] ?? DecodeString(405, 5757, 7);
    /// <summary>
    /// Entries 406, 407 and 408 are 8 bytes each, at 5764, 5772 and 5780, and entry 409 follows at
    /// 5788 = 5780 + 8.
    /// </summary>
    public static string StringEntry406() => CachedStrings[406] ?? DecodeString(406, 5764, 8);
    public static string StringEntry407() => CachedStrings[407] ?? DecodeString(407, 5772, 8);
    public static string StringEntry408() => CachedStrings[408] ?? DecodeString(408, 5780, 8);
    /// <summary>
    /// Entry 409 is 89 bytes, 5788–5876, the same byte length as entry 334; matching lengths say
    /// nothing about matching text.
    /// </summary>
    public static string StringEntry409() => CachedStrings[409] ?? DecodeString(409, 5788, 89);
    public static string StringEntry410() => CachedStrings[410] ?? DecodeString(410, 5877, 8);
    public static string StringEntry411() => CachedStrings[411] ?? DecodeString(411, 5885, 4);
    /// <summary>
    /// Entry 412 is 61 bytes at 5889 and ends at 5949, the byte just before entry 413.
    /// </summary>
    public static string StringEntry412() => CachedStrings[412] ?? DecodeString(412, 5889, 61);
    public static string StringEntry413() => CachedStrings[413] ?? DecodeString(413, 5950, 2);
    public static string StringEntry414() => CachedStrings[414] ?? DecodeString(414, 5952, 2);
    public static string StringEntry415() => CachedStrings[415] ?? DecodeString(415, 5954, 3);
    public static string StringEntry416() => CachedStrings[416] ?? DecodeString(416, 5957, 6);
    public static string StringEntry417() => CachedStrings[417] ?? DecodeString(417, 5963, 3);
    public static string StringEntry418() => CachedStrings[418] ?? DecodeString(418, 5966, 4);
    public static string StringEntry419() => CachedStrings[419] ?? DecodeString(419, 5970, 6);
    public static string StringEntry420() => CachedStrings[420] ?? DecodeString(420, 5976, 9);
    public static string StringEntry421() => CachedStrings[421] ?? DecodeString(421, 5985, 1);
    public static string StringEntry422() => CachedStrings[422] ?? DecodeString(422, 5986, 20);
    public static string StringEntry423() => CachedStrings[423] ?? DecodeString(423, 6006, 7);
    public static string StringEntry424() => CachedStrings[424] ?? DecodeString(424, 6013, 7);
    public static string StringEntry425() => CachedStrings[425] ?? DecodeString(425, 6020, 6);
    public static string StringEntry426() => CachedStrings[426] ?? DecodeString(426, 6026, 7);
    public static string StringEntry427() => CachedStrings[427] ?? DecodeString(427, 6033, 7);
    public static string StringEntry428() => CachedStrings[428] ?? DecodeString(428, 6040, 6);
    public static string StringEntry429() => CachedStrings[429] ?? DecodeString(429, 6046, 8);
    public static string StringEntry430() => CachedStrings[430] ?? DecodeString(430, 6054, 5);
    public static string StringEntry431() => CachedStrings[431] ?? DecodeString(431, 6059, 17);
    public static string StringEntry432() => CachedStrings[432] ?? DecodeString(432, 6076, 19);
    /// <summary>
    /// Entry 433 is 57 bytes, 6095–6151, and entries 434 to 436 follow with 32, 23 and 28 bytes.
    /// </summary>
    public static string StringEntry433() => CachedStrings[433] ?? DecodeString(433, 6095, 57);
    public static string StringEntry434() => CachedStrings[434] ?? DecodeString(434, 6152, 32);
    public static string StringEntry435() => CachedStrings[435] ?? DecodeString(435, 6184, 23);
    public static string StringEntry436() => CachedStrings[436] ?? DecodeString(436, 6207, 28);
    /// <summary>
    /// Entry 437 is the longest range, 145 bytes from 6235 to 6379. It therefore bounds the longest
    /// string any accessor can return: at most 145 chars, since UTF-8 never yields more chars than
    /// bytes.
    /// </summary>
    public static string StringEntry437() => CachedStrings[437] ?? DecodeString(437, 6235, 145);
    public static string StringEntry438() => CachedStrings[438] ?? DecodeString(438, 6380, 13);
    public static string StringEntry439() => CachedStrings[439] ?? DecodeString(439, 6393, 37);
    public static string StringEntry440() => CachedStrings[440] ?? DecodeString(440, 6430, 6);
    public static string StringEntry441() => CachedStrings[441] ?? DecodeString(441, 6436, 48);
    public static string StringEntry442() => CachedStrings[442] ?? DecodeString(442, 6484, 23);
    public static string StringEntry443() => CachedStrings[443] ?? DecodeString(443, 6507, 20);
    public static string StringEntry444() => CachedStrings[444] ?? DecodeString(444, 6527, 21);
    /// <summary>
    /// Entries 445, 448 and 449 are 47, 46 and 52 bytes. Between them, entries 446 and 447 take 22
    /// and 30 bytes, at 6595 and 6617.
    /// </summary>
    public static string StringEntry445() => CachedStrings[445] ?? DecodeString(445, 6548, 47);
    public static string StringEntry446() => CachedStrings[446] ?? DecodeString(446, 6595, 22);
    public static string StringEntry447() => CachedStrings[447] ?? DecodeString(447, 6617, 30);
    public static string StringEntry448() => CachedStrings[448] ?? DecodeString(448, 6647, 46);
    public static string StringEntry449() => CachedStrings[449] ?? DecodeString(449, 6693, 52);
    public static string StringEntry450() => CachedStrings[450] ?? DecodeString(450, 6745, 2);
    /// <summary>
    /// Entries 451 and 452 are both 50 bytes, at 6747 and 6797, each starting exactly where the one
    /// before it ends.
    /// </summary>
    public static string StringEntry451() => CachedStrings[451] ?? DecodeString(451, 6747, 50);
    public static string StringEntry452() => CachedStrings[452] ?? DecodeString(452, 6797, 50);
    /// <summary>
    /// Entry 453 is the last slot: 25 bytes at 6847, ending at byte 6871. The buffer must therefore
    /// be at least 6872 bytes long, and the cache must have at least 454 elements. Appending an
    /// entry means placing its bytes at 6872, giving the cache a slot 454, and adding an accessor
    /// that passes 454, 6872 and its byte count.
    /// </summary>
    public static string StringEntry453() => CachedStrings[453] ?? DecodeString(453, 6847, 25);
}
