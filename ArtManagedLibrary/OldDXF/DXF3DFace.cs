#region Using directives

using System;
using CydeDor;

#endregion

namespace ArtManagedLibrary.OldDXF
{
  /// <summary>
  /// A 3DFACE entity with three or four corners. Each coordinate has its own presence flag, and
  /// only coordinates that were set are written, so an unset one is left out of the text rather
  /// than written as zero. In the group codes the tens digit picks the axis (1 X, 2 Y, 3 Z) and the
  /// units digit picks the corner. So 10, 20 and 30 belong to the first corner and 13, 23 and 33 to
  /// the fourth.
  /// </summary>
  [CLSCompliant(false)]
  public class DXF3DFace : DXFEntity
  {
    #region Class : Dialog box code constants
    //------- Class : Dialog box code constants

    public static string X1CODE = "10";
    public static string X2CODE = "11";
    public static string X3CODE = "12";
    public static string X4CODE = "13";
    public static string Y1CODE = "20";
    public static string Y2CODE = "21";
    public static string Y3CODE = "22";
    public static string Y4CODE = "23";
    public static string Z1CODE = "30";
    public static string Z2CODE = "31";
    public static string Z3CODE = "32";
    public static string Z4CODE = "33";
    public static string FlagCODE = "70";

    public static string HEADERCODE = "3DFACE";

    #endregion

    #region Data Members
    //------- Class : Data Members

    // First corner for the Face
    bool x1Flag = false;
    double x1 = 0.0;
    // Second corner for the Face
    bool x2Flag = false;
    double x2 = 0.0;
    // Third corner for the Face
    bool x3Flag = false;
    double x3 = 0.0;
    // Fourth corner of the face
    bool x4Flag = false;
    double x4 = 0.0;
    // First corner Y location for the Face
    bool y1Flag = false;
    double y1 = 0.0;
    // Second corner for the Face
    bool y2Flag = false;
    double y2 = 0.0;
    // Third corner for the Face
    bool y3Flag = false;
    double y3 = 0.0;
    // Fourth corner of the face
    bool y4Flag = false;
    double y4 = 0.0;
    // First corner Z location for the Face
    bool z1Flag = false;
    double z1 = 0.0;
    // Second corner for the Face
    bool z2Flag = false;
    double z2 = 0.0;
    // Third corner for the Face
    bool z3Flag = false;
    double z3 = 0.0;
    // Fourth corner of the face
    bool z4Flag = false;
    double z4 = 0.0;
    // Invisible edge flags
    bool Flag;
    /// <summary>
    /// Written only after setFlag; until then hasFlag is false and getFlagDXF adds nothing.
    /// </summary>
    int flag;
    //------- End Class : Data Members

    #endregion

    //-------------------------------------------------------------------------------
    //------- Member Functions
    //-------------------------------------------------------------------------------

    #region Class Construction and Reset Function
    //------- Class Construction and Reset Function

    /// <summary>
    /// Constructor
    /// </summary>
    public DXF3DFace()
      : base(HEADERCODE)
    {
      // A new face has no coordinate marked present, so its getExtendedDXF writes no corner
      // groups.
      x1Flag = false;
      x2Flag = false;
      x3Flag = false;
      x4Flag = false;
      y1Flag = false;
      y2Flag = false;
      y3Flag = false;
      y4Flag = false;
      z1Flag = false;
      z2Flag = false;
      z3Flag = false;
      z4Flag = false;
      Flag = false;
    }

    #endregion

    #region Class Dialog Implement Functions
    //------- Class Dialog Implement Functions

