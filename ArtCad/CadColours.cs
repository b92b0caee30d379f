/*
 * Builds one shared table of 271 numbered colour entries that the rest of the program reads
 * through CadColours.Item. The static constructor fills it in three passes. It first creates a
 * ColourItem for every slot, then gives every slot an opaque RGB colour, then gives every slot a
 * display name. Each name starts as the slot's own index and is then replaced by descriptive text
 * for indices 0 to 9 and 256 to 270. Indices 0 to 255 form a numbered drawing palette, and 256 to
 * 270 hold colours for editor elements such as cursors, grips, the navigation window and hatches.
 */
using System;

namespace ArtCad
{
    /// <summary>
    /// Holds the colour table as static state, so every part of the program reads and edits the
    /// same entries. The static constructor runs before Item is first used. Code outside the
    /// constructor therefore sees the table only after all three passes have finished.
    /// </summary>
    public static class CadColours
    {
        /// <summary>
        /// The length of 271 gives valid indices 0 to 270, and the index itself is the colour
        /// number. Reading Item[271] or a negative index throws IndexOutOfRangeException. Right
        /// after this initializer every element is still null, and the first loop of the static
        /// constructor fills them in.
        /// </summary>
        public static ColourItem[] Item =new ColourItem[271];           //[0,1,..,255] [BYLAYER,HIGHLIGHTED,..,WHITE]

