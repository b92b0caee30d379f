/*
 * Holds the optional fields of a DXF shape entity (a name, an X/Y/Z point, size, relative X scale,
 * rotation and oblique angles) and writes them out as DXF group-code/value text. Each field has a
 * "set" flag, so a field is written only after its setter has run; getters still return the
 * default value when it has not. Every setter also sets the inherited dxfFresh flag to false.
 * getExtendedDXF joins the per-field fragments in a fixed order, and Bounds turns the stored point
 * into a zero-size box.
 */
using System;
using System.Text;
using CydeDor;
namespace ArtManagedLibrary.OldDXF {
[System.CLSCompliant(false)]
public class DXFShape : DXFEntity {
/// <summary>
/// The base constructor gets HEADERCODE, which was already loaded from StringResources when the
/// type was initialised. Clearing every set flag makes the new shape write no optional fields until
/// its setters are called.
/// </summary>
public DXFShape() : base(HEADERCODE) { nameSet=false; xSet=false; ySet=false; zSet=false;
sizeSet=false; relativeXScaleSet=false; rotationalAngleSet=false; obliqueAngleSet=false; }
/// <summary>
/// Each group code is read from StringResources once, when the type is initialised. The fields are
/// static and not readonly, so changing one changes the output of every DXFShape.
/// </summary>
public static string NameCODE = StringResources.GetString(866434819);
public static string XCODE = StringResources.GetString(866433242); 
public static string YCODE = StringResources.GetString(866433202); 
public static string ZCODE = StringResources.GetString(866434922);
public static string SizeCODE = StringResources.GetString(866434859);
public static string RelativeXScaleCODE = StringResources.GetString(866434729);
public static string RotationalAngleCODE = StringResources.GetString(866434877); 
public static string ObliqueAngleCODE = StringResources.GetString(866434871); 
public static string HEADERCODE = StringResources.GetString(866434703);
/// <summary>
/// getName returns null until setName is called. A null passed to setName still counts as set.
/// </summary>
public bool hasName() { return nameSet; } public string getName() { return nameValue; } private bool nameSet;private string nameValue;
public void setName(string val) { nameSet=true; nameValue=val; dxfFresh=false; }
/// <summary>
/// An unset name yields "" so getExtendedDXF can join it with no gap. A set name yields two lines:
/// the code, then the raw string. Both lines end with Environment.NewLine, so the line ending
/// follows the platform.
/// </summary>
public string getNameDXF() { if (!nameSet) { return ""; } return NameCODE+System.Environment.NewLine+nameValue+
                System.Environment.NewLine; }
/// <summary>
/// The box has the same minimum and maximum, at the stored point. The set flags for X and Y are not
/// checked, so unset coordinates read as 0. Z is used only if set: x=2, y=3 with no Z gives
/// (2,3,0)-(2,3,0).
/// </summary>
public override CydeDor.Bounds Bounds { get { if (hasZ()) { return new CydeDor.Bounds(xValue,yValue,zValue,
xValue,yValue,zValue); } return new CydeDor.Bounds(xValue,yValue,0,xValue,yValue,0); } }
public bool hasX() { return xSet; } public double getX() { return xValue; } private bool xSet; private double xValue;
public void setX(double val) { xSet=true; xValue=val; dxfFresh=false; }
/// <summary>
/// Formats with the invariant culture, so the decimal separator is always a period whatever the
/// thread culture.
/// </summary>
public string getXDXF() { if (!xSet) { return ""; } return XCODE+System.Environment.NewLine+xValue.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
public bool hasY() { return ySet; } public double getY() { return yValue; } private bool ySet; private double yValue;
public void setY(double val) { ySet=true; yValue=val; dxfFresh=false; }
public string getYDXF() { if (!ySet) { return ""; } return YCODE+System.Environment.NewLine+yValue.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
public bool hasZ() { return zSet; } public double getZ() { return zValue; } private bool zSet; private double zValue;
public void setZ(double val) { zSet=true; zValue=val; dxfFresh=false; }
public string getZDXF() { if (!zSet) { return ""; } return ZCODE+System.Environment.NewLine+zValue.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
/// <summary>
/// Size, relative X scale, rotational angle and oblique angle all follow the X pattern: a set flag,
/// the value, a setter that sets dxfFresh to false, and a fragment formatted with the invariant
/// culture.
/// </summary>
public bool hasSize() { return sizeSet; } public double getSize() { return sizeValue; }
private bool sizeSet; private double sizeValue;
public void setSize(double val) { sizeSet=true; sizeValue=val; dxfFresh=false; }
public string getSizeDXF() { if (!sizeSet) { return ""; } return SizeCODE+System.Environment.NewLine+sizeValue.ToString(System.Globalization.CultureInfo.InvariantCulture)+
                System.Environment.NewLine; }
public bool hasRelativeXScale() { return relativeXScaleSet; } public double getRelativeXScale() { return relativeXScaleValue; } 
private bool relativeXScaleSet; private double relativeXScaleValue;
public void setRelativeXScale(double val) { relativeXScaleSet=true; relativeXScaleValue=val; dxfFresh=false; }
public string getRelativeXScaleDXF() { if (!relativeXScaleSet) { return ""; } return RelativeXScaleCODE+
                System.Environment.NewLine+relativeXScaleValue.ToString(System.Globalization.CultureInfo.InvariantCulture)+System.Environment.NewLine; }
public bool hasRotationalAngle() { return rotationalAngleSet; } public double getRotationalAngle() { return rotationalAngleValue; } 
private bool rotationalAngleSet; private double rotationalAngleValue;
public void setRotationalAngle(double val) { rotationalAngleSet=true; rotationalAngleValue=val; dxfFresh=false; }
public string getRotationalAngleDXF() { if (!rotationalAngleSet) { return ""; } return RotationalAngleCODE+
                System.Environment.NewLine+rotationalAngleValue.ToString(System.Globalization.CultureInfo.InvariantCulture)+System.Environment.NewLine; }
public bool hasObliqueAngle() { return obliqueAngleSet; } public double getObliqueAngle() { return obliqueAngleValue; } 
private bool obliqueAngleSet; private double obliqueAngleValue;
public void setObliqueAngle(double val) { obliqueAngleSet=true; obliqueAngleValue=val; dxfFresh=false; }
public string getObliqueAngleDXF() { if (!obliqueAngleSet) { return ""; } return ObliqueAngleCODE+
                System.Environment.NewLine+obliqueAngleValue.ToString(System.Globalization.CultureInfo.InvariantCulture)+System.Environment.NewLine; }
/// <summary>
/// Fragments are joined in a fixed order: name, X, Y, Z, size, relative X scale, rotational angle,
/// oblique angle. Unset fields add nothing, so an entity with no fields set yields "".
/// </summary>
protected override string getExtendedDXF() { return getNameDXF()+getXDXF()+getYDXF()+getZDXF()+
getSizeDXF()+getRelativeXScaleDXF()+getRotationalAngleDXF()+getObliqueAngleDXF(); } }
}