    // --- X1
    public bool hasX1()
    {
      return x1Flag;
    }
    // ------ X1
    public double getX1()
    {
      return x1;
    }
    // ------ X1
    public void setX1(double val)
    {
      // Once set, a coordinate stays marked present; no member of this class clears the flag
      // again.
      x1Flag = true;
      x1 = val;
      // Need to refresh the DXF string
      dxfFresh = false;
    }
    public string getX1DXF()
    {
      if (x1Flag == false)
        return String.Empty;
      // Each group is the code on one line and the value on the next, each ended by
      // Environment.NewLine. Doubles are formatted with the invariant culture's number format.
      return X1CODE + System.Environment.NewLine +
        x1.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
    }
    //--------------------
    // ------ X2
    public bool hasX2()
    {
      return x2Flag;
    }
    // ------ X2
    public double getX2()
    {
      return x2;
    }
    // ------ X2
    public void setX2(double val)
    {
      x2Flag = true;
      x2 = val;
      // Need to refresh the DXF string
      dxfFresh = false;
    }
    public string getX2DXF()
    {
      if (x2Flag == false)
        return String.Empty;
      return X2CODE + System.Environment.NewLine +
        x2.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
    }
    //--------------------
    // ------ X3
    public bool hasX3()
    {
      return x3Flag;
    }
    // ------ X3
    public double getX3()
    {
      return x3;
    }
    // ------ X3
    public void setX3(double val)
    {
      x3Flag = true;
      x3 = val;
      // Need to refresh the DXF string
      dxfFresh = false;
    }
    public string getX3DXF()
    {
      if (x3Flag == false)
        return String.Empty;
      return X3CODE + System.Environment.NewLine +
        x3.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
    }
    //--------------------
    // ------ X4
    public bool hasX4()
    {
      return x4Flag;
    }
    // ------ X4
    public double getX4()
    {
      return x4;
    }
    // ------ X4
    public void setX4(double val)
    {
      x4Flag = true;
      x4 = val;
      // Need to refresh the DXF string
      dxfFresh = false;
    }
    public string getX4DXF()
    {
      if (x4Flag == false)
        return String.Empty;
      return X4CODE + System.Environment.NewLine +
        x4.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
    }
    //--------------------
    // ------ Y1
    public bool hasY1()
    {
      return y1Flag;
    }
    // ------ Y1
    public double getY1()
    {
      return y1;
    }
    // ------ Y1
    public void setY1(double val)
    {
      y1Flag = true;
      y1 = val;
      // Need to refresh the DXF string
      dxfFresh = false;
    }
    public string getY1DXF()
    {
      if (y1Flag == false)
        return String.Empty;
      return Y1CODE + System.Environment.NewLine +
        y1.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
    }
    //--------------------
    // ------ Y2
    public bool hasY2()
    {
      return y2Flag;
    }
    // ------ Y2
    public double getY2()
    {
      return y2;
    }
    // ------ Y2
    public void setY2(double val)
    {
      y2Flag = true;
      y2 = val;
      // Need to refresh the DXF string
      dxfFresh = false;
    }
    public string getY2DXF()
    {
      if (y2Flag == false)
        return String.Empty;
      return Y2CODE + System.Environment.NewLine +
        y2.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
    }
    //--------------------
    // ------ Y3
    public bool hasY3()
    {
      return y3Flag;
    }
    // ------ Y3
    public double getY3()
    {
      return y3;
    }
    // ------ Y3
    public void setY3(double val)
    {
      y3Flag = true;
      y3 = val;
      // Need to refresh the DXF string
      dxfFresh = false;
    }
    public string getY3DXF()
    {
      if (y3Flag == false)
        return String.Empty;
      return Y3CODE + System.Environment.NewLine +
        y3.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
    }
    //--------------------
    // ------ Y4
    public bool hasY4()
    {
      return y4Flag;
    }
    // ------ Y4
    public double getY4()
    {
      return y4;
    }
    // ------ Y4
    public void setY4(double val)
    {
      y4Flag = true;
      y4 = val;
      // Need to refresh the DXF string
      dxfFresh = false;
    }
    public string getY4DXF()
    {
      if (y4Flag == false)
        return String.Empty;
      return Y4CODE + System.Environment.NewLine +
        y4.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
    }
    //--------------------
    // ------ Z1
    public bool hasZ1()
    {
      return z1Flag;
    }
    // ------ Z1
    public double getZ1()
    {
      return z1;
    }
    // ------ Z1
    public void setZ1(double val)
    {
      z1Flag = true;
      z1 = val;
      // Need to refresh the DXF string
      dxfFresh = false;
    }
    public string getZ1DXF()
    {
      if (z1Flag == false)
        return String.Empty;
      return Z1CODE + System.Environment.NewLine +
        z1.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
    }
    //--------------------
    // ------ Z2
    public bool hasZ2()
    {
      return z2Flag;
    }
    // ------ Z2
    public double getZ2()
    {
      return z2;
    }
    // ------ Z2
    public void setZ2(double val)
    {
      z2Flag = true;
      z2 = val;
      // Need to refresh the DXF string
      dxfFresh = false;
    }
    public string getZ2DXF()
    {
      if (z2Flag == false)
        return String.Empty;
      return Z2CODE + System.Environment.NewLine +
        z2.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
    }
    //--------------------
    // ------ Z3
    public bool hasZ3()
    {
      return z3Flag;
    }
    // ------ Z3
    public double getZ3()
    {
      return z3;
    }
    // ------ Z3
    public void setZ3(double val)
    {
      z3Flag = true;
      z3 = val;
      // Need to refresh the DXF string
      dxfFresh = false;
    }
    public string getZ3DXF()
    {
      if (z3Flag == false)
        return String.Empty;
      return Z3CODE + System.Environment.NewLine +
        z3.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
    }
    //--------------------
    // ------ Z4
    public bool hasZ4()
    {
      return z4Flag;
    }
    // ------ Z4
    public double getZ4()
    {
      return z4;
    }
    // ------ Z4
    public void setZ4(double val)
    {
      z4Flag = true;
      z4 = val;
      // Need to refresh the DXF string
      dxfFresh = false;
    }
    public string getZ4DXF()
    {
      if (z4Flag == false)
        return String.Empty;
      return Z4CODE + System.Environment.NewLine +
        z4.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
    }
    //--------------------
    // ------ Flag
    public bool hasFlag()
    {
      return Flag;
    }
    // ------ Flag
    public int getFlag()
    {
      return flag;
    }
    // ------ Flag
    public void setFlag(int val)
    {
      Flag = true;
      flag = val;
      // Need to refresh the DXF string
      dxfFresh = false;
    }
    public string getFlagDXF()
    {
      if (Flag == false)
        return String.Empty;
      return FlagCODE + System.Environment.NewLine +
        flag.ToString() + System.Environment.NewLine;
    }
    #endregion