        /// <summary>
        /// The runtime runs this constructor once, after the Item field initializer has allocated
        /// the array. The three passes must stay in this order: objects first, then colours, then
        /// default names, then specific names. Swapping any two of them would either dereference
        /// null slots or overwrite the descriptive names with index numbers.
        /// </summary>
        static CadColours()                            // инициализация массива
        {
            // This must come before any Colour assignment, because the array starts full of nulls
            // and Item[0].Colour would throw NullReferenceException. Each slot gets its own
            // instance. Slots with the same RGB value, such as 5 and 262 (both 0,0,255), can
            // therefore be edited independently.
            for (int ix = 0; ix < Item.Length; ix++)
            {
                Item[ix] = new ColourItem();
            }
            //---------------------  Color setup 1-st var.  ACAD  Model space  ----------
            Item[0].Colour = System.Drawing.Color.FromArgb(0, 0, 0);
            // Indices 1 to 9 are the basic colours: the six primaries and secondaries, then two
            // greys. Index 0 is black and index 7 is white, and they are named further down as the
            // background and its contrast colour. FromArgb with three arguments sets alpha to 255,
            // so every entry in this table is fully opaque.
            Item[1].Colour = System.Drawing.Color.FromArgb(255, 0, 0);
            Item[2].Colour = System.Drawing.Color.FromArgb(255, 255, 0);
            Item[3].Colour = System.Drawing.Color.FromArgb(0, 255, 0);
            Item[4].Colour = System.Drawing.Color.FromArgb(0, 255, 255);
            Item[5].Colour = System.Drawing.Color.FromArgb(0, 0, 255);
            Item[6].Colour = System.Drawing.Color.FromArgb(255, 0, 255);
            Item[7].Colour = System.Drawing.Color.FromArgb(255, 255, 255);
            Item[8].Colour = System.Drawing.Color.FromArgb(152, 152, 152);
            Item[9].Colour = System.Drawing.Color.FromArgb(192, 192, 192);
            // From 10 up to 246 the palette runs in blocks of ten, one hue per block, stepping
            // around the colour wheel. Red is at 10, yellow at 50, green at 90, cyan at 130, blue
            // at 170 and magenta at 210, and the blocks then turn back towards red. Within a block
            // the even indices hold the pure hue at brightness 255, 204, 153, 127 and 76, and each
            // odd index holds a paler tint of the entry before it.
            Item[10].Colour = System.Drawing.Color.FromArgb(255, 0, 0);
            Item[11].Colour = System.Drawing.Color.FromArgb(255, 127, 127);
            // Tint example: 12 is (204,0,0), and 13 moves each lower channel halfway up to the top
            // channel. That gives 0 + (204 − 0) / 2 = 102, hence (204,102,102). The same rule
            // produces 15 (153,76,76) from 14 (153,0,0), with the half of 153 rounded down to 76.
            Item[12].Colour = System.Drawing.Color.FromArgb(204, 0, 0);
            Item[13].Colour = System.Drawing.Color.FromArgb(204, 102, 102);
            Item[14].Colour = System.Drawing.Color.FromArgb(153, 0, 0);
            Item[15].Colour = System.Drawing.Color.FromArgb(153, 76, 76);
            Item[16].Colour = System.Drawing.Color.FromArgb(127, 0, 0);
            Item[17].Colour = System.Drawing.Color.FromArgb(127, 63, 63);
            Item[18].Colour = System.Drawing.Color.FromArgb(76, 0, 0);
            Item[19].Colour = System.Drawing.Color.FromArgb(76, 38, 38);
            // This block mixes red with a little green. The tint 21 follows the halfway rule on
            // both lower channels. Green goes from 63 to 63 + (255 − 63) / 2 = 159, and blue goes
            // from 0 to 127, which is 127.5 rounded down. That gives (255,159,127).
            Item[20].Colour = System.Drawing.Color.FromArgb(255, 63, 0);
            Item[21].Colour = System.Drawing.Color.FromArgb(255, 159, 127);
            Item[22].Colour = System.Drawing.Color.FromArgb(204, 51, 0);
            Item[23].Colour = System.Drawing.Color.FromArgb(204, 127, 102);
            Item[24].Colour = System.Drawing.Color.FromArgb(153, 38, 0);
            Item[25].Colour = System.Drawing.Color.FromArgb(153, 95, 76);
            Item[26].Colour = System.Drawing.Color.FromArgb(127, 31, 0);
            Item[27].Colour = System.Drawing.Color.FromArgb(127, 79, 63);
            Item[28].Colour = System.Drawing.Color.FromArgb(76, 19, 0);
            Item[29].Colour = System.Drawing.Color.FromArgb(76, 47, 38);
            Item[30].Colour = System.Drawing.Color.FromArgb(255, 127, 0);
            Item[31].Colour = System.Drawing.Color.FromArgb(255, 191, 127);
            Item[32].Colour = System.Drawing.Color.FromArgb(204, 102, 0);
            Item[33].Colour = System.Drawing.Color.FromArgb(204, 153, 102);
            Item[34].Colour = System.Drawing.Color.FromArgb(153, 76, 0);
            Item[35].Colour = System.Drawing.Color.FromArgb(153, 114, 76);
            Item[36].Colour = System.Drawing.Color.FromArgb(127, 63, 0);
            Item[37].Colour = System.Drawing.Color.FromArgb(127, 95, 63);
            Item[38].Colour = System.Drawing.Color.FromArgb(76, 38, 0);
            Item[39].Colour = System.Drawing.Color.FromArgb(76, 57, 38);
            Item[40].Colour = System.Drawing.Color.FromArgb(255, 191, 0);
            Item[41].Colour = System.Drawing.Color.FromArgb(255, 223, 127);
            Item[42].Colour = System.Drawing.Color.FromArgb(204, 153, 0);
            Item[43].Colour = System.Drawing.Color.FromArgb(204, 178, 102);
            Item[44].Colour = System.Drawing.Color.FromArgb(153, 114, 0);
            Item[45].Colour = System.Drawing.Color.FromArgb(153, 133, 76);
            Item[46].Colour = System.Drawing.Color.FromArgb(127, 95, 0);
            Item[47].Colour = System.Drawing.Color.FromArgb(127, 111, 63);
            Item[48].Colour = System.Drawing.Color.FromArgb(76, 57, 0);
            Item[49].Colour = System.Drawing.Color.FromArgb(76, 66, 38);
            // Index 50 has the same RGB as index 2 but is a separate entry. Recolouring one leaves
            // the other unchanged.
            Item[50].Colour = System.Drawing.Color.FromArgb(255, 255, 0);
            Item[51].Colour = System.Drawing.Color.FromArgb(255, 255, 127);
            Item[52].Colour = System.Drawing.Color.FromArgb(204, 204, 0);
            Item[53].Colour = System.Drawing.Color.FromArgb(204, 204, 102);
            Item[54].Colour = System.Drawing.Color.FromArgb(153, 153, 0);
            Item[55].Colour = System.Drawing.Color.FromArgb(153, 153, 76);
            Item[56].Colour = System.Drawing.Color.FromArgb(127, 127, 0);
            Item[57].Colour = System.Drawing.Color.FromArgb(127, 127, 63);
            Item[58].Colour = System.Drawing.Color.FromArgb(76, 76, 0);
            Item[59].Colour = System.Drawing.Color.FromArgb(76, 76, 38);
            // From 60 onward the hue moves past yellow towards green, so the red channel now falls
            // while green stays at the block's top value.
            Item[60].Colour = System.Drawing.Color.FromArgb(191, 255, 0);
            Item[61].Colour = System.Drawing.Color.FromArgb(223, 255, 127);
            Item[62].Colour = System.Drawing.Color.FromArgb(153, 204, 0);
            Item[63].Colour = System.Drawing.Color.FromArgb(178, 204, 102);
            Item[64].Colour = System.Drawing.Color.FromArgb(114, 153, 0);
            Item[65].Colour = System.Drawing.Color.FromArgb(133, 153, 76);
            Item[66].Colour = System.Drawing.Color.FromArgb(95, 127, 0);
            Item[67].Colour = System.Drawing.Color.FromArgb(111, 127, 63);
            Item[68].Colour = System.Drawing.Color.FromArgb(57, 76, 0);
            Item[69].Colour = System.Drawing.Color.FromArgb(66, 76, 38);
            Item[70].Colour = System.Drawing.Color.FromArgb(127, 255, 0);
            Item[71].Colour = System.Drawing.Color.FromArgb(191, 255, 127);
            Item[72].Colour = System.Drawing.Color.FromArgb(102, 204, 0);
            Item[73].Colour = System.Drawing.Color.FromArgb(153, 204, 102);
            Item[74].Colour = System.Drawing.Color.FromArgb(76, 153, 0);
            Item[75].Colour = System.Drawing.Color.FromArgb(114, 153, 76);
            Item[76].Colour = System.Drawing.Color.FromArgb(63, 127, 0);
            Item[77].Colour = System.Drawing.Color.FromArgb(95, 127, 63);
            Item[78].Colour = System.Drawing.Color.FromArgb(38, 76, 0);
            Item[79].Colour = System.Drawing.Color.FromArgb(57, 76, 38);
            Item[80].Colour = System.Drawing.Color.FromArgb(63, 255, 0);
            Item[81].Colour = System.Drawing.Color.FromArgb(159, 255, 127);
            Item[82].Colour = System.Drawing.Color.FromArgb(51, 204, 0);
            Item[83].Colour = System.Drawing.Color.FromArgb(127, 204, 102);
            Item[84].Colour = System.Drawing.Color.FromArgb(38, 153, 0);
            Item[85].Colour = System.Drawing.Color.FromArgb(95, 153, 76);
            Item[86].Colour = System.Drawing.Color.FromArgb(31, 127, 0);
            Item[87].Colour = System.Drawing.Color.FromArgb(79, 127, 63);
            Item[88].Colour = System.Drawing.Color.FromArgb(19, 76, 0);
            Item[89].Colour = System.Drawing.Color.FromArgb(47, 76, 38);
            // Index 90 repeats the RGB of index 3, pure green, as its own independent entry.
            Item[90].Colour = System.Drawing.Color.FromArgb(0, 255, 0);
            Item[91].Colour = System.Drawing.Color.FromArgb(127, 255, 127);
            Item[92].Colour = System.Drawing.Color.FromArgb(0, 204, 0);
            Item[93].Colour = System.Drawing.Color.FromArgb(102, 204, 102);
            Item[94].Colour = System.Drawing.Color.FromArgb(0, 153, 0);
            Item[95].Colour = System.Drawing.Color.FromArgb(76, 153, 76);
            Item[96].Colour = System.Drawing.Color.FromArgb(0, 127, 0);
            Item[97].Colour = System.Drawing.Color.FromArgb(63, 127, 63);
            Item[98].Colour = System.Drawing.Color.FromArgb(0, 76, 0);
            Item[99].Colour = System.Drawing.Color.FromArgb(38, 76, 38);
            Item[100].Colour = System.Drawing.Color.FromArgb(0, 255, 63);
            Item[101].Colour = System.Drawing.Color.FromArgb(127, 255, 159);
            Item[102].Colour = System.Drawing.Color.FromArgb(0, 204, 51);
            Item[103].Colour = System.Drawing.Color.FromArgb(102, 204, 127);
            Item[104].Colour = System.Drawing.Color.FromArgb(0, 153, 38);
            Item[105].Colour = System.Drawing.Color.FromArgb(76, 153, 95);
            Item[106].Colour = System.Drawing.Color.FromArgb(0, 127, 31);
            Item[107].Colour = System.Drawing.Color.FromArgb(63, 127, 79);
            Item[108].Colour = System.Drawing.Color.FromArgb(0, 76, 19);
            Item[109].Colour = System.Drawing.Color.FromArgb(38, 76, 47);
            Item[110].Colour = System.Drawing.Color.FromArgb(0, 255, 127);
            Item[111].Colour = System.Drawing.Color.FromArgb(127, 255, 191);
            Item[112].Colour = System.Drawing.Color.FromArgb(0, 204, 102);
            Item[113].Colour = System.Drawing.Color.FromArgb(102, 204, 153);
            Item[114].Colour = System.Drawing.Color.FromArgb(0, 153, 76);
            Item[115].Colour = System.Drawing.Color.FromArgb(76, 153, 114);
            Item[116].Colour = System.Drawing.Color.FromArgb(0, 127, 63);
            Item[117].Colour = System.Drawing.Color.FromArgb(63, 127, 95);
            Item[118].Colour = System.Drawing.Color.FromArgb(0, 76, 38);
            Item[119].Colour = System.Drawing.Color.FromArgb(38, 76, 57);
            Item[120].Colour = System.Drawing.Color.FromArgb(0, 255, 191);
            Item[121].Colour = System.Drawing.Color.FromArgb(127, 255, 223);
            Item[122].Colour = System.Drawing.Color.FromArgb(0, 204, 153);
            Item[123].Colour = System.Drawing.Color.FromArgb(102, 204, 178);
            Item[124].Colour = System.Drawing.Color.FromArgb(0, 153, 114);
            Item[125].Colour = System.Drawing.Color.FromArgb(76, 153, 133);
            Item[126].Colour = System.Drawing.Color.FromArgb(0, 127, 95);
            Item[127].Colour = System.Drawing.Color.FromArgb(63, 127, 111);
            Item[128].Colour = System.Drawing.Color.FromArgb(0, 76, 57);
            Item[129].Colour = System.Drawing.Color.FromArgb(38, 76, 66);
            // Index 130 repeats the RGB of index 4, pure cyan. This block's tints raise only the
            // red channel, because green and blue are already at the top.
            Item[130].Colour = System.Drawing.Color.FromArgb(0, 255, 255);
            Item[131].Colour = System.Drawing.Color.FromArgb(127, 255, 255);
            Item[132].Colour = System.Drawing.Color.FromArgb(0, 204, 204);
            Item[133].Colour = System.Drawing.Color.FromArgb(102, 204, 204);
            Item[134].Colour = System.Drawing.Color.FromArgb(0, 153, 153);
            Item[135].Colour = System.Drawing.Color.FromArgb(76, 153, 153);
            Item[136].Colour = System.Drawing.Color.FromArgb(0, 127, 127);
            Item[137].Colour = System.Drawing.Color.FromArgb(63, 127, 127);
            Item[138].Colour = System.Drawing.Color.FromArgb(0, 76, 76);
            Item[139].Colour = System.Drawing.Color.FromArgb(38, 76, 76);
            Item[140].Colour = System.Drawing.Color.FromArgb(0, 191, 255);
            Item[141].Colour = System.Drawing.Color.FromArgb(127, 223, 255);
            Item[142].Colour = System.Drawing.Color.FromArgb(0, 153, 204);
            Item[143].Colour = System.Drawing.Color.FromArgb(102, 178, 204);
            Item[144].Colour = System.Drawing.Color.FromArgb(0, 114, 153);
            Item[145].Colour = System.Drawing.Color.FromArgb(76, 133, 153);
            Item[146].Colour = System.Drawing.Color.FromArgb(0, 95, 127);
            Item[147].Colour = System.Drawing.Color.FromArgb(63, 111, 127);
            Item[148].Colour = System.Drawing.Color.FromArgb(0, 51, 76);
            Item[149].Colour = System.Drawing.Color.FromArgb(38, 66, 76);
            Item[150].Colour = System.Drawing.Color.FromArgb(0, 127, 255);
            Item[151].Colour = System.Drawing.Color.FromArgb(127, 191, 255);
            Item[152].Colour = System.Drawing.Color.FromArgb(0, 102, 204);
            Item[153].Colour = System.Drawing.Color.FromArgb(102, 153, 204);
            Item[154].Colour = System.Drawing.Color.FromArgb(0, 76, 153);
            Item[155].Colour = System.Drawing.Color.FromArgb(78, 114, 153);
            Item[156].Colour = System.Drawing.Color.FromArgb(0, 63, 127);
            Item[157].Colour = System.Drawing.Color.FromArgb(63, 95, 127);
            Item[158].Colour = System.Drawing.Color.FromArgb(0, 38, 76);
            Item[159].Colour = System.Drawing.Color.FromArgb(38, 57, 76);
            Item[160].Colour = System.Drawing.Color.FromArgb(0, 63, 255);
            Item[161].Colour = System.Drawing.Color.FromArgb(127, 159, 255);
            Item[162].Colour = System.Drawing.Color.FromArgb(0, 51, 204);
            Item[163].Colour = System.Drawing.Color.FromArgb(102, 127, 204);
            Item[164].Colour = System.Drawing.Color.FromArgb(0, 38, 153);
            Item[165].Colour = System.Drawing.Color.FromArgb(78, 95, 153);
            Item[166].Colour = System.Drawing.Color.FromArgb(0, 31, 127);
            Item[167].Colour = System.Drawing.Color.FromArgb(63, 79, 127);
            Item[168].Colour = System.Drawing.Color.FromArgb(0, 19, 76);
            Item[169].Colour = System.Drawing.Color.FromArgb(38, 47, 76);
            // Index 170 repeats the RGB of index 5, pure blue, again as a separate ColourItem.
            Item[170].Colour = System.Drawing.Color.FromArgb(0, 0, 255);
            Item[171].Colour = System.Drawing.Color.FromArgb(127, 127, 255);
            Item[172].Colour = System.Drawing.Color.FromArgb(0, 0, 204);
            Item[173].Colour = System.Drawing.Color.FromArgb(102, 102, 204);
            Item[174].Colour = System.Drawing.Color.FromArgb(0, 0, 153);
            Item[175].Colour = System.Drawing.Color.FromArgb(76, 76, 153);
            Item[176].Colour = System.Drawing.Color.FromArgb(0, 0, 127);
            Item[177].Colour = System.Drawing.Color.FromArgb(63, 63, 127);
            Item[178].Colour = System.Drawing.Color.FromArgb(0, 0, 76);
            Item[179].Colour = System.Drawing.Color.FromArgb(38, 38, 76);
            Item[180].Colour = System.Drawing.Color.FromArgb(63, 0, 255);
            Item[181].Colour = System.Drawing.Color.FromArgb(159, 127, 255);
            Item[182].Colour = System.Drawing.Color.FromArgb(51, 0, 204);
            Item[183].Colour = System.Drawing.Color.FromArgb(127, 102, 204);
            Item[184].Colour = System.Drawing.Color.FromArgb(38, 0, 153);
            Item[185].Colour = System.Drawing.Color.FromArgb(95, 76, 153);
            Item[186].Colour = System.Drawing.Color.FromArgb(31, 0, 127);
            Item[187].Colour = System.Drawing.Color.FromArgb(79, 63, 127);
            Item[188].Colour = System.Drawing.Color.FromArgb(19, 0, 76);
            Item[189].Colour = System.Drawing.Color.FromArgb(37, 38, 76);
            Item[190].Colour = System.Drawing.Color.FromArgb(127, 0, 255);
            Item[191].Colour = System.Drawing.Color.FromArgb(191, 127, 255);
            Item[192].Colour = System.Drawing.Color.FromArgb(102, 0, 204);
            Item[193].Colour = System.Drawing.Color.FromArgb(153, 102, 204);
            Item[194].Colour = System.Drawing.Color.FromArgb(76, 0, 153);
            Item[195].Colour = System.Drawing.Color.FromArgb(114, 76, 153);
            Item[196].Colour = System.Drawing.Color.FromArgb(63, 0, 127);
            Item[197].Colour = System.Drawing.Color.FromArgb(95, 63, 127);
            Item[198].Colour = System.Drawing.Color.FromArgb(38, 0, 76);
            Item[199].Colour = System.Drawing.Color.FromArgb(57, 38, 76);
            Item[200].Colour = System.Drawing.Color.FromArgb(191, 0, 255);
            Item[201].Colour = System.Drawing.Color.FromArgb(223, 127, 255);
            Item[202].Colour = System.Drawing.Color.FromArgb(153, 0, 204);
            Item[203].Colour = System.Drawing.Color.FromArgb(178, 102, 204);
            Item[204].Colour = System.Drawing.Color.FromArgb(114, 0, 153);
            Item[205].Colour = System.Drawing.Color.FromArgb(133, 76, 153);
            Item[206].Colour = System.Drawing.Color.FromArgb(95, 0, 127);
            Item[207].Colour = System.Drawing.Color.FromArgb(111, 63, 127);
            Item[208].Colour = System.Drawing.Color.FromArgb(37, 0, 76);
            Item[209].Colour = System.Drawing.Color.FromArgb(66, 38, 76);
            // Index 210 repeats the RGB of index 6, pure magenta.
            Item[210].Colour = System.Drawing.Color.FromArgb(255, 0, 255);
            Item[211].Colour = System.Drawing.Color.FromArgb(255, 127, 255);
            Item[212].Colour = System.Drawing.Color.FromArgb(204, 0, 204);
            Item[213].Colour = System.Drawing.Color.FromArgb(204, 102, 204);
            Item[214].Colour = System.Drawing.Color.FromArgb(153, 0, 153);
            Item[215].Colour = System.Drawing.Color.FromArgb(153, 76, 153);
            Item[216].Colour = System.Drawing.Color.FromArgb(127, 0, 127);
            Item[217].Colour = System.Drawing.Color.FromArgb(127, 63, 127);
            Item[218].Colour = System.Drawing.Color.FromArgb(76, 0, 76);
            Item[219].Colour = System.Drawing.Color.FromArgb(76, 38, 76);
            Item[220].Colour = System.Drawing.Color.FromArgb(255, 0, 191);
            Item[221].Colour = System.Drawing.Color.FromArgb(255, 127, 223);
            Item[222].Colour = System.Drawing.Color.FromArgb(204, 0, 153);
            Item[223].Colour = System.Drawing.Color.FromArgb(204, 102, 178);
            Item[224].Colour = System.Drawing.Color.FromArgb(153, 0, 114);
            Item[225].Colour = System.Drawing.Color.FromArgb(153, 76, 133);
            Item[226].Colour = System.Drawing.Color.FromArgb(127, 0, 95);
            Item[227].Colour = System.Drawing.Color.FromArgb(127, 63, 111);
            Item[228].Colour = System.Drawing.Color.FromArgb(76, 0, 57);
            Item[229].Colour = System.Drawing.Color.FromArgb(76, 38, 66);
            Item[230].Colour = System.Drawing.Color.FromArgb(255, 0, 127);
            Item[231].Colour = System.Drawing.Color.FromArgb(255, 127, 191);
            Item[232].Colour = System.Drawing.Color.FromArgb(204, 0, 102);
            Item[233].Colour = System.Drawing.Color.FromArgb(204, 102, 153);
            Item[234].Colour = System.Drawing.Color.FromArgb(153, 0, 76);
            Item[235].Colour = System.Drawing.Color.FromArgb(153, 76, 114);
            Item[236].Colour = System.Drawing.Color.FromArgb(127, 0, 63);
            Item[237].Colour = System.Drawing.Color.FromArgb(127, 63, 95);
            Item[238].Colour = System.Drawing.Color.FromArgb(76, 0, 38);
            Item[239].Colour = System.Drawing.Color.FromArgb(76, 38, 57);
            Item[240].Colour = System.Drawing.Color.FromArgb(255, 0, 63);
            Item[241].Colour = System.Drawing.Color.FromArgb(255, 127, 159);
            Item[242].Colour = System.Drawing.Color.FromArgb(204, 0, 51);
            Item[243].Colour = System.Drawing.Color.FromArgb(204, 102, 127);
            Item[244].Colour = System.Drawing.Color.FromArgb(153, 0, 38);
            Item[245].Colour = System.Drawing.Color.FromArgb(153, 76, 95);
            Item[246].Colour = System.Drawing.Color.FromArgb(127, 0, 31);
            // The hue blocks stop at 246. Index 247 is set to white and 248 to black.
            Item[247].Colour = System.Drawing.Color.FromArgb(255, 255, 255);
            Item[248].Colour = System.Drawing.Color.FromArgb(0, 0, 0);
            // From 249 to 255 every channel is equal, so these entries are neutral greys that rise
            // in brightness: 40, 84, 118, 152, 187, 221, 244.
            Item[249].Colour = System.Drawing.Color.FromArgb(40, 40, 40);
            Item[250].Colour = System.Drawing.Color.FromArgb(84, 84, 84);
            Item[251].Colour = System.Drawing.Color.FromArgb(118, 118, 118);
            Item[252].Colour = System.Drawing.Color.FromArgb(152, 152, 152);
            Item[253].Colour = System.Drawing.Color.FromArgb(187, 187, 187);
            Item[254].Colour = System.Drawing.Color.FromArgb(221, 221, 221);
            Item[255].Colour = System.Drawing.Color.FromArgb(244, 244, 244);
            //-------------------------------  NOT ACAD SYSTEM COLORS ---------------------
            Item[256].Colour = System.Drawing.Color.FromArgb(255, 255, 255);    // MODEL cursor
            // The paper-space entries mirror model space. The paper sheet 258 is white and paper
            // 'white' 259 is black, the reverse of model space, where background 0 is black and
            // index 7 is white.
            Item[257].Colour = System.Drawing.Color.FromArgb(208, 208, 208);    // PAPER  background
            Item[258].Colour = System.Drawing.Color.FromArgb(255, 255, 255);    // PAPER  sheet
            Item[259].Colour = System.Drawing.Color.FromArgb(0, 0, 0);          // PAPER  'white'
            Item[260].Colour = System.Drawing.Color.FromArgb(128, 64, 0);       // PAPER  cursor

            // Magenta here matches index 6 in value, but changing one does not affect the other,
            // because each index owns its own object.
            Item[261].Colour = System.Drawing.Color.FromArgb(255, 0, 255);      // Object selected

            Item[262].Colour = System.Drawing.Color.FromArgb(0, 0, 255);       // Blue - Color grip
            Item[263].Colour = System.Drawing.Color.FromArgb(255, 255, 0);      // Snap
            // Entries 264 to 268 cover the navigation window: its background, the rectangle of the
            // current view, the lower strip, its lines and its text.
            Item[264].Colour = System.Drawing.Color.FromArgb(192, 192, 210);    // NAV BACKGROUND
            Item[265].Colour = System.Drawing.Color.FromArgb(255, 0, 0);        // NAV VIEW RECTANGLE
            Item[266].Colour = System.Drawing.Color.FromArgb(192, 192, 192);    // NAV BOTTOM AREA
            Item[267].Colour = System.Drawing.Color.FromArgb(0, 0, 0);          // NAV lines
            Item[268].Colour = System.Drawing.Color.FromArgb(0, 0, 255);        // NAV text
            // The hatch pair gives the inside fill and the outline their own colours, independent
            // of the palette entries with the same values (4 and 1).
            Item[269].Colour = System.Drawing.Color.FromArgb(0, 255, 255);      // Inside hatch
            Item[270].Colour = System.Drawing.Color.FromArgb(255, 0, 0);        // Boundary hatch
            //
            for (int ix = 0; ix < Item.Length; ix++)
            {
                // Sets a name on every one of the 271 slots, so after this constructor no
                // ColourName in the table is null. Any slot not renamed below keeps its index as
                // text; for example, Item[42].ColourName is "42". This loop has to run before the
                // specific names, or it would overwrite them.
                Item[ix].ColourName = ix.ToString();
            }
            // Only indices 0 to 9 among the palette get descriptive names. 10 to 255 stay as their
            // number strings.
            Item[0].ColourName = "Background of Model space";    // имя цвета
            Item[1].ColourName = "Red";    // имя цвета
            Item[2].ColourName = "Yellow";    // имя цвета
            Item[3].ColourName = "Green";    // имя цвета
            Item[4].ColourName = "Cyan";    // имя цвета
            Item[5].ColourName = "Blue";    // имя цвета
            Item[6].ColourName = "Magenta";    // имя цвета
            Item[7].ColourName = "White (contrast to background)";    // имя цвета
            Item[8].ColourName = "Gray";    // имя цвета
            Item[9].ColourName = "Light Gray";    // имя цвета
            Item[9].ColourName = "Light Gray";    // имя цвета
             // Names for 256 to 270 line up one-to-one with the comments on their colour
             // assignments above.
             Item[256].ColourName = "Cursor on Model space";    // имя цвета
            Item[257].ColourName = "Background of Paper space";    // имя цвета
            Item[258].ColourName = "Paper sheet";    // имя цвета
            Item[259].ColourName = "'White' for Paper space";    // имя цвета
            Item[260].ColourName = "Cursor on Paper space";    // имя цвета
            Item[261].ColourName = "Selected objects";    // имя цвета
            Item[262].ColourName = "Grips";    // имя цвета
            Item[263].ColourName = "AutoSnap marker";    // имя цвета
            Item[264].ColourName = "Nav. window background";    // имя цвета
            Item[265].ColourName = "Nav. view rectangle";    // имя цвета
            Item[266].ColourName = "Nav. bottom area";    // имя цвета
            Item[267].ColourName = "Nav. lines";    // имя цвета
            Item[268].ColourName = "Nav. text";    // имя цвета
            Item[269].ColourName = "Area inside hatch";    // имя цвета
            Item[270].ColourName = "Area boundary";    // имя цвета
        }
    }

