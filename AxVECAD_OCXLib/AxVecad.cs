/*
 * Wraps an ActiveX control in a Windows Forms AxHost so managed code can call its drawing, text,
 * image, block, linetype and command methods. Every method shown follows one pattern: check
 * whether ocx is null, throw InvalidActiveXStateException naming that method if it is, and
 * otherwise pass the arguments to the member of the same name on ocx and hand back its result.
 * These methods keep no fields or state of their own and do no validation or conversion beyond a
 * few double casts. Any rules on argument values or call order therefore rest with the control.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace AxVECAD_OCXLib
{
	public partial class AxVecad : AxHost
	{
		/// <summary>
		/// The guard runs before anything is forwarded, so a null ocx means the call never reaches
		/// the control. The exception carries the method name and ActiveXInvokeKind.MethodInvoke,
		/// so a failure shows which member was called. The method is virtual, so an override that
		/// skips base also skips this guard.
		/// </summary>
		public virtual void DisplayDelete(int hDisp)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayDelete", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.DisplayDelete(hDisp);
		}
		/// <summary>
		/// hDisp and zcamera are passed exactly as given. Zero, negative or non-finite values are
		/// not checked here and reach the control unchanged.
		/// </summary>
		public virtual void DisplaySetProjectionTop(int hDisp, double zcamera)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplaySetProjectionTop", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.DisplaySetProjectionTop(hDisp, zcamera);
		}
		public virtual void DisplayEraseLayers(int hDisp)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayEraseLayers", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.DisplayEraseLayers(hDisp);
		}
		public virtual void DisplayErasePages(int hDisp)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayErasePages", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.DisplayErasePages(hDisp);
		}
		public virtual void DisplayEraseLtypes(int hDisp)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayEraseLtypes", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.DisplayEraseLtypes(hDisp);
		}
		/// <summary>
		/// All seven ints are forwarded in the same order they arrive. The on, off, locked,
		/// printable and active flags are ints rather than bools, so the caller chooses the numeric
		/// values. The int result comes back unaltered.
		/// </summary>
		public virtual int DisplayAddLayer(int hDisp, int idLayer, int color, int bOff, int bLocked, int bPrintable, int bMakeActive)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayAddLayer", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.DisplayAddLayer(hDisp, idLayer, color, bOff, bLocked, bPrintable, bMakeActive);
		}
		/// <summary>
		/// width and height are uint, so a caller holding a negative int must cast it first, and
		/// the cast value is what gets forwarded. szName goes through as is, and a null string is
		/// not intercepted by this wrapper.
		/// </summary>
		public virtual int DisplayAddPage(int hDisp, int idPage, string szName, uint width, uint height)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayAddPage", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.DisplayAddPage(hDisp, idPage, szName, width, height);
		}
		/// <summary>
		/// The second parameter is named idLayer and is forwarded as the control's second argument.
		/// The int result is returned directly.
		/// </summary>
		public virtual int DisplaySetActivePage(int hDisp, int idLayer)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplaySetActivePage", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.DisplaySetActivePage(hDisp, idLayer);
		}
		/// <summary>
		/// lineWeight is a short, unlike the int parameters around it. A caller with an int value
		/// must narrow it before this call.
		/// </summary>
		public virtual void DisplayAddEntry(int hDisp, int hPage, int handle, int color, short lineWeight, int bSelected)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayAddEntry", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.DisplayAddEntry(hDisp, hPage, handle, color, lineWeight, bSelected);
		}
		public virtual int DisplayAddLtype(int hDisp, int idLtype, int ltData)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayAddLtype", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.DisplayAddLtype(hDisp, idLtype, ltData);
		}
		public virtual int DisplayMakeLtypeData(int hLtype)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayMakeLtypeData", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.DisplayMakeLtypeData(hLtype);
		}
		/// <summary>
		/// Each call here is independent. The wrapper keeps no buffer of vertices, so any pairing
		/// between vertex calls and DisplayAddLine is kept only inside the control.
		/// </summary>
		public virtual void DisplayVertex(int hDisp, double x, double y, double z)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayVertex", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.DisplayVertex(hDisp, x, y, z);
		}
		public virtual void DisplayAddLine(int hDisp)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayAddLine", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.DisplayAddLine(hDisp);
		}
		public virtual int DisplaySetActiveColor(int hDisp, int color)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplaySetActiveColor", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.DisplaySetActiveColor(hDisp, color);
		}
		public virtual void DisplayUpdateExtents(int hDisp)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayUpdateExtents", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.DisplayUpdateExtents(hDisp);
		}
		public virtual void DisplaySetMinCharSize(int sz)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplaySetMinCharSize", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.DisplaySetMinCharSize(sz);
		}
		/// <summary>
		/// The four doubles and the int device-context handle are forwarded without conversion.
		/// Nothing here checks that width or height are positive.
		/// </summary>
		public virtual void DisplayDrawDispList(int hDisp, int hDC, double x, double y, double width, double height)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayDrawDispList", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.DisplayDrawDispList(hDisp, hDC, x, y, width, height);
		}
		/// <summary>
		/// This method takes no hDisp, unlike most Display members, so it is not tied to a display
		/// handle in this wrapper. Its int result is passed back.
		/// </summary>
		public virtual int DisplaySetColor(int iColor, int colorRGB)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplaySetColor", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.DisplaySetColor(iColor, colorRGB);
		}
		public virtual void DisplaySetDrawDC(int hDisp, int hDC)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplaySetDrawDC", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.DisplaySetDrawDC(hDisp, hDC);
		}
		/// <summary>
		/// The underline, strikeout and italic setters take an int flag, and their getters return
		/// an int. The wrapper never maps these to bool, so a getter returns whatever number the
		/// control reports.
		/// </summary>
		public virtual void WTextPutUnderline(int hEnt, int bUnderline)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WTextPutUnderline", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.WTextPutUnderline(hEnt, bUnderline);
		}
		public virtual int WTextGetUnderline(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WTextGetUnderline", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.WTextGetUnderline(hEnt);
		}
		public virtual void WTextPutStrikeout(int hEnt, int bStrikeout)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WTextPutStrikeout", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.WTextPutStrikeout(hEnt, bStrikeout);
		}
		public virtual int WTextGetStrikeout(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WTextGetStrikeout", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.WTextGetStrikeout(hEnt);
		}
		public virtual void WTextPutItalic(int hEnt, int bItalic)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WTextPutItalic", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.WTextPutItalic(hEnt, bItalic);
		}
		public virtual int WTextGetItalic(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WTextGetItalic", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.WTextGetItalic(hEnt);
		}
		public virtual void WTextPutAlign(int hEnt, int align)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WTextPutAlign", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.WTextPutAlign(hEnt, align);
		}
		public virtual int WTextGetAlign(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WTextGetAlign", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.WTextGetAlign(hEnt);
		}
		public virtual void WTextPutHeight(int hEnt, double height)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WTextPutHeight", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.WTextPutHeight(hEnt, height);
		}
		/// <summary>
		/// The value from ocx is cast to double before it is returned. The same cast appears on
		/// every double-returning getter in the class.
		/// </summary>
		public virtual double WTextGetHeight(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WTextGetHeight", ActiveXInvokeKind.MethodInvoke);
			}
			return (double)ocx.WTextGetHeight(hEnt);
		}
		public virtual void WTextPutAngle(int hEnt, double angle)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WTextPutAngle", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.WTextPutAngle(hEnt, angle);
		}
		public virtual double WTextGetAngle(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WTextGetAngle", ActiveXInvokeKind.MethodInvoke);
			}
			return (double)ocx.WTextGetAngle(hEnt);
		}
		/// <summary>
		/// szText is forwarded as given. An empty or null string is not filtered here.
		/// </summary>
		public virtual void WTextPutText(int hEnt, string szText)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("WTextPutText", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.WTextPutText(hEnt, szText);
		}
		/// <summary>
		/// AddXLine and AddRay have identical signatures: a point plus a direction as six doubles,
		/// returning an int. Only the invoked member and the name in the exception differ between
		/// them.
		/// </summary>
		public virtual int AddXLine(double x, double y, double z, double dX, double dY, double dZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddXLine", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddXLine(x, y, z, dX, dY, dZ);
		}
		public virtual int AddRay(double x, double y, double z, double dX, double dY, double dZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddRay", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddRay(x, y, z, dX, dY, dZ);
		}
		/// <summary>
		/// This getter returns bool straight from the control. The text getters above return int
		/// flags instead, so callers must handle the two styles differently.
		/// </summary>
		public virtual bool LineIsRay(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LineIsRay", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.LineIsRay(hEnt);
		}
		public virtual bool LineIsX(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LineIsX", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.LineIsX(hEnt);
		}
		public virtual void EntityToTop(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("EntityToTop", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.EntityToTop(hEnt);
		}
		public virtual void EntityToBottom(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("EntityToBottom", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.EntityToBottom(hEnt);
		}
		public virtual void EntitySwap(int hEnt1, int hEnt2)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("EntitySwap", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.EntitySwap(hEnt1, hEnt2);
		}
		/// <summary>
		/// The flag goes in as an int, but ImageGetTransparent below returns bool. The write and
		/// the read of this property therefore use different types.
		/// </summary>
		public virtual void ImagePutTransparent(int hEnt, int bTransp)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("ImagePutTransparent", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.ImagePutTransparent(hEnt, bTransp);
		}
		public virtual bool ImageGetTransparent(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("ImageGetTransparent", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.ImageGetTransparent(hEnt);
		}
		public virtual void ImagePutTColor(int hEnt, int colorRGB)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("ImagePutTColor", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.ImagePutTColor(hEnt, colorRGB);
		}
		public virtual int ImageGetTColor(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("ImageGetTColor", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.ImageGetTColor(hEnt);
		}
		/// <summary>
		/// Both strings are sent in one call. EntityGetParkName and EntityGetWayName each read back
		/// one of them separately.
		/// </summary>
		public virtual void EntityPutParkData(int hEnt, string szPark, string szWay)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("EntityPutParkData", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.EntityPutParkData(hEnt, szPark, szWay);
		}
		public virtual string EntityGetParkName(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("EntityGetParkName", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.EntityGetParkName(hEnt);
		}
		public virtual string EntityGetWayName(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("EntityGetWayName", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.EntityGetWayName(hEnt);
		}
		/// <summary>
		/// pbShowOnStartup and pTipIndex are passed by reference, so whatever the control writes to
		/// them shows up in the caller's variables after the call. Because they are ref parameters,
		/// the caller must assign them before calling. If the guard throws, they keep their prior
		/// values.
		/// </summary>
		public virtual void TipOfTheDay(int hWnd, string szFileName, ref int pbShowOnStartup, ref int pTipIndex)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("TipOfTheDay", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.TipOfTheDay(hWnd, szFileName, ref pbShowOnStartup, ref pTipIndex);
		}
		public virtual int AddLinetypeF(string szName, string szFileName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddLinetypeF", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddLinetypeF(szName, szFileName);
		}
		/// <summary>
		/// data is ref even for this set call, so the caller must pass an assignable variable, not
		/// a literal. Any value the control writes back to data is visible to the caller.
		/// </summary>
		public virtual void SetCmdParam(int command, ref int data)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SetCmdParam", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.SetCmdParam(command, ref data);
		}
		/// <summary>
		/// The result arrives through the ref parameter data, not through a return value. data must
		/// hold some value before the call.
		/// </summary>
		public virtual void GetCmdParam(int command, ref int data)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetCmdParam", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.GetCmdParam(command, ref data);
		}
		/// <summary>
		/// The bool from the control is returned unchanged. The wrapper does not turn a false
		/// result into an exception.
		/// </summary>
		public virtual bool PageCopy(int hPage, int hDestDwg, int hDestPage)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PageCopy", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.PageCopy(hPage, hDestDwg, hDestPage);
		}
		public virtual bool PageSave(int hPage, string szFileName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PageSave", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.PageSave(hPage, szFileName);
		}
		/// <summary>
		/// The int result of adding the text is returned directly. It is the caller's only
		/// reference to the new item from this call.
		/// </summary>
		public virtual int AddWText(string szText, double x, double y, double z)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddWText", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddWText(szText, x, y, z);
		}
		public virtual double LeaderGetTextH(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LeaderGetTextH", ActiveXInvokeKind.MethodInvoke);
			}
			return (double)ocx.LeaderGetTextH(hEnt);
		}
		public virtual void LeaderPutTextH(int hEnt, double height)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LeaderPutTextH", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.LeaderPutTextH(hEnt, height);
		}
		public virtual double LeaderGetArrSize(int hEnt)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LeaderGetArrSize", ActiveXInvokeKind.MethodInvoke);
			}
			return (double)ocx.LeaderGetArrSize(hEnt);
		}
		public virtual void LeaderPutArrSize(int hEnt, double size)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LeaderPutArrSize", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.LeaderPutArrSize(hEnt, size);
		}
		/// <summary>
		/// This method has no arguments but still runs the same null guard as every other method.
		/// </summary>
		public virtual void AboutBox()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AboutBox", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.AboutBox();
		}
		public virtual void PlugInsDlg()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("PlugInsDlg", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.PlugInsDlg();
		}
		/// <summary>
		/// The return is cast to double like the other getters. The method takes no handle and so
		/// reads a value that is not tied to any entity argument.
		/// </summary>
		public virtual double GetLinetypeScale()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetLinetypeScale", ActiveXInvokeKind.MethodInvoke);
			}
			return (double)ocx.GetLinetypeScale();
		}
		public virtual double LinetypeGetPatternLength(int hLtype)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LinetypeGetPatternLength", ActiveXInvokeKind.MethodInvoke);
			}
			return (double)ocx.LinetypeGetPatternLength(hLtype);
		}
		public virtual double LinetypeGetLinesLength(int hLtype)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LinetypeGetLinesLength", ActiveXInvokeKind.MethodInvoke);
			}
			return (double)ocx.LinetypeGetLinesLength(hLtype);
		}
		/// <summary>
		/// The result is an int rather than a bool, so callers should not assume it is only 0 or 1.
		/// </summary>
		public virtual int LinetypeIsEmpty(int hLtype)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("LinetypeIsEmpty", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.LinetypeIsEmpty(hLtype);
		}
		/// <summary>
		/// The int produced by the control is returned as is. The wrapper neither stores it nor
		/// tracks whether it is later passed to DisplayDelete.
		/// </summary>
		public virtual int DisplayCreate()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("DisplayCreate", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.DisplayCreate();
		}
		public virtual int AddBlockFromDrw(int hFromDwg, string szBlockName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddBlockFromDrw", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddBlockFromDrw(hFromDwg, szBlockName);
		}
		public virtual int AddBlockFile(string szFileName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddBlockFile", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddBlockFile(szFileName);
		}
		public virtual int AddBlockXref(string szFileName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddBlockXref", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddBlockXref(szFileName);
		}
		/// <summary>
		/// BlockIsXref and the Xref members that follow take the same int hBlock. No check here
		/// ties that value to a block obtained through AddBlockXref.
		/// </summary>
		public virtual bool BlockIsXref(int hBlock)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("BlockIsXref", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.BlockIsXref(hBlock);
		}
		public virtual string XrefGetPath(int hBlock)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("XrefGetPath", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.XrefGetPath(hBlock);
		}
		public virtual bool XrefPutPath(int hBlock, string szPathName)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("XrefPutPath", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.XrefPutPath(hBlock, szPathName);
		}
		public virtual bool XrefReload(int hBlock)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("XrefReload", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.XrefReload(hBlock);
		}
		public virtual int XrefGetStatus(int hBlock)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("XrefGetStatus", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.XrefGetStatus(hBlock);
		}
		public virtual int CmdUserSelect()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CmdUserSelect", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.CmdUserSelect();
		}
		public virtual void CmdPrompt(string szText, string szDefaultValue)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CmdPrompt", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.CmdPrompt(szText, szDefaultValue);
		}
		/// <summary>
		/// Each Cmd method forwards straight to the control. Any sequence among CmdUserInput,
		/// CmdGetInputPoint and CmdGetInputStr is enforced, if at all, only by the control.
		/// </summary>
		public virtual int CmdUserGetEntity()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CmdUserGetEntity", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.CmdUserGetEntity();
		}
		public virtual int CmdUserInput()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CmdUserInput", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.CmdUserInput();
		}
		/// <summary>
		/// All three coordinates come back through ref parameters. The caller must initialise them,
		/// and after the call they hold what the control wrote.
		/// </summary>
		public virtual void CmdGetInputPoint(ref double pX, ref double pY, ref double pZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CmdGetInputPoint", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.CmdGetInputPoint(ref pX, ref pY, ref pZ);
		}
		public virtual string CmdGetInputStr()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CmdGetInputStr", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.CmdGetInputStr();
		}
		/// <summary>
		/// Success is reported by the bool. pX, pY and pZ are written as the control chooses, so on
		/// a false result their contents depend only on the control. If the guard throws, they keep
		/// the caller's values.
		/// </summary>
		public virtual bool CmdStrToPoint(string szValue, ref double pX, ref double pY, ref double pZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CmdStrToPoint", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.CmdStrToPoint(szValue, ref pX, ref pY, ref pZ);
		}
		public virtual void CmdSetBasePoint(double x, double y, double z)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CmdSetBasePoint", ActiveXInvokeKind.MethodInvoke);
			}
			ocx.CmdSetBasePoint(x, y, z);
		}
		public virtual bool CmdAddPoint(double x, double y, double z)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CmdAddPoint", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.CmdAddPoint(x, y, z);
		}
		/// <summary>
		/// iPoint is forwarded with no bounds check against CmdCountPoints. The bool result
		/// together with the ref coordinates is the only signal of whether the index was accepted.
		/// </summary>
		public virtual bool CmdGetPoint(int iPoint, ref double pX, ref double pY, ref double pZ)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CmdGetPoint", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.CmdGetPoint(iPoint, ref pX, ref pY, ref pZ);
		}
		public virtual int CmdCountPoints()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("CmdCountPoints", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.CmdCountPoints();
		}
		/// <summary>
		/// The cursor handle and both function values are plain ints passed through unchanged. The
		/// wrapper does not check whether iD, szCmdName or szCmdAlias are already registered.
		/// </summary>
		public virtual bool AddCommand(int iD, string szCmdName, string szCmdAlias, int hCursor, int pFunc1, int pFunc2)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("AddCommand", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.AddCommand(iD, szCmdName, szCmdAlias, hCursor, pFunc1, pFunc2);
		}
		public virtual int GetCurBlock()
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("GetCurBlock", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.GetCurBlock();
		}
		/// <summary>
		/// The int from the control is returned unchanged. The wrapper does not remember the
		/// previous block, so GetCurBlock is the only way to read it back.
		/// </summary>
		public virtual int SetCurBlock(int hBlock)
		{
			if (ocx == null)
			{
				throw new InvalidActiveXStateException("SetCurBlock", ActiveXInvokeKind.MethodInvoke);
			}
			return ocx.SetCurBlock(hBlock);
		}
	}
}
