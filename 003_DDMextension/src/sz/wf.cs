namespace sz
{
    internal partial class wf
    {
        /// <summary>
        /// Each accessor follows one rule. It returns the cached slot in amr when that slot is
        /// non-null. Otherwise it calls ams with the same slot index, a start offset and a length.
        /// The first argument must equal the amr index on the left of ??, or the cache check and
        /// the load would refer to different slots. Offsets are contiguous: each start equals the
        /// previous start plus the previous length. For example, 10147 + 6 = 10153, which is where
        /// Es begins.
        /// </summary>
        public static string ES() => amr[452] ?? ams(452, 10147, 6);
        /// <summary>
        /// Start 10153 = 10147 + 6 from ES. Inserting, removing or resizing an entry means shifting
        /// every later start offset by the same amount, or later entries would overlap or leave
        /// gaps.
        /// </summary>
        public static string Es() => amr[453] ?? ams(453, 10153, 6);
        public static string ET() => amr[454] ?? ams(454, 10159, 6);
        public static string Et() => amr[455] ?? ams(455, 10165, 6);
        public static string EU() => amr[456] ?? ams(456, 10171, 5);
        public static string Eu() => amr[457] ?? ams(457, 10176, 5);
        public static string EV() => amr[458] ?? ams(458, 10181, 5);
        public static string Ev() => amr[459] ?? ams(459, 10186, 5);
        /// <summary>
        /// This entry is longer than its neighbours (18). It ends at 10191 + 18 = 10209, which is
        /// exactly where Ew starts.
        /// </summary>
        public static string EW() => amr[460] ?? ams(460, 10191, 18);
        public static string Ew() => amr[461] ?? ams(461, 10209, 8);
        public static string EX() => amr[462] ?? ams(462, 10217, 9);
        public static string Ex() => amr[463] ?? ams(463, 10226, 10);
        public static string EY() => amr[464] ?? ams(464, 10236, 7);
        public static string Ey() => amr[465] ?? ams(465, 10243, 19);
        public static string EZ() => amr[466] ?? ams(466, 10262, 16);
        /// <summary>
        /// Length 70 ends at 10278 + 70 = 10348, the start of eA. The long entries follow the same
        /// contiguity rule as the short ones.
        /// </summary>
        public static string Ez() => amr[467] ?? ams(467, 10278, 70);
        public static string eA() => amr[468] ?? ams(468, 10348, 73);
        public static string ea() => amr[469] ?? ams(469, 10421, 71);
        public static string eB() => amr[470] ?? ams(470, 10492, 72);
        /// <summary>
        /// The ?? check only tests for null. So a slot that already holds a string, even an empty
        /// one, is returned without calling ams again.
        /// </summary>
        public static string eb() => amr[471] ?? ams(471, 10564, 5);
        public static string eC() => amr[472] ?? ams(472, 10569, 3);
        public static string ec() => amr[473] ?? ams(473, 10572, 14);
        public static string eD() => amr[474] ?? ams(474, 10586, 3);
        public static string ed() => amr[475] ?? ams(475, 10589, 29);
        public static string eE() => amr[476] ?? ams(476, 10618, 15);
        /// <summary>
        /// There is no lock around the null check and the load. Two threads reaching an empty slot
        /// at the same time can both call ams for it, so ams must give the same result for repeated
        /// calls with the same arguments.
        /// </summary>
        public static string ee() => amr[477] ?? ams(477, 10633, 52);
        public static string eF() => amr[478] ?? ams(478, 10685, 7);
        public static string ef() => amr[479] ?? ams(479, 10692, 5);
        public static string eG() => amr[480] ?? ams(480, 10697, 20);
        public static string eg() => amr[481] ?? ams(481, 10717, 4);
        public static string eH() => amr[482] ?? ams(482, 10721, 72);
        public static string eh() => amr[483] ?? ams(483, 10793, 78);
        public static string eI() => amr[484] ?? ams(484, 10871, 81);
        public static string ei() => amr[485] ?? ams(485, 10952, 8);
        public static string eJ() => amr[486] ?? ams(486, 10960, 40);
        public static string ej() => amr[487] ?? ams(487, 11000, 17);
        public static string eK() => amr[488] ?? ams(488, 11017, 3);
        public static string ek() => amr[489] ?? ams(489, 11020, 42);
        public static string eL() => amr[490] ?? ams(490, 11062, 32);
        public static string el() => amr[491] ?? ams(491, 11094, 41);
        public static string eM() => amr[492] ?? ams(492, 11135, 45);
        public static string em() => amr[493] ?? ams(493, 11180, 79);
        public static string eN() => amr[494] ?? ams(494, 11259, 85);
        public static string en() => amr[495] ?? ams(495, 11344, 26);
        public static string eO() => amr[496] ?? ams(496, 11370, 22);
        public static string eo() => amr[497] ?? ams(497, 11392, 96);
        public static string eP() => amr[498] ?? ams(498, 11488, 97);
        /// <summary>
        /// Neighbouring lengths 96, 97 and 71 chain as 11392 + 96 = 11488, then 11488 + 97 = 11585,
        /// then 11585 + 71 = 11656.
        /// </summary>
        public static string ep() => amr[499] ?? ams(499, 11585, 71);
        public static string eQ() => amr[500] ?? ams(500, 11656, 79);
        public static string eq() => amr[501] ?? ams(501, 11735, 85);
        public static string eR() => amr[502] ?? ams(502, 11820, 96);
        public static string er() => amr[503] ?? ams(503, 11916, 97);
        public static string eS() => amr[504] ?? ams(504, 12013, 72);
        public static string es() => amr[505] ?? ams(505, 12085, 86);
        public static string eT() => amr[506] ?? ams(506, 12171, 92);
        public static string et() => amr[507] ?? ams(507, 12263, 103);
        public static string eU() => amr[508] ?? ams(508, 12366, 104);
        public static string eu() => amr[509] ?? ams(509, 12470, 79);
        public static string eV() => amr[510] ?? ams(510, 12549, 43);
        public static string ev() => amr[511] ?? ams(511, 12592, 35);
        public static string eW() => amr[512] ?? ams(512, 12627, 52);
        public static string ew() => amr[513] ?? ams(513, 12679, 26);
        public static string eX() => amr[514] ?? ams(514, 12705, 38);
        public static string ex() => amr[515] ?? ams(515, 12743, 38);
        public static string eY() => amr[516] ?? ams(516, 12781, 7);
        public static string ey() => amr[517] ?? ams(517, 12788, 41);
        public static string eZ() => amr[518] ?? ams(518, 12829, 40);
        public static string ez() => amr[519] ?? ams(519, 12869, 11);
        /// <summary>
        /// Slot indices keep rising by one per accessor across the whole class, with no gaps. The
        /// accessor name does not decide the slot; only the two matching index arguments do.
        /// </summary>
        public static string FA() => amr[520] ?? ams(520, 12880, 24);
        public static string Fa() => amr[521] ?? ams(521, 12904, 24);
        public static string FB() => amr[522] ?? ams(522, 12928, 17);
        public static string Fb() => amr[523] ?? ams(523, 12945, 23);
        public static string FC() => amr[524] ?? ams(524, 12968, 25);
        public static string Fc() => amr[525] ?? ams(525, 12993, 23);
        public static string FD() => amr[526] ?? ams(526, 13016, 21);
        public static string Fd() => amr[527] ?? ams(527, 13037, 27);
        public static string FE() => amr[528] ?? ams(528, 13064, 19);
        public static string Fe() => amr[529] ?? ams(529, 13083, 36);
        public static string FF() => amr[530] ?? ams(530, 13119, 27);
        public static string Ff() => amr[531] ?? ams(531, 13146, 7);
        public static string FG() => amr[532] ?? ams(532, 13153, 17);
        public static string Fg() => amr[533] ?? ams(533, 13170, 21);
        public static string FH() => amr[534] ?? ams(534, 13191, 30);
        public static string Fh() => amr[535] ?? ams(535, 13221, 29);
        public static string FI() => amr[536] ?? ams(536, 13250, 33);
        public static string Fi() => amr[537] ?? ams(537, 13283, 29);
        public static string FJ() => amr[538] ?? ams(538, 13312, 27);
        public static string Fj() => amr[539] ?? ams(539, 13339, 37);
        public static string FK() => amr[540] ?? ams(540, 13376, 24);
        public static string Fk() => amr[541] ?? ams(541, 13400, 25);
        public static string FL() => amr[542] ?? ams(542, 13425, 16);
        public static string Fl() => amr[543] ?? ams(543, 13441, 58);
        public static string FM() => amr[544] ?? ams(544, 13499, 60);
        public static string Fm() => amr[545] ?? ams(545, 13559, 49);
        public static string FN() => amr[546] ?? ams(546, 13608, 55);
        public static string Fn() => amr[547] ?? ams(547, 13663, 55);
        public static string FO() => amr[548] ?? ams(548, 13718, 60);
        public static string Fo() => amr[549] ?? ams(549, 13778, 40);
        public static string FP() => amr[550] ?? ams(550, 13818, 38);
        public static string Fp() => amr[551] ?? ams(551, 13856, 37);
        public static string FQ() => amr[552] ?? ams(552, 13893, 28);
        public static string Fq() => amr[553] ?? ams(553, 13921, 28);
        public static string FR() => amr[554] ?? ams(554, 13949, 29);
        public static string Fr() => amr[555] ?? ams(555, 13978, 7);
        public static string FS() => amr[556] ?? ams(556, 13985, 4);
        public static string Fs() => amr[557] ?? ams(557, 13989, 9);
        public static string FT() => amr[558] ?? ams(558, 13998, 7);
        public static string Ft() => amr[559] ?? ams(559, 14005, 18);
        public static string FU() => amr[560] ?? ams(560, 14023, 44);
        public static string Fu() => amr[561] ?? ams(561, 14067, 16);
        public static string FV() => amr[562] ?? ams(562, 14083, 4);
        public static string Fv() => amr[563] ?? ams(563, 14087, 21);
        public static string FW() => amr[564] ?? ams(564, 14108, 16);
        public static string Fw() => amr[565] ?? ams(565, 14124, 17);
        public static string FX() => amr[566] ?? ams(566, 14141, 16);
        public static string Fx() => amr[567] ?? ams(567, 14157, 3);
        public static string FY() => amr[568] ?? ams(568, 14160, 18);
        public static string Fy() => amr[569] ?? ams(569, 14178, 18);
        public static string FZ() => amr[570] ?? ams(570, 14196, 20);
        public static string Fz() => amr[571] ?? ams(571, 14216, 25);
        /// <summary>
        /// Start 14241 follows Fz at 14216 + 25 = 14241.
        /// </summary>
        public static string fA() => amr[572] ?? ams(572, 14241, 14);
        /// <summary>
        /// Very short entry: 14255 + 2 = 14257, where fB begins.
        /// </summary>
        public static string fa() => amr[573] ?? ams(573, 14255, 2);
        public static string fB() => amr[574] ?? ams(574, 14257, 4);
        public static string fb() => amr[575] ?? ams(575, 14261, 24);
        public static string fC() => amr[576] ?? ams(576, 14285, 6);
        public static string fc() => amr[577] ?? ams(577, 14291, 16);
        public static string fD() => amr[578] ?? ams(578, 14307, 6);
        public static string fd() => amr[579] ?? ams(579, 14313, 43);
        public static string fE() => amr[580] ?? ams(580, 14356, 3);
        public static string fe() => amr[581] ?? ams(581, 14359, 4);
        public static string fF() => amr[582] ?? ams(582, 14363, 21);
        public static string ff() => amr[583] ?? ams(583, 14384, 19);
        public static string fG() => amr[584] ?? ams(584, 14403, 46);
        public static string fg() => amr[585] ?? ams(585, 14449, 7);
        /// <summary>
        /// Length 105 ends at 14456 + 105 = 14561, the start of fh.
        /// </summary>
        public static string fH() => amr[586] ?? ams(586, 14456, 105);
        public static string fh() => amr[587] ?? ams(587, 14561, 49);
        public static string fI() => amr[588] ?? ams(588, 14610, 70);
        public static string fi() => amr[589] ?? ams(589, 14680, 30);
        public static string fJ() => amr[590] ?? ams(590, 14710, 33);
        public static string fj() => amr[591] ?? ams(591, 14743, 5);
        public static string fK() => amr[592] ?? ams(592, 14748, 44);
        public static string fk() => amr[593] ?? ams(593, 14792, 42);
        public static string fL() => amr[594] ?? ams(594, 14834, 44);
        public static string fl() => amr[595] ?? ams(595, 14878, 9);
        public static string fM() => amr[596] ?? ams(596, 14887, 9);
        public static string fm() => amr[597] ?? ams(597, 14896, 64);
        public static string fN() => amr[598] ?? ams(598, 14960, 9);
        public static string fn() => amr[599] ?? ams(599, 14969, 46);
        public static string fO() => amr[600] ?? ams(600, 15015, 17);
        public static string fo() => amr[601] ?? ams(601, 15032, 7);
        public static string fP() => amr[602] ?? ams(602, 15039, 4);
        public static string fp() => amr[603] ?? ams(603, 15043, 8);
        public static string fQ() => amr[604] ?? ams(604, 15051, 6);
        public static string fq() => amr[605] ?? ams(605, 15057, 12);
        public static string fR() => amr[606] ?? ams(606, 15069, 4);
        public static string fr() => amr[607] ?? ams(607, 15073, 11);
        public static string fS() => amr[608] ?? ams(608, 15084, 8);
        public static string fs() => amr[609] ?? ams(609, 15092, 16);
        public static string fT() => amr[610] ?? ams(610, 15108, 7);
        public static string ft() => amr[611] ?? ams(611, 15115, 13);
        public static string fU() => amr[612] ?? ams(612, 15128, 5);
        public static string fu() => amr[613] ?? ams(613, 15133, 21);
        /// <summary>
        /// Longest entry in this range: 15154 + 146 = 15300, the start of fv.
        /// </summary>
        public static string fV() => amr[614] ?? ams(614, 15154, 146);
        public static string fv() => amr[615] ?? ams(615, 15300, 25);
        public static string fW() => amr[616] ?? ams(616, 15325, 15);
        public static string fw() => amr[617] ?? ams(617, 15340, 10);
        public static string fX() => amr[618] ?? ams(618, 15350, 16);
        public static string fx() => amr[619] ?? ams(619, 15366, 26);
        public static string fY() => amr[620] ?? ams(620, 15392, 17);
        public static string fy() => amr[621] ?? ams(621, 15409, 27);
        public static string fZ() => amr[622] ?? ams(622, 15436, 22);
        public static string fz() => amr[623] ?? ams(623, 15458, 32);
        public static string GA() => amr[624] ?? ams(624, 15490, 25);
        public static string Ga() => amr[625] ?? ams(625, 15515, 13);
        public static string GB() => amr[626] ?? ams(626, 15528, 24);
        public static string Gb() => amr[627] ?? ams(627, 15552, 32);
        public static string GC() => amr[628] ?? ams(628, 15584, 67);
        public static string Gc() => amr[629] ?? ams(629, 15651, 66);
        public static string GD() => amr[630] ?? ams(630, 15717, 65);
        public static string Gd() => amr[631] ?? ams(631, 15782, 64);
        public static string GE() => amr[632] ?? ams(632, 15846, 24);
        public static string Ge() => amr[633] ?? ams(633, 15870, 29);
        public static string GF() => amr[634] ?? ams(634, 15899, 8);
        public static string Gf() => amr[635] ?? ams(635, 15907, 8);
        public static string GG() => amr[636] ?? ams(636, 15915, 13);
        public static string Gg() => amr[637] ?? ams(637, 15928, 70);
        public static string GH() => amr[638] ?? ams(638, 15998, 36);
        public static string Gh() => amr[639] ?? ams(639, 16034, 11);
        public static string GI() => amr[640] ?? ams(640, 16045, 30);
        public static string Gi() => amr[641] ?? ams(641, 16075, 49);
        public static string GJ() => amr[642] ?? ams(642, 16124, 6);
        public static string Gj() => amr[643] ?? ams(643, 16130, 11);
        public static string GK() => amr[644] ?? ams(644, 16141, 39);
        public static string Gk() => amr[645] ?? ams(645, 16180, 39);
        public static string GL() => amr[646] ?? ams(646, 16219, 3);
        public static string Gl() => amr[647] ?? ams(647, 16222, 18);
        public static string GM() => amr[648] ?? ams(648, 16240, 2);
        public static string Gm() => amr[649] ?? ams(649, 16242, 16);
        public static string GN() => amr[650] ?? ams(650, 16258, 9);
        public static string Gn() => amr[651] ?? ams(651, 16267, 18);
        public static string GO() => amr[652] ?? ams(652, 16285, 31);
        public static string Go() => amr[653] ?? ams(653, 16316, 45);
        public static string GP() => amr[654] ?? ams(654, 16361, 24);
        public static string Gp() => amr[655] ?? ams(655, 16385, 38);
        public static string GQ() => amr[656] ?? ams(656, 16423, 14);
        /// <summary>
        /// Length 131 ends at 16437 + 131 = 16568, the start of GR.
        /// </summary>
        public static string Gq() => amr[657] ?? ams(657, 16437, 131);
        public static string GR() => amr[658] ?? ams(658, 16568, 23);
        public static string Gr() => amr[659] ?? ams(659, 16591, 26);
        public static string GS() => amr[660] ?? ams(660, 16617, 12);
        public static string Gs() => amr[661] ?? ams(661, 16629, 4);
        public static string GT() => amr[662] ?? ams(662, 16633, 4);
        public static string Gt() => amr[663] ?? ams(663, 16637, 26);
        public static string GU() => amr[664] ?? ams(664, 16663, 11);
        public static string Gu() => amr[665] ?? ams(665, 16674, 22);
        public static string GV() => amr[666] ?? ams(666, 16696, 17);
        public static string Gv() => amr[667] ?? ams(667, 16713, 32);
        public static string GW() => amr[668] ?? ams(668, 16745, 64);
        public static string Gw() => amr[669] ?? ams(669, 16809, 65);
        public static string GX() => amr[670] ?? ams(670, 16874, 33);
        public static string Gx() => amr[671] ?? ams(671, 16907, 14);
        public static string GY() => amr[672] ?? ams(672, 16921, 62);
        public static string Gy() => amr[673] ?? ams(673, 16983, 6);
        public static string GZ() => amr[674] ?? ams(674, 16989, 28);
        public static string Gz() => amr[675] ?? ams(675, 17017, 58);
        public static string gA() => amr[676] ?? ams(676, 17075, 15);
        public static string ga() => amr[677] ?? ams(677, 17090, 19);
        public static string gB() => amr[678] ?? ams(678, 17109, 76);
        public static string gb() => amr[679] ?? ams(679, 17185, 34);
        public static string gC() => amr[680] ?? ams(680, 17219, 30);
        public static string gc() => amr[681] ?? ams(681, 17249, 62);
        public static string gD() => amr[682] ?? ams(682, 17311, 20);
        public static string gd() => amr[683] ?? ams(683, 17331, 32);
        public static string gE() => amr[684] ?? ams(684, 17363, 35);
        public static string ge() => amr[685] ?? ams(685, 17398, 25);
        public static string gF() => amr[686] ?? ams(686, 17423, 40);
        /// <summary>
        /// Single-unit entry at 17463. The next entry, gG, starts at 17464.
        /// </summary>
        public static string gf() => amr[687] ?? ams(687, 17463, 1);
        public static string gG() => amr[688] ?? ams(688, 17464, 32);
        public static string gg() => amr[689] ?? ams(689, 17496, 51);
        public static string gH() => amr[690] ?? ams(690, 17547, 55);
        public static string gh() => amr[691] ?? ams(691, 17602, 20);
        public static string gI() => amr[692] ?? ams(692, 17622, 16);
        public static string gi() => amr[693] ?? ams(693, 17638, 6);
        public static string gJ() => amr[694] ?? ams(694, 17644, 36);
        public static string gj() => amr[695] ?? ams(695, 17680, 44);
        /// <summary>
        /// Single-unit entry: 17724 + 1 = 17725, the start of gk.
        /// </summary>
        public static string gK() => amr[696] ?? ams(696, 17724, 1);
        public static string gk() => amr[697] ?? ams(697, 17725, 4);
        public static string gL() => amr[698] ?? ams(698, 17729, 34);
        public static string gl() => amr[699] ?? ams(699, 17763, 18);
        public static string gM() => amr[700] ?? ams(700, 17781, 19);
        /// <summary>
        /// Two-unit entry followed by a one-unit entry: 17800 + 2 = 17802, then 17802 + 1 = 17803
        /// for gn.
        /// </summary>
        public static string gm() => amr[701] ?? ams(701, 17800, 2);
        public static string gN() => amr[702] ?? ams(702, 17802, 1);
        public static string gn() => amr[703] ?? ams(703, 17803, 33);
        public static string gO() => amr[704] ?? ams(704, 17836, 53);
        public static string go() => amr[705] ?? ams(705, 17889, 6);
        public static string gP() => amr[706] ?? ams(706, 17895, 46);
        public static string gp() => amr[707] ?? ams(707, 17941, 65);
        public static string gQ() => amr[708] ?? ams(708, 18006, 8);
        public static string gq() => amr[709] ?? ams(709, 18014, 32);
        public static string gR() => amr[710] ?? ams(710, 18046, 43);
        public static string gr() => amr[711] ?? ams(711, 18089, 16);
        public static string gS() => amr[712] ?? ams(712, 18105, 18);
        public static string gs() => amr[713] ?? ams(713, 18123, 35);
        public static string gT() => amr[714] ?? ams(714, 18158, 46);
        public static string gt() => amr[715] ?? ams(715, 18204, 39);
        public static string gU() => amr[716] ?? ams(716, 18243, 50);
        public static string gu() => amr[717] ?? ams(717, 18293, 28);
        public static string gV() => amr[718] ?? ams(718, 18321, 9);
        public static string gv() => amr[719] ?? ams(719, 18330, 39);
        public static string gW() => amr[720] ?? ams(720, 18369, 34);
        public static string gw() => amr[721] ?? ams(721, 18403, 6);
        public static string gX() => amr[722] ?? ams(722, 18409, 6);
        public static string gx() => amr[723] ?? ams(723, 18415, 45);
        public static string gY() => amr[724] ?? ams(724, 18460, 44);
        public static string gy() => amr[725] ?? ams(725, 18504, 50);
        public static string gZ() => amr[726] ?? ams(726, 18554, 17);
        public static string gz() => amr[727] ?? ams(727, 18571, 79);
        /// <summary>
        /// The H group starts at slot 728. It continues the same offset chain from gz: 18571 + 79 =
        /// 18650.
        /// </summary>
        public static string HA() => amr[728] ?? ams(728, 18650, 7);
        public static string Ha() => amr[729] ?? ams(729, 18657, 29);
        public static string HB() => amr[730] ?? ams(730, 18686, 37);
        public static string Hb() => amr[731] ?? ams(731, 18723, 30);
        public static string HC() => amr[732] ?? ams(732, 18753, 11);
        public static string Hc() => amr[733] ?? ams(733, 18764, 40);
        public static string HD() => amr[734] ?? ams(734, 18804, 22);
        public static string Hd() => amr[735] ?? ams(735, 18826, 29);
        public static string HE() => amr[736] ?? ams(736, 18855, 38);
        public static string He() => amr[737] ?? ams(737, 18893, 22);
        public static string HF() => amr[738] ?? ams(738, 18915, 25);
        public static string Hf() => amr[739] ?? ams(739, 18940, 36);
        public static string HG() => amr[740] ?? ams(740, 18976, 65);
        public static string Hg() => amr[741] ?? ams(741, 19041, 48);
        public static string HH() => amr[742] ?? ams(742, 19089, 51);
        public static string Hh() => amr[743] ?? ams(743, 19140, 26);
        public static string HI() => amr[744] ?? ams(744, 19166, 52);
        public static string Hi() => amr[745] ?? ams(745, 19218, 26);
        public static string HJ() => amr[746] ?? ams(746, 19244, 39);
        public static string Hj() => amr[747] ?? ams(747, 19283, 12);
        public static string HK() => amr[748] ?? ams(748, 19295, 9);
        public static string Hk() => amr[749] ?? ams(749, 19304, 9);
        /// <summary>
        /// Length 107 ends at 19313 + 107 = 19420, the start of Hl.
        /// </summary>
        public static string HL() => amr[750] ?? ams(750, 19313, 107);
        public static string Hl() => amr[751] ?? ams(751, 19420, 53);
        public static string HM() => amr[752] ?? ams(752, 19473, 41);
        public static string Hm() => amr[753] ?? ams(753, 19514, 65);
        public static string HN() => amr[754] ?? ams(754, 19579, 37);
        public static string Hn() => amr[755] ?? ams(755, 19616, 100);
        public static string HO() => amr[756] ?? ams(756, 19716, 52);
        public static string Ho() => amr[757] ?? ams(757, 19768, 39);
        public static string HP() => amr[758] ?? ams(758, 19807, 73);
        public static string Hp() => amr[759] ?? ams(759, 19880, 54);
        public static string HQ() => amr[760] ?? ams(760, 19934, 15);
        public static string Hq() => amr[761] ?? ams(761, 19949, 20);
        public static string HR() => amr[762] ?? ams(762, 19969, 40);
        public static string Hr() => amr[763] ?? ams(763, 20009, 65);
        public static string HS() => amr[764] ?? ams(764, 20074, 43);
        public static string Hs() => amr[765] ?? ams(765, 20117, 51);
        public static string HT() => amr[766] ?? ams(766, 20168, 33);
        public static string Ht() => amr[767] ?? ams(767, 20201, 44);
        public static string HU() => amr[768] ?? ams(768, 20245, 28);
        public static string Hu() => amr[769] ?? ams(769, 20273, 39);
        public static string HV() => amr[770] ?? ams(770, 20312, 19);
        public static string Hv() => amr[771] ?? ams(771, 20331, 24);
        public static string HW() => amr[772] ?? ams(772, 20355, 35);
        public static string Hw() => amr[773] ?? ams(773, 20390, 29);
        public static string HX() => amr[774] ?? ams(774, 20419, 38);
        public static string Hx() => amr[775] ?? ams(775, 20457, 13);
        public static string HY() => amr[776] ?? ams(776, 20470, 56);
        public static string Hy() => amr[777] ?? ams(777, 20526, 45);
        public static string HZ() => amr[778] ?? ams(778, 20571, 49);
        public static string Hz() => amr[779] ?? ams(779, 20620, 49);
        public static string hA() => amr[780] ?? ams(780, 20669, 28);
        public static string ha() => amr[781] ?? ams(781, 20697, 66);
        public static string hB() => amr[782] ?? ams(782, 20763, 22);
        public static string hb() => amr[783] ?? ams(783, 20785, 66);
        public static string hC() => amr[784] ?? ams(784, 20851, 31);
        public static string hc() => amr[785] ?? ams(785, 20882, 32);
        public static string hD() => amr[786] ?? ams(786, 20914, 39);
        public static string hd() => amr[787] ?? ams(787, 20953, 28);
        public static string hE() => amr[788] ?? ams(788, 20981, 13);
        public static string he() => amr[789] ?? ams(789, 20994, 48);
        /// <summary>
        /// Two-unit entry: 21042 + 2 = 21044, where hf begins.
        /// </summary>
        public static string hF() => amr[790] ?? ams(790, 21042, 2);
        public static string hf() => amr[791] ?? ams(791, 21044, 27);
        public static string hG() => amr[792] ?? ams(792, 21071, 10);
        public static string hg() => amr[793] ?? ams(793, 21081, 7);
        public static string hH() => amr[794] ?? ams(794, 21088, 11);
        public static string hh() => amr[795] ?? ams(795, 21099, 19);
        public static string hI() => amr[796] ?? ams(796, 21118, 17);
        public static string hi() => amr[797] ?? ams(797, 21135, 10);
        public static string hJ() => amr[798] ?? ams(798, 21145, 10);
        public static string hj() => amr[799] ?? ams(799, 21155, 10);
        public static string hK() => amr[800] ?? ams(800, 21165, 31);
        public static string hk() => amr[801] ?? ams(801, 21196, 29);
        public static string hL() => amr[802] ?? ams(802, 21225, 8);
        public static string hl() => amr[803] ?? ams(803, 21233, 27);
        public static string hM() => amr[804] ?? ams(804, 21260, 40);
        public static string hm() => amr[805] ?? ams(805, 21300, 26);
        public static string hN() => amr[806] ?? ams(806, 21326, 13);
        public static string hn() => amr[807] ?? ams(807, 21339, 14);
        public static string hO() => amr[808] ?? ams(808, 21353, 75);
        public static string ho() => amr[809] ?? ams(809, 21428, 19);
        /// <summary>
        /// Length 119 ends at 21447 + 119 = 21566, the start of hp.
        /// </summary>
        public static string hP() => amr[810] ?? ams(810, 21447, 119);
        public static string hp() => amr[811] ?? ams(811, 21566, 20);
        public static string hQ() => amr[812] ?? ams(812, 21586, 13);
        /// <summary>
        /// Length 127 ends at 21599 + 127 = 21726, the start of hR.
        /// </summary>
        public static string hq() => amr[813] ?? ams(813, 21599, 127);
        public static string hR() => amr[814] ?? ams(814, 21726, 19);
        public static string hr() => amr[815] ?? ams(815, 21745, 118);
        public static string hS() => amr[816] ?? ams(816, 21863, 97);
        public static string hs() => amr[817] ?? ams(817, 21960, 36);
        public static string hT() => amr[818] ?? ams(818, 21996, 61);
        public static string ht() => amr[819] ?? ams(819, 22057, 55);
        public static string hU() => amr[820] ?? ams(820, 22112, 7);
        public static string hu() => amr[821] ?? ams(821, 22119, 7);
        public static string hV() => amr[822] ?? ams(822, 22126, 77);
        public static string hv() => amr[823] ?? ams(823, 22203, 119);
        /// <summary>
        /// Length 127 again: 22322 + 127 = 22449, the start of hw.
        /// </summary>
        public static string hW() => amr[824] ?? ams(824, 22322, 127);
        public static string hw() => amr[825] ?? ams(825, 22449, 14);
        public static string hX() => amr[826] ?? ams(826, 22463, 118);
        public static string hx() => amr[827] ?? ams(827, 22581, 99);
        public static string hY() => amr[828] ?? ams(828, 22680, 69);
        public static string hy() => amr[829] ?? ams(829, 22749, 31);
        public static string hZ() => amr[830] ?? ams(830, 22780, 107);
        public static string hz() => amr[831] ?? ams(831, 22887, 54);
        public static string IA() => amr[832] ?? ams(832, 22941, 56);
        public static string Ia() => amr[833] ?? ams(833, 22997, 32);
        public static string IB() => amr[834] ?? ams(834, 23029, 8);
        public static string Ib() => amr[835] ?? ams(835, 23037, 96);
        public static string IC() => amr[836] ?? ams(836, 23133, 10);
        public static string Ic() => amr[837] ?? ams(837, 23143, 35);
        /// <summary>
        /// ID, Id, IN, In, Is, If and similar names are ordinary identifiers, because C# is
        /// case-sensitive and these are not keywords.
        /// </summary>
        public static string ID() => amr[838] ?? ams(838, 23178, 9);
        public static string Id() => amr[839] ?? ams(839, 23187, 15);
        /// <summary>
        /// Two-unit entry: 23202 + 2 = 23204, where Ie begins.
        /// </summary>
        public static string IE() => amr[840] ?? ams(840, 23202, 2);
        public static string Ie() => amr[841] ?? ams(841, 23204, 37);
        public static string IF() => amr[842] ?? ams(842, 23241, 14);
        public static string If() => amr[843] ?? ams(843, 23255, 6);
        public static string IG() => amr[844] ?? ams(844, 23261, 42);
        public static string Ig() => amr[845] ?? ams(845, 23303, 8);
        public static string IH() => amr[846] ?? ams(846, 23311, 36);
        public static string Ih() => amr[847] ?? ams(847, 23347, 44);
        public static string II() => amr[848] ?? ams(848, 23391, 14);
        public static string Ii() => amr[849] ?? ams(849, 23405, 70);
        public static string IJ() => amr[850] ?? ams(850, 23475, 8);
        public static string Ij() => amr[851] ?? ams(851, 23483, 54);
        public static string IK() => amr[852] ?? ams(852, 23537, 31);
        public static string Ik() => amr[853] ?? ams(853, 23568, 31);
        public static string IL() => amr[854] ?? ams(854, 23599, 93);
        public static string Il() => amr[855] ?? ams(855, 23692, 6);
        public static string IM() => amr[856] ?? ams(856, 23698, 58);
        public static string Im() => amr[857] ?? ams(857, 23756, 22);
        public static string IN() => amr[858] ?? ams(858, 23778, 70);
        public static string In() => amr[859] ?? ams(859, 23848, 21);
        public static string IO() => amr[860] ?? ams(860, 23869, 19);
        /// <summary>
        /// Two-unit entry: 23888 + 2 = 23890, where IP begins.
        /// </summary>
        public static string Io() => amr[861] ?? ams(861, 23888, 2);
        public static string IP() => amr[862] ?? ams(862, 23890, 92);
        public static string Ip() => amr[863] ?? ams(863, 23982, 31);
        public static string IQ() => amr[864] ?? ams(864, 24013, 43);
        public static string Iq() => amr[865] ?? ams(865, 24056, 41);
        public static string IR() => amr[866] ?? ams(866, 24097, 67);
        public static string Ir() => amr[867] ?? ams(867, 24164, 66);
        public static string IS() => amr[868] ?? ams(868, 24230, 42);
        public static string Is() => amr[869] ?? ams(869, 24272, 43);
        public static string IT() => amr[870] ?? ams(870, 24315, 70);
        public static string It() => amr[871] ?? ams(871, 24385, 72);
        public static string IU() => amr[872] ?? ams(872, 24457, 29);
        public static string Iu() => amr[873] ?? ams(873, 24486, 42);
        public static string IV() => amr[874] ?? ams(874, 24528, 34);
        public static string Iv() => amr[875] ?? ams(875, 24562, 10);
        public static string IW() => amr[876] ?? ams(876, 24572, 17);
        public static string Iw() => amr[877] ?? ams(877, 24589, 22);
        public static string IX() => amr[878] ?? ams(878, 24611, 30);
        public static string Ix() => amr[879] ?? ams(879, 24641, 44);
        public static string IY() => amr[880] ?? ams(880, 24685, 16);
        public static string Iy() => amr[881] ?? ams(881, 24701, 50);
        public static string IZ() => amr[882] ?? ams(882, 24751, 24);
        public static string Iz() => amr[883] ?? ams(883, 24775, 9);
        public static string iA() => amr[884] ?? ams(884, 24784, 24);
        public static string ia() => amr[885] ?? ams(885, 24808, 9);
        public static string iB() => amr[886] ?? ams(886, 24817, 24);
        public static string ib() => amr[887] ?? ams(887, 24841, 11);
        public static string iC() => amr[888] ?? ams(888, 24852, 8);
        public static string ic() => amr[889] ?? ams(889, 24860, 37);
        public static string iD() => amr[890] ?? ams(890, 24897, 38);
        public static string id() => amr[891] ?? ams(891, 24935, 6);
        public static string iE() => amr[892] ?? ams(892, 24941, 8);
        public static string ie() => amr[893] ?? ams(893, 24949, 11);
        public static string iF() => amr[894] ?? ams(894, 24960, 13);
        public static string @if() => amr[895] ?? ams(895, 24973, 16);
        public static string iG() => amr[896] ?? ams(896, 24989, 86);
        public static string ig() => amr[897] ?? ams(897, 25075, 9);
        public static string iH() => amr[898] ?? ams(898, 25084, 5);
        public static string ih() => amr[899] ?? ams(899, 25089, 10);
        public static string iI() => amr[900] ?? ams(900, 25099, 11);
        public static string ii() => amr[901] ?? ams(901, 25110, 9);
        /// <summary>
        /// Last accessor here: slot 902 covers 25119 up to 25119 + 40 = 25159. A new entry appended
        /// after it would take slot 903 and start offset 25159, if the table continues
        /// contiguously.
        /// </summary>
        public static string iJ() => amr[902] ?? ams(902, 25119, 40);
        /// <summary>
        /// The table's cache, one slot per accessor. Its text is hidden data this source does not
        /// hold, so no slot is ever filled.
        /// </summary>
        private static readonly string[] amr = new string[917];
        /// <summary>
        /// The table's load of a slot. The encoded text is not in this source, so nothing is
        /// decoded: it returns the slot, which stays empty.
        /// </summary>
        private static string ams(int slot, int offset, int length) => amr[slot];
        /// <summary>
        /// Accessors the engine calls that the part of the table in this source lacks; their
        /// offsets are unknown, so each returns its own slot.
        /// </summary>
        public static string b() => amr[903];
        public static string bY() => amr[904];
        public static string Cl() => amr[905];
        public static string GetString1371() => amr[906];
        public static string GetString1638() => amr[907];
        public static string GetString1645() => amr[908];
        public static string GetString1648() => amr[909];
        public static string GetString1649() => amr[910];
        public static string GetString1650() => amr[911];
        public static string GetString1653() => amr[912];
        public static string GetGridButtonPrefix() => amr[913];
        public static string GetCultureName() => amr[914];
        public static string GetHorizontalKey() => amr[915];
        public static string GetDataSeparator() => amr[916];
    }
}
