/*
 * Turns slices of one shared UTF-8 byte block into strings on demand, and keeps each result so the
 * same bytes are not decoded again on later calls. Each numbered accessor first reads its own slot
 * in the string cache. On a miss it passes its fixed slot number, byte offset and byte length to
 * the single shared decoder, which decodes that slice, stores the result in the slot and returns
 * it. Both static arrays are shared by every accessor and must be assigned before any accessor
 * runs: the byte block must hold at least 8628 bytes, and the cache must have at least 355 slots.
 * The entries lie end to end in the block, so each offset equals the previous offset plus the
 * previous length.
 */
using System;
using System.Text;

namespace App.Resources;

internal partial class StringTable
{
	/// <summary>
	/// Holds every entry's bytes back to back with no separators or length prefixes; the accessors
	/// alone know where each slice starts and ends. The block is read only on a cache miss, so a
	/// null block is not noticed until the first uncached entry is requested. At that point the
	/// decoder throws ArgumentNullException, and the slot stays empty.
	/// </summary>
	internal static byte[]? EncodedData;
	/// <summary>
	/// One slot per accessor, indexed by the number in its name from 0 to 354, so the array needs
	/// at least 355 elements. A null slot means that entry has not been decoded yet. Nothing here
	/// clears a slot, so a filled slot keeps its string for as long as the array lives. Unlike the
	/// byte block, the array is read on every call, so if it is null the very first accessor call
	/// fails with a NullReferenceException.
	/// </summary>
	internal static string?[] CachedStrings;

	/// <summary>
	/// Runs before any accessor. The product's own byte block is not part of the first commit and is
	/// not recreated here: the block is a blank placeholder of 8628 zero bytes, the size given above,
	/// so each known entry reads as a run of U+0000 of its length. The cache has one slot per
	/// accessor, up to the highest slot, 1790.
	/// </summary>
	static StringTable()
	{
		EncodedData = new byte[8628];
		CachedStrings = new string?[1791];
	}

	/// <summary>
	/// Shared miss path for all accessors. The caller supplies all three numbers, and nothing here
	/// checks that index matches the calling accessor or that offset and length match the layout. A
	/// wrong index fills another accessor's slot, and a wrong offset or length caches the wrong
	/// text, which every later call then returns.
	/// </summary>
	private static string DecodeAndCache(int index, int offset, int length)
	{
		// Length counts bytes, not characters, so a slice that holds multi-byte UTF-8 sequences
		// gives a string shorter than its length. Encoding.UTF8 replaces malformed bytes with
		// U+FFFD instead of throwing. A slice whose offset plus length runs past the block throws
		// ArgumentOutOfRangeException, and the null-forgiving operator only silences the
		// compiler's nullable warning.
		string value = Encoding.UTF8.GetString(EncodedData!, offset, length);
		// Storing before returning is what lets later calls skip decoding. If the decode throws,
		// this line never runs, so the slot stays null and every later call retries the decode and
		// throws again. Two threads that miss the same slot at the same time may both decode it;
		// each writes an equal string, and the later write is the one kept.
		CachedStrings[index] = value;
		// Returns the very object just stored, so the first caller and later callers share one
		// string instance, apart from the brief two-thread case described above.
		return value;
	}

