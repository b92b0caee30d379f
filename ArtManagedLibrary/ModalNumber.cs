/*
 * Formats one numeric word of a post-processor block, such as an axis coordinate, an arc center or
 * radius, a spindle speed or a feedrate. SetModalType reads PostProcessorSettings to choose the
 * prefix, scale, decimals, relativity and modality for that kind of word. Callers pass values to
 * SetNextValue, which clamps them and raises Changed. GetString then applies the offset and the mm
 * conversion, turns the value into a delta against LastOutput when relative, scales and formats
 * it, and records what was emitted. ShareLastOutput and relativeReference let several instances
 * measure relative output from one common last position.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Globalization;

namespace ArtManagedLibrary
{
  public class ModalNumber : IPPSModal
  {
    PostProcessorSettings postProcessorSettings;

    /// <summary>
    /// Backing value for LastOutput, held in output units after conversion and rounding, not in mm.
    /// Relative modes measure their delta against it.
    /// </summary>
    private double lastOutputValue = 0.0;
    /// <summary>
    /// The last value given to SetNextValue without alreadyScaled. Passing null to SetNextValue
    /// restores Next to it.
    /// </summary>
    public double OriginalNext = 0.0;
    public double Next = 0.0;
    public double Last = 0.0;
    private bool changed = true;
    /// <summary>
    /// Applied in GetString after relativity, and divided out by SetNextValue when alreadyScaled is
    /// true. With factor 2, a scaled 10 is stored as Next 5 and printed again as 10.
    /// </summary>
    private float multiplyBy = 1.0f;
    public double Offset = 0.0;

    /// <summary>
    /// Instances whose LastOutput is overwritten each time SetLastOutput runs here. The list is
    /// created on the first ShareLastOutput call.
    /// </summary>
    IList<ModalNumber> lastSharedWith;

    /// <summary>
    /// When set, the LastOutput getter ignores lastOutputValue and reads this instance's value
    /// instead.
    /// </summary>
    public ModalNumber relativeReference = null;

    public string Prefix = string.Empty;
    public string Postfix = string.Empty;
    public double? Max = null;
    public double? Min = null;

    bool trailingZeroes = false;
    int decimalPlaces = 0;

    public ModalNumberType CoordType = ModalNumberType.MotionX;
    
    /// <summary>
    /// When true, a real, non-preview GetString copies Next into Last and records the emitted
    /// position in LastOutput.
    /// </summary>
    public bool UpdateLastOnOutput;
    public CoordRelativity Relativity = CoordRelativity.Absolute;
    public bool MetricValue = true;
    public string DictionaryKey = null; // this sets the appropriate key in the replacement list when SetNextValue is given a value.  Useful for things like using column numbers in cutter comp codes

    private bool modal = false;
    public bool Modal
    {
      get
      {
        return modal;
      }
      set
      {
        modal = value;
      }
    }

    private bool enabled = false;
    public bool Enabled
    {
      get
      {
        return enabled;
      }
      set
      {
        enabled = value;
      }
    }

    public ModalNumber(PostProcessorSettings postProcessorSettings, ModalNumberType coordType)
      : base()
    {
      this.postProcessorSettings = postProcessorSettings;
      Enabled = true;
      SetModalType(coordType);
    }

    public ModalNumber(PostProcessorSettings postProcessorSettings, ModalNumberType coordType, string prefix, string postfix) : this(postProcessorSettings, coordType)
    {
      Prefix = prefix;
      Postfix = postfix;
    }

    public double LastOutput
    {
      get
      {
        // Preview, unscaled, unoffset and without prefix or postfix, so the call changes nothing
        // on the referenced instance and returns its Next converted to output units. The text must
        // be something double.Parse accepts in the invariant culture.
        if (relativeReference != null)
          return double.Parse(relativeReference.GetString(true, true, true, false), CultureInfo.InvariantCulture);
        return lastOutputValue;
      }
      set
      {
        lastOutputValue = value;
      }
    }

    public bool Changed
    {
      get
      {
        // A non-modal number reports Changed on every read, so it goes out in every block whatever
        // the stored flag says.
        return changed || !Modal;
      }
      set
      {
        changed = value;
      }
    }

    public void SetModalType(ModalNumberType coordType)
    {
      CoordType = coordType;
      // Each branch configures one kind of word. A type that matches no branch changes only
      // CoordType and keeps the other fields as they were.
      if (CoordType == ModalNumberType.MotionX || CoordType == ModalNumberType.MotionY || CoordType == ModalNumberType.MotionZ)
      {
        if (CoordType == ModalNumberType.MotionX)
        {
          Prefix = postProcessorSettings.AxisX;
          multiplyBy = postProcessorSettings.MotionScaleFactorX;
        }
        else if (CoordType == ModalNumberType.MotionY)
        {
          Prefix = postProcessorSettings.AxisY;
          multiplyBy = postProcessorSettings.MotionScaleFactorY;
        }
        else if (CoordType == ModalNumberType.MotionZ)
        {
          Prefix = postProcessorSettings.AxisZ;
          multiplyBy = postProcessorSettings.MotionScaleFactorZ;
        }

        decimalPlaces = postProcessorSettings.MotionCoordMaxDecimal;
        trailingZeroes = postProcessorSettings.MotionCoordTrailingZ;

        // With absolute mode off, linear axes use StartToEnd, so GetString prints the difference
        // from LastOutput instead of the position.
        if (postProcessorSettings.UseAbsolute)
          Relativity = CoordRelativity.Absolute;
        else
          Relativity = CoordRelativity.StartToEnd;

        UpdateLastOnOutput = true;
        Modal = postProcessorSettings.ModalCoordinate;
        MetricValue = true;
      }
      else if (CoordType == ModalNumberType.ArcI || CoordType == ModalNumberType.ArcJ || CoordType == ModalNumberType.ArcK)
      {
        if (coordType == ModalNumberType.ArcI)
        {
          Prefix = postProcessorSettings.ArcI;
          multiplyBy = postProcessorSettings.MotionScaleFactorX;
        }
        else if (coordType == ModalNumberType.ArcJ)
        {
          Prefix = postProcessorSettings.ArcJ;
          multiplyBy = postProcessorSettings.MotionScaleFactorY;
        }
        else if (coordType == ModalNumberType.ArcK)
        {
          Prefix = postProcessorSettings.ArcK;
          multiplyBy = postProcessorSettings.MotionScaleFactorZ;
        }

        decimalPlaces = postProcessorSettings.MotionCoordMaxDecimal;
        trailingZeroes = postProcessorSettings.MotionCoordTrailingZ;

        // If ArcCenterIJK matches none of these four, Relativity keeps its previous value. Because
        // UpdateLastOnOutput is false for I, J and K, their LastOutput must come from
        // SetLastOutput, ShareLastOutput or relativeReference.
        if (postProcessorSettings.ArcCenterIJK == ArcCenterType.Absolute)
          Relativity = CoordRelativity.Absolute;
        else if (postProcessorSettings.ArcCenterIJK == ArcCenterType.UnsignedVectorFromStartToCenter)
          Relativity = CoordRelativity.UnsignedStartToEnd;
        else if (postProcessorSettings.ArcCenterIJK == ArcCenterType.VectorFromCenterToStart)
          Relativity = CoordRelativity.EndToStart;
        else if (postProcessorSettings.ArcCenterIJK == ArcCenterType.VectorFromStartToCenter)
          Relativity = CoordRelativity.StartToEnd;

        UpdateLastOnOutput = false;
        Modal = postProcessorSettings.ArcModal;
        MetricValue = true;
      }
      else if (CoordType == ModalNumberType.ArcR)
      {
        // multiplyBy is left as it was: 1 for a new instance, or whatever an earlier SetModalType
        // call set.
        Prefix = postProcessorSettings.ArcR;

        decimalPlaces = postProcessorSettings.MotionCoordMaxDecimal;
        trailingZeroes = postProcessorSettings.MotionCoordTrailingZ;

        Relativity = CoordRelativity.Absolute;
        Modal = postProcessorSettings.ArcModal;
        MetricValue = true;
      }
      else if (CoordType == ModalNumberType.ArcB)
      {
        // No prefix is set, and MetricValue is false, so the value skips mmToOutput.
        decimalPlaces = postProcessorSettings.MotionCoordMaxDecimal;
        trailingZeroes = postProcessorSettings.MotionCoordTrailingZ;

        Relativity = CoordRelativity.Absolute;
        Modal = postProcessorSettings.ArcModal;
        MetricValue = false;
      }
      else if (CoordType == ModalNumberType.Spindle)
      {
        Min = postProcessorSettings.SpindleRPMMin;
        Max = postProcessorSettings.SpindleRPMMax;
        multiplyBy = postProcessorSettings.SpindleRPMScale;
        decimalPlaces = postProcessorSettings.SpindleRPMMaxDecimals;
        trailingZeroes = postProcessorSettings.SpindleRPMShowTrailingZ;
        Modal = postProcessorSettings.ModalSpindleSpeed;
        MetricValue = false;

        // The template is split on "$1". With "S$1 M3", Prefix becomes "S" and Postfix becomes "
        // M3". A template without "$1" yields one part, so Prefix and Postfix both become the
        // whole template.
        string[] parts = postProcessorSettings.SpindleBlock.Split(new string[] { "$1" }, StringSplitOptions.None);
        Prefix = parts.First();
        Postfix = parts.LastOrDefault();
      }
      else if (CoordType == ModalNumberType.Feedrate || CoordType == ModalNumberType.FeedrateZ)
      {
        // FeedMin and FeedMax clamp values in SetNextValue. FeedrateZ differs only in using
        // FeedZScale.
        Min = postProcessorSettings.FeedMin;
        Max = postProcessorSettings.FeedMax;
        decimalPlaces = postProcessorSettings.FeedMaxDecimals;
        if (CoordType == ModalNumberType.FeedrateZ)
          multiplyBy = postProcessorSettings.FeedZScale;
        else
          multiplyBy = postProcessorSettings.FeedScale;
        trailingZeroes = postProcessorSettings.FeedTrailingZ;
        Modal = postProcessorSettings.ModalFeedrate;
        MetricValue = true;

        string[] parts = postProcessorSettings.FeedBlock.Split(new string[] { "$1" }, StringSplitOptions.None);
        Prefix = parts.First();
        Postfix = parts.LastOrDefault();
      }
    }

    #region functions
    /// <summary>
    /// Each instance is added at most once. With reciprocate true, the other instance links back,
    /// and passing false in that call stops the recursion after one hop.
    /// </summary>
    public void ShareLastOutput(ModalNumber other, bool reciprocate)
    {
      if (lastSharedWith == null)
        lastSharedWith = new List<ModalNumber>();

      if (!lastSharedWith.Contains(other))
        lastSharedWith.Add(other);

      if (reciprocate)
        other.ShareLastOutput(this, false);
    }

    /// <summary>
    /// When needsOffsetting is true, the val argument is ignored and recomputed from Next plus
    /// Offset, converted and rounded as in GetString. Shared instances get the same val, but their
    /// own shared lists are not followed.
    /// </summary>
    public void SetLastOutput(double val, bool needsOffsetting)
    {
      if (needsOffsetting)
      {
        val = Next + Offset;
        if (MetricValue)
          val = postProcessorSettings.mmToOutput(val);
        if (Relativity != CoordRelativity.Absolute)
          val = Math.Round(val, decimalPlaces);
      }
      LastOutput = val;

      if (lastSharedWith != null)
      {
        foreach (ModalNumber item in lastSharedWith)
          item.LastOutput = val;
      }
    }

    public void SetNextValue(double? New)
    {
      SetNextValue(New, false);
    }

    /// <summary>
    /// Changed is tested before clamping. With Max 100, Next 100 and New 150, Changed becomes true
    /// while Next stays 100. An already-scaled value leaves OriginalNext untouched.
    /// </summary>
    public void SetNextValue(double? New, bool alreadyScaled)
    {
      if (New.HasValue)
      {
        if (alreadyScaled)
          New = New.Value / multiplyBy;
        if (New.Value != Next)
          Changed = true;//reset the flag when we have a value other than what we have already so that even if it's modal it goes out whenever we set it
        if (Min.HasValue)
          New = Math.Max(Min.Value, New.Value);
        if (Max.HasValue)
          New = Math.Min(Max.Value, New.Value);
        Next = New.Value;
        if (!alreadyScaled)
          OriginalNext = Next;

        // Uses the preview string, which includes prefix and postfix, skips relativity and leaves
        // Last and LastOutput alone.
        if (DictionaryKey != null && postProcessorSettings.ReplacementList.ContainsKey(DictionaryKey))
          postProcessorSettings.ReplacementList[DictionaryKey] = GetString(true/*prevent side-effects*/);
      }
      else
      {
        // Restoring OriginalNext does not raise Changed.
        Next = OriginalNext;
      }
    }

    public string GetString()
    {
      return GetString(false, false, false, false);
    }

    public string GetString(bool isPreview)
    {
      return GetString(isPreview, false, false, false);
    }

    public string GetString(bool isPreview, bool ignorePreAndPostFix, bool dontScale, bool dontOffset)
    {
      // Last advances only on a full real output; previews and unscaled or unoffset calls leave it
      // alone.
      if (UpdateLastOnOutput && !isPreview && !dontScale && !dontOffset)//if this coordinate is to be updated and is not in the preview, then set the Last to what Next was.
        Last = Next;

      // if the coordinate is to be put in metric for this postprocessor, do the conversion. Units are assumed to be MM everywhere.
      double val = Next + (dontOffset ? 0.0 : Offset);
      if (MetricValue)
        val = postProcessorSettings.mmToOutput(val);

      double output = val;
      // A preview skips rounding, relativity and the LastOutput update, so it shows the converted
      // absolute value. With StartToEnd, 3 decimals, LastOutput 10 and a converted val of
      // 12.34567, val rounds to 12.346, output is 2.346, and LastOutput becomes 12.346.
      if (!isPreview)
      {
        // round if necessary
        if (Relativity != CoordRelativity.Absolute)
          val = Math.Round(val, decimalPlaces);

        // reassign output so that output can diverge from Next depending on relative/absolute mode for tool motion
        if (Relativity == CoordRelativity.StartToEnd)
          output = val - LastOutput;
        else if (Relativity == CoordRelativity.UnsignedStartToEnd)
          output = Math.Abs(val - LastOutput);
        else if (Relativity == CoordRelativity.EndToStart)
          output = LastOutput - val;

        // change the last output
        if ((UpdateLastOnOutput) && (output != 0.0 || Relativity == CoordRelativity.Absolute))    // note this.Next is not changed, so incremental moves do not accumulate
          SetLastOutput(val, false);
      }

      // multiplyBy the scaling factor before converting to a string
      if (!dontScale)
        output *= multiplyBy;

      // ValToString applies the decimal limit and the trailing-zero rule.
      string result = postProcessorSettings.ValToString(output, trailingZeroes, decimalPlaces);
      if (!ignorePreAndPostFix)
        result = Prefix + result + Postfix;

      return result;
    }
    #endregion
  }
}
