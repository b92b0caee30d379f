namespace ArtManagedLibrary
{
  /// <summary>
  /// Text counterpart of ModalNumber, with no units, scaling or prefix; GetString returns Next as
  /// it stands. Enabled starts false and this constructor leaves it so.
  /// </summary>
  public class ModalString : IPPSModal
  {
    PostProcessorSettings postProcessorSettings;

    public string Next = null;
    public string Last = null;
    public bool UpdateLastOnOutput = false;
    private bool changed = true;

    public bool Changed
    {
      get
      {
        return changed || !Modal;
      }
      set
      {
        changed = value;
      }
    }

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

    public ModalString(PostProcessorSettings postProcessorSettings)
      : base()
    {
      this.postProcessorSettings = postProcessorSettings;
    }

    #region functions
    public void SetNextValue(string New)
    {
      // A null value is ignored and the previous Next stays, so null cannot clear the text.
      if (New != null)
      {
        if (New != Next)
          Changed = true;//reset the flag when the value has received a legit value
        Next = New;
      }
    }

    public string GetString()
    {
      return GetString(false);
    }

    public string GetString(bool isPreview)
    {
      if (!isPreview)//if this coordinate is to be updated and is not in the preview, then set the Last to what Next was.
      {
        if (UpdateLastOnOutput)
          Last = Next;
      }
      return Next;
    }
    #endregion
  }
}