	/// <summary>
	/// Slot 0 covers bytes 0 through 7, which fixes the next entry's offset at 0 + 8 = 8. The ??
	/// operator calls the decoder only while the slot is still null; after that, every call is one
	/// array read. These accessors are public, but the class is internal, so no code outside this
	/// assembly can reach them.
	/// </summary>
	static public string GetString0() => CachedStrings[0] ?? DecodeAndCache(0, 0, 8);
	/// <summary>
	/// A one-byte slice decodes to exactly one character. That character is the byte itself when
	/// its value is below 0x80; a lone lead or continuation byte becomes U+FFFD instead.
	/// </summary>
	static public string GetString1() => CachedStrings[1] ?? DecodeAndCache(1, 8, 1);
	/// <summary>
	/// Offset 9 is 8 + 1 from the entry before. Changing any length shifts every later offset by
	/// the same amount, so resizing one entry means rewriting the offsets of all entries after it.
	/// </summary>
	static public string GetString2() => CachedStrings[2] ?? DecodeAndCache(2, 9, 7);
	static public string GetString3() => CachedStrings[3] ?? DecodeAndCache(3, 16, 1);
	static public string GetString4() => CachedStrings[4] ?? DecodeAndCache(4, 17, 16);
	static public string GetString5() => CachedStrings[5] ?? DecodeAndCache(5, 33, 13);
	static public string GetString6() => CachedStrings[6] ?? DecodeAndCache(6, 46, 5);
	static public string GetString7() => CachedStrings[7] ?? DecodeAndCache(7, 51, 1);
	static public string GetString8() => CachedStrings[8] ?? DecodeAndCache(8, 52, 1);
	/// <summary>
	/// Reads bytes 53 through 62; 53 + 10 = 63 is where slot 10 begins.
	/// </summary>
	static public string GetString9() => CachedStrings[9] ?? DecodeAndCache(9, 53, 10);
	static public string GetString10() => CachedStrings[10] ?? DecodeAndCache(10, 63, 2);
	static public string GetString11() => CachedStrings[11] ?? DecodeAndCache(11, 65, 4);
	static public string GetString12() => CachedStrings[12] ?? DecodeAndCache(12, 69, 2);
	static public string GetString13() => CachedStrings[13] ?? DecodeAndCache(13, 71, 3);
	static public string GetString14() => CachedStrings[14] ?? DecodeAndCache(14, 74, 5);
	static public string GetString15() => CachedStrings[15] ?? DecodeAndCache(15, 79, 1);
	static public string GetString16() => CachedStrings[16] ?? DecodeAndCache(16, 80, 4);
	static public string GetString17() => CachedStrings[17] ?? DecodeAndCache(17, 84, 7);
	/// <summary>
	/// A length of 0 reads no bytes and yields an empty string. That result is non-null, so it is
	/// stored like any other, and later calls return it from the cache without calling the decoder.
	/// </summary>
	static public string GetString18() => CachedStrings[18] ?? DecodeAndCache(18, 91, 0);
	/// <summary>
	/// Starts at the same offset, 91, as the empty slot 18 because that slot consumed no bytes.
	/// This slice reads bytes 91 through 115, and slot 20 starts at 91 + 25 = 116.
	/// </summary>
	static public string GetString19() => CachedStrings[19] ?? DecodeAndCache(19, 91, 25);
	static public string GetString20() => CachedStrings[20] ?? DecodeAndCache(20, 116, 22);
	static public string GetString21() => CachedStrings[21] ?? DecodeAndCache(21, 138, 33);
	static public string GetString22() => CachedStrings[22] ?? DecodeAndCache(22, 171, 2);
	static public string GetString23() => CachedStrings[23] ?? DecodeAndCache(23, 173, 13);
	static public string GetString24() => CachedStrings[24] ?? DecodeAndCache(24, 186, 12);
	static public string GetString25() => CachedStrings[25] ?? DecodeAndCache(25, 198, 15);
	static public string GetString26() => CachedStrings[26] ?? DecodeAndCache(26, 213, 6);
	static public string GetString27() => CachedStrings[27] ?? DecodeAndCache(27, 219, 7);
	static public string GetString28() => CachedStrings[28] ?? DecodeAndCache(28, 226, 12);
	static public string GetString29() => CachedStrings[29] ?? DecodeAndCache(29, 238, 2);
	static public string GetString30() => CachedStrings[30] ?? DecodeAndCache(30, 240, 18);
	static public string GetString31() => CachedStrings[31] ?? DecodeAndCache(31, 258, 7);
	static public string GetString32() => CachedStrings[32] ?? DecodeAndCache(32, 265, 11);
	static public string GetString33() => CachedStrings[33] ?? DecodeAndCache(33, 276, 1);
	static public string GetString34() => CachedStrings[34] ?? DecodeAndCache(34, 277, 10);
	static public string GetString35() => CachedStrings[35] ?? DecodeAndCache(35, 287, 14);
	static public string GetString36() => CachedStrings[36] ?? DecodeAndCache(36, 301, 36);
	/// <summary>
	/// Spans 97 bytes, 337 through 433, ending exactly where slot 38 begins at 434. A slice
	/// boundary that fell inside a multi-byte UTF-8 sequence would turn the split bytes into U+FFFD
	/// on both sides, so every offset must land on a character boundary.
	/// </summary>
	static public string GetString37() => CachedStrings[37] ?? DecodeAndCache(37, 337, 97);
	static public string GetString38() => CachedStrings[38] ?? DecodeAndCache(38, 434, 12);
	static public string GetString39() => CachedStrings[39] ?? DecodeAndCache(39, 446, 7);
	static public string GetString40() => CachedStrings[40] ?? DecodeAndCache(40, 453, 30);
	static public string GetString41() => CachedStrings[41] ?? DecodeAndCache(41, 483, 17);
	static public string GetString42() => CachedStrings[42] ?? DecodeAndCache(42, 500, 16);
	static public string GetString43() => CachedStrings[43] ?? DecodeAndCache(43, 516, 18);
	static public string GetString44() => CachedStrings[44] ?? DecodeAndCache(44, 534, 26);
	static public string GetString45() => CachedStrings[45] ?? DecodeAndCache(45, 560, 30);
	static public string GetString46() => CachedStrings[46] ?? DecodeAndCache(46, 590, 7);
	static public string GetString47() => CachedStrings[47] ?? DecodeAndCache(47, 597, 1);
	static public string GetString48() => CachedStrings[48] ?? DecodeAndCache(48, 598, 10);
	static public string GetString49() => CachedStrings[49] ?? DecodeAndCache(49, 608, 1);
	static public string GetString50() => CachedStrings[50] ?? DecodeAndCache(50, 609, 19);
	static public string GetString51() => CachedStrings[51] ?? DecodeAndCache(51, 628, 2);
	static public string GetString52() => CachedStrings[52] ?? DecodeAndCache(52, 630, 1);
	/// <summary>
	/// 75 bytes from 631 to 705; the next offset is 631 + 75 = 706.
	/// </summary>
	static public string GetString53() => CachedStrings[53] ?? DecodeAndCache(53, 631, 75);
	static public string GetString54() => CachedStrings[54] ?? DecodeAndCache(54, 706, 4);
	static public string GetString55() => CachedStrings[55] ?? DecodeAndCache(55, 710, 4);
	static public string GetString56() => CachedStrings[56] ?? DecodeAndCache(56, 714, 5);
	static public string GetString57() => CachedStrings[57] ?? DecodeAndCache(57, 719, 6);
	static public string GetString58() => CachedStrings[58] ?? DecodeAndCache(58, 725, 7);
	static public string GetString59() => CachedStrings[59] ?? DecodeAndCache(59, 732, 7);
	/// <summary>
	/// Bytes 739 through 755; 739 + 17 = 756 feeds slot 61.
	/// </summary>
	static public string GetString60() => CachedStrings[60] ?? DecodeAndCache(60, 739, 17);
	static public string GetString61() => CachedStrings[61] ?? DecodeAndCache(61, 756, 15);
	static public string GetString62() => CachedStrings[62] ?? DecodeAndCache(62, 771, 17);
	static public string GetString63() => CachedStrings[63] ?? DecodeAndCache(63, 788, 10);
	static public string GetString64() => CachedStrings[64] ?? DecodeAndCache(64, 798, 16);
	static public string GetString65() => CachedStrings[65] ?? DecodeAndCache(65, 814, 2);
	static public string GetString66() => CachedStrings[66] ?? DecodeAndCache(66, 816, 1);
	/// <summary>
	/// 48 bytes starting at 817, so slot 68 starts at 865.
	/// </summary>
	static public string GetString67() => CachedStrings[67] ?? DecodeAndCache(67, 817, 48);
	static public string GetString68() => CachedStrings[68] ?? DecodeAndCache(68, 865, 17);
	static public string GetString69() => CachedStrings[69] ?? DecodeAndCache(69, 882, 50);
	static public string GetString70() => CachedStrings[70] ?? DecodeAndCache(70, 932, 32);
	static public string GetString71() => CachedStrings[71] ?? DecodeAndCache(71, 964, 26);
	static public string GetString72() => CachedStrings[72] ?? DecodeAndCache(72, 990, 20);
	static public string GetString73() => CachedStrings[73] ?? DecodeAndCache(73, 1010, 49);
	static public string GetString74() => CachedStrings[74] ?? DecodeAndCache(74, 1059, 19);
	static public string GetString75() => CachedStrings[75] ?? DecodeAndCache(75, 1078, 14);
	static public string GetString76() => CachedStrings[76] ?? DecodeAndCache(76, 1092, 24);
	static public string GetString77() => CachedStrings[77] ?? DecodeAndCache(77, 1116, 38);
	static public string GetString78() => CachedStrings[78] ?? DecodeAndCache(78, 1154, 35);
	static public string GetString79() => CachedStrings[79] ?? DecodeAndCache(79, 1189, 58);
	static public string GetString80() => CachedStrings[80] ?? DecodeAndCache(80, 1247, 25);
	static public string GetString81() => CachedStrings[81] ?? DecodeAndCache(81, 1272, 32);
	static public string GetString82() => CachedStrings[82] ?? DecodeAndCache(82, 1304, 18);
	static public string GetString83() => CachedStrings[83] ?? DecodeAndCache(83, 1322, 31);
	static public string GetString84() => CachedStrings[84] ?? DecodeAndCache(84, 1353, 47);
	static public string GetString85() => CachedStrings[85] ?? DecodeAndCache(85, 1400, 43);
	/// <summary>
	/// Bytes 1443 through 1458. Each slot is decoded independently, so a caller asking only for
	/// this entry never pays for decoding its neighbours.
	/// </summary>
	static public string GetString86() => CachedStrings[86] ?? DecodeAndCache(86, 1443, 16);
	static public string GetString87() => CachedStrings[87] ?? DecodeAndCache(87, 1459, 26);
	static public string GetString88() => CachedStrings[88] ?? DecodeAndCache(88, 1485, 10);
	static public string GetString89() => CachedStrings[89] ?? DecodeAndCache(89, 1495, 13);
	static public string GetString90() => CachedStrings[90] ?? DecodeAndCache(90, 1508, 36);
	static public string GetString91() => CachedStrings[91] ?? DecodeAndCache(91, 1544, 25);
	static public string GetString92() => CachedStrings[92] ?? DecodeAndCache(92, 1569, 14);
	static public string GetString93() => CachedStrings[93] ?? DecodeAndCache(93, 1583, 41);
	static public string GetString94() => CachedStrings[94] ?? DecodeAndCache(94, 1624, 23);
	static public string GetString95() => CachedStrings[95] ?? DecodeAndCache(95, 1647, 32);
	static public string GetString96() => CachedStrings[96] ?? DecodeAndCache(96, 1679, 3);
	static public string GetString97() => CachedStrings[97] ?? DecodeAndCache(97, 1682, 61);
	static public string GetString98() => CachedStrings[98] ?? DecodeAndCache(98, 1743, 35);
	/// <summary>
	/// Slots 99, 100 and 101 are each 4 bytes long, so their offsets step by 4: 1778, 1782, 1786.
	/// The run ends at 1790, where slot 102 begins.
	/// </summary>
	static public string GetString99() => CachedStrings[99] ?? DecodeAndCache(99, 1778, 4);
	static public string GetString100() => CachedStrings[100] ?? DecodeAndCache(100, 1782, 4);
	static public string GetString101() => CachedStrings[101] ?? DecodeAndCache(101, 1786, 4);
	static public string GetString102() => CachedStrings[102] ?? DecodeAndCache(102, 1790, 7);
	static public string GetString103() => CachedStrings[103] ?? DecodeAndCache(103, 1797, 20);
	static public string GetString104() => CachedStrings[104] ?? DecodeAndCache(104, 1817, 15);
	static public string GetString105() => CachedStrings[105] ?? DecodeAndCache(105, 1832, 16);
	/// <summary>
	/// Two bytes at 1848 and 1849; a two-byte slice gives one character if the bytes form a single
	/// two-byte UTF-8 sequence, and two characters if both are below 0x80.
	/// </summary>
	static public string GetString106() => CachedStrings[106] ?? DecodeAndCache(106, 1848, 2);
	/// <summary>
	/// One byte at 1850, followed immediately by slot 108 at 1851.
	/// </summary>
	static public string GetString107() => CachedStrings[107] ?? DecodeAndCache(107, 1850, 1);
	static public string GetString108() => CachedStrings[108] ?? DecodeAndCache(108, 1851, 6);
	static public string GetString109() => CachedStrings[109] ?? DecodeAndCache(109, 1857, 6);
	static public string GetString110() => CachedStrings[110] ?? DecodeAndCache(110, 1863, 3);
	static public string GetString111() => CachedStrings[111] ?? DecodeAndCache(111, 1866, 3);
	static public string GetString112() => CachedStrings[112] ?? DecodeAndCache(112, 1869, 6);
	static public string GetString113() => CachedStrings[113] ?? DecodeAndCache(113, 1875, 6);
	static public string GetString114() => CachedStrings[114] ?? DecodeAndCache(114, 1881, 26);
	static public string GetString115() => CachedStrings[115] ?? DecodeAndCache(115, 1907, 5);
	static public string GetString116() => CachedStrings[116] ?? DecodeAndCache(116, 1912, 10);
	static public string GetString117() => CachedStrings[117] ?? DecodeAndCache(117, 1922, 6);
	static public string GetString118() => CachedStrings[118] ?? DecodeAndCache(118, 1928, 28);
	static public string GetString119() => CachedStrings[119] ?? DecodeAndCache(119, 1956, 12);
	static public string GetString120() => CachedStrings[120] ?? DecodeAndCache(120, 1968, 22);
	static public string GetString121() => CachedStrings[121] ?? DecodeAndCache(121, 1990, 18);
	static public string GetString122() => CachedStrings[122] ?? DecodeAndCache(122, 2008, 14);
	static public string GetString123() => CachedStrings[123] ?? DecodeAndCache(123, 2022, 9);
	/// <summary>
	/// Slots 124 to 127 each take 28 bytes, so their offsets step by 28: 2031, 2059, 2087, 2115.
	/// The next run starts at 2115 + 28 = 2143. Equal lengths do not make entries interchangeable,
	/// because each slot still decodes its own bytes.
	/// </summary>
	static public string GetString124() => CachedStrings[124] ?? DecodeAndCache(124, 2031, 28);
	static public string GetString125() => CachedStrings[125] ?? DecodeAndCache(125, 2059, 28);
	static public string GetString126() => CachedStrings[126] ?? DecodeAndCache(126, 2087, 28);
	static public string GetString127() => CachedStrings[127] ?? DecodeAndCache(127, 2115, 28);
	/// <summary>
	/// Slots 128 and 129 take 30 bytes each, at 2143 and 2173, and slots 130 and 131 take 54 each,
	/// at 2203 and 2257. Slot 132 therefore starts at 2257 + 54 = 2311.
	/// </summary>
	static public string GetString128() => CachedStrings[128] ?? DecodeAndCache(128, 2143, 30);
	static public string GetString129() => CachedStrings[129] ?? DecodeAndCache(129, 2173, 30);
	static public string GetString130() => CachedStrings[130] ?? DecodeAndCache(130, 2203, 54);
	static public string GetString131() => CachedStrings[131] ?? DecodeAndCache(131, 2257, 54);
	static public string GetString132() => CachedStrings[132] ?? DecodeAndCache(132, 2311, 9);
	static public string GetString133() => CachedStrings[133] ?? DecodeAndCache(133, 2320, 40);
	static public string GetString134() => CachedStrings[134] ?? DecodeAndCache(134, 2360, 49);
	static public string GetString135() => CachedStrings[135] ?? DecodeAndCache(135, 2409, 36);
	/// <summary>
	/// 58 bytes from 2445, so the two-byte slot 137 sits at 2503 and 2504.
	/// </summary>
	static public string GetString136() => CachedStrings[136] ?? DecodeAndCache(136, 2445, 58);
	static public string GetString137() => CachedStrings[137] ?? DecodeAndCache(137, 2503, 2);
	static public string GetString138() => CachedStrings[138] ?? DecodeAndCache(138, 2505, 28);
	static public string GetString139() => CachedStrings[139] ?? DecodeAndCache(139, 2533, 70);
	static public string GetString140() => CachedStrings[140] ?? DecodeAndCache(140, 2603, 21);
	static public string GetString141() => CachedStrings[141] ?? DecodeAndCache(141, 2624, 17);
	static public string GetString142() => CachedStrings[142] ?? DecodeAndCache(142, 2641, 2);
	/// <summary>
	/// 89 bytes, 2643 through 2731; slot 144 follows at 2732.
	/// </summary>
	static public string GetString143() => CachedStrings[143] ?? DecodeAndCache(143, 2643, 89);
	static public string GetString144() => CachedStrings[144] ?? DecodeAndCache(144, 2732, 55);
	/// <summary>
	/// 178 bytes, 2787 through 2964. Like every entry, once decoded it stays referenced by the
	/// cache for as long as the array lives, so long entries cost memory only after their first
	/// use.
	/// </summary>
	static public string GetString145() => CachedStrings[145] ?? DecodeAndCache(145, 2787, 178);
	static public string GetString146() => CachedStrings[146] ?? DecodeAndCache(146, 2965, 49);
	static public string GetString147() => CachedStrings[147] ?? DecodeAndCache(147, 3014, 19);
	static public string GetString148() => CachedStrings[148] ?? DecodeAndCache(148, 3033, 21);
	static public string GetString149() => CachedStrings[149] ?? DecodeAndCache(149, 3054, 72);
	static public string GetString150() => CachedStrings[150] ?? DecodeAndCache(150, 3126, 65);
	static public string GetString151() => CachedStrings[151] ?? DecodeAndCache(151, 3191, 29);
	static public string GetString152() => CachedStrings[152] ?? DecodeAndCache(152, 3220, 16);
	static public string GetString153() => CachedStrings[153] ?? DecodeAndCache(153, 3236, 1);
	static public string GetString154() => CachedStrings[154] ?? DecodeAndCache(154, 3237, 19);
	static public string GetString155() => CachedStrings[155] ?? DecodeAndCache(155, 3256, 17);
	static public string GetString156() => CachedStrings[156] ?? DecodeAndCache(156, 3273, 12);
	static public string GetString157() => CachedStrings[157] ?? DecodeAndCache(157, 3285, 67);
	static public string GetString158() => CachedStrings[158] ?? DecodeAndCache(158, 3352, 46);
	static public string GetString159() => CachedStrings[159] ?? DecodeAndCache(159, 3398, 53);
	static public string GetString160() => CachedStrings[160] ?? DecodeAndCache(160, 3451, 33);
	/// <summary>
	/// Single byte at 3484; slot 162 then covers 3485 through 3533.
	/// </summary>
	static public string GetString161() => CachedStrings[161] ?? DecodeAndCache(161, 3484, 1);
	static public string GetString162() => CachedStrings[162] ?? DecodeAndCache(162, 3485, 49);
	static public string GetString163() => CachedStrings[163] ?? DecodeAndCache(163, 3534, 63);
	static public string GetString164() => CachedStrings[164] ?? DecodeAndCache(164, 3597, 57);
	static public string GetString165() => CachedStrings[165] ?? DecodeAndCache(165, 3654, 21);
	static public string GetString166() => CachedStrings[166] ?? DecodeAndCache(166, 3675, 50);
	static public string GetString167() => CachedStrings[167] ?? DecodeAndCache(167, 3725, 57);
	static public string GetString168() => CachedStrings[168] ?? DecodeAndCache(168, 3782, 25);
	static public string GetString169() => CachedStrings[169] ?? DecodeAndCache(169, 3807, 1);
	static public string GetString170() => CachedStrings[170] ?? DecodeAndCache(170, 3808, 18);
	static public string GetString171() => CachedStrings[171] ?? DecodeAndCache(171, 3826, 16);
	static public string GetString172() => CachedStrings[172] ?? DecodeAndCache(172, 3842, 5);
	static public string GetString173() => CachedStrings[173] ?? DecodeAndCache(173, 3847, 13);
	static public string GetString174() => CachedStrings[174] ?? DecodeAndCache(174, 3860, 5);
	static public string GetString175() => CachedStrings[175] ?? DecodeAndCache(175, 3865, 13);
	/// <summary>
	/// 52 bytes from 3878; 3878 + 52 = 3930 starts slot 177.
	/// </summary>
	static public string GetString176() => CachedStrings[176] ?? DecodeAndCache(176, 3878, 52);
	static public string GetString177() => CachedStrings[177] ?? DecodeAndCache(177, 3930, 45);
	static public string GetString178() => CachedStrings[178] ?? DecodeAndCache(178, 3975, 35);
	static public string GetString179() => CachedStrings[179] ?? DecodeAndCache(179, 4010, 44);
	static public string GetString180() => CachedStrings[180] ?? DecodeAndCache(180, 4054, 40);
	static public string GetString181() => CachedStrings[181] ?? DecodeAndCache(181, 4094, 43);
	/// <summary>
	/// 4137 + 16 = 4153, the offset of the one-byte slot 183; slot 184 then starts at 4154.
	/// </summary>
	static public string GetString182() => CachedStrings[182] ?? DecodeAndCache(182, 4137, 16);
	static public string GetString183() => CachedStrings[183] ?? DecodeAndCache(183, 4153, 1);
	static public string GetString184() => CachedStrings[184] ?? DecodeAndCache(184, 4154, 12);
	static public string GetString185() => CachedStrings[185] ?? DecodeAndCache(185, 4166, 6);
	static public string GetString186() => CachedStrings[186] ?? DecodeAndCache(186, 4172, 58);
	static public string GetString187() => CachedStrings[187] ?? DecodeAndCache(187, 4230, 29);
	static public string GetString188() => CachedStrings[188] ?? DecodeAndCache(188, 4259, 28);
	static public string GetString189() => CachedStrings[189] ?? DecodeAndCache(189, 4287, 2);
	static public string GetString190() => CachedStrings[190] ?? DecodeAndCache(190, 4289, 14);
	static public string GetString191() => CachedStrings[191] ?? DecodeAndCache(191, 4303, 15);
	/// <summary>
	/// 55 bytes from 4318 to 4372; slot 193 picks up at 4373.
	/// </summary>
	static public string GetString192() => CachedStrings[192] ?? DecodeAndCache(192, 4318, 55);
	static public string GetString193() => CachedStrings[193] ?? DecodeAndCache(193, 4373, 20);
	static public string GetString194() => CachedStrings[194] ?? DecodeAndCache(194, 4393, 33);
	static public string GetString195() => CachedStrings[195] ?? DecodeAndCache(195, 4426, 22);
	static public string GetString196() => CachedStrings[196] ?? DecodeAndCache(196, 4448, 34);
	static public string GetString197() => CachedStrings[197] ?? DecodeAndCache(197, 4482, 6);
	static public string GetString198() => CachedStrings[198] ?? DecodeAndCache(198, 4488, 35);
	static public string GetString199() => CachedStrings[199] ?? DecodeAndCache(199, 4523, 36);
	static public string GetString200() => CachedStrings[200] ?? DecodeAndCache(200, 4559, 9);
	static public string GetString201() => CachedStrings[201] ?? DecodeAndCache(201, 4568, 20);
	static public string GetString202() => CachedStrings[202] ?? DecodeAndCache(202, 4588, 16);
	static public string GetString203() => CachedStrings[203] ?? DecodeAndCache(203, 4604, 16);
	static public string GetString204() => CachedStrings[204] ?? DecodeAndCache(204, 4620, 6);
	static public string GetString205() => CachedStrings[205] ?? DecodeAndCache(205, 4626, 59);
	/// <summary>
	/// 113 bytes, 4685 through 4797; slot 207 begins at 4685 + 113 = 4798.
	/// </summary>
	static public string GetString206() => CachedStrings[206] ?? DecodeAndCache(206, 4685, 113);
	static public string GetString207() => CachedStrings[207] ?? DecodeAndCache(207, 4798, 24);
	static public string GetString208() => CachedStrings[208] ?? DecodeAndCache(208, 4822, 16);
	static public string GetString209() => CachedStrings[209] ?? DecodeAndCache(209, 4838, 3);
	static public string GetString210() => CachedStrings[210] ?? DecodeAndCache(210, 4841, 24);
	static public string GetString211() => CachedStrings[211] ?? DecodeAndCache(211, 4865, 3);
	static public string GetString212() => CachedStrings[212] ?? DecodeAndCache(212, 4868, 4);
	static public string GetString213() => CachedStrings[213] ?? DecodeAndCache(213, 4872, 29);
	static public string GetString214() => CachedStrings[214] ?? DecodeAndCache(214, 4901, 22);
	static public string GetString215() => CachedStrings[215] ?? DecodeAndCache(215, 4923, 29);
	static public string GetString216() => CachedStrings[216] ?? DecodeAndCache(216, 4952, 15);
	/// <summary>
	/// Nine bytes, 4967 through 4975; slot 218 starts at 4976.
	/// </summary>
	static public string GetString217() => CachedStrings[217] ?? DecodeAndCache(217, 4967, 9);
	static public string GetString218() => CachedStrings[218] ?? DecodeAndCache(218, 4976, 21);
	static public string GetString219() => CachedStrings[219] ?? DecodeAndCache(219, 4997, 14);
	static public string GetString220() => CachedStrings[220] ?? DecodeAndCache(220, 5011, 30);
	static public string GetString221() => CachedStrings[221] ?? DecodeAndCache(221, 5041, 7);
	static public string GetString222() => CachedStrings[222] ?? DecodeAndCache(222, 5048, 50);
	static public string GetString223() => CachedStrings[223] ?? DecodeAndCache(223, 5098, 16);
	static public string GetString224() => CachedStrings[224] ?? DecodeAndCache(224, 5114, 31);
	static public string GetString225() => CachedStrings[225] ?? DecodeAndCache(225, 5145, 28);
	/// <summary>
	/// 50 bytes from 5173, so slot 227 starts at 5223.
	/// </summary>
	static public string GetString226() => CachedStrings[226] ?? DecodeAndCache(226, 5173, 50);
	static public string GetString227() => CachedStrings[227] ?? DecodeAndCache(227, 5223, 17);
	static public string GetString228() => CachedStrings[228] ?? DecodeAndCache(228, 5240, 33);
	static public string GetString229() => CachedStrings[229] ?? DecodeAndCache(229, 5273, 35);
	static public string GetString230() => CachedStrings[230] ?? DecodeAndCache(230, 5308, 13);
	static public string GetString231() => CachedStrings[231] ?? DecodeAndCache(231, 5321, 27);
	static public string GetString232() => CachedStrings[232] ?? DecodeAndCache(232, 5348, 7);
	static public string GetString233() => CachedStrings[233] ?? DecodeAndCache(233, 5355, 53);
	static public string GetString234() => CachedStrings[234] ?? DecodeAndCache(234, 5408, 32);
	static public string GetString235() => CachedStrings[235] ?? DecodeAndCache(235, 5440, 38);
	static public string GetString236() => CachedStrings[236] ?? DecodeAndCache(236, 5478, 33);
	static public string GetString237() => CachedStrings[237] ?? DecodeAndCache(237, 5511, 27);
	static public string GetString238() => CachedStrings[238] ?? DecodeAndCache(238, 5538, 15);
	/// <summary>
	/// Two bytes at 5553 and 5554, between slot 238 ending at 5552 and slot 240 starting at 5555.
	/// </summary>
	static public string GetString239() => CachedStrings[239] ?? DecodeAndCache(239, 5553, 2);
	static public string GetString240() => CachedStrings[240] ?? DecodeAndCache(240, 5555, 7);
	static public string GetString241() => CachedStrings[241] ?? DecodeAndCache(241, 5562, 2);
	static public string GetString242() => CachedStrings[242] ?? DecodeAndCache(242, 5564, 49);
	static public string GetString243() => CachedStrings[243] ?? DecodeAndCache(243, 5613, 47);
	static public string GetString244() => CachedStrings[244] ?? DecodeAndCache(244, 5660, 62);
	static public string GetString245() => CachedStrings[245] ?? DecodeAndCache(245, 5722, 12);
	static public string GetString246() => CachedStrings[246] ?? DecodeAndCache(246, 5734, 52);
	/// <summary>
	/// 95 bytes, 5786 through 5880; slot 248 begins at 5881.
	/// </summary>
	static public string GetString247() => CachedStrings[247] ?? DecodeAndCache(247, 5786, 95);
	static public string GetString248() => CachedStrings[248] ?? DecodeAndCache(248, 5881, 31);
	static public string GetString249() => CachedStrings[249] ?? DecodeAndCache(249, 5912, 8);
	/// <summary>
	/// Slots 250, 251 and 252 are two bytes each, at 5920, 5922 and 5924. Slot 253 then starts at
	/// 5926.
	/// </summary>
	static public string GetString250() => CachedStrings[250] ?? DecodeAndCache(250, 5920, 2);
	static public string GetString251() => CachedStrings[251] ?? DecodeAndCache(251, 5922, 2);
	static public string GetString252() => CachedStrings[252] ?? DecodeAndCache(252, 5924, 2);
	static public string GetString253() => CachedStrings[253] ?? DecodeAndCache(253, 5926, 14);
	static public string GetString254() => CachedStrings[254] ?? DecodeAndCache(254, 5940, 15);
	static public string GetString255() => CachedStrings[255] ?? DecodeAndCache(255, 5955, 51);
	static public string GetString256() => CachedStrings[256] ?? DecodeAndCache(256, 6006, 26);
	static public string GetString257() => CachedStrings[257] ?? DecodeAndCache(257, 6032, 10);
	static public string GetString258() => CachedStrings[258] ?? DecodeAndCache(258, 6042, 18);
	static public string GetString259() => CachedStrings[259] ?? DecodeAndCache(259, 6060, 14);
	static public string GetString260() => CachedStrings[260] ?? DecodeAndCache(260, 6074, 70);
	/// <summary>
	/// 57 bytes from 6144; 6144 + 57 = 6201 starts slot 262.
	/// </summary>
	static public string GetString261() => CachedStrings[261] ?? DecodeAndCache(261, 6144, 57);
	static public string GetString262() => CachedStrings[262] ?? DecodeAndCache(262, 6201, 10);
	static public string GetString263() => CachedStrings[263] ?? DecodeAndCache(263, 6211, 21);
	static public string GetString264() => CachedStrings[264] ?? DecodeAndCache(264, 6232, 47);
	static public string GetString265() => CachedStrings[265] ?? DecodeAndCache(265, 6279, 6);
	static public string GetString266() => CachedStrings[266] ?? DecodeAndCache(266, 6285, 59);
	static public string GetString267() => CachedStrings[267] ?? DecodeAndCache(267, 6344, 41);
	static public string GetString268() => CachedStrings[268] ?? DecodeAndCache(268, 6385, 33);
	static public string GetString269() => CachedStrings[269] ?? DecodeAndCache(269, 6418, 42);
	static public string GetString270() => CachedStrings[270] ?? DecodeAndCache(270, 6460, 20);
	static public string GetString271() => CachedStrings[271] ?? DecodeAndCache(271, 6480, 30);
	static public string GetString272() => CachedStrings[272] ?? DecodeAndCache(272, 6510, 5);
	static public string GetString273() => CachedStrings[273] ?? DecodeAndCache(273, 6515, 7);
	static public string GetString274() => CachedStrings[274] ?? DecodeAndCache(274, 6522, 24);
	static public string GetString275() => CachedStrings[275] ?? DecodeAndCache(275, 6546, 18);
	/// <summary>
	/// 48 bytes, 6564 through 6611; slot 277 follows at 6612.
	/// </summary>
	static public string GetString276() => CachedStrings[276] ?? DecodeAndCache(276, 6564, 48);
	static public string GetString277() => CachedStrings[277] ?? DecodeAndCache(277, 6612, 6);
	static public string GetString278() => CachedStrings[278] ?? DecodeAndCache(278, 6618, 9);
	static public string GetString279() => CachedStrings[279] ?? DecodeAndCache(279, 6627, 23);
	static public string GetString280() => CachedStrings[280] ?? DecodeAndCache(280, 6650, 10);
	static public string GetString281() => CachedStrings[281] ?? DecodeAndCache(281, 6660, 15);
	static public string GetString282() => CachedStrings[282] ?? DecodeAndCache(282, 6675, 18);
	static public string GetString283() => CachedStrings[283] ?? DecodeAndCache(283, 6693, 4);
	static public string GetString284() => CachedStrings[284] ?? DecodeAndCache(284, 6697, 3);
	static public string GetString285() => CachedStrings[285] ?? DecodeAndCache(285, 6700, 9);
	static public string GetString286() => CachedStrings[286] ?? DecodeAndCache(286, 6709, 27);
	static public string GetString287() => CachedStrings[287] ?? DecodeAndCache(287, 6736, 35);
	static public string GetString288() => CachedStrings[288] ?? DecodeAndCache(288, 6771, 16);
	static public string GetString289() => CachedStrings[289] ?? DecodeAndCache(289, 6787, 19);
	static public string GetString290() => CachedStrings[290] ?? DecodeAndCache(290, 6806, 21);
	static public string GetString291() => CachedStrings[291] ?? DecodeAndCache(291, 6827, 45);
	/// <summary>
	/// At 274 bytes, running from 6872 to 7145, this is the largest slice here. Slot 293 starts at
	/// 6872 + 274 = 7146.
	/// </summary>
	static public string GetString292() => CachedStrings[292] ?? DecodeAndCache(292, 6872, 274);
	/// <summary>
	/// 139 bytes, 7146 through 7284; slot 294 begins at 7285.
	/// </summary>
	static public string GetString293() => CachedStrings[293] ?? DecodeAndCache(293, 7146, 139);
	static public string GetString294() => CachedStrings[294] ?? DecodeAndCache(294, 7285, 35);
	static public string GetString295() => CachedStrings[295] ?? DecodeAndCache(295, 7320, 39);
	static public string GetString296() => CachedStrings[296] ?? DecodeAndCache(296, 7359, 17);
	/// <summary>
	/// 97 bytes from 7376 end at 7472, so slot 298 starts at 7473. That slot's 78 bytes then end at
	/// 7550, which puts slot 299 at 7551.
	/// </summary>
	static public string GetString297() => CachedStrings[297] ?? DecodeAndCache(297, 7376, 97);
	static public string GetString298() => CachedStrings[298] ?? DecodeAndCache(298, 7473, 78);
	static public string GetString299() => CachedStrings[299] ?? DecodeAndCache(299, 7551, 16);
	static public string GetString300() => CachedStrings[300] ?? DecodeAndCache(300, 7567, 15);
	static public string GetString301() => CachedStrings[301] ?? DecodeAndCache(301, 7582, 18);
	static public string GetString302() => CachedStrings[302] ?? DecodeAndCache(302, 7600, 9);
	static public string GetString303() => CachedStrings[303] ?? DecodeAndCache(303, 7609, 22);
	static public string GetString304() => CachedStrings[304] ?? DecodeAndCache(304, 7631, 37);
	static public string GetString305() => CachedStrings[305] ?? DecodeAndCache(305, 7668, 11);
	static public string GetString306() => CachedStrings[306] ?? DecodeAndCache(306, 7679, 31);
	static public string GetString307() => CachedStrings[307] ?? DecodeAndCache(307, 7710, 9);
	static public string GetString308() => CachedStrings[308] ?? DecodeAndCache(308, 7719, 36);
	static public string GetString309() => CachedStrings[309] ?? DecodeAndCache(309, 7755, 39);
	static public string GetString310() => CachedStrings[310] ?? DecodeAndCache(310, 7794, 21);
	static public string GetString311() => CachedStrings[311] ?? DecodeAndCache(311, 7815, 10);
	static public string GetString312() => CachedStrings[312] ?? DecodeAndCache(312, 7825, 33);
	static public string GetString313() => CachedStrings[313] ?? DecodeAndCache(313, 7858, 39);
	static public string GetString314() => CachedStrings[314] ?? DecodeAndCache(314, 7897, 7);
	static public string GetString315() => CachedStrings[315] ?? DecodeAndCache(315, 7904, 14);
	static public string GetString316() => CachedStrings[316] ?? DecodeAndCache(316, 7918, 41);
	/// <summary>
	/// 48 bytes from 7959; slot 318 starts at 8007.
	/// </summary>
	static public string GetString317() => CachedStrings[317] ?? DecodeAndCache(317, 7959, 48);
	static public string GetString318() => CachedStrings[318] ?? DecodeAndCache(318, 8007, 30);
	static public string GetString319() => CachedStrings[319] ?? DecodeAndCache(319, 8037, 9);
	static public string GetString320() => CachedStrings[320] ?? DecodeAndCache(320, 8046, 30);
	static public string GetString321() => CachedStrings[321] ?? DecodeAndCache(321, 8076, 27);
	static public string GetString322() => CachedStrings[322] ?? DecodeAndCache(322, 8103, 35);
	static public string GetString323() => CachedStrings[323] ?? DecodeAndCache(323, 8138, 20);
	static public string GetString324() => CachedStrings[324] ?? DecodeAndCache(324, 8158, 41);
	static public string GetString325() => CachedStrings[325] ?? DecodeAndCache(325, 8199, 11);
	static public string GetString326() => CachedStrings[326] ?? DecodeAndCache(326, 8210, 5);
	/// <summary>
	/// 57 bytes, 8215 through 8271; slot 328 picks up at 8272.
	/// </summary>
	static public string GetString327() => CachedStrings[327] ?? DecodeAndCache(327, 8215, 57);
	static public string GetString328() => CachedStrings[328] ?? DecodeAndCache(328, 8272, 11);
	static public string GetString329() => CachedStrings[329] ?? DecodeAndCache(329, 8283, 17);
	static public string GetString330() => CachedStrings[330] ?? DecodeAndCache(330, 8300, 10);
	static public string GetString331() => CachedStrings[331] ?? DecodeAndCache(331, 8310, 3);
	static public string GetString332() => CachedStrings[332] ?? DecodeAndCache(332, 8313, 5);
	static public string GetString333() => CachedStrings[333] ?? DecodeAndCache(333, 8318, 12);
	static public string GetString334() => CachedStrings[334] ?? DecodeAndCache(334, 8330, 11);
	static public string GetString335() => CachedStrings[335] ?? DecodeAndCache(335, 8341, 16);
	static public string GetString336() => CachedStrings[336] ?? DecodeAndCache(336, 8357, 19);
	static public string GetString337() => CachedStrings[337] ?? DecodeAndCache(337, 8376, 5);
	static public string GetString338() => CachedStrings[338] ?? DecodeAndCache(338, 8381, 10);
	static public string GetString339() => CachedStrings[339] ?? DecodeAndCache(339, 8391, 6);
	static public string GetString340() => CachedStrings[340] ?? DecodeAndCache(340, 8397, 6);
	/// <summary>
	/// 43 bytes from 8403 to 8445; slot 342 starts at 8446.
	/// </summary>
	static public string GetString341() => CachedStrings[341] ?? DecodeAndCache(341, 8403, 43);
	static public string GetString342() => CachedStrings[342] ?? DecodeAndCache(342, 8446, 7);
	static public string GetString343() => CachedStrings[343] ?? DecodeAndCache(343, 8453, 10);
	static public string GetString344() => CachedStrings[344] ?? DecodeAndCache(344, 8463, 43);
	static public string GetString345() => CachedStrings[345] ?? DecodeAndCache(345, 8506, 23);
	static public string GetString346() => CachedStrings[346] ?? DecodeAndCache(346, 8529, 18);
	static public string GetString347() => CachedStrings[347] ?? DecodeAndCache(347, 8547, 33);
	static public string GetString348() => CachedStrings[348] ?? DecodeAndCache(348, 8580, 13);
	/// <summary>
	/// Short run near the end: 8593 (4 bytes), 8597 (6), 8603 (4), 8607 (5), 8612 (4). It ends at
	/// 8616, where the final slot begins.
	/// </summary>
	static public string GetString349() => CachedStrings[349] ?? DecodeAndCache(349, 8593, 4);
	static public string GetString350() => CachedStrings[350] ?? DecodeAndCache(350, 8597, 6);
	static public string GetString351() => CachedStrings[351] ?? DecodeAndCache(351, 8603, 4);
	static public string GetString352() => CachedStrings[352] ?? DecodeAndCache(352, 8607, 5);
	static public string GetString353() => CachedStrings[353] ?? DecodeAndCache(353, 8612, 4);
	/// <summary>
	/// Last entry, bytes 8616 through 8627. That makes 8628 the smallest block length that lets
	/// every accessor decode without ArgumentOutOfRangeException. Slot 354 is the highest index, so
	/// the cache must have at least 355 elements; a shorter array makes this accessor throw
	/// IndexOutOfRangeException when it reads its slot.
	/// </summary>
	static public string GetString354() => CachedStrings[354] ?? DecodeAndCache(354, 8616, 12);

