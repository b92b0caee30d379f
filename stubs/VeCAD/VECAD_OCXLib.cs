// Stand-in for the VeCAD ActiveX control's COM object: the type library VECAD_OCXLib behind 001's AxVecad
// wrapper (the interface _DVecad the wrapper forwards to, and the control object itself). The control is a CAD
// system and is not rebuilt. There is no COM under Mono, so the wrapper attaches this plain stand-in in place of
// the ActiveX instance (AxVECAD_OCXLib/AxVecadHost.cs). It keeps the drawing the program builds and reads
// back: entities (lines, arcs, circles, ellipses, polylines, text), layers, text styles, the selection and the
// settings the program stores and reads, and it saves and opens that drawing in a file of its own. It draws
// nothing, shows no dialogs, runs no interactive commands and raises no events. Registration, the control's
// licence call, is refused.
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace VECAD_OCXLib
{
    /// <summary>The control's dispatch interface, as the wrapper calls it.</summary>
    public interface _DVecad
    {
        void DisplayDelete(int hDisp);
        void DisplaySetProjectionTop(int hDisp, double zcamera);
        void DisplayEraseLayers(int hDisp);
        void DisplayErasePages(int hDisp);
        void DisplayEraseLtypes(int hDisp);
        int DisplayAddLayer(int hDisp, int idLayer, int color, int bOff, int bLocked, int bPrintable, int bMakeActive);
        int DisplayAddPage(int hDisp, int idPage, string szName, uint width, uint height);
        int DisplaySetActivePage(int hDisp, int idLayer);
        void DisplayAddEntry(int hDisp, int hPage, int handle, int color, short lineWeight, int bSelected);
        int DisplayAddLtype(int hDisp, int idLtype, int ltData);
        int DisplayMakeLtypeData(int hLtype);
        void DisplayVertex(int hDisp, double x, double y, double z);
        void DisplayAddLine(int hDisp);
        int DisplaySetActiveColor(int hDisp, int color);
        void DisplayUpdateExtents(int hDisp);
        void DisplaySetMinCharSize(int sz);
        void DisplayDrawDispList(int hDisp, int hDC, double x, double y, double width, double height);
        int DisplaySetColor(int iColor, int colorRGB);
        void DisplaySetDrawDC(int hDisp, int hDC);
        void WTextPutUnderline(int hEnt, int bUnderline);
        int WTextGetUnderline(int hEnt);
        void WTextPutStrikeout(int hEnt, int bStrikeout);
        int WTextGetStrikeout(int hEnt);
        void WTextPutItalic(int hEnt, int bItalic);
        int WTextGetItalic(int hEnt);
        void WTextPutAlign(int hEnt, int align);
        int WTextGetAlign(int hEnt);
        void WTextPutHeight(int hEnt, double height);
        double WTextGetHeight(int hEnt);
        void WTextPutAngle(int hEnt, double angle);
        double WTextGetAngle(int hEnt);
        void WTextPutText(int hEnt, string szText);
        int AddXLine(double x, double y, double z, double dX, double dY, double dZ);
        int AddRay(double x, double y, double z, double dX, double dY, double dZ);
        bool LineIsRay(int hEnt);
        bool LineIsX(int hEnt);
        void EntityToTop(int hEnt);
        void EntityToBottom(int hEnt);
        void EntitySwap(int hEnt1, int hEnt2);
        void ImagePutTransparent(int hEnt, int bTransp);
        bool ImageGetTransparent(int hEnt);
        void ImagePutTColor(int hEnt, int colorRGB);
        int ImageGetTColor(int hEnt);
        void EntityPutParkData(int hEnt, string szPark, string szWay);
        string EntityGetParkName(int hEnt);
        string EntityGetWayName(int hEnt);
        void TipOfTheDay(int hWnd, string szFileName, ref int pbShowOnStartup, ref int pTipIndex);
        int AddLinetypeF(string szName, string szFileName);
        void SetCmdParam(int command, ref int data);
        void GetCmdParam(int command, ref int data);
        bool PageCopy(int hPage, int hDestDwg, int hDestPage);
        bool PageSave(int hPage, string szFileName);
        int AddWText(string szText, double x, double y, double z);
        double LeaderGetTextH(int hEnt);
        void LeaderPutTextH(int hEnt, double height);
        double LeaderGetArrSize(int hEnt);
        void LeaderPutArrSize(int hEnt, double size);
        void AboutBox();
        void PlugInsDlg();
        double GetLinetypeScale();
        double LinetypeGetPatternLength(int hLtype);
        double LinetypeGetLinesLength(int hLtype);
        int LinetypeIsEmpty(int hLtype);
        int DisplayCreate();
        int AddBlockFromDrw(int hFromDwg, string szBlockName);
        int AddBlockFile(string szFileName);
        int AddBlockXref(string szFileName);
        bool BlockIsXref(int hBlock);
        string XrefGetPath(int hBlock);
        bool XrefPutPath(int hBlock, string szPathName);
        bool XrefReload(int hBlock);
        int XrefGetStatus(int hBlock);
        int CmdUserSelect();
        void CmdPrompt(string szText, string szDefaultValue);
        int CmdUserGetEntity();
        int CmdUserInput();
        void CmdGetInputPoint(ref double pX, ref double pY, ref double pZ);
        string CmdGetInputStr();
        bool CmdStrToPoint(string szValue, ref double pX, ref double pY, ref double pZ);
        void CmdSetBasePoint(double x, double y, double z);
        bool CmdAddPoint(double x, double y, double z);
        bool CmdGetPoint(int iPoint, ref double pX, ref double pY, ref double pZ);
        int CmdCountPoints();
        bool AddCommand(int iD, string szCmdName, string szCmdAlias, int hCursor, int pFunc1, int pFunc2);
        int GetCurBlock();
        int SetCurBlock(int hBlock);
        string WTextGetText(int hEnt);
        uint WTextGetLen(int hEnt);
        void WTextPutPoint(int hEnt, double x, double y, double z);
        void WTextGetPoint(int hEnt, ref double pX, ref double pY, ref double pZ);
        void WTextPutStyleID(int hEnt, uint iD);
        int WTextGetStyleID(int hEnt);
        int AddWText2(int hDwg, string szText, double x, double y, double z, int align, double h, double rotAngle, int bItalic, int bUnderline, int bStrikeout);
        bool SaveTTF2VCF(string szFontName, bool bBold, bool bItalic, bool bUnderline, string szFileName);
        void TStylePutTTFName(int hTStyle, string tTFName);
        int TStyleGetBold(int hTStyle);
        void TStylePutBold(int hTStyle, int bBold);
        int TStyleGetItalic(int hTStyle);
        void TStylePutItalic(int hTStyle, int bItalic);
        int TStyleGetUnderline(int hTStyle);
        void TStylePutUnderline(int hTStyle, int bUnderline);
        void MenuDestroy(int menuId);
        int GetParamDouble(int param);
        int SetParamDouble(int param, int value);
        int Registration(int regCode);
        void AccelSetDefault();
        int SetParam(int param, int value);
        int GetParam(int param);
        void Execute(int command);
        int FileNew();
        int FileOpen(string szFileName);
        int FileSave();
        int FileSaveAs(string szFileName);
        string GetFileName();
        string GetShortFileName();
        void PrintSetup();
        int ProfileLoad(string szProfileName);
        int ProfileSave(string szProfileName);
        void RecentAdd(string szFileName);
        int RecentDialog(int hWndParent, ref int pIndex);
        string RecentGetFileName();
        void FontsList();
        void TTF2VCF();
        void SHX2VCF();
        void Purge(int mode);
        void WndRedraw();
        void WndSetFocus();
        int CboxCreate(int controlResourceID, int parentHandle, int xPos, int yPos, int width, int height, int items);
        int CWCreate(int hWndParent, int x, int y, int w, int h);
        void CWResize(int x, int y, int w, int h);
        void CWDelete();
        void CWPutText(string szText);
        int NavCreate(int hWndParent, int x, int y, int w, int h, int style);
        int NavGetParam(int param);
        int MagGetShow();
        void MagPutShow(int bShow);
        int GridGetShow();
        void GridPutShow(int bShow);
        int GridGetSnap();
        void GridPutSnap(int bSnap);
        int GridGetLevel();
        void GridPutLevel(int level);
        void GridGetSize(ref double pDX, ref double pDY, ref double pDZ);
        void GridPutSize(double dX, double dY, double dZ);
        void GridGetBoldStep(ref int pStepX, ref int pStepY, ref int pStepZ);
        void GridPutBoldStep(int stepX, int stepY, int stepZ);
        int GridGetColor(int bBold);
        void GridPutColor(int bBold, int color);
        int GridGetType(int bBold);
        void GridPutType(int bBold, int type);
        int PolarGetOn();
        void PolarPutOn(int bOn);
        int PolarGetAbs();
        void PolarPutAbs(int bAbs);
        double PolarGetDist();
        void PolarPutDist(double dist);
        int PolarGetDistOn();
        void PolarPutDistOn(int bOn);
        double PolarGetInc();
        void PolarPutInc(double angle);
        int SnapGetOn();
        void SnapPutOn(int bOn);
        int SnapGetMode();
        void SnapPutMode(int mode);
        int AddLine(double x1, double y1, double z1, double x2, double y2, double z2);
        int AddArc(double x, double y, double z, double radius, double startAngle, double angle);
        int AddEllipse(double x, double y, double z, double rh, double rv, double angle);
        int AddText(string szText, double x, double y, double z);
        int CountEntities();
        int GetEntityByID(int iD);
        int GetEntityByPtr(int ptr);
        int EntityGetType(int hEnt);
        int EntityGetLayerID(int hEnt);
        void EntityPutLayerID(int hEnt, int iD);
        void EntityErase(int hEnt, int bErase);
        void EntityExplode(int hEnt, ref int pCount, ref int pFirstID);
        void LineGetPoint1(int hEnt, ref double pX, ref double pY, ref double pZ);
        void LineGetPoint2(int hEnt, ref double pX, ref double pY, ref double pZ);
        int ArcGetType(int hEnt);
        double ArcGetCenterX(int hEnt);
        double ArcGetCenterY(int hEnt);
        double ArcGetCenterZ(int hEnt);
        double ArcGetRadius(int hEnt);
        double ArcGetStartAngle(int hEnt);
        double ArcGetAngle(int hEnt);
        int PlineGetNumVers(int hEnt);
        void PlineGetVer(int hEnt, int index, ref double pX, ref double pY, ref double pZ);
        void TextPutAngle(int hEnt, double angle);
        void TextPutHeight(int hEnt, double height);
        void TextPutStyleID(int hEnt, int iD);
        int TextGetStyleID(int hEnt);
        string TextGetText(int hEnt);
        void TextGetPoint0(int hEnt, ref double pX, ref double pY, ref double pZ);
        int TextGetLen(int hEnt);
        double TextGetWidth(int hEnt);
        double TextGetHeight(int hEnt);
        double TextGetAngle(int hEnt);
        double TextGetOblique(int hEnt);
        int TextGetAlign(int hEnt);
        int MTextGetStyleID(int hEnt);
        string MTextGetText(int hEnt);
        void MTextGetPoint(int hEnt, ref double pX, ref double pY, ref double pZ);
        double MTextGetAH(int hEnt);
        double MTextGetLineSpace(int hEnt);
        int MTextGetLen(int hEnt);
        double MTextGetHeight(int hEnt);
        double MTextGetAngle(int hEnt);
        int MTextGetAlign(int hEnt);
        void SelectEntity(int hEnt, int bSelect);
        int SelCount();
        void SelClear();
        void SelErase();
        void SelExplode();
        int SelGetFirstPtr();
        int SelGetNextPtr(int ptr);
        int AddLayer(string szName, int color, int lineType, int lineWeight);
        void DeleteLayer(int hLayer);
        int GetFirstLayer();
        int GetNextLayer(int hLayer);
        int GetLayerByID(int iD);
        int GetLayerByName(string szName);
        int LayerGetID(int hLayer);
        string LayerGetName(int hLayer);
        int LayerGetLock(int hLayer);
        void LayerPutLock(int hLayer, int bLock);
        int LayerGetVisible(int hLayer);
        void LayerPutVisible(int hLayer, int bVisible);
        int AddTStyle(string szName, string szFontName);
        int GetFirstTStyle();
        int GetNextTStyle(int hTStyle);
        int GetTStyleByID(int iD);
        int GetTStyleByName(string szName);
        int TStyleGetID(int hTStyle);
        string TStyleGetName(int hTStyle);
        string TStyleGetFont(int hTStyle);
        void TStylePutFont(int hTStyle, string szFontName);
        void TStylePutHeight(int hTStyle, double height);
        double TStyleGetOblique(int hTStyle);
        void TStylePutOblique(int hTStyle, double oblique);
    }

    /// <summary>The control object: keeps the drawing in memory.</summary>
    public class VecadClass : _DVecad
    {
        private const int EntPolyline = 3, EntArc = 4, EntLine = 2, EntText = 5;
        private const int ArcCircle = 1, ArcArc = 2, ArcEllipse = 3;

        private class Entity
        {
            public int Handle, ID, Type, ArcType, LayerID, StyleID, Align;
            public bool Deleted, Selected;
            public double[] P = new double[6];
            public List<double[]> Vers = new List<double[]>();
            public string Text = "";
            public double Angle, Height, Oblique, Width = 1.0, LineSpace, AH;
        }

        private class Layer
        {
            public int Handle, ID, Color, LineType, LineWeight;
            public string Name;
            public bool Locked, Visible = true, Deleted;
        }

        private class TStyle
        {
            public int Handle, ID, Bold, Italic, Underline;
            public string Name, Font, TTFName = "";
            public double Height, Oblique;
        }

        // Profiles saved by name, for the life of the process.
        private static readonly Dictionary<string, Dictionary<int, int>> profiles = new Dictionary<string, Dictionary<int, int>>();

        private readonly List<Entity> entities = new List<Entity>();
        private readonly List<Layer> layers = new List<Layer>();
        private readonly List<TStyle> tstyles = new List<TStyle>();
        private readonly Dictionary<int, int> parameters = new Dictionary<int, int>();
        private readonly List<string> recent = new List<string>();
        private int nextHandle = 1000, nextEntityID, nextLayerID, nextTStyleID;
        private int currentLayerID, currentTStyleID;
        private string fileName = "";

        private int gridShow, gridSnap, gridLevel, snapOn, snapMode, polarOn, polarAbs, polarDistOn, magShow;
        private double gridDX = 10, gridDY = 10, gridDZ = 10, polarDist, polarInc;
        private int[] gridBoldStep = { 10, 10, 10 };
        private readonly int[] gridColor = new int[2], gridType = new int[2];
        private readonly int[] navParams = new int[5];
        private string commandText = "";

        public VecadClass()
        {
            FileNew();
        }

        private static NotSupportedException Unsupported(string name)
        {
            return new NotSupportedException(name + " is not kept by the VeCAD stand-in.");
        }

        // ---------------------------------------------------------------- licence, settings, files

        /// <summary>The control's licence registration: the stand-in accepts no code.</summary>
        public int Registration(int regCode)
        {
            return 0;
        }

        public void AccelSetDefault() { }

        public int SetParam(int param, int value)
        {
            int old = GetParam(param);
            parameters[param] = value;
            return old;
        }

        public int GetParam(int param)
        {
            int value;
            return parameters.TryGetValue(param, out value) ? value : 0;
        }

        /// <summary>Runs a command of the control: they are all interactive, and the stand-in has no view to run them in.</summary>
        public void Execute(int command) { }

        public int FileNew()
        {
            entities.Clear();
            layers.Clear();
            tstyles.Clear();
            nextEntityID = nextLayerID = nextTStyleID = 1;
            currentTStyleID = 0;
            fileName = "";
            AddLayer("0", 7, 0, -3);
            return 1;
        }

        /// <summary>Opens a drawing saved by the stand-in; a null name would open the control's file dialog, which it has not.</summary>
        public int FileOpen(string szFileName)
        {
            if (string.IsNullOrEmpty(szFileName) || !File.Exists(szFileName))
                return 0;
            XElement root;
            try
            {
                root = XDocument.Load(szFileName).Root;
            }
            catch (System.Xml.XmlException)
            {
                return 0;
            }
            if (root == null || root.Name != "VeCAD")
                return 0;
            entities.Clear();
            layers.Clear();
            tstyles.Clear();
            foreach (XElement x in root.Elements("Layer"))
                layers.Add(new Layer { Handle = nextHandle++, ID = Int(x, "ID"), Name = (string)x.Attribute("Name"), Color = Int(x, "Color"), LineType = Int(x, "LineType"), LineWeight = Int(x, "LineWeight"), Locked = Int(x, "Locked") != 0, Visible = Int(x, "Visible") != 0 });
            foreach (XElement x in root.Elements("TStyle"))
                tstyles.Add(new TStyle { Handle = nextHandle++, ID = Int(x, "ID"), Name = (string)x.Attribute("Name"), Font = (string)x.Attribute("Font"), TTFName = (string)x.Attribute("TTFName"), Height = Dbl(x, "Height"), Oblique = Dbl(x, "Oblique"), Bold = Int(x, "Bold"), Italic = Int(x, "Italic"), Underline = Int(x, "Underline") });
            foreach (XElement x in root.Elements("Entity"))
            {
                Entity e = new Entity { Handle = nextHandle++, ID = Int(x, "ID"), Type = Int(x, "Type"), ArcType = Int(x, "ArcType"), LayerID = Int(x, "Layer"), StyleID = Int(x, "Style"), Align = Int(x, "Align"), Text = (string)x.Attribute("Text"), Angle = Dbl(x, "Angle"), Height = Dbl(x, "Height"), Oblique = Dbl(x, "Oblique"), Width = Dbl(x, "Width"), LineSpace = Dbl(x, "LineSpace"), AH = Dbl(x, "AH") };
                Array.Copy(Numbers((string)x.Attribute("P")), e.P, 6);
                foreach (XElement v in x.Elements("V"))
                    e.Vers.Add(Numbers(v.Value));
                entities.Add(e);
            }
            nextEntityID = entities.Select(e => e.ID).DefaultIfEmpty(0).Max() + 1;
            nextLayerID = layers.Select(l => l.ID).DefaultIfEmpty(0).Max() + 1;
            nextTStyleID = tstyles.Select(t => t.ID).DefaultIfEmpty(0).Max() + 1;
            currentLayerID = Int(root, "Layer");
            currentTStyleID = Int(root, "TStyle");
            fileName = szFileName;
            return 1;
        }

        public int FileSave()
        {
            return fileName.Length > 0 ? FileSaveAs(fileName) : 0;
        }

        /// <summary>Saves the drawing, deleted entities and layers left out; a null name would open the control's file dialog.</summary>
        public int FileSaveAs(string szFileName)
        {
            if (string.IsNullOrEmpty(szFileName))
                return 0;
            XElement root = new XElement("VeCAD", new XAttribute("Layer", currentLayerID), new XAttribute("TStyle", currentTStyleID));
            foreach (Layer l in layers.Where(l => !l.Deleted))
                root.Add(new XElement("Layer", new XAttribute("ID", l.ID), new XAttribute("Name", l.Name), new XAttribute("Color", l.Color), new XAttribute("LineType", l.LineType), new XAttribute("LineWeight", l.LineWeight), new XAttribute("Locked", l.Locked ? 1 : 0), new XAttribute("Visible", l.Visible ? 1 : 0)));
            foreach (TStyle t in tstyles)
                root.Add(new XElement("TStyle", new XAttribute("ID", t.ID), new XAttribute("Name", t.Name), new XAttribute("Font", t.Font ?? ""), new XAttribute("TTFName", t.TTFName ?? ""), new XAttribute("Height", Text(t.Height)), new XAttribute("Oblique", Text(t.Oblique)), new XAttribute("Bold", t.Bold), new XAttribute("Italic", t.Italic), new XAttribute("Underline", t.Underline)));
            foreach (Entity e in entities.Where(e => !e.Deleted))
                root.Add(new XElement("Entity", new XAttribute("ID", e.ID), new XAttribute("Type", e.Type), new XAttribute("ArcType", e.ArcType), new XAttribute("Layer", e.LayerID), new XAttribute("Style", e.StyleID), new XAttribute("Align", e.Align), new XAttribute("Text", e.Text ?? ""), new XAttribute("Angle", Text(e.Angle)), new XAttribute("Height", Text(e.Height)), new XAttribute("Oblique", Text(e.Oblique)), new XAttribute("Width", Text(e.Width)), new XAttribute("LineSpace", Text(e.LineSpace)), new XAttribute("AH", Text(e.AH)), new XAttribute("P", string.Join(" ", e.P.Select(Text))),
                    e.Vers.Select(v => new XElement("V", string.Join(" ", v.Select(Text))))));
            try
            {
                new XDocument(root).Save(szFileName);
            }
            catch (IOException)
            {
                return 0;
            }
            catch (UnauthorizedAccessException)
            {
                return 0;
            }
            fileName = szFileName;
            return 1;
        }

        public string GetFileName() { return fileName; }

        public string GetShortFileName() { return Path.GetFileName(fileName); }

        public int ProfileLoad(string szProfileName)
        {
            Dictionary<int, int> saved;
            if (!profiles.TryGetValue(szProfileName, out saved))
                return 0;
            foreach (KeyValuePair<int, int> p in saved)
                parameters[p.Key] = p.Value;
            return 1;
        }

        public int ProfileSave(string szProfileName)
        {
            profiles[szProfileName] = new Dictionary<int, int>(parameters);
            return 1;
        }

        public void RecentAdd(string szFileName)
        {
            recent.Remove(szFileName);
            recent.Insert(0, szFileName);
        }

        /// <summary>The recent-files dialog: the stand-in shows none, so nothing is chosen.</summary>
        public int RecentDialog(int hWndParent, ref int pIndex) { return 0; }

        public string RecentGetFileName() { return ""; }

        // The control's own dialogs and windows: the stand-in has none to show.
        public void PrintSetup() { }
        public void FontsList() { }
        public void TTF2VCF() { }
        public void SHX2VCF() { }
        public void PlugInsDlg() { }
        public void TipOfTheDay(int hWnd, string szFileName, ref int pbShowOnStartup, ref int pTipIndex) { }
        public void WndRedraw() { }
        public void WndSetFocus() { }
        public int CboxCreate(int controlResourceID, int parentHandle, int xPos, int yPos, int width, int height, int items) { return nextHandle++; }
        public int CWCreate(int hWndParent, int x, int y, int w, int h) { return nextHandle++; }
        public void CWResize(int x, int y, int w, int h) { }
        public void CWDelete() { commandText = ""; }
        public void CWPutText(string szText) { commandText = szText; }

        public int NavCreate(int hWndParent, int x, int y, int w, int h, int style)
        {
            navParams[0] = x;
            navParams[1] = y;
            navParams[2] = w;
            navParams[3] = h;
            navParams[4] = 1;
            return nextHandle++;
        }

        public int NavGetParam(int param) { return param >= 0 && param < navParams.Length ? navParams[param] : 0; }
        public int MagGetShow() { return magShow; }
        public void MagPutShow(int bShow) { magShow = bShow; }

        // ---------------------------------------------------------------- grid, polar tracking, snaps

        public int GridGetShow() { return gridShow; }
        public void GridPutShow(int bShow) { gridShow = bShow; }
        public int GridGetSnap() { return gridSnap; }
        public void GridPutSnap(int bSnap) { gridSnap = bSnap; }
        public int GridGetLevel() { return gridLevel; }
        public void GridPutLevel(int level) { gridLevel = level; }
        public void GridGetSize(ref double pDX, ref double pDY, ref double pDZ) { pDX = gridDX; pDY = gridDY; pDZ = gridDZ; }
        public void GridPutSize(double dX, double dY, double dZ) { gridDX = dX; gridDY = dY; gridDZ = dZ; }
        public void GridGetBoldStep(ref int pStepX, ref int pStepY, ref int pStepZ) { pStepX = gridBoldStep[0]; pStepY = gridBoldStep[1]; pStepZ = gridBoldStep[2]; }
        public void GridPutBoldStep(int stepX, int stepY, int stepZ) { gridBoldStep = new[] { stepX, stepY, stepZ }; }
        public int GridGetColor(int bBold) { return gridColor[bBold != 0 ? 1 : 0]; }
        public void GridPutColor(int bBold, int color) { gridColor[bBold != 0 ? 1 : 0] = color; }
        public int GridGetType(int bBold) { return gridType[bBold != 0 ? 1 : 0]; }
        public void GridPutType(int bBold, int type) { gridType[bBold != 0 ? 1 : 0] = type; }
        public int PolarGetOn() { return polarOn; }
        public void PolarPutOn(int bOn) { polarOn = bOn; }
        public int PolarGetAbs() { return polarAbs; }
        public void PolarPutAbs(int bAbs) { polarAbs = bAbs; }
        public double PolarGetDist() { return polarDist; }
        public void PolarPutDist(double dist) { polarDist = dist; }
        public int PolarGetDistOn() { return polarDistOn; }
        public void PolarPutDistOn(int bOn) { polarDistOn = bOn; }
        public double PolarGetInc() { return polarInc; }
        public void PolarPutInc(double angle) { polarInc = angle; }
        public int SnapGetOn() { return snapOn; }
        public void SnapPutOn(int bOn) { snapOn = bOn; }
        public int SnapGetMode() { return snapMode; }
        public void SnapPutMode(int mode) { snapMode = mode; }

        // ---------------------------------------------------------------- entities

        private Entity Add(int type, int arcType, params double[] p)
        {
            Entity e = new Entity { Handle = nextHandle++, ID = nextEntityID++, Type = type, ArcType = arcType, LayerID = currentLayerID, StyleID = currentTStyleID };
            Array.Copy(p, e.P, Math.Min(p.Length, e.P.Length));
            entities.Add(e);
            return e;
        }

        private Entity Ent(int hEnt)
        {
            Entity e = entities.Find(x => x.Handle == hEnt);
            if (e == null)
                throw new ArgumentException("No entity " + hEnt + " in the drawing.");
            return e;
        }

        public int AddLine(double x1, double y1, double z1, double x2, double y2, double z2) { return Add(EntLine, 0, x1, y1, z1, x2, y2, z2).Handle; }
        public int AddArc(double x, double y, double z, double radius, double startAngle, double angle) { return Add(EntArc, ArcArc, x, y, z, radius, startAngle, angle).Handle; }
        public int AddEllipse(double x, double y, double z, double rh, double rv, double angle) { return Add(EntArc, ArcEllipse, x, y, z, rh, rv, angle).Handle; }

        public int AddText(string szText, double x, double y, double z)
        {
            Entity e = Add(EntText, 0, x, y, z);
            e.Text = szText ?? "";
            return e.Handle;
        }

        public int CountEntities() { return entities.Count(e => !e.Deleted); }

        public int GetEntityByID(int iD)
        {
            Entity e = entities.Find(x => x.ID == iD && !x.Deleted);
            return e != null ? e.Handle : 0;
        }

        public int GetEntityByPtr(int ptr)
        {
            Entity e = entities.Find(x => x.Handle == ptr);
            return e != null ? e.Handle : 0;
        }

        public int EntityGetType(int hEnt) { return Ent(hEnt).Type; }
        public int EntityGetLayerID(int hEnt) { return Ent(hEnt).LayerID; }
        public void EntityPutLayerID(int hEnt, int iD) { Ent(hEnt).LayerID = iD; }

        public void EntityErase(int hEnt, int bErase)
        {
            Entity e = Ent(hEnt);
            e.Deleted = bErase != 0;
            e.Selected &= !e.Deleted;
        }

        /// <summary>
        /// Breaks an entity into simpler ones, added after it on its layer with consecutive IDs: a polyline
        /// into lines, an ellipse into a polyline, a circle into two arcs. The entity itself stays. Text
        /// would need the control's fonts and gives nothing, as do the kinds the stand-in cannot build.
        /// </summary>
        public void EntityExplode(int hEnt, ref int pCount, ref int pFirstID)
        {
            Entity e = Ent(hEnt);
            int first = nextEntityID;
            List<Entity> parts = new List<Entity>();
            if (e.Type == EntPolyline)
            {
                for (int i = 1; i < e.Vers.Count; i++)
                    parts.Add(Add(EntLine, 0, e.Vers[i - 1][0], e.Vers[i - 1][1], e.Vers[i - 1][2], e.Vers[i][0], e.Vers[i][1], e.Vers[i][2]));
            }
            else if (e.Type == EntArc && e.ArcType == ArcEllipse)
            {
                Entity pl = Add(EntPolyline, 0);
                double rot = e.P[5] * Math.PI / 180.0;
                for (int i = 0; i <= 64; i++)
                {
                    double t = 2.0 * Math.PI * i / 64, u = e.P[3] * Math.Cos(t), v = e.P[4] * Math.Sin(t);
                    pl.Vers.Add(new[] { e.P[0] + u * Math.Cos(rot) - v * Math.Sin(rot), e.P[1] + u * Math.Sin(rot) + v * Math.Cos(rot), e.P[2] });
                }
                parts.Add(pl);
            }
            else if (e.Type == EntArc && e.ArcType == ArcCircle)
            {
                parts.Add(Add(EntArc, ArcArc, e.P[0], e.P[1], e.P[2], e.P[3], 0, 180));
                parts.Add(Add(EntArc, ArcArc, e.P[0], e.P[1], e.P[2], e.P[3], 180, 180));
            }
            foreach (Entity part in parts)
                part.LayerID = e.LayerID;
            pCount = parts.Count;
            pFirstID = parts.Count > 0 ? first : 0;
        }

        public void LineGetPoint1(int hEnt, ref double pX, ref double pY, ref double pZ) { Entity e = Ent(hEnt); pX = e.P[0]; pY = e.P[1]; pZ = e.P[2]; }
        public void LineGetPoint2(int hEnt, ref double pX, ref double pY, ref double pZ) { Entity e = Ent(hEnt); pX = e.P[3]; pY = e.P[4]; pZ = e.P[5]; }
        public int ArcGetType(int hEnt) { return Ent(hEnt).ArcType; }
        public double ArcGetCenterX(int hEnt) { return Ent(hEnt).P[0]; }
        public double ArcGetCenterY(int hEnt) { return Ent(hEnt).P[1]; }
        public double ArcGetCenterZ(int hEnt) { return Ent(hEnt).P[2]; }
        public double ArcGetRadius(int hEnt) { return Ent(hEnt).P[3]; }
        public double ArcGetStartAngle(int hEnt) { return Ent(hEnt).P[4]; }
        public double ArcGetAngle(int hEnt) { return Ent(hEnt).P[5]; }
        public int PlineGetNumVers(int hEnt) { return Ent(hEnt).Vers.Count; }

        public void PlineGetVer(int hEnt, int index, ref double pX, ref double pY, ref double pZ)
        {
            List<double[]> vers = Ent(hEnt).Vers;
            if (index < 0 || index >= vers.Count)
                return;
            pX = vers[index][0];
            pY = vers[index][1];
            pZ = vers[index][2];
        }

        // Text and multi-line text keep the same properties.
        public void TextPutAngle(int hEnt, double angle) { Ent(hEnt).Angle = angle; }
        public void TextPutHeight(int hEnt, double height) { Ent(hEnt).Height = height; }
        public void TextPutStyleID(int hEnt, int iD) { Ent(hEnt).StyleID = iD; }
        public int TextGetStyleID(int hEnt) { return Ent(hEnt).StyleID; }
        public string TextGetText(int hEnt) { return Ent(hEnt).Text; }
        public void TextGetPoint0(int hEnt, ref double pX, ref double pY, ref double pZ) { Entity e = Ent(hEnt); pX = e.P[0]; pY = e.P[1]; pZ = e.P[2]; }
        public int TextGetLen(int hEnt) { return Ent(hEnt).Text.Length; }
        public double TextGetWidth(int hEnt) { return Ent(hEnt).Width; }
        public double TextGetHeight(int hEnt) { return Ent(hEnt).Height; }
        public double TextGetAngle(int hEnt) { return Ent(hEnt).Angle; }
        public double TextGetOblique(int hEnt) { return Ent(hEnt).Oblique; }
        public int TextGetAlign(int hEnt) { return Ent(hEnt).Align; }
        public int MTextGetStyleID(int hEnt) { return TextGetStyleID(hEnt); }
        public string MTextGetText(int hEnt) { return TextGetText(hEnt); }
        public void MTextGetPoint(int hEnt, ref double pX, ref double pY, ref double pZ) { TextGetPoint0(hEnt, ref pX, ref pY, ref pZ); }
        public double MTextGetAH(int hEnt) { return Ent(hEnt).AH; }
        public double MTextGetLineSpace(int hEnt) { return Ent(hEnt).LineSpace; }
        public int MTextGetLen(int hEnt) { return TextGetLen(hEnt); }
        public double MTextGetHeight(int hEnt) { return TextGetHeight(hEnt); }
        public double MTextGetAngle(int hEnt) { return TextGetAngle(hEnt); }
        public int MTextGetAlign(int hEnt) { return TextGetAlign(hEnt); }

        // ---------------------------------------------------------------- selection, purge

        /// <summary>Selects (bSelect non-zero) or unselects one entity, or with hEnt 0 every entity not erased.</summary>
        public void SelectEntity(int hEnt, int bSelect)
        {
            foreach (Entity e in hEnt == 0 ? entities.Where(x => !x.Deleted) : new[] { Ent(hEnt) })
                e.Selected = bSelect != 0;
        }

        public int SelCount() { return entities.Count(e => e.Selected && !e.Deleted); }
        public void SelClear() { entities.ForEach(e => e.Selected = false); }

        public void SelErase()
        {
            foreach (Entity e in entities.Where(x => x.Selected))
            {
                e.Deleted = true;
                e.Selected = false;
            }
        }

        public void SelExplode()
        {
            int count = 0, first = 0;
            foreach (Entity e in entities.Where(x => x.Selected && !x.Deleted).ToList())
                EntityExplode(e.Handle, ref count, ref first);
        }

        public int SelGetFirstPtr() { return SelGetNextPtr(0); }

        public int SelGetNextPtr(int ptr)
        {
            int start = ptr == 0 ? 0 : entities.FindIndex(e => e.Handle == ptr) + 1;
            if (ptr != 0 && start == 0)
                return 0;
            Entity next = entities.Skip(start).FirstOrDefault(e => e.Selected && !e.Deleted);
            return next != null ? next.Handle : 0;
        }

        /// <summary>Clears: 0 the whole drawing, 1 the entities, 3 what was erased or deleted, 4 the selected entities.</summary>
        public void Purge(int mode)
        {
            switch (mode)
            {
                case 0:
                    FileNew();
                    break;
                case 1:
                    entities.Clear();
                    break;
                case 3:
                    entities.RemoveAll(e => e.Deleted);
                    layers.RemoveAll(l => l.Deleted);
                    break;
                case 4:
                    entities.RemoveAll(e => e.Selected);
                    break;
            }
        }

        // ---------------------------------------------------------------- layers

        private Layer Lay(int hLayer)
        {
            Layer l = layers.Find(x => x.Handle == hLayer);
            if (l == null)
                throw new ArgumentException("No layer " + hLayer + " in the drawing.");
            return l;
        }

        /// <summary>Adds a layer, which becomes the current one.</summary>
        public int AddLayer(string szName, int color, int lineType, int lineWeight)
        {
            Layer l = new Layer { Handle = nextHandle++, ID = nextLayerID++, Name = szName, Color = color, LineType = lineType, LineWeight = lineWeight };
            layers.Add(l);
            currentLayerID = l.ID;
            return l.Handle;
        }

        /// <summary>Marks a layer deleted; it stays in the list (so the next one can still be found from it) until purged.</summary>
        public void DeleteLayer(int hLayer) { Lay(hLayer).Deleted = true; }

        public int GetFirstLayer() { return GetNextLayer(0); }

        public int GetNextLayer(int hLayer)
        {
            int start = hLayer == 0 ? 0 : layers.FindIndex(l => l.Handle == hLayer) + 1;
            if (hLayer != 0 && start == 0)
                return 0;
            Layer next = layers.Skip(start).FirstOrDefault(l => !l.Deleted);
            return next != null ? next.Handle : 0;
        }

        public int GetLayerByID(int iD)
        {
            Layer l = layers.Find(x => x.ID == iD && !x.Deleted);
            return l != null ? l.Handle : 0;
        }

        public int GetLayerByName(string szName)
        {
            Layer l = layers.Find(x => !x.Deleted && string.Equals(x.Name, szName, StringComparison.OrdinalIgnoreCase));
            return l != null ? l.Handle : 0;
        }

        public int LayerGetID(int hLayer) { return Lay(hLayer).ID; }
        public string LayerGetName(int hLayer) { return Lay(hLayer).Name; }
        public int LayerGetLock(int hLayer) { return Lay(hLayer).Locked ? 1 : 0; }
        public void LayerPutLock(int hLayer, int bLock) { Lay(hLayer).Locked = bLock != 0; }
        public int LayerGetVisible(int hLayer) { return Lay(hLayer).Visible ? 1 : 0; }
        public void LayerPutVisible(int hLayer, int bVisible) { Lay(hLayer).Visible = bVisible != 0; }

        // ---------------------------------------------------------------- text styles

        private TStyle Sty(int hTStyle)
        {
            TStyle t = tstyles.Find(x => x.Handle == hTStyle);
            if (t == null)
                throw new ArgumentException("No text style " + hTStyle + " in the drawing.");
            return t;
        }

        /// <summary>Adds a text style, which becomes the current one.</summary>
        public int AddTStyle(string szName, string szFontName)
        {
            TStyle t = new TStyle { Handle = nextHandle++, ID = nextTStyleID++, Name = szName, Font = szFontName };
            tstyles.Add(t);
            currentTStyleID = t.ID;
            return t.Handle;
        }

        public int GetFirstTStyle() { return tstyles.Count > 0 ? tstyles[0].Handle : 0; }

        public int GetNextTStyle(int hTStyle)
        {
            int i = tstyles.FindIndex(t => t.Handle == hTStyle) + 1;
            return i > 0 && i < tstyles.Count ? tstyles[i].Handle : 0;
        }

        public int GetTStyleByID(int iD)
        {
            TStyle t = tstyles.Find(x => x.ID == iD);
            return t != null ? t.Handle : 0;
        }

        public int GetTStyleByName(string szName)
        {
            TStyle t = tstyles.Find(x => string.Equals(x.Name, szName, StringComparison.OrdinalIgnoreCase));
            return t != null ? t.Handle : 0;
        }

        public int TStyleGetID(int hTStyle) { return Sty(hTStyle).ID; }
        public string TStyleGetName(int hTStyle) { return Sty(hTStyle).Name; }
        public string TStyleGetFont(int hTStyle) { return Sty(hTStyle).Font; }
        public void TStylePutFont(int hTStyle, string szFontName) { Sty(hTStyle).Font = szFontName; }
        public void TStylePutHeight(int hTStyle, double height) { Sty(hTStyle).Height = height; }
        public double TStyleGetOblique(int hTStyle) { return Sty(hTStyle).Oblique; }
        public void TStylePutOblique(int hTStyle, double oblique) { Sty(hTStyle).Oblique = oblique; }
        public void TStylePutTTFName(int hTStyle, string tTFName) { Sty(hTStyle).TTFName = tTFName; }
        public int TStyleGetBold(int hTStyle) { return Sty(hTStyle).Bold; }
        public void TStylePutBold(int hTStyle, int bBold) { Sty(hTStyle).Bold = bBold; }
        public int TStyleGetItalic(int hTStyle) { return Sty(hTStyle).Italic; }
        public void TStylePutItalic(int hTStyle, int bItalic) { Sty(hTStyle).Italic = bItalic; }
        public int TStyleGetUnderline(int hTStyle) { return Sty(hTStyle).Underline; }
        public void TStylePutUnderline(int hTStyle, int bUnderline) { Sty(hTStyle).Underline = bUnderline; }

        /// <summary>
        /// Makes the control's font file for a TrueType font. The stand-in writes no font file; it succeeds
        /// when the TrueType font is installed, which is what the conversion needs.
        /// </summary>
        public bool SaveTTF2VCF(string szFontName, bool bBold, bool bItalic, bool bUnderline, string szFileName)
        {
            using (InstalledFontCollection fonts = new InstalledFontCollection())
                return fonts.Families.Any(f => string.Equals(f.Name, szFontName, StringComparison.OrdinalIgnoreCase));
        }

        // ---------------------------------------------------------------- file helpers

        private static int Int(XElement x, string name)
        {
            return (int?)x.Attribute(name) ?? 0;
        }

        private static double Dbl(XElement x, string name)
        {
            XAttribute a = x.Attribute(name);
            return a != null ? double.Parse(a.Value, CultureInfo.InvariantCulture) : 0.0;
        }

        private static double[] Numbers(string text)
        {
            return (text ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        private static string Text(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        // ---------------------------------------------------------------- the rest of the interface
        // The control's display lists, commands, custom entities, images, blocks, Windows text and
        // line types: nothing in the program calls them, and the stand-in keeps none of them.

        public void DisplayDelete(int hDisp) { throw Unsupported("DisplayDelete"); }
        public void DisplaySetProjectionTop(int hDisp, double zcamera) { throw Unsupported("DisplaySetProjectionTop"); }
        public void DisplayEraseLayers(int hDisp) { throw Unsupported("DisplayEraseLayers"); }
        public void DisplayErasePages(int hDisp) { throw Unsupported("DisplayErasePages"); }
        public void DisplayEraseLtypes(int hDisp) { throw Unsupported("DisplayEraseLtypes"); }
        public int DisplayAddLayer(int hDisp, int idLayer, int color, int bOff, int bLocked, int bPrintable, int bMakeActive) { throw Unsupported("DisplayAddLayer"); }
        public int DisplayAddPage(int hDisp, int idPage, string szName, uint width, uint height) { throw Unsupported("DisplayAddPage"); }
        public int DisplaySetActivePage(int hDisp, int idLayer) { throw Unsupported("DisplaySetActivePage"); }
        public void DisplayAddEntry(int hDisp, int hPage, int handle, int color, short lineWeight, int bSelected) { throw Unsupported("DisplayAddEntry"); }
        public int DisplayAddLtype(int hDisp, int idLtype, int ltData) { throw Unsupported("DisplayAddLtype"); }
        public int DisplayMakeLtypeData(int hLtype) { throw Unsupported("DisplayMakeLtypeData"); }
        public void DisplayVertex(int hDisp, double x, double y, double z) { throw Unsupported("DisplayVertex"); }
        public void DisplayAddLine(int hDisp) { throw Unsupported("DisplayAddLine"); }
        public int DisplaySetActiveColor(int hDisp, int color) { throw Unsupported("DisplaySetActiveColor"); }
        public void DisplayUpdateExtents(int hDisp) { throw Unsupported("DisplayUpdateExtents"); }
        public void DisplaySetMinCharSize(int sz) { throw Unsupported("DisplaySetMinCharSize"); }
        public void DisplayDrawDispList(int hDisp, int hDC, double x, double y, double width, double height) { throw Unsupported("DisplayDrawDispList"); }
        public int DisplaySetColor(int iColor, int colorRGB) { throw Unsupported("DisplaySetColor"); }
        public void DisplaySetDrawDC(int hDisp, int hDC) { throw Unsupported("DisplaySetDrawDC"); }
        public void WTextPutUnderline(int hEnt, int bUnderline) { throw Unsupported("WTextPutUnderline"); }
        public int WTextGetUnderline(int hEnt) { throw Unsupported("WTextGetUnderline"); }
        public void WTextPutStrikeout(int hEnt, int bStrikeout) { throw Unsupported("WTextPutStrikeout"); }
        public int WTextGetStrikeout(int hEnt) { throw Unsupported("WTextGetStrikeout"); }
        public void WTextPutItalic(int hEnt, int bItalic) { throw Unsupported("WTextPutItalic"); }
        public int WTextGetItalic(int hEnt) { throw Unsupported("WTextGetItalic"); }
        public void WTextPutAlign(int hEnt, int align) { throw Unsupported("WTextPutAlign"); }
        public int WTextGetAlign(int hEnt) { throw Unsupported("WTextGetAlign"); }
        public void WTextPutHeight(int hEnt, double height) { throw Unsupported("WTextPutHeight"); }
        public double WTextGetHeight(int hEnt) { throw Unsupported("WTextGetHeight"); }
        public void WTextPutAngle(int hEnt, double angle) { throw Unsupported("WTextPutAngle"); }
        public double WTextGetAngle(int hEnt) { throw Unsupported("WTextGetAngle"); }
        public void WTextPutText(int hEnt, string szText) { throw Unsupported("WTextPutText"); }
        public int AddXLine(double x, double y, double z, double dX, double dY, double dZ) { throw Unsupported("AddXLine"); }
        public int AddRay(double x, double y, double z, double dX, double dY, double dZ) { throw Unsupported("AddRay"); }
        public bool LineIsRay(int hEnt) { throw Unsupported("LineIsRay"); }
        public bool LineIsX(int hEnt) { throw Unsupported("LineIsX"); }
        public void EntityToTop(int hEnt) { throw Unsupported("EntityToTop"); }
        public void EntityToBottom(int hEnt) { throw Unsupported("EntityToBottom"); }
        public void EntitySwap(int hEnt1, int hEnt2) { throw Unsupported("EntitySwap"); }
        public void ImagePutTransparent(int hEnt, int bTransp) { throw Unsupported("ImagePutTransparent"); }
        public bool ImageGetTransparent(int hEnt) { throw Unsupported("ImageGetTransparent"); }
        public void ImagePutTColor(int hEnt, int colorRGB) { throw Unsupported("ImagePutTColor"); }
        public int ImageGetTColor(int hEnt) { throw Unsupported("ImageGetTColor"); }
        public void EntityPutParkData(int hEnt, string szPark, string szWay) { throw Unsupported("EntityPutParkData"); }
        public string EntityGetParkName(int hEnt) { throw Unsupported("EntityGetParkName"); }
        public string EntityGetWayName(int hEnt) { throw Unsupported("EntityGetWayName"); }
        public int AddLinetypeF(string szName, string szFileName) { throw Unsupported("AddLinetypeF"); }
        public void SetCmdParam(int command, ref int data) { throw Unsupported("SetCmdParam"); }
        public void GetCmdParam(int command, ref int data) { throw Unsupported("GetCmdParam"); }
        public bool PageCopy(int hPage, int hDestDwg, int hDestPage) { throw Unsupported("PageCopy"); }
        public bool PageSave(int hPage, string szFileName) { throw Unsupported("PageSave"); }
        public int AddWText(string szText, double x, double y, double z) { throw Unsupported("AddWText"); }
        public double LeaderGetTextH(int hEnt) { throw Unsupported("LeaderGetTextH"); }
        public void LeaderPutTextH(int hEnt, double height) { throw Unsupported("LeaderPutTextH"); }
        public double LeaderGetArrSize(int hEnt) { throw Unsupported("LeaderGetArrSize"); }
        public void LeaderPutArrSize(int hEnt, double size) { throw Unsupported("LeaderPutArrSize"); }
        public void AboutBox() { throw Unsupported("AboutBox"); }
        public double GetLinetypeScale() { throw Unsupported("GetLinetypeScale"); }
        public double LinetypeGetPatternLength(int hLtype) { throw Unsupported("LinetypeGetPatternLength"); }
        public double LinetypeGetLinesLength(int hLtype) { throw Unsupported("LinetypeGetLinesLength"); }
        public int LinetypeIsEmpty(int hLtype) { throw Unsupported("LinetypeIsEmpty"); }
        public int DisplayCreate() { throw Unsupported("DisplayCreate"); }
        public int AddBlockFromDrw(int hFromDwg, string szBlockName) { throw Unsupported("AddBlockFromDrw"); }
        public int AddBlockFile(string szFileName) { throw Unsupported("AddBlockFile"); }
        public int AddBlockXref(string szFileName) { throw Unsupported("AddBlockXref"); }
        public bool BlockIsXref(int hBlock) { throw Unsupported("BlockIsXref"); }
        public string XrefGetPath(int hBlock) { throw Unsupported("XrefGetPath"); }
        public bool XrefPutPath(int hBlock, string szPathName) { throw Unsupported("XrefPutPath"); }
        public bool XrefReload(int hBlock) { throw Unsupported("XrefReload"); }
        public int XrefGetStatus(int hBlock) { throw Unsupported("XrefGetStatus"); }
        public int CmdUserSelect() { throw Unsupported("CmdUserSelect"); }
        public void CmdPrompt(string szText, string szDefaultValue) { throw Unsupported("CmdPrompt"); }
        public int CmdUserGetEntity() { throw Unsupported("CmdUserGetEntity"); }
        public int CmdUserInput() { throw Unsupported("CmdUserInput"); }
        public void CmdGetInputPoint(ref double pX, ref double pY, ref double pZ) { throw Unsupported("CmdGetInputPoint"); }
        public string CmdGetInputStr() { throw Unsupported("CmdGetInputStr"); }
        public bool CmdStrToPoint(string szValue, ref double pX, ref double pY, ref double pZ) { throw Unsupported("CmdStrToPoint"); }
        public void CmdSetBasePoint(double x, double y, double z) { throw Unsupported("CmdSetBasePoint"); }
        public bool CmdAddPoint(double x, double y, double z) { throw Unsupported("CmdAddPoint"); }
        public bool CmdGetPoint(int iPoint, ref double pX, ref double pY, ref double pZ) { throw Unsupported("CmdGetPoint"); }
        public int CmdCountPoints() { throw Unsupported("CmdCountPoints"); }
        public bool AddCommand(int iD, string szCmdName, string szCmdAlias, int hCursor, int pFunc1, int pFunc2) { throw Unsupported("AddCommand"); }
        public int GetCurBlock() { throw Unsupported("GetCurBlock"); }
        public int SetCurBlock(int hBlock) { throw Unsupported("SetCurBlock"); }
        public string WTextGetText(int hEnt) { throw Unsupported("WTextGetText"); }
        public uint WTextGetLen(int hEnt) { throw Unsupported("WTextGetLen"); }
        public void WTextPutPoint(int hEnt, double x, double y, double z) { throw Unsupported("WTextPutPoint"); }
        public void WTextGetPoint(int hEnt, ref double pX, ref double pY, ref double pZ) { throw Unsupported("WTextGetPoint"); }
        public void WTextPutStyleID(int hEnt, uint iD) { throw Unsupported("WTextPutStyleID"); }
        public int WTextGetStyleID(int hEnt) { throw Unsupported("WTextGetStyleID"); }
        public int AddWText2(int hDwg, string szText, double x, double y, double z, int align, double h, double rotAngle, int bItalic, int bUnderline, int bStrikeout) { throw Unsupported("AddWText2"); }
        public void MenuDestroy(int menuId) { throw Unsupported("MenuDestroy"); }
        public int GetParamDouble(int param) { throw Unsupported("GetParamDouble"); }
        public int SetParamDouble(int param, int value) { throw Unsupported("SetParamDouble"); }
    }
}