    /// <summary>
    /// A mutable holder for one table entry. CadColours stores references to these objects, so a
    /// change made through any reference to Item[ix] is seen by every reader of that slot.
    /// </summary>
    public class ColourItem
    {
        /// <summary>
        /// Until something assigns it, this holds default(Color), which is Color.Empty with alpha
        /// 0. Every entry built by CadColours assigns it.
        /// </summary>
        private System.Drawing.Color _colour;
        /// <summary>
        /// Nothing in this code writes LineWeight, so every table entry keeps the float default of
        /// 0.
        /// </summary>
        private float _lineWeight;
        /// <summary>
        /// A short, so values are limited to −32768 to 32767. It is never written here and stays 0
        /// for every table entry.
        /// </summary>
        private short _penWidth;
        /// <summary>
        /// Starts as null on any new ColourItem. Only the CadColours constructor gives table
        /// entries a name.
        /// </summary>
        private string _colourName;

        /// <summary>
        /// System.Drawing.Color is a struct, so the getter hands back a copy. To recolour an entry,
        /// assign a whole new value, for example Item[5].Colour = Color.FromArgb(0, 0, 200).
        /// </summary>
        public System.Drawing.Color Colour
        {
            get 
            {
                return _colour;
            }
            set 
            {
                _colour = value;
            }
        }

        /// <summary>
        /// Stores any float as given; there is no range check, so negative or NaN values are kept.
        /// </summary>
        public float LineWeight
        {
            get 
            {
                return _lineWeight;
            }
            set 
            {
                _lineWeight = value;
            }
        }

        /// <summary>
        /// Stores any short as given, with no check for negative widths.
        /// </summary>
        public short PenWidth
        {
            get 
            {
                return _penWidth;
            }
            set 
            {
                _penWidth = value;
            }
        }

        /// <summary>
        /// Accepts any string, including null or empty. Only the entries from CadColours are sure
        /// to have a non-null name after its constructor.
        /// </summary>
        public string ColourName
        {
            get 
            {
                return _colourName;
            }
            set 
            {
                _colourName = value;
            }
        }
    }
}