	/// <summary>
	/// Accessors that the code calls and that the first commit's table did not hold. Where their
	/// entries lie in the block is not known, so each reads offset 8628 with length 0: an empty string.
	/// </summary>
	static public string CachedString1403() => CachedStrings[1403] ?? DecodeAndCache(1403, 8628, 0);
	static public string CachedString1415() => CachedStrings[1415] ?? DecodeAndCache(1415, 8628, 0);
	static public string CachedString1416() => CachedStrings[1416] ?? DecodeAndCache(1416, 8628, 0);
	static public string CachedString1420() => CachedStrings[1420] ?? DecodeAndCache(1420, 8628, 0);
	static public string CachedString1421() => CachedStrings[1421] ?? DecodeAndCache(1421, 8628, 0);
	static public string CachedString1422() => CachedStrings[1422] ?? DecodeAndCache(1422, 8628, 0);
	static public string CachedString1425() => CachedStrings[1425] ?? DecodeAndCache(1425, 8628, 0);
	static public string CachedString1426() => CachedStrings[1426] ?? DecodeAndCache(1426, 8628, 0);
	static public string CachedString1427() => CachedStrings[1427] ?? DecodeAndCache(1427, 8628, 0);
	static public string CachedString1432() => CachedStrings[1432] ?? DecodeAndCache(1432, 8628, 0);
	static public string CachedString1433() => CachedStrings[1433] ?? DecodeAndCache(1433, 8628, 0);
	static public string CachedString1434() => CachedStrings[1434] ?? DecodeAndCache(1434, 8628, 0);
	static public string CachedString1435() => CachedStrings[1435] ?? DecodeAndCache(1435, 8628, 0);
	static public string CachedString1436() => CachedStrings[1436] ?? DecodeAndCache(1436, 8628, 0);
	static public string CachedString1437() => CachedStrings[1437] ?? DecodeAndCache(1437, 8628, 0);
	static public string CachedString1438() => CachedStrings[1438] ?? DecodeAndCache(1438, 8628, 0);
	static public string CachedString1439() => CachedStrings[1439] ?? DecodeAndCache(1439, 8628, 0);
	static public string CachedString1440() => CachedStrings[1440] ?? DecodeAndCache(1440, 8628, 0);
	static public string CachedString1441() => CachedStrings[1441] ?? DecodeAndCache(1441, 8628, 0);
	static public string CachedString1442() => CachedStrings[1442] ?? DecodeAndCache(1442, 8628, 0);
	static public string CachedString1443() => CachedStrings[1443] ?? DecodeAndCache(1443, 8628, 0);
	static public string CachedString1444() => CachedStrings[1444] ?? DecodeAndCache(1444, 8628, 0);
	static public string CachedString1445() => CachedStrings[1445] ?? DecodeAndCache(1445, 8628, 0);
	static public string CachedString1446() => CachedStrings[1446] ?? DecodeAndCache(1446, 8628, 0);
	static public string CachedString1447() => CachedStrings[1447] ?? DecodeAndCache(1447, 8628, 0);
	static public string CachedString1448() => CachedStrings[1448] ?? DecodeAndCache(1448, 8628, 0);
	static public string CachedString1449() => CachedStrings[1449] ?? DecodeAndCache(1449, 8628, 0);
	static public string CachedString1450() => CachedStrings[1450] ?? DecodeAndCache(1450, 8628, 0);
	static public string CachedString1451() => CachedStrings[1451] ?? DecodeAndCache(1451, 8628, 0);
	static public string CachedString1452() => CachedStrings[1452] ?? DecodeAndCache(1452, 8628, 0);
	static public string CachedString1453() => CachedStrings[1453] ?? DecodeAndCache(1453, 8628, 0);
	static public string CachedString1454() => CachedStrings[1454] ?? DecodeAndCache(1454, 8628, 0);
	static public string CachedString1455() => CachedStrings[1455] ?? DecodeAndCache(1455, 8628, 0);
	static public string CachedString1456() => CachedStrings[1456] ?? DecodeAndCache(1456, 8628, 0);
	static public string CachedString1457() => CachedStrings[1457] ?? DecodeAndCache(1457, 8628, 0);
	static public string CachedString1458() => CachedStrings[1458] ?? DecodeAndCache(1458, 8628, 0);
	static public string CachedString1459() => CachedStrings[1459] ?? DecodeAndCache(1459, 8628, 0);
	static public string CachedString1460() => CachedStrings[1460] ?? DecodeAndCache(1460, 8628, 0);
	static public string CachedString1461() => CachedStrings[1461] ?? DecodeAndCache(1461, 8628, 0);
	static public string CachedString1462() => CachedStrings[1462] ?? DecodeAndCache(1462, 8628, 0);
	static public string CachedString1463() => CachedStrings[1463] ?? DecodeAndCache(1463, 8628, 0);
	static public string CachedString1464() => CachedStrings[1464] ?? DecodeAndCache(1464, 8628, 0);
	static public string CachedString1465() => CachedStrings[1465] ?? DecodeAndCache(1465, 8628, 0);
	static public string CachedString1466() => CachedStrings[1466] ?? DecodeAndCache(1466, 8628, 0);
	static public string CachedString1467() => CachedStrings[1467] ?? DecodeAndCache(1467, 8628, 0);
	static public string CachedString1468() => CachedStrings[1468] ?? DecodeAndCache(1468, 8628, 0);
	static public string CachedString1469() => CachedStrings[1469] ?? DecodeAndCache(1469, 8628, 0);
	static public string CachedString1470() => CachedStrings[1470] ?? DecodeAndCache(1470, 8628, 0);
	static public string CachedString1471() => CachedStrings[1471] ?? DecodeAndCache(1471, 8628, 0);
	static public string CachedString1472() => CachedStrings[1472] ?? DecodeAndCache(1472, 8628, 0);
	static public string CachedString1473() => CachedStrings[1473] ?? DecodeAndCache(1473, 8628, 0);
	static public string CachedString1474() => CachedStrings[1474] ?? DecodeAndCache(1474, 8628, 0);
	static public string CachedString1475() => CachedStrings[1475] ?? DecodeAndCache(1475, 8628, 0);
	static public string CachedString1476() => CachedStrings[1476] ?? DecodeAndCache(1476, 8628, 0);
	static public string CachedString1477() => CachedStrings[1477] ?? DecodeAndCache(1477, 8628, 0);
	static public string CachedString1478() => CachedStrings[1478] ?? DecodeAndCache(1478, 8628, 0);
	static public string CachedString1479() => CachedStrings[1479] ?? DecodeAndCache(1479, 8628, 0);
	static public string CachedString1480() => CachedStrings[1480] ?? DecodeAndCache(1480, 8628, 0);
	static public string CachedString1481() => CachedStrings[1481] ?? DecodeAndCache(1481, 8628, 0);
	static public string CachedString1482() => CachedStrings[1482] ?? DecodeAndCache(1482, 8628, 0);
	static public string CachedString1483() => CachedStrings[1483] ?? DecodeAndCache(1483, 8628, 0);
	static public string CachedString1484() => CachedStrings[1484] ?? DecodeAndCache(1484, 8628, 0);
	static public string CachedString1485() => CachedStrings[1485] ?? DecodeAndCache(1485, 8628, 0);
	static public string CachedString1486() => CachedStrings[1486] ?? DecodeAndCache(1486, 8628, 0);
	static public string CachedString1487() => CachedStrings[1487] ?? DecodeAndCache(1487, 8628, 0);
	static public string CachedString1488() => CachedStrings[1488] ?? DecodeAndCache(1488, 8628, 0);
	static public string CachedString1489() => CachedStrings[1489] ?? DecodeAndCache(1489, 8628, 0);
	static public string CachedString1490() => CachedStrings[1490] ?? DecodeAndCache(1490, 8628, 0);
	static public string CachedString1491() => CachedStrings[1491] ?? DecodeAndCache(1491, 8628, 0);
	static public string CachedString1492() => CachedStrings[1492] ?? DecodeAndCache(1492, 8628, 0);
	static public string CachedString1493() => CachedStrings[1493] ?? DecodeAndCache(1493, 8628, 0);
	static public string CachedString1494() => CachedStrings[1494] ?? DecodeAndCache(1494, 8628, 0);
	static public string CachedString1495() => CachedStrings[1495] ?? DecodeAndCache(1495, 8628, 0);
	static public string CachedString1496() => CachedStrings[1496] ?? DecodeAndCache(1496, 8628, 0);
	static public string CachedString1497() => CachedStrings[1497] ?? DecodeAndCache(1497, 8628, 0);
	static public string CachedString1498() => CachedStrings[1498] ?? DecodeAndCache(1498, 8628, 0);
	static public string CachedString1499() => CachedStrings[1499] ?? DecodeAndCache(1499, 8628, 0);
	static public string CachedString1500() => CachedStrings[1500] ?? DecodeAndCache(1500, 8628, 0);
	static public string CachedString1501() => CachedStrings[1501] ?? DecodeAndCache(1501, 8628, 0);
	static public string CachedString1502() => CachedStrings[1502] ?? DecodeAndCache(1502, 8628, 0);
	static public string CachedString1503() => CachedStrings[1503] ?? DecodeAndCache(1503, 8628, 0);
	static public string CachedString1504() => CachedStrings[1504] ?? DecodeAndCache(1504, 8628, 0);
	static public string CachedString1505() => CachedStrings[1505] ?? DecodeAndCache(1505, 8628, 0);
	static public string CachedString1506() => CachedStrings[1506] ?? DecodeAndCache(1506, 8628, 0);
	static public string CachedString1507() => CachedStrings[1507] ?? DecodeAndCache(1507, 8628, 0);
	static public string CachedString1508() => CachedStrings[1508] ?? DecodeAndCache(1508, 8628, 0);
	static public string CachedString1509() => CachedStrings[1509] ?? DecodeAndCache(1509, 8628, 0);
	static public string CachedString1510() => CachedStrings[1510] ?? DecodeAndCache(1510, 8628, 0);
	static public string CachedString1511() => CachedStrings[1511] ?? DecodeAndCache(1511, 8628, 0);
	static public string CachedString1512() => CachedStrings[1512] ?? DecodeAndCache(1512, 8628, 0);
	static public string CachedString1513() => CachedStrings[1513] ?? DecodeAndCache(1513, 8628, 0);
	static public string CachedString1514() => CachedStrings[1514] ?? DecodeAndCache(1514, 8628, 0);
	static public string CachedString1515() => CachedStrings[1515] ?? DecodeAndCache(1515, 8628, 0);
	static public string CachedString1516() => CachedStrings[1516] ?? DecodeAndCache(1516, 8628, 0);
	static public string CachedString1517() => CachedStrings[1517] ?? DecodeAndCache(1517, 8628, 0);
	static public string CachedString1518() => CachedStrings[1518] ?? DecodeAndCache(1518, 8628, 0);
	static public string CachedString1519() => CachedStrings[1519] ?? DecodeAndCache(1519, 8628, 0);
	static public string CachedString1520() => CachedStrings[1520] ?? DecodeAndCache(1520, 8628, 0);
	static public string CachedString1521() => CachedStrings[1521] ?? DecodeAndCache(1521, 8628, 0);
	static public string CachedString1522() => CachedStrings[1522] ?? DecodeAndCache(1522, 8628, 0);
	static public string CachedString1523() => CachedStrings[1523] ?? DecodeAndCache(1523, 8628, 0);
	static public string CachedString1524() => CachedStrings[1524] ?? DecodeAndCache(1524, 8628, 0);
	static public string CachedString1525() => CachedStrings[1525] ?? DecodeAndCache(1525, 8628, 0);
	static public string CachedString1526() => CachedStrings[1526] ?? DecodeAndCache(1526, 8628, 0);
	static public string CachedString1527() => CachedStrings[1527] ?? DecodeAndCache(1527, 8628, 0);
	static public string CachedString1528() => CachedStrings[1528] ?? DecodeAndCache(1528, 8628, 0);
	static public string CachedString1529() => CachedStrings[1529] ?? DecodeAndCache(1529, 8628, 0);
	static public string CachedString1530() => CachedStrings[1530] ?? DecodeAndCache(1530, 8628, 0);
	static public string CachedString1531() => CachedStrings[1531] ?? DecodeAndCache(1531, 8628, 0);
	static public string CachedString1532() => CachedStrings[1532] ?? DecodeAndCache(1532, 8628, 0);
	static public string CachedString1533() => CachedStrings[1533] ?? DecodeAndCache(1533, 8628, 0);
	static public string CachedString1534() => CachedStrings[1534] ?? DecodeAndCache(1534, 8628, 0);
	static public string CachedString1535() => CachedStrings[1535] ?? DecodeAndCache(1535, 8628, 0);
	static public string CachedString1536() => CachedStrings[1536] ?? DecodeAndCache(1536, 8628, 0);
	static public string CachedString1537() => CachedStrings[1537] ?? DecodeAndCache(1537, 8628, 0);
	static public string CachedString1538() => CachedStrings[1538] ?? DecodeAndCache(1538, 8628, 0);
	static public string CachedString1539() => CachedStrings[1539] ?? DecodeAndCache(1539, 8628, 0);
	static public string CachedString1540() => CachedStrings[1540] ?? DecodeAndCache(1540, 8628, 0);
	static public string CachedString1541() => CachedStrings[1541] ?? DecodeAndCache(1541, 8628, 0);
	static public string CachedString1542() => CachedStrings[1542] ?? DecodeAndCache(1542, 8628, 0);
	static public string CachedString1543() => CachedStrings[1543] ?? DecodeAndCache(1543, 8628, 0);
	static public string CachedString1544() => CachedStrings[1544] ?? DecodeAndCache(1544, 8628, 0);
	static public string CachedString1545() => CachedStrings[1545] ?? DecodeAndCache(1545, 8628, 0);
	static public string CachedString1546() => CachedStrings[1546] ?? DecodeAndCache(1546, 8628, 0);
	static public string CachedString1547() => CachedStrings[1547] ?? DecodeAndCache(1547, 8628, 0);
	static public string CachedString1548() => CachedStrings[1548] ?? DecodeAndCache(1548, 8628, 0);
	static public string CachedString1549() => CachedStrings[1549] ?? DecodeAndCache(1549, 8628, 0);
	static public string CachedString1550() => CachedStrings[1550] ?? DecodeAndCache(1550, 8628, 0);
	static public string CachedString1551() => CachedStrings[1551] ?? DecodeAndCache(1551, 8628, 0);
	static public string CachedString1552() => CachedStrings[1552] ?? DecodeAndCache(1552, 8628, 0);
	static public string CachedString1553() => CachedStrings[1553] ?? DecodeAndCache(1553, 8628, 0);
	static public string CachedString1554() => CachedStrings[1554] ?? DecodeAndCache(1554, 8628, 0);
	static public string CachedString1555() => CachedStrings[1555] ?? DecodeAndCache(1555, 8628, 0);
	static public string CachedString1556() => CachedStrings[1556] ?? DecodeAndCache(1556, 8628, 0);
	static public string CachedString1557() => CachedStrings[1557] ?? DecodeAndCache(1557, 8628, 0);
	static public string CachedString1558() => CachedStrings[1558] ?? DecodeAndCache(1558, 8628, 0);
	static public string CachedString1559() => CachedStrings[1559] ?? DecodeAndCache(1559, 8628, 0);
	static public string CachedString1560() => CachedStrings[1560] ?? DecodeAndCache(1560, 8628, 0);
	static public string CachedString1561() => CachedStrings[1561] ?? DecodeAndCache(1561, 8628, 0);
	static public string CachedString1562() => CachedStrings[1562] ?? DecodeAndCache(1562, 8628, 0);
	static public string CachedString1563() => CachedStrings[1563] ?? DecodeAndCache(1563, 8628, 0);
	static public string CachedString1564() => CachedStrings[1564] ?? DecodeAndCache(1564, 8628, 0);
	static public string GetCachedString1058() => CachedStrings[1058] ?? DecodeAndCache(1058, 8628, 0);
	static public string GetCachedString739() => CachedStrings[739] ?? DecodeAndCache(739, 8628, 0);
	static public string GetCachedString745() => CachedStrings[745] ?? DecodeAndCache(745, 8628, 0);
	static public string GetCachedString748() => CachedStrings[748] ?? DecodeAndCache(748, 8628, 0);
	static public string GetCachedString760() => CachedStrings[760] ?? DecodeAndCache(760, 8628, 0);
	static public string GetCachedString765() => CachedStrings[765] ?? DecodeAndCache(765, 8628, 0);
	static public string GetCachedString767() => CachedStrings[767] ?? DecodeAndCache(767, 8628, 0);
	static public string GetCachedString768() => CachedStrings[768] ?? DecodeAndCache(768, 8628, 0);
	static public string GetCachedString779() => CachedStrings[779] ?? DecodeAndCache(779, 8628, 0);
	static public string GetCachedString784() => CachedStrings[784] ?? DecodeAndCache(784, 8628, 0);
	static public string GetCachedString788() => CachedStrings[788] ?? DecodeAndCache(788, 8628, 0);
	static public string GetCachedString790() => CachedStrings[790] ?? DecodeAndCache(790, 8628, 0);
	static public string GetCachedString791() => CachedStrings[791] ?? DecodeAndCache(791, 8628, 0);
	static public string GetCachedString792() => CachedStrings[792] ?? DecodeAndCache(792, 8628, 0);
	static public string GetCachedString799() => CachedStrings[799] ?? DecodeAndCache(799, 8628, 0);
	static public string GetString356() => CachedStrings[356] ?? DecodeAndCache(356, 8628, 0);
	static public string GetString358() => CachedStrings[358] ?? DecodeAndCache(358, 8628, 0);
	static public string GetString359() => CachedStrings[359] ?? DecodeAndCache(359, 8628, 0);
	static public string GetString366() => CachedStrings[366] ?? DecodeAndCache(366, 8628, 0);
	static public string GetString377() => CachedStrings[377] ?? DecodeAndCache(377, 8628, 0);
	static public string GetString378() => CachedStrings[378] ?? DecodeAndCache(378, 8628, 0);
	static public string GetString383() => CachedStrings[383] ?? DecodeAndCache(383, 8628, 0);
	static public string GetString411() => CachedStrings[411] ?? DecodeAndCache(411, 8628, 0);
	static public string GetString429() => CachedStrings[429] ?? DecodeAndCache(429, 8628, 0);
	static public string GetString530() => CachedStrings[530] ?? DecodeAndCache(530, 8628, 0);
	static public string GetString562() => CachedStrings[562] ?? DecodeAndCache(562, 8628, 0);
	static public string GetString626() => CachedStrings[626] ?? DecodeAndCache(626, 8628, 0);
	static public string GetString654() => CachedStrings[654] ?? DecodeAndCache(654, 8628, 0);
	static public string GetString663() => CachedStrings[663] ?? DecodeAndCache(663, 8628, 0);
	static public string GetText1737() => CachedStrings[1737] ?? DecodeAndCache(1737, 8628, 0);
	static public string GetText1738() => CachedStrings[1738] ?? DecodeAndCache(1738, 8628, 0);
	static public string GetText1739() => CachedStrings[1739] ?? DecodeAndCache(1739, 8628, 0);
	static public string GetText1740() => CachedStrings[1740] ?? DecodeAndCache(1740, 8628, 0);
	static public string GetText1741() => CachedStrings[1741] ?? DecodeAndCache(1741, 8628, 0);
	static public string GetText1742() => CachedStrings[1742] ?? DecodeAndCache(1742, 8628, 0);
	static public string StringAt1083() => CachedStrings[1083] ?? DecodeAndCache(1083, 8628, 0);
	static public string StringAt1276() => CachedStrings[1276] ?? DecodeAndCache(1276, 8628, 0);
	static public string StringAt1277() => CachedStrings[1277] ?? DecodeAndCache(1277, 8628, 0);
	static public string StringAt1278() => CachedStrings[1278] ?? DecodeAndCache(1278, 8628, 0);
	static public string StringAt1279() => CachedStrings[1279] ?? DecodeAndCache(1279, 8628, 0);
	static public string StringAt1280() => CachedStrings[1280] ?? DecodeAndCache(1280, 8628, 0);
	static public string StringAt1281() => CachedStrings[1281] ?? DecodeAndCache(1281, 8628, 0);
	static public string StringAt1282() => CachedStrings[1282] ?? DecodeAndCache(1282, 8628, 0);
	static public string StringAt1283() => CachedStrings[1283] ?? DecodeAndCache(1283, 8628, 0);
	static public string StringAt1284() => CachedStrings[1284] ?? DecodeAndCache(1284, 8628, 0);
	static public string StringAt1285() => CachedStrings[1285] ?? DecodeAndCache(1285, 8628, 0);
	static public string StringAt1286() => CachedStrings[1286] ?? DecodeAndCache(1286, 8628, 0);
	static public string StringAt1287() => CachedStrings[1287] ?? DecodeAndCache(1287, 8628, 0);
	static public string StringAt1288() => CachedStrings[1288] ?? DecodeAndCache(1288, 8628, 0);
	static public string StringAt1289() => CachedStrings[1289] ?? DecodeAndCache(1289, 8628, 0);
	static public string StringAt1290() => CachedStrings[1290] ?? DecodeAndCache(1290, 8628, 0);
	static public string StringAt1291() => CachedStrings[1291] ?? DecodeAndCache(1291, 8628, 0);
	static public string StringAt1292() => CachedStrings[1292] ?? DecodeAndCache(1292, 8628, 0);
	static public string StringAt1293() => CachedStrings[1293] ?? DecodeAndCache(1293, 8628, 0);
	static public string StringAt1294() => CachedStrings[1294] ?? DecodeAndCache(1294, 8628, 0);
	static public string StringAt1295() => CachedStrings[1295] ?? DecodeAndCache(1295, 8628, 0);
	static public string StringAt1322() => CachedStrings[1322] ?? DecodeAndCache(1322, 8628, 0);
	static public string StringAt1343() => CachedStrings[1343] ?? DecodeAndCache(1343, 8628, 0);
	static public string StringAt1344() => CachedStrings[1344] ?? DecodeAndCache(1344, 8628, 0);
	static public string StringAt1348() => CachedStrings[1348] ?? DecodeAndCache(1348, 8628, 0);
	static public string StringAt1349() => CachedStrings[1349] ?? DecodeAndCache(1349, 8628, 0);
	static public string StringAt1353() => CachedStrings[1353] ?? DecodeAndCache(1353, 8628, 0);
	static public string StringAt1356() => CachedStrings[1356] ?? DecodeAndCache(1356, 8628, 0);
	static public string StringAt1387() => CachedStrings[1387] ?? DecodeAndCache(1387, 8628, 0);
	static public string StringAt1388() => CachedStrings[1388] ?? DecodeAndCache(1388, 8628, 0);
	static public string StringAt1390() => CachedStrings[1390] ?? DecodeAndCache(1390, 8628, 0);
	static public string StringAt1391() => CachedStrings[1391] ?? DecodeAndCache(1391, 8628, 0);
	static public string StringAt1392() => CachedStrings[1392] ?? DecodeAndCache(1392, 8628, 0);
	static public string GetEntry139() => CachedStrings[1743] ?? DecodeAndCache(1743, 8628, 0);
	static public string GetEntry14() => CachedStrings[1744] ?? DecodeAndCache(1744, 8628, 0);
	static public string GetEntry28() => CachedStrings[1745] ?? DecodeAndCache(1745, 8628, 0);
	static public string GetEntry30() => CachedStrings[1746] ?? DecodeAndCache(1746, 8628, 0);
	static public string GetEntry35() => CachedStrings[1747] ?? DecodeAndCache(1747, 8628, 0);
	static public string GetEntry36() => CachedStrings[1748] ?? DecodeAndCache(1748, 8628, 0);
	static public string GetEntry37() => CachedStrings[1749] ?? DecodeAndCache(1749, 8628, 0);
	static public string GetEntry40() => CachedStrings[1750] ?? DecodeAndCache(1750, 8628, 0);
	static public string GetEntry41() => CachedStrings[1751] ?? DecodeAndCache(1751, 8628, 0);
	static public string GetEntry42() => CachedStrings[1752] ?? DecodeAndCache(1752, 8628, 0);
	static public string GetEntry43() => CachedStrings[1753] ?? DecodeAndCache(1753, 8628, 0);
	static public string GetEntry44() => CachedStrings[1754] ?? DecodeAndCache(1754, 8628, 0);
	static public string GetEntry45() => CachedStrings[1755] ?? DecodeAndCache(1755, 8628, 0);
	static public string GetEntry46() => CachedStrings[1756] ?? DecodeAndCache(1756, 8628, 0);
	static public string GetEntry47() => CachedStrings[1757] ?? DecodeAndCache(1757, 8628, 0);
	static public string GetEntry49() => CachedStrings[1758] ?? DecodeAndCache(1758, 8628, 0);
	static public string GetEntry50() => CachedStrings[1759] ?? DecodeAndCache(1759, 8628, 0);
	static public string GetEntry51() => CachedStrings[1760] ?? DecodeAndCache(1760, 8628, 0);
	static public string GetEntry52() => CachedStrings[1761] ?? DecodeAndCache(1761, 8628, 0);
	static public string GetEntry53() => CachedStrings[1762] ?? DecodeAndCache(1762, 8628, 0);
	static public string GetEntry54() => CachedStrings[1763] ?? DecodeAndCache(1763, 8628, 0);
	static public string GetEntry55() => CachedStrings[1764] ?? DecodeAndCache(1764, 8628, 0);
	static public string GetEntry56() => CachedStrings[1765] ?? DecodeAndCache(1765, 8628, 0);
	static public string DefaultFileName() => CachedStrings[1766] ?? DecodeAndCache(1766, 8628, 0);
	static public string Empty() => CachedStrings[1767] ?? DecodeAndCache(1767, 8628, 0);
	static public string Text07() => CachedStrings[1768] ?? DecodeAndCache(1768, 8628, 0);
	static public string Text21() => CachedStrings[1769] ?? DecodeAndCache(1769, 8628, 0);
	static public string Text24() => CachedStrings[1770] ?? DecodeAndCache(1770, 8628, 0);
	static public string Text25() => CachedStrings[1771] ?? DecodeAndCache(1771, 8628, 0);
	static public string Text26() => CachedStrings[1772] ?? DecodeAndCache(1772, 8628, 0);
	static public string Text27() => CachedStrings[1773] ?? DecodeAndCache(1773, 8628, 0);
	static public string Text28() => CachedStrings[1774] ?? DecodeAndCache(1774, 8628, 0);
	static public string Text29() => CachedStrings[1775] ?? DecodeAndCache(1775, 8628, 0);
	static public string Text30() => CachedStrings[1776] ?? DecodeAndCache(1776, 8628, 0);
	static public string Text31() => CachedStrings[1777] ?? DecodeAndCache(1777, 8628, 0);
	static public string Text32() => CachedStrings[1778] ?? DecodeAndCache(1778, 8628, 0);
	static public string Text33() => CachedStrings[1779] ?? DecodeAndCache(1779, 8628, 0);
	static public string Text34() => CachedStrings[1780] ?? DecodeAndCache(1780, 8628, 0);
	static public string Text35() => CachedStrings[1781] ?? DecodeAndCache(1781, 8628, 0);
	static public string Text36() => CachedStrings[1782] ?? DecodeAndCache(1782, 8628, 0);
	static public string Text38() => CachedStrings[1783] ?? DecodeAndCache(1783, 8628, 0);
	static public string Text39() => CachedStrings[1784] ?? DecodeAndCache(1784, 8628, 0);
	static public string Text72() => CachedStrings[1785] ?? DecodeAndCache(1785, 8628, 0);
	static public string Text73() => CachedStrings[1786] ?? DecodeAndCache(1786, 8628, 0);
	static public string Text74() => CachedStrings[1787] ?? DecodeAndCache(1787, 8628, 0);
	static public string Text76() => CachedStrings[1788] ?? DecodeAndCache(1788, 8628, 0);
	static public string Text82() => CachedStrings[1789] ?? DecodeAndCache(1789, 8628, 0);
	static public string Text83() => CachedStrings[1790] ?? DecodeAndCache(1790, 8628, 0);

}