    #region ---------- API Functions

    public override Bounds Bounds
    {
      get
      {
        double Xmin = 0.0, Ymin = 0.0, Zmin = 0.0, Xmax = 0.0, Ymax = 0.0, Zmax = 0.0;

        // hasX4 alone decides between four and three corners. Coordinates never set read as 0.0
        // and still take part in the minimum and maximum.
        if (this.hasX4() == true)
        {
          Xmin = Math.Min(Math.Min(x1, x2), Math.Min(x3, x4));
          Ymin = Math.Min(Math.Min(y1, y2), Math.Min(y3, y4));
          Xmax = Math.Max(Math.Max(x1, x2), Math.Max(x3, x4));
          Ymax = Math.Max(Math.Max(y1, y2), Math.Max(y3, y4));
          // Z bounds are taken only when the first Z is present, and then from every corner's Z;
          // otherwise Zmin and Zmax stay 0.
          if (this.hasZ1())
          {
            Zmin = Math.Min(Math.Min(z1, z2), Math.Min(z3, z4));
            Zmax = Math.Max(Math.Max(z1, z2), Math.Max(z3, z4));
          }
        }
        else
        {
          // Example: corners (1,2), (3,5) and (4,1) give X from 1 to 4 and Y from 1 to 5. The
          // fourth corner is ignored here even if Y4 or Z4 were set.
          Xmin = Math.Min(Math.Min(x1, x2), x3);
          Ymin = Math.Min(Math.Min(y1, y2), y3);
          Xmax = Math.Max(Math.Max(x1, x2), x3);
          Ymax = Math.Max(Math.Max(y1, y2), y3);
          if (this.hasZ1())
          {
            Zmin = Math.Min(Math.Min(z1, z2), z3);
            Zmax = Math.Max(Math.Max(z1, z2), z3);
          }
        }

        return new Bounds(Xmin, Ymin, Zmin, Xmax, Ymax, Zmax);
      }
    }

    #endregion

    #region ---------- Class : DXF Related Functions

    /// <summary>
    /// Returns the complete DXF string for this entity object.
    /// </summary>
    /// <returns>String with DXF data.</returns>
    /// <remarks>This function will be repeated calls for each derived entity object.</remarks>
    protected override string getExtendedDXF()
    {
      // Groups go out corner by corner, X then Y then Z, followed by the flag. Unset groups
      // contribute empty strings and so vanish from the text.
      return String.Concat(
        this.getX1DXF(), this.getY1DXF(), this.getZ1DXF(),
        this.getX2DXF(), this.getY2DXF(), this.getZ2DXF(),
        this.getX3DXF(), this.getY3DXF(), this.getZ3DXF(),
        this.getX4DXF(), this.getY4DXF(), this.getZ4DXF(),
        this.getFlagDXF(), base.getScaleDXF()
      );
    }

    #endregion
    //-------- End Class : DXF Related Functions

    //------ End Member Functions
  }
}
