/*
 * Holds the up to four corner points (X, Y, Z for corners 1 to 4) of a DXF solid entity and writes
 * them as DXF group-code/value text. Each coordinate has its own set flag and is written only once
 * set. Every setter sets the inherited dxfFresh flag to false. getExtendedDXF writes the
 * coordinates corner by corner. Bounds picks a three-corner or four-corner box depending on
 * whether X4 is set, and includes Z only when Z1 is set.
 */
using System;
using System.Text;
namespace ArtManagedLibrary.OldDXF {
[System.CLSCompliant(false)]
public class DXFSolid : DXFEntity {
/// <summary>
/// The base constructor gets this class's HEADERCODE, whose resource id differs from DXFShape's.
/// Clearing all twelve flags means no corner is written until its setter runs.
/// </summary>
public DXFSolid() : base(HEADERCODE) {
x1Set=false; x2Set=false; x3Set=false; x4Set=false;
y1Set=false; y2Set=false; y3Set=false; y4Set=false;
z1Set=false; z2Set=false; z3Set=false; z4Set=false;
}
/// <summary>
/// X1CODE, Y1CODE and Z1CODE use the same resource ids as DXFShape's XCODE, YCODE and ZCODE, so
/// both entities write the first point under the same codes. Like DXFShape's codes, these are
/// static and not readonly, so reassigning one affects every DXFSolid.
/// </summary>
public static string X1CODE = StringResources.GetString(866433242); 
public static string X2CODE = StringResources.GetString(866433196); 
public static string X3CODE = StringResources.GetString(866433190); 
public static string X4CODE = StringResources.GetString(866433208);
public static string Y1CODE = StringResources.GetString(866433202); 
public static string Y2CODE = StringResources.GetString(866433156); 
public static string Y3CODE = StringResources.GetString(866433182); 
public static string Y4CODE = StringResources.GetString(866433168);
public static string Z1CODE = StringResources.GetString(866434922); 
public static string Z2CODE = StringResources.GetString(866434940); 
public static string Z3CODE = StringResources.GetString(866434934); 
public static string Z4CODE = StringResources.GetString(866434888); 
public static string HEADERCODE = StringResources.GetString(866434691);
/// <summary>
/// Each of the twelve coordinates follows this pattern: a flag, a value, a setter that sets
/// dxfFresh to false, and a fragment that is "" when unset. A coordinate that was never set reads
/// as 0 through its getter.
/// </summary>
public bool hasX1() { return x1Set; } public double getX1() { return x1Value; } 
private bool x1Set; private double x1Value;
public void setX1(double val) { x1Set=true; x1Value =val; dxfFresh=false; }
/// <summary>
/// Formats with the invariant culture, so the decimal separator does not follow the thread
/// culture.
/// </summary>
public string getX1DXF() { if (!x1Set) { return ""; } return X1CODE+System.Environment.NewLine+x1Value.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
public bool hasX2() { return x2Set; } public double getX2() { return x2Value; } 
private bool x2Set; private double x2Value;
public void setX2(double val) { x2Set=true; x2Value =val; dxfFresh=false; }
public string getX2DXF() { if (!x2Set) { return ""; } return X2CODE+System.Environment.NewLine+x2Value.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
public bool hasX3() { return x3Set; } public double getX3() { return x3Value; } 
private bool x3Set; private double x3Value;
public void setX3(double val) { x3Set=true; x3Value =val; dxfFresh=false; }
public string getX3DXF() { if (!x3Set) { return ""; } return X3CODE+System.Environment.NewLine+x3Value.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
public bool hasX4() { return x4Set; } public double getX4() { return x4Value; } 
private bool x4Set; private double x4Value;
public void setX4(double val) { x4Set=true; x4Value =val; dxfFresh=false; }
public string getX4DXF() { if (!x4Set) { return ""; } return X4CODE+System.Environment.NewLine+x4Value.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
public bool hasY1() { return y1Set; } public double getY1() { return y1Value; } 
private bool y1Set; private double y1Value;
public void setY1(double val) { y1Set=true; y1Value =val; dxfFresh=false; }
public string getY1DXF() { if (!y1Set) { return ""; } return Y1CODE+System.Environment.NewLine+y1Value.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
/// <summary>
/// Corners 2 to 4 repeat the corner 1 layout. Each coordinate is independent, so a corner can be
/// only partly set and only its set parts are written.
/// </summary>
public bool hasY2() { return y2Set; } public double getY2() { return y2Value; } private bool y2Set; private double y2Value;
public void setY2(double val) { y2Set=true; y2Value =val; dxfFresh=false; }
public string getY2DXF() { if (!y2Set) { return ""; } return Y2CODE+System.Environment.NewLine+y2Value.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
public bool hasY3() { return y3Set; } public double getY3() { return y3Value; } private bool y3Set; private double y3Value;
public void setY3(double val) { y3Set=true; y3Value =val; dxfFresh=false; }
public string getY3DXF() { if (!y3Set) { return ""; } return Y3CODE+System.Environment.NewLine+y3Value.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
public bool hasY4() { return y4Set; } public double getY4() { return y4Value; } private bool y4Set; private double y4Value;
public void setY4(double val) { y4Set=true; y4Value =val; dxfFresh=false; }
public string getY4DXF() { if (!y4Set) { return ""; } return Y4CODE+System.Environment.NewLine+y4Value.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
public bool hasZ1() { return z1Set; } public double getZ1() { return z1Value; } private bool z1Set; private double z1Value;
public void setZ1(double val) { z1Set=true; z1Value =val; dxfFresh=false; }
public string getZ1DXF() { if (!z1Set) { return ""; } return Z1CODE+System.Environment.NewLine+z1Value.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
public bool hasZ2() { return z2Set; } public double getZ2() { return z2Value; } private bool z2Set; private double z2Value;
public void setZ2(double val) { z2Set=true; z2Value =val; dxfFresh=false; }
public string getZ2DXF() { if (!z2Set) { return ""; } return Z2CODE+System.Environment.NewLine+z2Value.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
public bool hasZ3() { return z3Set; } public double getZ3() { return z3Value; } private bool z3Set; private double z3Value;
public void setZ3(double val) { z3Set=true; z3Value =val; dxfFresh=false; }
public string getZ3DXF() { if (!z3Set) { return ""; } return Z3CODE+System.Environment.NewLine+z3Value.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
public bool hasZ4() { return z4Set; } public double getZ4() { return z4Value; } private bool z4Set; private double z4Value;
public void setZ4(double val) { z4Set=true; z4Value =val; dxfFresh=false; }
public string getZ4DXF() { if (!z4Set) { return ""; } return Z4CODE+System.Environment.NewLine+z4Value.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
/// <summary>
/// Builds an axis-aligned box from the minimum and maximum of each axis. Only hasX4 and hasZ1
/// choose the branch. The other flags are not checked, so unset coordinates take part as 0.
/// </summary>
public override CydeDor.Bounds Bounds { get { 
double lx=0; double ux=0; double ly=0; double uy=0; double lz=0; double uz=0; 
// Four-corner case. Corners (0,0), (4,1), (2,5) and (-1,3) give x from -1 to 4 and y from 0 to 5.
if (hasX4()) { 
lx = System.Math.Min(System.Math.Min(x1Value,x2Value),System.Math.Min(x3Value,x4Value)); 
ly = System.Math.Min(System.Math.Min(y1Value,y2Value),System.Math.Min(y3Value,y4Value)); 
ux = System.Math.Max(System.Math.Max(x1Value,x2Value),System.Math.Max(x3Value,x4Value)); 
uy = System.Math.Max(System.Math.Max(y1Value,y2Value),System.Math.Max(y3Value,y4Value));
// Z limits come from all four Z values only when Z1 is set. Otherwise lz and uz stay 0, which
// gives a flat box at z=0.
if (hasZ1()) {
lz = System.Math.Min(System.Math.Min(z1Value,z2Value),System.Math.Min(z3Value,z4Value)); 
uz = System.Math.Max(System.Math.Max(z1Value,z2Value),System.Math.Max(z3Value,z4Value));
}
} else { 
// With X4 unset, only three corners are used and the fourth coordinates are ignored, even if Y4 or
// Z4 were set. Corners (0,0), (4,1) and (2,5) give (0,0)-(4,5).
lx = System.Math.Min(System.Math.Min(x1Value,x2Value),x3Value); 
ly = System.Math.Min(System.Math.Min(y1Value,y2Value),y3Value); 
ux = System.Math.Max(System.Math.Max(x1Value,x2Value),x3Value); 
uy = System.Math.Max(System.Math.Max(y1Value,y2Value),y3Value); 
// The same Z1 test applies here, now over z1 to z3 only.
if (hasZ1()) {
lz = System.Math.Min(System.Math.Min(z1Value,z2Value),z3Value); 
uz = System.Math.Max(System.Math.Max(z1Value,z2Value),z3Value);
}
} return new CydeDor.Bounds(lx,ly,lz,ux,uy,uz); 
} }
/// <summary>
/// Coordinates are written corner by corner (X1, Y1, Z1, then X2, Y2, Z2, and so on) rather than
/// grouped by axis. Unset coordinates add nothing.
/// </summary>
protected override string getExtendedDXF() { return getX1DXF()+getY1DXF()+getZ1DXF()+getX2DXF()+getY2DXF()+
getZ2DXF()+getX3DXF()+getY3DXF()+getZ3DXF()+getX4DXF()+getY4DXF()+getZ4DXF(); } }
}
