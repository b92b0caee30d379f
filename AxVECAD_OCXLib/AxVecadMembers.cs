using System.Windows.Forms;

namespace AxVECAD_OCXLib
{
	/// <summary>
	/// The rest of the wrapper: the members of the control that FormArtCad (016) calls and the two
	/// other halves lack. Each one forwards to the control's interface, as the rest of the wrapper
	/// does, and throws InvalidActiveXStateException while no control instance is attached.
	/// </summary>
	public partial class AxVecad : AxHost
	{
		public virtual int Registration(int regCode)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("Registration", ActiveXInvokeKind.MethodInvoke);
			}
			int result = ocx.Registration(regCode);
			return result;
		}
		public virtual void AccelSetDefault()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AccelSetDefault", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.AccelSetDefault();
		}
		public virtual int SetParam(int param, int value)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SetParam", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.SetParam(param, value);
		}
		public virtual int GetParam(int param)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetParam", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetParam(param);
		}
		public virtual void Execute(int command)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("Execute", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.Execute(command);
		}
		public virtual int FileNew()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("FileNew", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.FileNew();
		}
		public virtual int FileOpen(string szFileName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("FileOpen", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.FileOpen(szFileName);
		}
		public virtual int FileSave()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("FileSave", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.FileSave();
		}
		public virtual int FileSaveAs(string szFileName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("FileSaveAs", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.FileSaveAs(szFileName);
		}
		public virtual string GetFileName()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetFileName", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetFileName();
		}
		public virtual string GetShortFileName()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetShortFileName", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetShortFileName();
		}
		public virtual void PrintSetup()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PrintSetup", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.PrintSetup();
		}
		public virtual int ProfileLoad(string szProfileName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("ProfileLoad", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.ProfileLoad(szProfileName);
		}
		public virtual int ProfileSave(string szProfileName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("ProfileSave", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.ProfileSave(szProfileName);
		}
		public virtual void RecentAdd(string szFileName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("RecentAdd", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.RecentAdd(szFileName);
		}
		public virtual int RecentDialog(int hWndParent, ref int pIndex)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("RecentDialog", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.RecentDialog(hWndParent, ref pIndex);
		}
		public virtual string RecentGetFileName()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("RecentGetFileName", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.RecentGetFileName();
		}
		public virtual void FontsList()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("FontsList", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.FontsList();
		}
		public virtual void TTF2VCF()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TTF2VCF", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.TTF2VCF();
		}
		public virtual void SHX2VCF()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SHX2VCF", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.SHX2VCF();
		}
		public virtual void Purge(int mode)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("Purge", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.Purge(mode);
		}
		public virtual void WndRedraw()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WndRedraw", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.WndRedraw();
		}
		public virtual void WndSetFocus()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WndSetFocus", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.WndSetFocus();
		}
		public virtual int CboxCreate(int controlResourceID, int parentHandle, int xPos, int yPos, int width, int height, int items)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CboxCreate", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.CboxCreate(controlResourceID, parentHandle, xPos, yPos, width, height, items);
		}
		public virtual int CWCreate(int hWndParent, int x, int y, int w, int h)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CWCreate", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.CWCreate(hWndParent, x, y, w, h);
		}
		public virtual void CWResize(int x, int y, int w, int h)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CWResize", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.CWResize(x, y, w, h);
		}
		public virtual void CWDelete()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CWDelete", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.CWDelete();
		}
		public virtual void CWPutText(string szText)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CWPutText", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.CWPutText(szText);
		}
		public virtual int NavCreate(int hWndParent, int x, int y, int w, int h, int style)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("NavCreate", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.NavCreate(hWndParent, x, y, w, h, style);
		}
		public virtual int NavGetParam(int param)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("NavGetParam", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.NavGetParam(param);
		}
		public virtual int MagGetShow()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("MagGetShow", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.MagGetShow();
		}
		public virtual void MagPutShow(int bShow)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("MagPutShow", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.MagPutShow(bShow);
		}
		public virtual int GridGetShow()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridGetShow", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GridGetShow();
		}
		public virtual void GridPutShow(int bShow)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridPutShow", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.GridPutShow(bShow);
		}
		public virtual int GridGetSnap()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridGetSnap", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GridGetSnap();
		}
		public virtual void GridPutSnap(int bSnap)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridPutSnap", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.GridPutSnap(bSnap);
		}
		public virtual int GridGetLevel()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridGetLevel", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GridGetLevel();
		}
		public virtual void GridPutLevel(int level)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridPutLevel", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.GridPutLevel(level);
		}
		public virtual void GridGetSize(ref double pDX, ref double pDY, ref double pDZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridGetSize", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.GridGetSize(ref pDX, ref pDY, ref pDZ);
		}
		public virtual void GridPutSize(double dX, double dY, double dZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridPutSize", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.GridPutSize(dX, dY, dZ);
		}
		public virtual void GridGetBoldStep(ref int pStepX, ref int pStepY, ref int pStepZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridGetBoldStep", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.GridGetBoldStep(ref pStepX, ref pStepY, ref pStepZ);
		}
		public virtual void GridPutBoldStep(int stepX, int stepY, int stepZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridPutBoldStep", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.GridPutBoldStep(stepX, stepY, stepZ);
		}
		public virtual int GridGetColor(int bBold)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridGetColor", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GridGetColor(bBold);
		}
		public virtual void GridPutColor(int bBold, int color)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridPutColor", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.GridPutColor(bBold, color);
		}
		public virtual int GridGetType(int bBold)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridGetType", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GridGetType(bBold);
		}
		public virtual void GridPutType(int bBold, int type)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GridPutType", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.GridPutType(bBold, type);
		}
		public virtual int PolarGetOn()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PolarGetOn", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.PolarGetOn();
		}
		public virtual void PolarPutOn(int bOn)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PolarPutOn", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.PolarPutOn(bOn);
		}
		public virtual int PolarGetAbs()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PolarGetAbs", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.PolarGetAbs();
		}
		public virtual void PolarPutAbs(int bAbs)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PolarPutAbs", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.PolarPutAbs(bAbs);
		}
		public virtual double PolarGetDist()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PolarGetDist", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.PolarGetDist();
		}
		public virtual void PolarPutDist(double dist)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PolarPutDist", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.PolarPutDist(dist);
		}
		public virtual int PolarGetDistOn()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PolarGetDistOn", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.PolarGetDistOn();
		}
		public virtual void PolarPutDistOn(int bOn)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PolarPutDistOn", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.PolarPutDistOn(bOn);
		}
		public virtual double PolarGetInc()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PolarGetInc", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.PolarGetInc();
		}
		public virtual void PolarPutInc(double angle)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PolarPutInc", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.PolarPutInc(angle);
		}
		public virtual int SnapGetOn()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SnapGetOn", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.SnapGetOn();
		}
		public virtual void SnapPutOn(int bOn)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SnapPutOn", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.SnapPutOn(bOn);
		}
		public virtual int SnapGetMode()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SnapGetMode", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.SnapGetMode();
		}
		public virtual void SnapPutMode(int mode)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SnapPutMode", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.SnapPutMode(mode);
		}
		public virtual int AddLine(double x1, double y1, double z1, double x2, double y2, double z2)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddLine", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddLine(x1, y1, z1, x2, y2, z2);
		}
		public virtual int AddArc(double x, double y, double z, double radius, double startAngle, double angle)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddArc", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddArc(x, y, z, radius, startAngle, angle);
		}
		public virtual int AddEllipse(double x, double y, double z, double rh, double rv, double angle)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddEllipse", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddEllipse(x, y, z, rh, rv, angle);
		}
		public virtual int AddText(string szText, double x, double y, double z)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddText", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddText(szText, x, y, z);
		}
		public virtual int CountEntities()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CountEntities", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.CountEntities();
		}
		public virtual int GetEntityByID(int iD)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetEntityByID", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetEntityByID(iD);
		}
		public virtual int GetEntityByPtr(int ptr)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetEntityByPtr", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetEntityByPtr(ptr);
		}
		public virtual int EntityGetType(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("EntityGetType", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.EntityGetType(hEnt);
		}
		public virtual int EntityGetLayerID(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("EntityGetLayerID", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.EntityGetLayerID(hEnt);
		}
		public virtual void EntityPutLayerID(int hEnt, int iD)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("EntityPutLayerID", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.EntityPutLayerID(hEnt, iD);
		}
		public virtual void EntityErase(int hEnt, int bErase)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("EntityErase", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.EntityErase(hEnt, bErase);
		}
		public virtual void EntityExplode(int hEnt, ref int pCount, ref int pFirstID)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("EntityExplode", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.EntityExplode(hEnt, ref pCount, ref pFirstID);
		}
		public virtual void LineGetPoint1(int hEnt, ref double pX, ref double pY, ref double pZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LineGetPoint1", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.LineGetPoint1(hEnt, ref pX, ref pY, ref pZ);
		}
		public virtual void LineGetPoint2(int hEnt, ref double pX, ref double pY, ref double pZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LineGetPoint2", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.LineGetPoint2(hEnt, ref pX, ref pY, ref pZ);
		}
		public virtual int ArcGetType(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("ArcGetType", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.ArcGetType(hEnt);
		}
		public virtual double ArcGetCenterX(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("ArcGetCenterX", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.ArcGetCenterX(hEnt);
		}
		public virtual double ArcGetCenterY(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("ArcGetCenterY", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.ArcGetCenterY(hEnt);
		}
		public virtual double ArcGetCenterZ(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("ArcGetCenterZ", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.ArcGetCenterZ(hEnt);
		}
		public virtual double ArcGetRadius(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("ArcGetRadius", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.ArcGetRadius(hEnt);
		}
		public virtual double ArcGetStartAngle(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("ArcGetStartAngle", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.ArcGetStartAngle(hEnt);
		}
		public virtual double ArcGetAngle(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("ArcGetAngle", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.ArcGetAngle(hEnt);
		}
		public virtual int PlineGetNumVers(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PlineGetNumVers", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.PlineGetNumVers(hEnt);
		}
		public virtual void PlineGetVer(int hEnt, int index, ref double pX, ref double pY, ref double pZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PlineGetVer", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.PlineGetVer(hEnt, index, ref pX, ref pY, ref pZ);
		}
		public virtual void TextPutAngle(int hEnt, double angle)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TextPutAngle", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.TextPutAngle(hEnt, angle);
		}
		public virtual void TextPutHeight(int hEnt, double height)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TextPutHeight", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.TextPutHeight(hEnt, height);
		}
		public virtual void TextPutStyleID(int hEnt, int iD)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TextPutStyleID", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.TextPutStyleID(hEnt, iD);
		}
		public virtual int TextGetStyleID(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TextGetStyleID", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.TextGetStyleID(hEnt);
		}
		public virtual string TextGetText(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TextGetText", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.TextGetText(hEnt);
		}
		public virtual void TextGetPoint0(int hEnt, ref double pX, ref double pY, ref double pZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TextGetPoint0", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.TextGetPoint0(hEnt, ref pX, ref pY, ref pZ);
		}
		public virtual int TextGetLen(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TextGetLen", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.TextGetLen(hEnt);
		}
		public virtual double TextGetWidth(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TextGetWidth", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.TextGetWidth(hEnt);
		}
		public virtual double TextGetHeight(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TextGetHeight", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.TextGetHeight(hEnt);
		}
		public virtual double TextGetAngle(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TextGetAngle", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.TextGetAngle(hEnt);
		}
		public virtual double TextGetOblique(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TextGetOblique", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.TextGetOblique(hEnt);
		}
		public virtual int TextGetAlign(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TextGetAlign", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.TextGetAlign(hEnt);
		}
		public virtual int MTextGetStyleID(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("MTextGetStyleID", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.MTextGetStyleID(hEnt);
		}
		public virtual string MTextGetText(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("MTextGetText", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.MTextGetText(hEnt);
		}
		public virtual void MTextGetPoint(int hEnt, ref double pX, ref double pY, ref double pZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("MTextGetPoint", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.MTextGetPoint(hEnt, ref pX, ref pY, ref pZ);
		}
		public virtual double MTextGetAH(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("MTextGetAH", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.MTextGetAH(hEnt);
		}
		public virtual double MTextGetLineSpace(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("MTextGetLineSpace", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.MTextGetLineSpace(hEnt);
		}
		public virtual int MTextGetLen(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("MTextGetLen", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.MTextGetLen(hEnt);
		}
		public virtual double MTextGetHeight(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("MTextGetHeight", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.MTextGetHeight(hEnt);
		}
		public virtual double MTextGetAngle(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("MTextGetAngle", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.MTextGetAngle(hEnt);
		}
		public virtual int MTextGetAlign(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("MTextGetAlign", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.MTextGetAlign(hEnt);
		}
		public virtual void SelectEntity(int hEnt, int bSelect)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SelectEntity", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.SelectEntity(hEnt, bSelect);
		}
		public virtual int SelCount()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SelCount", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.SelCount();
		}
		public virtual void SelClear()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SelClear", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.SelClear();
		}
		public virtual void SelErase()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SelErase", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.SelErase();
		}
		public virtual void SelExplode()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SelExplode", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.SelExplode();
		}
		public virtual int SelGetFirstPtr()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SelGetFirstPtr", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.SelGetFirstPtr();
		}
		public virtual int SelGetNextPtr(int ptr)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SelGetNextPtr", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.SelGetNextPtr(ptr);
		}
		public virtual int AddLayer(string szName, int color, int lineType, int lineWeight)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddLayer", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddLayer(szName, color, lineType, lineWeight);
		}
		public virtual void DeleteLayer(int hLayer)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DeleteLayer", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.DeleteLayer(hLayer);
		}
		public virtual int GetFirstLayer()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetFirstLayer", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetFirstLayer();
		}
		public virtual int GetNextLayer(int hLayer)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetNextLayer", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetNextLayer(hLayer);
		}
		public virtual int GetLayerByID(int iD)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetLayerByID", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetLayerByID(iD);
		}
		public virtual int GetLayerByName(string szName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetLayerByName", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetLayerByName(szName);
		}
		public virtual int LayerGetID(int hLayer)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LayerGetID", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.LayerGetID(hLayer);
		}
		public virtual string LayerGetName(int hLayer)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LayerGetName", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.LayerGetName(hLayer);
		}
		public virtual int LayerGetLock(int hLayer)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LayerGetLock", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.LayerGetLock(hLayer);
		}
		public virtual void LayerPutLock(int hLayer, int bLock)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LayerPutLock", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.LayerPutLock(hLayer, bLock);
		}
		public virtual int LayerGetVisible(int hLayer)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LayerGetVisible", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.LayerGetVisible(hLayer);
		}
		public virtual void LayerPutVisible(int hLayer, int bVisible)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LayerPutVisible", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.LayerPutVisible(hLayer, bVisible);
		}
		public virtual int AddTStyle(string szName, string szFontName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddTStyle", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddTStyle(szName, szFontName);
		}
		public virtual int GetFirstTStyle()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetFirstTStyle", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetFirstTStyle();
		}
		public virtual int GetNextTStyle(int hTStyle)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetNextTStyle", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetNextTStyle(hTStyle);
		}
		public virtual int GetTStyleByID(int iD)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetTStyleByID", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetTStyleByID(iD);
		}
		public virtual int GetTStyleByName(string szName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetTStyleByName", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetTStyleByName(szName);
		}
		public virtual int TStyleGetID(int hTStyle)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TStyleGetID", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.TStyleGetID(hTStyle);
		}
		public virtual string TStyleGetName(int hTStyle)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TStyleGetName", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.TStyleGetName(hTStyle);
		}
		public virtual string TStyleGetFont(int hTStyle)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TStyleGetFont", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.TStyleGetFont(hTStyle);
		}
		public virtual void TStylePutFont(int hTStyle, string szFontName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TStylePutFont", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.TStylePutFont(hTStyle, szFontName);
		}
		public virtual void TStylePutHeight(int hTStyle, double height)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TStylePutHeight", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.TStylePutHeight(hTStyle, height);
		}
		public virtual double TStyleGetOblique(int hTStyle)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TStyleGetOblique", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.TStyleGetOblique(hTStyle);
		}
		public virtual void TStylePutOblique(int hTStyle, double oblique)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TStylePutOblique", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.TStylePutOblique(hTStyle, oblique);
		}
	}
}
