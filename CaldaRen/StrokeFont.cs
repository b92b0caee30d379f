/*
 * Builds line-and-arc outlines for single characters. GetStrokes selects a hard-coded branch by
 * exact character comparison. For that branch it fills one segment list per stroke by calling
 * AddLine and AddArc. Both helpers raise the scale to at least 1, multiply positions by it, and
 * append the new segment to the list they are given. The order of calls inside a branch is
 * therefore the order of segments in each returned list. Characters without their own branch fall
 * through to a final default glyph, and nothing is kept between calls.
 */
using System.Linq;

/// <summary>
/// Holds only static methods and no fields, so concurrent calls share no data; every call builds
/// its own lists.
/// </summary>
internal static class StrokeFont {
  #region Stroke font
  /// <summary>
  /// Appends one arc to segments. The center and radius are multiplied by the clamped scale. The
  /// angles arrive in degrees and are converted to radians but never scaled. The flag passed in is
  /// inverted before use: a caller's true becomes false with start and end swapped, and a caller's
  /// false becomes true with the angles kept in order. Angles are not normalised, so an end below
  /// the start, or a 0 to 360 span, reaches DArc2D as given.
  /// </summary>
  private static void AddArc(double centerX, double centerY, double radius, double startDeg, double endDeg, bool reverse, System.Collections.Generic.List<CydeDor.DSegment2D> segments, double scale) {
    // Inverting first means the swap below runs only when the caller passed true. Editing this
    // line changes both the flag DArc2D receives and which angle arrives as its start.
    reverse = !reverse;
    if (!reverse) {
      // Example from the 'A' apex: AddArc(..., 12.19, 164.41, true, ...) gets here with reverse
      // now false, so startDeg becomes 164.41 and endDeg 12.19 before conversion.
      double tmp = endDeg; endDeg = startDeg; startDeg = tmp;
    }//if
    // Scales below 1, including zero and negatives, are raised to 1, so a glyph is never shrunk
    // below its unit design size or mirrored. A NaN scale compares false here and passes through
    // unchanged.
    if (scale < 1d) scale = 1d;
    // Each angle is converted on its own: 180 gives π and 90 gives about 1.5708. A 360 end stays
    // 2π rather than wrapping to 0.
    var startRad = startDeg / 180d * System.Math.PI; var endRad = endDeg / 180d * System.Math.PI;
    // Only the center and radius carry the scale. With scale 10, a center of (0.1, 0.9) and radius
    // 0.1 become (1, 9) and 1, while both angles stay as converted above.
    var arc = new CydeDor.DArc2D(new CydeDor.DPoint2D(centerX * scale, centerY * scale), radius * scale, startRad, endRad, reverse);
    segments.Add(arc);
  }//AddArc
  /// <summary>
  /// Appends one straight segment from (x1, y1) to (x2, y2) after clamping the scale the same way
  /// as AddArc. The end y is a float widened to double, so a literal 0.12f arrives as
  /// 0.11999999731779099. The glyph data writes the next segment's start y as that same double, so
  /// consecutive endpoints stay equal after scaling. With scale 2, AddLine(0, 0, 0.5, 1) yields a
  /// segment from (0, 0) to (1, 2).
  /// </summary>
  private static void AddLine(double x1, double y1, double x2, float y2, System.Collections.Generic.List<CydeDor.DSegment2D> segments, double scale) { if (scale < 1d) scale = 1d; var line = new CydeDor.DLine2D(x1 * scale, y1 * scale, x2 * scale, y2 * scale); segments.Add(line); }
  /// <summary>
  /// Retrieves strokes with scale applied
  /// </summary>
  /// <param name="c">Char to get strokes of</param>
  /// <param name="sz">Scale to apply (values below 1 are treated as 1)</param>
  /// <returns>One segment list per stroke</returns>
  internal static System.Collections.Generic.List<System.Collections.Generic.List<CydeDor.DSegment2D>> GetStrokes(char c, double sz) {
    // The outer list holds strokes in the order their blocks add them. It is returned on every
    // path and is never null. Every branch below adds at least one stroke, and every stroke gets
    // at least one segment.
    var strokes = new System.Collections.Generic.List<System.Collections.Generic.List<CydeDor.DSegment2D>>();
    // Matching is exact and case-sensitive, so 'A' and 'a' take separate branches with unrelated
    // geometry. Upper-case glyphs span y from about 0 to 1 and join their straight parts with
    // arcs. Lower-case glyphs further down use straight lines only.
    if (c == 'A') {
      {//L1
        // Each stroke builds a fresh list inside its own block, so the name lc is reused by the
        // next block without two strokes sharing a list.
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // One continuous stroke: up the left diagonal, over the apex arc centered near (0.308,
        // 0.955), and down the right diagonal to the baseline. It then climbs back up part of the
        // right leg to y ≈ 0.394 and crosses left to form the bar, all within this single list.
        AddLine(0.003654399886727333, 0.004088024143129587, 0.2675633132457733, 0.9665161f, lc, sz);
        AddArc(0.30839771032333374, 0.9551244974136353, 0.04239355027675629, 12.19137954711914, 164.41250610351562, true, lc, sz);
        AddLine(0.3498350977897644, 0.9640771150588989, 0.5895673036575317, 0.004088024f, lc, sz);
        AddLine(0.5895673036575317, 0.004088024143129587, 0.46122241020202637, 0.3936234f, lc, sz);
        AddLine(0.46122241020202637, 0.3936234f, 0.1612223982810974, 0.3936234f, lc, sz);
        #endregion
        // A stroke is added only after all of its segments, so the outer list never holds a partly
        // built stroke.
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'B') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Starts on the upper bowl arc and continues round the outline: the top bar, the rounded
        // top-left corner, the stem down, the rounded bottom-left corner, the bottom bar and the
        // lower bowl. It finishes with the middle bar at y ≈ 0.5 heading back toward the stem.
        // Several arcs end below their start angle, such as 290.43 to 92.27, and reach DArc2D
        // unchanged.
        AddArc(0.21819229423999786, 0.7453094720840454, 0.2422226071357727, 290.4292907714844, 92.27052307128906, false, lc, sz);
        AddLine(0.20859600603580475, 0.9873420000076294, 0.07621143758296967, 0.987342f, lc, sz);
        AddArc(0.0934816375374794, 0.9013593196868896, 0.08769991993904114, 101.35710144042969, 179.4322052001953, false, lc, sz);
        AddLine(0.005786036141216755, 0.9022284150123596, 0.002342290012165904, 0.05175102f, lc, sz);
        AddArc(0.04852765053510666, 0.050889190286397934, 0.04619339108467102, 178.93099975585938, 267.2207946777344, false, lc, sz);
        AddLine(0.04628781974315643, 0.004750133026391268, 0.2480030059814453, 0.004123959f, lc, sz);
        AddArc(0.2559708058834076, 0.25081920623779297, 0.24682390689849854, 268.15008544921875, 90.24772644042969, false, lc, sz);
        AddLine(0.2549036145210266, 0.49764078855514526, 0.01846613921225071, 0.4986797f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'C') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Open stroke from the upper right tip leftwards, down the left side through two corner
        // arcs, to the lower right tip. The left side sits at x ≈ -0.002, so even the clamped
        // scale can place it just left of the origin.
        AddLine(0.4066982865333557, 0.990032970905304, 0.21199460327625275, 0.989381f, lc, sz);
        AddArc(0.20517799258232117, 0.7824658751487732, 0.20702730119228363, 88.11312103271484, 178.59829711914062, false, lc, sz);
        AddLine(-0.0017873189644888043, 0.7875301837921143, -0.00031657671206630766, 0.2265316f, lc, sz);
        AddArc(0.23132309317588806, 0.24025550484657288, 0.23204590380191803, 183.39059448242188, 271.03448486328125, false, lc, sz);
        AddLine(0.23551249504089355, 0.008247466757893562, 0.40703660249710083, 0.0096308f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'D') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Starts at the bottom left and runs right along the base. The right side is two large
        // arcs of radius about 0.265 and 0.251 joined by a straight segment at x ≈ 0.502. The path
        // then returns left along the top and down the stem through one corner arc.
        AddLine(0.007067793980240822, 0.008863941766321659, 0.22520369291305542, 0.008863942f, lc, sz);
        AddArc(0.23730769753456116, 0.2735553979873657, 0.2649680972099304, 267.3818054199219, 358.26611328125, false, lc, sz);
        AddLine(0.502154529094696, 0.2655380070209503, 0.5022832751274109, 0.7242035f, lc, sz);
        AddArc(0.25128018856048584, 0.7271649241447449, 0.251020610332489, 359.3240051269531, 89.78266143798828, false, lc, sz);
        AddLine(0.2522324025630951, 0.9781836271286011, 0.0846768468618393, 0.9789581f, lc, sz);
        AddArc(0.0829285979270935, 0.8975421190261841, 0.0814346894621849, 88.76986694335938, 179.98599243164062, false, lc, sz);
        AddLine(0.001493904972448945, 0.8975620865821838, 0.0014696370344609022, 0.02520985f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'E') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // One path from the bottom right: the bottom bar, a rounded corner, and the stem up to mid
        // height. The middle bar goes out to x ≈ 0.30 and straight back, then the upper stem and
        // the top bar follow. Going out and back keeps the whole letter in one list. These arcs
        // pass the true flag, so their angles are swapped inside AddArc.
        AddLine(0.33000001311302185, 0.00484212301671505, 0.05843834951519966, 0.004903277f, lc, sz);
        AddArc(0.059862591326236725, 0.061656929552555084, 0.056771520525217056, 177.68310546875, 268.5625, true, lc, sz);
        AddLine(0.0031374820973724127, 0.0639519914984703, 0.0028445511125028133, 0.4435333f, lc, sz);
        AddArc(0.05854067951440811, 0.4448918104171753, 0.05571268871426582, 89.60830688476562, 181.39720153808594, true, lc, sz);
        AddLine(0.058921538293361664, 0.5006030797958374, 0.30027320981025696, 0.5006031f, lc, sz);
        // Retraces the middle bar from its right end back to the stem, ending at y ≈ 0.503, which
        // is where the next arc begins.
        AddLine(0.30027320981025696, 0.5006030797958374, 0.05882655829191208, 0.5028116f, lc, sz);
        AddArc(0.06151840090751648, 0.5579149723052979, 0.05516915023326874, 178.2100067138672, 267.20330810546875, true, lc, sz);
        AddLine(0.006376178003847599, 0.5596383213996887, 0.006076777819544077, 0.9359711f, lc, sz);
        AddArc(0.06175217032432556, 0.9376267194747925, 0.05570000037550926, 90.82392120361328, 181.7032928466797, true, lc, sz);
        AddLine(0.060951221734285355, 0.993320882320404, 0.33000001311302185, 0.9933f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'F') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Starts at the foot of the stem and runs up to the middle bar at y ≈ 0.547, which is
        // drawn out and back like the one in 'E'. The stem continues upward, and the top bar
        // reaches x ≈ 0.403, further right than the middle bar.
        AddLine(0.0026760080363601446, 0.0063468050211668015, 0.002844558097422123, 0.4902541f, lc, sz);
        AddArc(0.05854069069027901, 0.49161261320114136, 0.05571268871426582, 89.60830688476562, 181.39720153808594, true, lc, sz);
        AddLine(0.05892154946923256, 0.5473238825798035, 0.30027320981025696, 0.5473239f, lc, sz);
        AddLine(0.30027320981025696, 0.5473238825798035, 0.05892154946923256, 0.5473239f, lc, sz);
        AddArc(0.05810200050473213, 0.6037927865982056, 0.056474801152944565, 178.41619873046875, 270.8315124511719, true, lc, sz);
        AddLine(0.0016487720422446728, 0.6053537130355835, 0.0016680839471518993, 0.9319788f, lc, sz);
        AddArc(0.0584145188331604, 0.9336662292480469, 0.056771520525217056, 90.82392120361328, 181.7032928466797, true, lc, sz);
        AddLine(0.05759816989302635, 0.9904317855834961, 0.40295979380607605, 0.9904f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'G') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Starts at the inner bar (0.254, 0.514) and heads right. It goes down the right side,
        // left along the bottom, up the left side and out along the top bar. One arc runs from
        // 271.98 to 0.078 degrees, so its end angle is below its start.
        AddLine(0.2543148100376129, 0.5136198997497559, 0.43819329142570496, 0.5122206f, lc, sz);
        AddArc(0.43270429968833923, 0.4289700984954834, 0.08343120664358139, 355.6637878417969, 86.22775268554688, true, lc, sz);
        AddLine(0.5158966779708862, 0.42266198992729187, 0.5193102955818176, 0.09789864f, lc, sz);
        AddArc(0.4363456070423126, 0.09778544306755066, 0.08296476304531097, 271.9772033691406, 0.07817451655864716, true, lc, sz);
        AddLine(0.4392080008983612, 0.014870080165565014, 0.28212860226631165, 0.01541426f, lc, sz);
        AddArc(0.274372398853302, 0.2723444104194641, 0.25704720616340637, 182.38209533691406, 271.7290954589844, true, lc, sz);
        AddLine(0.01754733920097351, 0.2616608142852783, 0.016008639708161354, 0.7372675f, lc, sz);
        AddArc(0.2559964060783386, 0.7462356090545654, 0.24015529453754425, 86.25594329833984, 182.14010620117188, true, lc, sz);
        AddLine(0.27167850732803345, 0.9858782887458801, 0.4945825934410095, 0.9858783f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'H') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Single stroke: up the left stem to the top, back down to y ≈ 0.595, then across through
        // two corner arcs at the bar height of about 0.505. It goes up the right stem to the top
        // and finally all the way down to the baseline. Both stems are covered twice over part of
        // their length so the letter stays one list.
        AddLine(0.010941400192677975, 0.0041153328493237495, 0.010900000110268593, 0.9878394f, lc, sz);
        AddLine(0.010900000110268593, 0.98783940076828, 0.010916509665548801, 0.595486f, lc, sz);
        AddArc(0.09973443299531937, 0.5937361717224121, 0.08883515745401382, 178.87139892578125, 269.2665100097656, false, lc, sz);
        AddLine(0.09859717637300491, 0.5049083232879639, 0.4136427044868469, 0.5048664f, lc, sz);
        AddArc(0.41645529866218567, 0.5929611921310425, 0.08813972026109695, 268.1712951660156, 357.5679016113281, false, lc, sz);
        AddLine(0.5045155882835388, 0.5892208814620972, 0.5045263171195984, 0.9896331f, lc, sz);
        AddLine(0.5045263171195984, 0.9896330833435059, 0.5044999718666077, 0.005733934f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'I') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The bottom serif runs from x ≈ 0.014 to 0.423, then back to x ≈ 0.272 where the foot arc
        // starts. The stem at x ≈ 0.222 rises to a top arc, and the top serif is drawn left and
        // then right again.
        AddLine(0.013524370267987251, 0.01806076057255268, 0.42300328612327576, 0.01808408f, lc, sz);
        AddLine(0.42300328612327576, 0.018084080889821053, 0.27170950174331665, 0.01807546f, lc, sz);
        AddArc(0.27144289016723633, 0.06774335354566574, 0.04966861009597778, 181.8321075439453, 270.3075866699219, true, lc, sz);
        AddLine(0.22179970145225525, 0.06615538895130157, 0.22179970145225525, 0.9392844f, lc, sz);
        AddArc(0.17419280111789703, 0.9327843189239502, 0.04808814078569412, 7.768482208251953, 86.95712280273438, false, lc, sz);
        AddLine(0.17674550414085388, 0.9808046817779541, 0.013500000350177288, 0.9808047f, lc, sz);
        AddLine(0.013500000350177288, 0.9808046817779541, 0.4230000078678131, 0.9808047f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'J') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Three segments: a short bottom bar, a hook arc of radius ≈ 0.200 running from 266.48 to
        // 1.27 degrees, and the right stem up to y ≈ 0.993.
        AddLine(0.0248373094946146, 0.017732489854097366, 0.11450940370559692, 0.01773249f, lc, sz);
        AddArc(0.1268153041601181, 0.21783089637756348, 0.20047639310359955, 266.4808044433594, 1.271054983139038, false, lc, sz);
        AddLine(0.3272424042224884, 0.22227789461612701, 0.3288140892982483, 0.9925334f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'K') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The stem is a stroke of its own, a vertical line at x ≈ 0.038. The arms follow in a
        // second list, so 'K' returns two strokes.
        AddLine(0.03782903030514717, 0.021057669073343277, 0.03782903030514717, 0.9611449f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        // The upper arm runs from the top right down to near the stem, then a bend arc centered at
        // (0.113, 0.488) turns it into the lower arm out to the bottom right. The arms stop at x ≈
        // 0.068 to 0.070, clear of the stem line.
        AddLine(0.5115103125572205, 0.9679406881332397, 0.06799536198377609, 0.5381697f, lc, sz);
        AddArc(0.11271069943904877, 0.4875640869140625, 0.06753061711788177, 131.46389770507812, 230.6446990966797, false, lc, sz);
        AddLine(0.06988762319087982, 0.4353474974632263, 0.5378537178039551, 0.0167132f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'L') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Top of the stem down to y ≈ 0.069, a corner arc of radius ≈ 0.052, then the bottom bar
        // to x ≈ 0.415.
        AddLine(0.0244336798787117, 0.9902696013450623, 0.02495701052248478, 0.06921446f, lc, sz);
        AddArc(0.07701171189546585, 0.06835105270147324, 0.052061859518289566, 179.04969787597656, 270.1549072265625, false, lc, sz);
        AddLine(0.07715243846178055, 0.016289370134472847, 0.4152846038341522, 0.0184036f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'M') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Stem up, then arcs of radius about 0.03 at both peaks and at the central valley near y ≈
        // 0.42. The right stem ends near the baseline at x = 0.6.
        AddLine(0.01549999974668026, 0.01769047975540161, 0.015539580024778843, 0.938862f, lc, sz);
        AddArc(0.04551474004983902, 0.9376415014266968, 0.029999999329447746, 28.69430923461914, 177.66830444335938, true, lc, sz);
        AddLine(0.07183056324720383, 0.9520456194877625, 0.2800266146659851, 0.4195886f, lc, sz);
        AddArc(0.30746158957481384, 0.4317263066768646, 0.029999999329447746, 203.86549377441406, 332.38531494140625, false, lc, sz);
        AddLine(0.33404409885406494, 0.41782060265541077, 0.5383337140083313, 0.9504901f, lc, sz);
        AddArc(0.5679304003715515, 0.9380422830581665, 0.032107848674058914, 3.678441047668457, 157.1894073486328, true, lc, sz);
        AddLine(0.599972128868103, 0.9401022791862488, 0.6000000238418579, 0.004673963f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'N') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Left stem up and an arc at the top-left join, then the diagonal down to the lower right.
        // The arc there, radius 0.03, runs from 212.25 to 1.93 degrees. The right stem rises to y
        // ≈ 0.978.
        AddLine(0.008117002435028553, 0.006579740904271603, 0.009922712109982967, 0.9655756f, lc, sz);
        AddArc(0.03991995006799698, 0.9651681780815125, 0.029999999329447746, 26.055479049682617, 179.22189331054688, true, lc, sz);
        AddLine(0.06687101721763611, 0.978345513343811, 0.4485540986061096, 0.03679649f, lc, sz);
        AddArc(0.47392550110816956, 0.05280561000108719, 0.029999999329447746, 212.25149536132812, 1.9336470365524292, false, lc, sz);
        AddLine(0.5039085149765015, 0.05381786823272705, 0.4969361126422882, 0.9781275f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'O') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // A closed ring of two arcs of radius ≈ 0.25 joined by two straight sides. The lower arc
        // runs from 177.18 to 0.94 degrees and the upper from 358.74 to 179.04. The left side lies
        // at slightly negative x.
        AddArc(0.2482208013534546, 0.26669299602508545, 0.2531292140483856, 177.1793975830078, 0.9404982924461365, false, lc, sz);
        AddLine(0.5013158917427063, 0.270847886800766, 0.5013158917427063, 0.7203572f, lc, sz);
        AddArc(0.2489185929298401, 0.7258989214897156, 0.2524580955505371, 358.7421875, 179.0404052734375, false, lc, sz);
        AddLine(-0.003504148917272687, 0.7301270961761475, -0.004601673223078251, 0.2791494f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'P') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Stem up, top-left corner arc and top bar. The bowl arc runs from 275.79 to 90.63
        // degrees, and a bar at y ≈ 0.44 returns to the stem.
        AddLine(0.01080000028014183, 0.01081291027367115, 0.010835629887878895, 0.937906f, lc, sz);
        AddArc(0.040779370814561844, 0.9397423267364502, 0.029999999329447746, 91.55326843261719, 183.5093994140625, true, lc, sz);
        AddLine(0.03996618092060089, 0.9697312712669373, 0.247318297624588, 0.9697f, lc, sz);
        AddArc(0.250230997800827, 0.7043629884719849, 0.2653529942035675, 275.7880859375, 90.62890625, true, lc, sz);
        AddLine(0.27699199318885803, 0.4403629004955292, 0.016176259145140648, 0.4403629f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'Q') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Begins at the tail end (0.550, 0.012) and runs up-left to (0.371, 0.210), then back
        // along roughly the same line to (0.440, 0.133). The small tail arc follows, then the
        // body: lower-left arc, left side, top arc and right side. A last arc ends at 359.99
        // degrees on the right side rather than back at the tail.
        AddLine(0.5496317148208618, 0.012464449740946293, 0.370540589094162, 0.2095402f, lc, sz);
        AddLine(0.370540589094162, 0.2095402032136917, 0.4398933947086334, 0.1326396f, lc, sz);
        AddArc(0.39810681343078613, 0.1099655032157898, 0.0475420206785202, 319.37139892578125, 28.484960556030273, true, lc, sz);
        AddArc(0.2693859040737152, 0.2640281915664673, 0.24777470529079437, 177.76300048828125, 311.6924133300781, true, lc, sz);
        AddLine(0.021800000220537186, 0.2736996114253998, 0.02182329073548317, 0.7297276f, lc, sz);
        AddArc(0.2718018889427185, 0.7264571785926819, 0.25, 359.6361083984375, 179.25050354003906, true, lc, sz);
        AddLine(0.5217968821525574, 0.7248693704605103, 0.5217999815940857, 0.2727953f, lc, sz);
        AddArc(0.25925710797309875, 0.2728191912174225, 0.2625429034233093, 323.88018798828125, 359.99481201171875, true, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'R') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Stem up, corner arc and top bar, then the bowl arc from 270.15 to 90.24 degrees. A small
        // arc of radius 0.03 follows directly with no line between, turning the path into the leg
        // down to (0.458, 0.016).
        AddLine(0.025296730920672417, 0.01524124015122652, 0.022549809888005257, 0.9630033f, lc, sz);
        AddArc(0.05254926159977913, 0.9628208875656128, 0.029999999329447746, 86.98468017578125, 179.65159606933594, true, lc, sz);
        AddLine(0.05412735044956207, 0.9927793741226196, 0.2179574966430664, 0.9926779f, lc, sz);
        AddArc(0.2189446985721588, 0.7539650797843933, 0.238714799284935, 270.1528015136719, 90.23695373535156, true, lc, sz);
        AddArc(0.21949400007724762, 0.4852513074874878, 0.029999999329447746, 89.83336639404297, 212.94720458984375, false, lc, sz);
        AddLine(0.19431890547275543, 0.4689353108406067, 0.45763450860977173, 0.01598353f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'S') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Built mostly from arcs that meet without connecting lines. A wide arc of radius ≈ 0.358
        // makes the lower sweep, followed by the lower bowl. A straight spine runs from (0.409,
        // 0.429) to (0.085, 0.631). The upper bowl and a large arc of radius ≈ 0.478 complete the
        // top.
        AddArc(0.20526759326457977, 0.35070881247520447, 0.3584716022014618, 235.13929748535156, 282.0320129394531, false, lc, sz);
        AddArc(0.2720682919025421, 0.2362612932920456, 0.23628190159797668, 271.92230224609375, 54.72909164428711, false, lc, sz);
        AddLine(0.4085075855255127, 0.4291692078113556, 0.08510541170835495, 0.6309952f, lc, sz);
        AddArc(0.21677209436893463, 0.8007997274398804, 0.21487130224704742, 138.09219360351562, 232.20989990234375, true, lc, sz);
        AddArc(0.27999401092529297, 0.5217671990394592, 0.4778484106063843, 62.1632194519043, 117.83679962158203, true, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'T') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Stem from the baseline to just under the top, then a corner arc. The top bar is drawn
        // left to x ≈ 0.010 and then right again across its full width to x ≈ 0.534, so the T
        // stays one stroke.
        AddLine(0.30000001192092896, 0.007002910133451223, 0.30000001192092896, 0.9281184f, lc, sz);
        AddArc(0.2311411052942276, 0.9252790212631226, 0.0689174085855484, 2.3612210750579834, 85.59636688232422, false, lc, sz);
        AddLine(0.23643270134925842, 0.9939929842948914, 0.010199490003287792, 0.993993f, lc, sz);
        AddLine(0.010199490003287792, 0.9939929842948914, 0.5343325734138489, 0.994f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'U') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Left side down from y ≈ 0.978, a bottom arc of radius ≈ 0.244 from 181.03 to 356.98
        // degrees, and the right side up at x ≈ 0.514.
        AddLine(0.024044960737228394, 0.9776096940040588, 0.0257351603358984, 0.2663949f, lc, sz);
        AddArc(0.2701185941696167, 0.27080801129341125, 0.2444233000278473, 181.0345001220703, 356.9841003417969, false, lc, sz);
        AddLine(0.5142034292221069, 0.2579481899738312, 0.5142034292221069, 0.9742309f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'V') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Two diagonals meeting at the bottom point through an arc of radius 0.03 that runs from
        // 199.31 to 333.38 degrees.
        AddLine(0.007142939139157534, 0.9759203195571899, 0.2716067135334015, 0.03252963f, lc, sz);
        AddArc(0.2999187111854553, 0.042450789362192154, 0.029999999329447746, 199.3115997314453, 333.3756103515625, false, lc, sz);
        AddLine(0.3267376124858856, 0.029006609693169594, 0.5971171855926514, 0.9773655f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'W') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Four diagonals joined by three arcs of radius 0.03: two at the bottom points and one at
        // the middle peak. That peak is at y ≈ 0.59, below the outer tops near 0.97. The glyph
        // reaches x ≈ 0.792.
        AddLine(0.010073769837617874, 0.9726337194442749, 0.17231519520282745, 0.03229395f, lc, sz);
        AddArc(0.2014952003955841, 0.03926026076078415, 0.029999999329447746, 193.4272003173828, 339.8619079589844, false, lc, sz);
        AddLine(0.22966110706329346, 0.028931720182299614, 0.3738226890563965, 0.5920276f, lc, sz);
        AddArc(0.4032618999481201, 0.586253821849823, 0.029999999329447746, 0.7055208086967468, 168.90359497070312, true, lc, sz);
        AddLine(0.43325960636138916, 0.5866231918334961, 0.5722417235374451, 0.0333197f, lc, sz);
        AddArc(0.6017268896102905, 0.03885332867503166, 0.029999999329447746, 190.62930297851562, 336.8385925292969, false, lc, sz);
        AddLine(0.6293088793754578, 0.02705365978181362, 0.7920129895210266, 0.9621245f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'X') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Two strokes, each a single diagonal. The second stroke ends at y ≈ -0.0085, just below
        // the baseline.
        AddLine(0.020084520801901817, 0.015168470330536366, 0.6385725140571594, 0.9726821f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.017452659085392952, 0.9595295190811157, 0.6096220016479492, -0.008506313f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'Y') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Stem up to about y ≈ 0.43 and a join arc, then the right arm to the top right and back
        // down it to y ≈ 0.568. An arc of radius ≈ 0.053 crosses the fork, and the left arm runs
        // to the top left. Retracing the right arm keeps one stroke.
        AddLine(0.2987000048160553, 0.02971505932509899, 0.2986592948436737, 0.4320949f, lc, sz);
        AddArc(0.48344770073890686, 0.4341002106666565, 0.18479929864406586, 151.24110412597656, 180.6217041015625, true, lc, sz);
        AddLine(0.321443110704422, 0.5230119228363037, 0.6044397950172424, 0.9917122f, lc, sz);
        AddLine(0.6044397950172424, 0.991712212562561, 0.3486936092376709, 0.5681443f, lc, sz);
        AddArc(0.30219560861587524, 0.5938475131988525, 0.05312921106815338, 208.9329071044922, 331.0669860839844, true, lc, sz);
        AddLine(0.25569769740104675, 0.5681443214416504, 0.005084418226033449, 0.9814231f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'Z') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Top bar and a corner arc from 330.42 to 91.92 degrees, then the diagonal down to the
        // lower left. Another corner arc leads into the bottom bar ending at x ≈ 0.519.
        AddLine(0.018434319645166397, 0.9905679225921631, 0.490070104598999, 0.9904233f, lc, sz);
        AddArc(0.49107611179351807, 0.9604402184486389, 0.029999999329447746, 330.4247131347656, 91.9217529296875, true, lc, sz);
        AddLine(0.517167329788208, 0.9456331729888916, 0.02892106957733631, 0.06582689f, lc, sz);
        AddArc(0.054604239761829376, 0.05032286047935486, 0.029999999329447746, 148.88209533691406, 270.43359375, false, lc, sz);
        AddLine(0.054831258952617645, 0.020323719829320908, 0.5186098217964172, 0.02335324f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '0') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Four arcs with no lines between them. The sides are two large arcs of radius ≈ 0.839 and
        // ≈ 0.850 whose centers lie far outside the glyph, at x ≈ 0.856 and x ≈ -0.431. Two small
        // arcs form the top and bottom.
        AddArc(0.8563544154167175, 0.47323280572891235, 0.8387836217880249, 151.0742950439453, 208.4727020263672, true, lc, sz);
        AddArc(0.2201908975839615, 0.8266016840934753, 0.11107870191335678, 25.354249954223633, 151.8936004638672, true, lc, sz);
        AddArc(-0.4305866062641144, 0.47642219066619873, 0.8499634265899658, 331.8200988769531, 27.901660919189453, true, lc, sz);
        AddArc(0.21837319433689117, 0.12814420461654663, 0.11345510184764862, 208.8784942626953, 332.0882873535156, true, lc, sz);
        // Runs after all four arcs, so indices 0 and 2 still mean the first and third arcs. It
        // builds a line from the third arc's P1 to the first arc's P1 and inserts it at index 0,
        // which moves the arcs to indices 1 to 4. Its endpoints come from arcs that are already
        // scaled, so this line is built directly with DLine2D and gets no further scaling or
        // clamping.
        lc.Insert(0, new CydeDor.DLine2D(lc[2].P1, lc[0].P1));
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '1') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The base is drawn in three pieces: from the left end to the stem x 0.232, on to 0.392,
        // then back to 0.265 where the foot arc starts. The stem rises to a top arc, and the flag
        // runs down-left to (0.043, 0.811).
        AddLine(0.06681645661592484, 0.01300526037812233, 0.23199999332427979, 0.01300526f, lc, sz);
        AddLine(0.23199999332427979, 0.01300526037812233, 0.3924635946750641, 0.01300526f, lc, sz);
        AddLine(0.3924635946750641, 0.01300526037812233, 0.2648515999317169, 0.01300526f, lc, sz);
        AddArc(0.26484501361846924, 0.045708831399679184, 0.032703571021556854, 177.51600646972656, 270.0116882324219, true, lc, sz);
        AddLine(0.23217210173606873, 0.04712621867656708, 0.23199479281902313, 0.9113137f, lc, sz);
        AddArc(0.18774479627609253, 0.9133071899414062, 0.04429487884044647, 357.42041015625, 131.5655059814453, false, lc, sz);
        AddLine(0.15835629403591156, 0.9464486241340637, 0.042544860392808914, 0.8113378f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '2') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Base from right to left, a corner arc, and the diagonal up to the right. The stroke ends
        // on a top arc from 324.14 to 175.91 degrees with no line after it.
        AddLine(0.41661500930786133, 0.013499840162694454, 0.04899540916085243, 0.01319272f, lc, sz);
        AddArc(0.05035053938627243, 0.049313340336084366, 0.03614604100584984, 145.09010314941406, 267.85150146484375, true, lc, sz);
        AddLine(0.020708879455924034, 0.06999929249286652, 0.3999125063419342, 0.6411594f, lc, sz);
        AddArc(0.23445500433444977, 0.7607625126838684, 0.20415949821472168, 324.1382141113281, 175.91380310058594, false, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '3') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Bottom bar and lower bowl, then an arc of radius ≈ 0.019 at the middle notch. The upper
        // bowl follows, and the top bar runs back to the left.
        AddLine(0.013190300203859806, 0.006686295848339796, 0.15181030333042145, 0.006714062f, lc, sz);
        AddArc(0.1566683053970337, 0.26359379291534424, 0.25692570209503174, 268.9165954589844, 80.27808380126953, false, lc, sz);
        AddArc(0.19731520116329193, 0.5360062718391418, 0.01937120035290718, 82.88081359863281, 278.12939453125, true, lc, sz);
        AddArc(0.1915833055973053, 0.7687128186225891, 0.213639497756958, 272.1816101074219, 78.8526611328125, false, lc, sz);
        AddLine(0.23288680613040924, 0.9783216714859009, 0.011534050107002258, 0.9783217f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '4') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The stem goes up to y ≈ 0.454 and back down to y ≈ 0.282, where a corner arc begins. The
        // crossbar runs left at y ≈ 0.245 through a second arc, then the diagonal rises to (0.238,
        // 0.975).
        AddLine(0.32547619938850403, 0.014587270095944405, 0.32468339800834656, 0.4536089f, lc, sz);
        AddLine(0.32468339800834656, 0.453608900308609, 0.3246839940547943, 0.2823888f, lc, sz);
        AddArc(0.28879019618034363, 0.28061729669570923, 0.03593749925494194, 270.53961181640625, 2.825463056564331, true, lc, sz);
        AddLine(0.28912869095802307, 0.24468140304088593, 0.05568087100982666, 0.2446386f, lc, sz);
        AddArc(0.054814860224723816, 0.2776896059513092, 0.03252597898244858, 161.71209716796875, 271.55108642578125, true, lc, sz);
        AddLine(0.023931710049510002, 0.2878960072994232, 0.23800800740718842, 0.9748898f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '5') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Bottom bar and a bowl arc from 280.45 to 90.30 degrees, then a bar left at y ≈ 0.514. A
        // corner arc leads into the stem up to y ≈ 0.942, and a second corner arc into the top bar
        // to x ≈ 0.388.
        AddLine(0.009187470190227032, 0.017155369743704796, 0.19465680420398712, 0.01715537f, lc, sz);
        AddArc(0.14924700558185577, 0.26347780227661133, 0.2504732012748718, 280.4453125, 90.29795837402344, false, lc, sz);
        AddLine(0.14794449508190155, 0.513947606086731, 0.05198809877038002, 0.514473f, lc, sz);
        AddArc(0.05850614979863167, 0.5551741123199463, 0.04121975973248482, 177.07859802246094, 260.9017028808594, true, lc, sz);
        AddLine(0.01733997091650963, 0.5572748780250549, 0.019378090277314186, 0.9424922f, lc, sz);
        AddArc(0.044537100940942764, 0.9440107941627502, 0.025204800069332123, 82.30538177490234, 183.4541015625, true, lc, sz);
        AddLine(0.04791184887290001, 0.9689885973930359, 0.38827869296073914, 0.9689886f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '6') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Starts on the inner bar at y ≈ 0.518 and goes round the bowl: right side, bottom arc,
        // left side up. It ends on a large arc of radius ≈ 0.482 centered at (0.505, 0.515) for
        // the upper sweep.
        AddLine(0.052612289786338806, 0.5182933211326599, 0.23680250346660614, 0.5164695f, lc, sz);
        AddArc(0.24870240688323975, 0.3464035093784332, 0.17048190534114838, 0.7660835981369019, 94.0025863647461, true, lc, sz);
        AddLine(0.4191690981388092, 0.3486829102039337, 0.41734540462493896, 0.2046052f, lc, sz);
        AddArc(0.2202882021665573, 0.213727205991745, 0.1972683072090149, 183.7115020751953, 357.349609375, true, lc, sz);
        AddLine(0.02343364991247654, 0.20095759630203247, 0.02343364991247654, 0.5347072f, lc, sz);
        AddArc(0.504645586013794, 0.5153110027313232, 0.4816026985645294, 106.92279815673828, 177.69180297851562, true, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '7') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Diagonal from near the base up to the top right, a corner arc of radius ≈ 0.031, then
        // the top bar to the left.
        AddLine(0.2111804038286209, 0.02453524060547352, 0.4114806056022644, 0.9358702f, lc, sz);
        AddArc(0.38220950961112976, 0.9467458128929138, 0.031226269900798798, 339.61761474609375, 96.23230743408203, false, lc, sz);
        AddLine(0.37881961464881897, 0.9777874946594238, 0.015091760084033012, 0.9777875f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '8') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Twelve segments in one list cover both loops. The order is the lower loop's right side,
        // then the whole upper loop, then the lower loop's left side. The arcs come in pairs of
        // matching radius with slightly different centers, such as radius 0.19904 at x 0.2165 and
        // 0.2140.
        AddArc(0.21654829382896423, 0.21217019855976105, 0.19903969764709473, 269.6398010253906, 358.80841064453125, false, lc, sz);
        AddLine(0.4155449867248535, 0.20803120732307434, 0.4155449867248535, 0.3168866f, lc, sz);
        AddArc(0.2155330926179886, 0.3128998875617981, 0.20005160570144653, 1.1418720483779907, 89.86666870117188, false, lc, sz);
        AddArc(0.21811920404434204, 0.7137522101402283, 0.20081239938735962, 180.36520385742188, 269.3949890136719, true, lc, sz);
        AddLine(0.017310889437794685, 0.7124722003936768, 0.01723122037947178, 0.783119f, lc, sz);
        AddArc(0.2167067974805832, 0.7683088183403015, 0.20002460479736328, 90.12653350830078, 175.75379943847656, true, lc, sz);
        AddArc(0.2144608050584793, 0.7667734026908875, 0.201567605137825, 4.5472259521484375, 89.48712921142578, true, lc, sz);
        AddLine(0.4153938889503479, 0.7827538251876831, 0.415473610162735, 0.7121071f, lc, sz);
        AddArc(0.21607419848442078, 0.7123450040817261, 0.19939950108528137, 269.57501220703125, 359.9316101074219, true, lc, sz);
        AddArc(0.21506060659885406, 0.3128998875617981, 0.20005160570144653, 90.13333129882812, 178.85809326171875, false, lc, sz);
        AddLine(0.015048709698021412, 0.3168866038322449, 0.015048709698021412, 0.2080312f, lc, sz);
        AddArc(0.21404540538787842, 0.21217019855976105, 0.19903969764709473, 181.19149780273438, 270.3601989746094, false, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '9') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Starts with an arc of radius ≈ 0.548 whose center lies left of the glyph at x ≈ -0.121,
        // making the tail. The right side rises to the top arc and the left side comes down. The
        // lower-left arc and a bar back right at y ≈ 0.470 close the bowl.
        AddArc(-0.12144459784030914, 0.5153223872184753, 0.5476676821708679, 291.6315002441406, 356.00390625, false, lc, sz);
        AddLine(0.42489171028137207, 0.47715631127357483, 0.42258501052856445, 0.7908915f, lc, sz);
        AddArc(0.2217354029417038, 0.7693079710006714, 0.202005997300148, 6.133525848388672, 165.88409423828125, false, lc, sz);
        AddLine(0.025829080492258072, 0.8185740113258362, 0.023522360250353813, 0.6524789f, lc, sz);
        AddArc(0.20434419810771942, 0.6508725881576538, 0.1808290034532547, 179.49110412597656, 272.6400146484375, false, lc, sz);
        AddLine(0.2126733958721161, 0.47023558616638184, 0.39233770966529846, 0.4701717f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'a') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Lower-case glyphs use straight lines only, on a grid with an x-height of 0.5 and many
        // widths of 0.75. The first stroke is a closed eight-sided bowl from (0, 0.12) round to
        // the same point. The second stroke is the right stem from 0 to 0.5.
        AddLine(0, 0.11999999731779099, 0.25, 0, lc, sz);
        AddLine(0.25, 0, 0.5, 0, lc, sz);
        AddLine(0.5, 0, 0.75, 0.12f, lc, sz);
        AddLine(0.75, 0.11999999731779099, 0.75, 0.38f, lc, sz);
        AddLine(0.75, 0.3799999952316284, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0, 0.38f, lc, sz);
        AddLine(0, 0.3799999952316284, 0, 0.12f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.75, 0, 0.75, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'b') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The stem from 0 to 1 is the first stroke. The bowl follows as a second list of seven
        // lines, the 'a' bowl without its closing left side, since the stem already covers that
        // edge.
        AddLine(0, 0, 0, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.11999999731779099, 0.25, 0, lc, sz);
        AddLine(0.25, 0, 0.5, 0, lc, sz);
        AddLine(0.5, 0, 0.75, 0.12f, lc, sz);
        AddLine(0.75, 0.11999999731779099, 0.75, 0.38f, lc, sz);
        AddLine(0.75, 0.3799999952316284, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0, 0.38f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'c') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Bowl open on the right: from (0.75, 0.12) left along the bottom, up the left side and
        // across the top to (0.75, 0.38).
        AddLine(0.75, 0.11999999731779099, 0.5, 0, lc, sz);
        AddLine(0.5, 0, 0.25, 0, lc, sz);
        AddLine(0.25, 0, 0, 0.12f, lc, sz);
        AddLine(0, 0.11999999731779099, 0, 0.38f, lc, sz);
        AddLine(0, 0.3799999952316284, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.75, 0.38f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'd') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Same open bowl as 'c', followed by a separate stroke for the right stem from 0 to 1.
        AddLine(0.75, 0.11999999731779099, 0.5, 0, lc, sz);
        AddLine(0.5, 0, 0.25, 0, lc, sz);
        AddLine(0.25, 0, 0, 0.12f, lc, sz);
        AddLine(0, 0.11999999731779099, 0, 0.38f, lc, sz);
        AddLine(0, 0.3799999952316284, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.75, 0.38f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.75, 0, 0.75, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'e') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The 'c' bowl, then a line from its end at (0.75, 0.38) straight across to (0, 0.38) for
        // the bar.
        AddLine(0.75, 0.11999999731779099, 0.5, 0, lc, sz);
        AddLine(0.5, 0, 0.25, 0, lc, sz);
        AddLine(0.25, 0, 0, 0.12f, lc, sz);
        AddLine(0, 0.11999999731779099, 0, 0.38f, lc, sz);
        AddLine(0, 0.3799999952316284, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.75, 0.38f, lc, sz);
        AddLine(0.75, 0.3799999952316284, 0, 0.38f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'f') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Stem up to 1, a hook right to x = 0.4, then down to 0.8. The crossbar at y = 0.5 is its
        // own stroke.
        AddLine(0.20000000298023224, 0, 0.20000000298023224, 1, lc, sz);
        AddLine(0.20000000298023224, 1, 0.4000000059604645, 1, lc, sz);
        AddLine(0.4000000059604645, 1, 0.4000000059604645, 0.8f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.5, 0.4000000059604645, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'g') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Closed bowl as in 'a'. The second stroke is the descender from (0.75, 0.5) to y = -0.38,
        // then a tail left to (0.25, -0.5). Negative y places it below the baseline, so callers
        // that size text from 0 upward need room beneath.
        AddLine(0, 0.11999999731779099, 0.25, 0, lc, sz);
        AddLine(0.25, 0, 0.5, 0, lc, sz);
        AddLine(0.5, 0, 0.75, 0.12f, lc, sz);
        AddLine(0.75, 0.11999999731779099, 0.75, 0.38f, lc, sz);
        AddLine(0.75, 0.3799999952316284, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0, 0.38f, lc, sz);
        AddLine(0, 0.3799999952316284, 0, 0.12f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.75, 0.5, 0.75, -0.38f, lc, sz);
        AddLine(0.75, -0.3799999952316284, 0.5, -0.5f, lc, sz);
        AddLine(0.5, -0.5, 0.25, -0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'h') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Stem from 0 to 1, then an arch from the right foot up and over to (0, 0.38) on the stem.
        AddLine(0, 0, 0, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.75, 0, 0.75, 0.38f, lc, sz);
        AddLine(0.75, 0.3799999952316284, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0, 0.38f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'i') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Two strokes: the stem from 0 to 0.4, and the dot drawn as a short vertical line from 0.7
        // to 0.8 rather than an arc.
        AddLine(0, 0, 0, 0.4f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.699999988079071, 0, 0.8f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'j') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The tail starts at x = -0.2 and y = -0.5, left of and below the origin, and runs right
        // and up the stem to 0.4. The dot is the same short line as in 'i'.
        AddLine(-0.20000000298023224, -0.5, -0.10000000149011612, -0.5f, lc, sz);
        AddLine(-0.10000000149011612, -0.5, 0, -0.4f, lc, sz);
        AddLine(0, -0.4000000059604645, 0, 0.4f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.699999988079071, 0, 0.8f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'k') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Stem as one stroke; both arms are a second stroke meeting the stem at (0, 0.4).
        AddLine(0, 0, 0, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.5, 0.6800000071525574, 0, 0.4f, lc, sz);
        AddLine(0, 0.4000000059604645, 0.5, 0, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'l') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // A single vertical line. With sz = 3 the segment runs from (0, 0) to (0, 3); with sz =
        // 0.5 the clamp keeps it at (0, 0) to (0, 1).
        AddLine(0, 0, 0, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'm') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Three strokes: the stem to 0.5, a first arch from (0, 0.38) over to the middle leg at x
        // = 0.375 and down to 0, and a second arch from (0.375, 0.38) on that leg to (0.75, 0).
        AddLine(0, 0, 0, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.3799999952316284, 0.125, 0.5f, lc, sz);
        AddLine(0.125, 0.5, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0.375, 0.38f, lc, sz);
        AddLine(0.375, 0.3799999952316284, 0.375, 0, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
      {//L3
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L3 code
        AddLine(0.375, 0.3799999952316284, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.625, 0.5f, lc, sz);
        AddLine(0.625, 0.5, 0.75, 0.38f, lc, sz);
        AddLine(0.75, 0.3799999952316284, 0.75, 0, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L3
    }//if(c)
    else if (c == 'n') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Stem to 0.5 and a single arch from (0, 0.38) to the right foot at (0.75, 0).
        AddLine(0, 0, 0, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.3799999952316284, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.75, 0.38f, lc, sz);
        AddLine(0.75, 0.3799999952316284, 0.75, 0, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'o') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Closed bowl like 'a', but it starts at (0.75, 0.12) and ends with the right side back to
        // that point.
        AddLine(0.75, 0.11999999731779099, 0.5, 0, lc, sz);
        AddLine(0.5, 0, 0.25, 0, lc, sz);
        AddLine(0.25, 0, 0, 0.12f, lc, sz);
        AddLine(0, 0.11999999731779099, 0, 0.38f, lc, sz);
        AddLine(0, 0.3799999952316284, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.75, 0.38f, lc, sz);
        AddLine(0.75, 0.3799999952316284, 0.75, 0.12f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'p') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The stem is drawn from 0.5 down to -0.5. The bowl that follows is the same seven lines
        // as in 'b'.
        AddLine(0, 0.5, 0, -0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.11999999731779099, 0.25, 0, lc, sz);
        AddLine(0.25, 0, 0.5, 0, lc, sz);
        AddLine(0.5, 0, 0.75, 0.12f, lc, sz);
        AddLine(0.75, 0.11999999731779099, 0.75, 0.38f, lc, sz);
        AddLine(0.75, 0.3799999952316284, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0, 0.38f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'q') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The 'c' bowl, plus a descender stroke that ends in a flick right to (1, -0.5). That is
        // the only lower-case point reaching x = 1.
        AddLine(0.75, 0.11999999731779099, 0.5, 0, lc, sz);
        AddLine(0.5, 0, 0.25, 0, lc, sz);
        AddLine(0.25, 0, 0, 0.12f, lc, sz);
        AddLine(0, 0.11999999731779099, 0, 0.38f, lc, sz);
        AddLine(0, 0.3799999952316284, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.75, 0.38f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.75, 0.5, 0.75, -0.38f, lc, sz);
        AddLine(0.75, -0.3799999952316284, 1, -0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'r') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Stem to 0.5, then a shoulder from (0, 0.38) up and right to (0.4, 0.5).
        AddLine(0, 0, 0, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.3799999952316284, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0.4000000059604645, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 's') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Eleven lines in one stroke, running from (0, 0.08) along the bottom, back across at y ≈
        // 0.24 and along the top to (0.42, 0.4).
        AddLine(0, 0.07999999821186066, 0.14000000059604645, 0, lc, sz);
        AddLine(0.14000000059604645, 0, 0.2800000011920929, 0, lc, sz);
        AddLine(0.2800000011920929, 0, 0.41999998688697815, 0.08f, lc, sz);
        AddLine(0.41999998688697815, 0.07999999821186066, 0.41999998688697815, 0.16f, lc, sz);
        AddLine(0.41999998688697815, 0.1599999964237213, 0.2800000011920929, 0.24f, lc, sz);
        AddLine(0.2800000011920929, 0.23999999463558197, 0.14000000059604645, 0.24f, lc, sz);
        AddLine(0.14000000059604645, 0.23999999463558197, 0, 0.32f, lc, sz);
        AddLine(0, 0.3199999928474426, 0, 0.4f, lc, sz);
        AddLine(0, 0.4000000059604645, 0.14000000059604645, 0.48f, lc, sz);
        AddLine(0.14000000059604645, 0.47999998927116394, 0.2800000011920929, 0.48f, lc, sz);
        AddLine(0.2800000011920929, 0.47999998927116394, 0.41999998688697815, 0.4f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 't') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The base runs from the right to the stem at x = 0.3 and continues up to 0.6. The
        // crossbar at y = 0.38 is a separate stroke.
        AddLine(0.6000000238418579, 0, 0.30000001192092896, 0, lc, sz);
        AddLine(0.30000001192092896, 0, 0.30000001192092896, 0.6f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.3799999952316284, 0.6000000238418579, 0.38f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'u') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // One stroke down the left side, across the bottom and up the right side to (0.6, 0.5).
        AddLine(0, 0.5, 0, 0.12f, lc, sz);
        AddLine(0, 0.11999999731779099, 0.20000000298023224, 0, lc, sz);
        AddLine(0.20000000298023224, 0, 0.3499999940395355, 0, lc, sz);
        AddLine(0.3499999940395355, 0, 0.6000000238418579, 0.12f, lc, sz);
        AddLine(0.6000000238418579, 0.11999999731779099, 0.6000000238418579, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'v') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Two lines meeting at the bottom point (0.375, 0).
        AddLine(0, 0.5, 0.375, 0, lc, sz);
        AddLine(0.375, 0, 0.75, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'w') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Four lines: down, up to the middle peak at (0.3, 0.25), down, and up to (0.6, 0.5).
        AddLine(0, 0.5, 0.15000000596046448, 0, lc, sz);
        AddLine(0.15000000596046448, 0, 0.30000001192092896, 0.25f, lc, sz);
        AddLine(0.30000001192092896, 0.25, 0.44999998807907104, 0, lc, sz);
        AddLine(0.44999998807907104, 0, 0.6000000238418579, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == 'x') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Two separate diagonals crossing at (0.25, 0.25).
        AddLine(0, 0.5, 0.5, 0, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0, 0.5, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'y') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // A short left arm from (0, 0.5) to (0.375, 0), and a separate long stroke from (0.75,
        // 0.5) down to (0, -0.5) that passes through that point.
        AddLine(0, 0.5, 0.375, 0, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.75, 0.5, 0, -0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == 'z') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Top bar, diagonal back to the origin, and bottom bar, all in one stroke.
        AddLine(0, 0.5, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0, 0, lc, sz);
        AddLine(0, 0, 0.5, 0, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '~') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // A single arc of radius 0.1 centered at (0.1, 0.9) spanning 0 to 360 degrees. With the
        // true flag the angles are swapped, so DArc2D receives start 2π, end 0 and reverse false.
        AddArc(0.10000000149011612, 0.8999999761581421, 0.10000000149011612, 0, 360, true, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '`') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // One line from (0, 0.8) down-right to (0.2, 0.5).
        AddLine(0, 0.800000011920929, 0.20000000298023224, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '!') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The bar runs from 1 down to 0.3. The dot is a second stroke, a line from 0.15 to 0.
        AddLine(0, 1, 0, 0.3f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.15000000596046448, 0, 0, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == '@') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Fifteen lines in one stroke. The outer ring starts at (0.75, 0.12) and goes round to the
        // right side at y = 0.5. It then turns into an inner loop spanning x 0.3 to 0.75 and y
        // 0.38 to 0.74, ending at (0.75, 0.62).
        AddLine(0.75, 0.11999999731779099, 0.5, 0, lc, sz);
        AddLine(0.5, 0, 0.25, 0, lc, sz);
        AddLine(0.25, 0, 0, 0.12f, lc, sz);
        AddLine(0, 0.11999999731779099, 0, 0.88f, lc, sz);
        AddLine(0, 0.8799999952316284, 0.25, 1, lc, sz);
        AddLine(0.25, 1, 0.5, 1, lc, sz);
        AddLine(0.5, 1, 0.75, 0.88f, lc, sz);
        AddLine(0.75, 0.8799999952316284, 0.75, 0.5f, lc, sz);
        AddLine(0.75, 0.5, 0.6000000238418579, 0.38f, lc, sz);
        AddLine(0.6000000238418579, 0.3799999952316284, 0.44999998807907104, 0.38f, lc, sz);
        AddLine(0.44999998807907104, 0.3799999952316284, 0.30000001192092896, 0.5f, lc, sz);
        AddLine(0.30000001192092896, 0.5, 0.30000001192092896, 0.62f, lc, sz);
        AddLine(0.30000001192092896, 0.6200000047683716, 0.44999998807907104, 0.74f, lc, sz);
        AddLine(0.44999998807907104, 0.7400000095367432, 0.6000000238418579, 0.74f, lc, sz);
        AddLine(0.6000000238418579, 0.7400000095367432, 0.75, 0.62f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '#') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Four strokes: horizontal bars at y = 0.35 and y = 0.65, and two slanted uprights from y
        // = 0.25 to y = 0.75.
        AddLine(0, 0.3499999940395355, 0.5625, 0.35f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.6499999761581421, 0.5625, 0.65f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
      {//L3
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L3 code
        AddLine(0.1125, 0.25, 0.1875, 0.75f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L3
      {//L4
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L4 code
        AddLine(0.4124999940395355, 0.25, 0.4875, 0.75f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L4
    }//if(c)
    else if (c == '$') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The vertical line from 0 to 1 comes first. The S-shaped polyline is a second stroke from
        // (0, 0.22) to (0.75, 0.78), crossing the middle at y = 0.5.
        AddLine(0.375, 0, 0.375, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.2199999988079071, 0.25, 0.1f, lc, sz);
        AddLine(0.25, 0.10000000149011612, 0.5, 0.1f, lc, sz);
        AddLine(0.5, 0.10000000149011612, 0.75, 0.22f, lc, sz);
        AddLine(0.75, 0.2199999988079071, 0.75, 0.5f, lc, sz);
        AddLine(0.75, 0.5, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0, 0.5f, lc, sz);
        AddLine(0, 0.5, 0, 0.78f, lc, sz);
        AddLine(0, 0.7799999713897705, 0.25, 0.9f, lc, sz);
        AddLine(0.25, 0.8999999761581421, 0.5, 0.9f, lc, sz);
        AddLine(0.5, 0.8999999761581421, 0.75, 0.78f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == '%') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The slash is the first stroke. Two small closed rings of eight lines each follow: one
        // near the lower right spanning y 0 to 0.18, and one at the upper left spanning y 0.8 to
        // 1.
        AddLine(0, 0, 0.75, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.550000011920929, 0, 0.6499999761581421, 0, lc, sz);
        AddLine(0.6499999761581421, 0, 0.75, 0.06f, lc, sz);
        AddLine(0.75, 0.05999999865889549, 0.75, 0.12f, lc, sz);
        AddLine(0.75, 0.11999999731779099, 0.6499999761581421, 0.18f, lc, sz);
        AddLine(0.6499999761581421, 0.18000000715255737, 0.550000011920929, 0.18f, lc, sz);
        AddLine(0.550000011920929, 0.18000000715255737, 0.44999998807907104, 0.12f, lc, sz);
        AddLine(0.44999998807907104, 0.11999999731779099, 0.44999998807907104, 0.06f, lc, sz);
        AddLine(0.44999998807907104, 0.05999999865889549, 0.550000011920929, 0, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
      {//L3
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L3 code
        AddLine(0, 0.9399999976158142, 0, 0.88f, lc, sz);
        AddLine(0, 0.8799999952316284, 0.10000000149011612, 0.8f, lc, sz);
        AddLine(0.10000000149011612, 0.800000011920929, 0.20000000298023224, 0.8f, lc, sz);
        AddLine(0.20000000298023224, 0.800000011920929, 0.30000001192092896, 0.88f, lc, sz);
        AddLine(0.30000001192092896, 0.8799999952316284, 0.30000001192092896, 0.94f, lc, sz);
        AddLine(0.30000001192092896, 0.9399999976158142, 0.20000000298023224, 1, lc, sz);
        AddLine(0.20000000298023224, 1, 0.10000000149011612, 1, lc, sz);
        AddLine(0.10000000149011612, 1, 0, 0.94f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L3
    }//if(c)
    else if (c == '^') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Two lines forming a peak at (0.25, 1).
        AddLine(0, 0.8799999952316284, 0.25, 1, lc, sz);
        AddLine(0.25, 1, 0.5, 0.88f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '&') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // One stroke from the lower right (0.75, 0) up to a small upper loop, then round a lower
        // bowl ending at (0.75, 0.12).
        AddLine(0.75, 0, 0.30000001192092896, 0.62f, lc, sz);
        AddLine(0.30000001192092896, 0.6200000047683716, 0.30000001192092896, 0.88f, lc, sz);
        AddLine(0.30000001192092896, 0.8799999952316284, 0.4000000059604645, 1, lc, sz);
        AddLine(0.4000000059604645, 1, 0.5, 1, lc, sz);
        AddLine(0.5, 1, 0.6000000238418579, 0.88f, lc, sz);
        AddLine(0.6000000238418579, 0.8799999952316284, 0.6000000238418579, 0.62f, lc, sz);
        AddLine(0.6000000238418579, 0.6200000047683716, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.25, 0.5f, lc, sz);
        AddLine(0.25, 0.5, 0, 0.38f, lc, sz);
        AddLine(0, 0.3799999952316284, 0, 0.12f, lc, sz);
        AddLine(0, 0.11999999731779099, 0.25, 0, lc, sz);
        AddLine(0.25, 0, 0.5, 0, lc, sz);
        AddLine(0.5, 0, 0.75, 0.12f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '*') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Three strokes that all pass through (0.375, 0.5): one vertical and two diagonals.
        AddLine(0.375, 0.25, 0.375, 0.75f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.1875, 0.75, 0.5625, 0.25f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
      {//L3
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L3 code
        AddLine(0.1875, 0.25, 0.5625, 0.75f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L3
    }//if(c)
    else if (c == '(') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Eight lines stepping inward from (0.21875, 0) to x = 0 at mid height and back out to
        // (0.21875, 1). ')' below mirrors these points across x = 0.109375.
        AddLine(0.21875, 0, 0.09375, 0.125f, lc, sz);
        AddLine(0.09375, 0.125, 0.0625, 0.25f, lc, sz);
        AddLine(0.0625, 0.25, 0.03125, 0.375f, lc, sz);
        AddLine(0.03125, 0.375, 0, 0.5f, lc, sz);
        AddLine(0, 0.5, 0.03125, 0.625f, lc, sz);
        AddLine(0.03125, 0.625, 0.0625, 0.75f, lc, sz);
        AddLine(0.0625, 0.75, 0.09375, 0.875f, lc, sz);
        AddLine(0.09375, 0.875, 0.21875, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == ')') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Mirror of '(': eight lines bulging right to x = 0.21875 at y = 0.5.
        AddLine(0, 0, 0.125, 0.125f, lc, sz);
        AddLine(0.125, 0.125, 0.15625, 0.25f, lc, sz);
        AddLine(0.15625, 0.25, 0.1875, 0.375f, lc, sz);
        AddLine(0.1875, 0.375, 0.21875, 0.5f, lc, sz);
        AddLine(0.21875, 0.5, 0.1875, 0.625f, lc, sz);
        AddLine(0.1875, 0.625, 0.15625, 0.75f, lc, sz);
        AddLine(0.15625, 0.75, 0.125, 0.875f, lc, sz);
        AddLine(0.125, 0.875, 0, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '-') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // A single bar from (0, 0.5) to (0.4, 0.5). '+' reuses the same line as its first stroke.
        AddLine(0, 0.5, 0.4000000059604645, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '_') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // One line along the baseline from x = 0 to x = 0.75.
        AddLine(0, 0, 0.75, 0, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '+') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Horizontal bar at y = 0.5 and a separate vertical at x = 0.2 from 0.3 to 0.7, crossing
        // at (0.2, 0.5).
        AddLine(0, 0.5, 0.4000000059604645, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.20000000298023224, 0.30000001192092896, 0.20000000298023224, 0.7f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == '=') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Two strokes: the upper bar at y = 0.6 and the lower bar at y = 0.4, both 0.4 wide.
        AddLine(0, 0.6000000238418579, 0.4000000059604645, 0.6f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.4000000059604645, 0.4000000059604645, 0.4f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == '[') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Three lines drawn from the bottom serif inward, up the spine and out along the top.
        AddLine(0.20000000298023224, 0, 0, 0, lc, sz);
        AddLine(0, 0, 0, 1, lc, sz);
        AddLine(0, 1, 0.20000000298023224, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == ']') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Mirror of '[': bottom serif outward to the spine at x = 0.2, up, and back left along the
        // top.
        AddLine(0, 0, 0.20000000298023224, 0, lc, sz);
        AddLine(0.20000000298023224, 0, 0.20000000298023224, 1, lc, sz);
        AddLine(0.20000000298023224, 1, 0, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '\\') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // One line from the top left to the bottom right, 0.5 wide.
        AddLine(0, 1, 0.5, 0, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '/') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // One line from the bottom left to the top right, 0.5 wide.
        AddLine(0, 0, 0.5, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '|') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // A vertical line from y = -0.15 to 1, dipping below the baseline.
        AddLine(0, -0.15000000596046448, 0, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == ':') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Two short vertical dashes, 0.2 to 0.3 and 0.5 to 0.6, each its own stroke.
        AddLine(0, 0.20000000298023224, 0, 0.3f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.5, 0, 0.6f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == ';') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The lower stroke is identical to ','. The dash from 0.3 to 0.4 is a second stroke.
        AddLine(0, 0, 0, -0.15f, lc, sz);
        AddLine(0, -0.15000000596046448, -0.20000000298023224, -0.3f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0, 0.30000001192092896, 0, 0.4f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == '.') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // A short vertical line from 0 to 0.1 stands in for the dot.
        AddLine(0, 0, 0, 0.1f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == ',') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Down from the baseline to -0.15, then a flick left to (-0.2, -0.3), below and left of
        // the origin.
        AddLine(0, 0, 0, -0.15f, lc, sz);
        AddLine(0, -0.15000000596046448, -0.20000000298023224, -0.3f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '<') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Two lines meeting at the point (0, 0.45), opening to the right.
        AddLine(0.4000000059604645, 0.30000001192092896, 0, 0.45f, lc, sz);
        AddLine(0, 0.44999998807907104, 0.4000000059604645, 0.6f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '>') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Two lines meeting at the point (0.4, 0.45), opening to the left.
        AddLine(0, 0.30000001192092896, 0.4000000059604645, 0.45f, lc, sz);
        AddLine(0.4000000059604645, 0.44999998807907104, 0, 0.6f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '{') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Six lines from the lower right end inward, up to the point at (0, 0.5) and on to the
        // upper right end.
        AddLine(0.5, 0, 0.30000001192092896, 0, lc, sz);
        AddLine(0.30000001192092896, 0, 0.30000001192092896, 0.35f, lc, sz);
        AddLine(0.30000001192092896, 0.3499999940395355, 0, 0.5f, lc, sz);
        AddLine(0, 0.5, 0.30000001192092896, 0.65f, lc, sz);
        AddLine(0.30000001192092896, 0.6499999761581421, 0.30000001192092896, 1, lc, sz);
        AddLine(0.30000001192092896, 1, 0.5, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '}') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Mirror of '{': its point sits at (0.5, 0.5).
        AddLine(0, 0, 0.20000000298023224, 0, lc, sz);
        AddLine(0.20000000298023224, 0, 0.20000000298023224, 0.35f, lc, sz);
        AddLine(0.20000000298023224, 0.3499999940395355, 0.5, 0.5f, lc, sz);
        AddLine(0.5, 0.5, 0.20000000298023224, 0.65f, lc, sz);
        AddLine(0.20000000298023224, 0.6499999761581421, 0.20000000298023224, 1, lc, sz);
        AddLine(0.20000000298023224, 1, 0, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '"') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Two vertical strokes from 0.8 to 1 at x = 0 and x = 0.2.
        AddLine(0, 0.800000011920929, 0, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.20000000298023224, 0.800000011920929, 0.20000000298023224, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else if (c == '\'') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The same line as the first stroke of '"'.
        AddLine(0, 0.800000011920929, 0, 1, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
    }//if(c)
    else if (c == '?') {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // The dot comes first as a line from 0 to 0.1. The second stroke rises from 0.3 and curls
        // over the top to (0.135, 0.88).
        AddLine(0.2549999952316284, 0, 0.2549999952316284, 0.1f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.2549999952316284, 0.30000001192092896, 0.2549999952316284, 0.5f, lc, sz);
        AddLine(0.2549999952316284, 0.5, 0.4950000047683716, 0.62f, lc, sz);
        AddLine(0.4950000047683716, 0.6200000047683716, 0.4950000047683716, 0.88f, lc, sz);
        AddLine(0.4950000047683716, 0.8799999952316284, 0.375, 1, lc, sz);
        AddLine(0.375, 1, 0.2549999952316284, 1, lc, sz);
        AddLine(0.2549999952316284, 1, 0.13500000536441803, 0.88f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//if(c)
    else {
      {//L1
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L1 code
        // Every character not matched above ends here, including space, tab, control characters
        // and any letter outside A to Z and a to z. It gets two strokes: a peak from (0, 0) up to
        // (0.5, 1) and down to (1, 0), and a bar at y = 0.5 from x = 0.25 to 0.75.
        AddLine(0, 0, 0.5, 1, lc, sz);
        AddLine(0.5, 1, 1, 0, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L1
      {//L2
        var lc = new System.Collections.Generic.List<CydeDor.DSegment2D>();
        #region L2 code
        AddLine(0.25, 0.5, 0.75, 0.5f, lc, sz);
        #endregion
        strokes.Add(lc);
      }//L2
    }//else
    // Nothing is cached, so each call builds new lists even for the same character and scale, and
    // the caller may change them freely.
    return strokes;
  }//GetStrokes
  #endregion
}//StrokeFont
