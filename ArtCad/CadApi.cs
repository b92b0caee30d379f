using System;

namespace ArtCad
{
    /// <summary>
    /// Every member is a public const, so its number is copied into each assembly that uses it at
    /// compile time. After changing a value, rebuild every caller, or it keeps sending the old
    /// number. Commands are grouped by hundreds: 1xx view, 2xx drawing and insert, 3xx editing, 4xx
    /// snap, 5xx selection, 8xx properties, and 9xx print, system, file and utility. The compiler
    /// does not warn when two constants share a value, so check the group's numbers before adding
    /// one.
    /// </summary>
    public static class CadApi
    {
        //  constants 
        public const int CAD_GL_SHOWSYSCURSOR = 1;
        public const int CAD_GL_CROSSSIZE = 2;
        public const int CAD_GL_SHOWCROSS = 3;
        public const int CAD_GL_CURVEQUALITY = 4;
        public const int CAD_GL_CHARQUALITY = 5;
        public const int CAD_GL_MINCHARSIZE = 6;
        public const int CAD_GL_MINCHARFSIZE = 7;
        public const int CAD_GL_MINENTSIZE = 8;
        public const int CAD_GL_DRAWSTEP = 9;
        public const int CAD_GL_MITERLIMIT = 10;
        public const int CAD_GL_AUTOSEL = 11;
        public const int CAD_GL_AUTOSELRECT = 12;
        public const int CAD_GL_SELSHIFTADD = 13;
        public const int CAD_GL_SELINSIDE = 14;
        public const int CAD_GL_SELBYLAYER = 15;
        public const int CAD_GL_UNSELAFTEREDIT = 16;
        public const int CAD_GL_SELLINE = 17;
        public const int CAD_GL_PICKBOXSIZE = 18;
        public const int CAD_GL_USEGRIPS = 19;
        public const int CAD_GL_GRIPSIZE = 20;
        public const int CAD_GL_IMAGEBORDER = 21;
        public const int CAD_GL_DXFDECPREC = 22;
        public const int CAD_GL_DXFVER = 23;
        public const int CAD_GL_DWGVER = 24;
        public const int CAD_GL_ANGUNITS = 25;
        public const int CAD_GL_FILEEXT = 26;
        public const int CAD_GL_SHOWEMPTY = 27;
        public const int CAD_GL_BLINKTIME = 28;
        public const int CAD_GL_NAVRTIME = 29;
        public const int CAD_GL_ENUMDELENTS = 30;
        public const int CAD_GL_ACADCONVERT = 31;
        public const int CAD_GL_FASTCURSOR = 32;
        public const int CAD_GL_DELSCROLLBARS = 33;
        public const int CAD_GL_SHOWEMPTYBLKS = 34;
        public const int CAD_GL_GETINVISIBLE = 35;
        public const int CAD_GL_SELINPLINE = 36;
        public const int CAD_GL_SELDRAWHATCH = 37;
        public const int CAD_GL_SNAPSHOWAPER = 38;
        public const int CAD_GL_SNAPSHOWMARK = 39;
        public const int CAD_GL_SNAPAPERSIZE = 40;
        public const int CAD_GL_SNAPMARKSIZE = 41;
        public const int CAD_GL_SMOOTHSCROLL = 42;
        public const int CAD_GL_SHOWCOMPASS = 43;  
        public const int CAD_GL_EXTMARGIN = 44;
        public const int CAD_GL_MBUTTONPAN = 45;
        public const int CAD_GL_IMPDIMASBLOCK = 46;
        public const int CAD_GL_IMPHATCHEXPLODE = 47;
        public const int CAD_GL_NOACADWARNING = 48;
        public const int CAD_GL_HIDESOMEPROPS = 51;
        public const int CAD_GL_PRNUSEDOC = 52;
        public const int CAD_GL_FILLETRADIUS = 53;

        public const int CENT_RECT = 1;

        /// <summary>
        /// Entity kinds run from 1 to 20, with CUSTOM set well apart at 77. A new kind should take
        /// an unused number, not 77.
        /// </summary>
        public const int CAD_ENT_POINT = 1;
        public const int CAD_ENT_LINE = 2;
        public const int CAD_ENT_POLYLINE = 3;
        public const int CAD_ENT_ARC = 4;
        public const int CAD_ENT_TEXT = 5;
        public const int CAD_ENT_INSBLOCK = 6;
        public const int CAD_ENT_SHAPE = 7;
        public const int CAD_ENT_3DFACE = 8;
        public const int CAD_ENT_SOLID = 9;
        public const int CAD_ENT_IMAGE = 10;
        public const int CAD_ENT_DIM = 11;
        public const int CAD_ENT_HATCH = 12;
        public const int CAD_ENT_LEADER = 13;
        public const int CAD_ENT_MLINE = 14;
        public const int CAD_ENT_VPORT = 15;
        public const int CAD_ENT_ATTRIB = 17; // for attribute edition only
        public const int CAD_ENT_RECT = 18;
        public const int CAD_ENT_MTEXT = 19;
        public const int CAD_ENT_WINTEXT = 20;
        public const int CAD_ENT_CUSTOM = 77;

        /// <summary>
        /// These reuse 1 to 3, the same numbers as CAD_ENT_POINT to CAD_ENT_POLYLINE. ARC is 2 here
        /// while CAD_ENT_ARC is 4, so the two sets must not be mixed.
        /// </summary>
        public const int CAD_CIRCLE = 1;
        public const int CAD_ARC = 2;
        public const int CAD_ELLIPSE = 3;

        /// <summary>
        /// CLEAR_ALL is 0, the value an int field holds before anything is assigned. An
        /// uninitialised mode field therefore selects ALL rather than failing.
        /// </summary>
        public const int CAD_CLEAR_ALL = 0;
        public const int CAD_CLEAR_ENTITIES = 1;
        public const int CAD_CLEAR_LAYER = 2;
        public const int CAD_CLEAR_DELETED = 3;
        public const int CAD_CLEAR_SELECTED = 4;
        public const int CAD_CLEAR_PAGE = 5;

        public const int CAD_COLOR_RED = 1;
        public const int CAD_COLOR_YELLOW = 2;
        public const int CAD_COLOR_GREEN = 3;
        public const int CAD_COLOR_CYAN = 4;
        public const int CAD_COLOR_BLUE = 5;
        public const int CAD_COLOR_MAGENTA = 6;
        public const int CAD_COLOR_WHITE = 7;
        public const int CAD_COLOR_GRAY = 8;
        public const int CAD_COLOR_LTGRAY = 9;

        public const int CAD_COLOR_BROWN = 32;
        public const int CAD_COLOR_SALAD = 60;

        public const int CAD_COLOR_WHITE2 = 247;
        public const int CAD_COLOR_BLACK = 248;
        public const int CAD_COLOR_LTBLACK = 249;
        public const int CAD_COLOR_GRAY0 = 250;
        public const int CAD_COLOR_GRAY1 = 251;
        public const int CAD_COLOR_GRAY2 = 252;
        public const int CAD_COLOR_GRAY3 = 253;
        public const int CAD_COLOR_GRAY4 = 254;
        public const int CAD_COLOR_GRAY5 = 255;

        /// <summary>
        /// BYBLOCK (0) and BYLAYER (256) sit just outside the 1 to 255 range of the named colours
        /// above.
        /// </summary>
        public const int CAD_COLOR_BYBLOCK = 0;
        public const int CAD_COLOR_BYLAYER = 256;

        /* special colors */
        public const int CAD_COLOR_WINBKG = 0;
        /// <summary>
        /// These special colours reuse 0 (WINBKG) and 256 (CURSOR), the same numbers as BYBLOCK and
        /// BYLAYER, then continue from 257 upward. The number alone does not tell which name was
        /// meant, and one switch over colour codes cannot hold both names for 0 or 256.
        /// </summary>
        public const int CAD_COLOR_CURSOR = 256;
        public const int CAD_COLOR_PP_WINBKG = 257; /* PrintPreview window background color */
        public const int CAD_COLOR_PP_PAPER = 258;  /* PrintPreview background color */
        public const int CAD_COLOR_PP_WHITE = 259;  /* PrintPreview background page color */
        public const int CAD_COLOR_PP_CURSOR = 260; /* PrintPreview cursor color */
        public const int CAD_COLOR_SELECT = 261;    /* Selection color */
        public const int CAD_COLOR_GRIPS = 262;     /* Grips color */
        public const int CAD_COLOR_SNAPMARK = 263;  /* Snap mark color */
        public const int CAD_COLOR_NAVBKG = 264;
        public const int CAD_COLOR_NAVRECT = 265;
        public const int CAD_COLOR_NAVBOT = 266;
        public const int CAD_COLOR_NAVLINE = 267;
        public const int CAD_COLOR_NAVTEXT = 268;
        public const int CAD_COLOR_AREAIN = 269;
        public const int CAD_COLOR_AREAOUT = 270;
        /// <summary>
        /// TRANSPARENT is far above every other colour code here (1,687,050 against at most 270),
        /// so it cannot collide with an index.
        /// </summary>
        public const int CAD_COLOR_TRANSPARENT = 0x19BE0A;


        /// <summary>
        /// Weights are in hundredths of a millimetre, so 53 means 0.53 mm. The three negative
        /// values are markers rather than widths, which keeps them apart from the 0 to 211 range.
        /// The list is sorted in ascending order.
        /// </summary>
        public const int CAD_LWEIGHT_DEFAULT = -3;
        public const int CAD_LWEIGHT_BYBLOCK = -2;
        public const int CAD_LWEIGHT_BYLAYER = -1;
        public const int CAD_LWEIGHT_000 = 0; /* 0.00 mm */
        public const int CAD_LWEIGHT_005 = 5; /* 0.05 mm */
        public const int CAD_LWEIGHT_009 = 9; /* 0.09 mm */
        public const int CAD_LWEIGHT_013 = 13; /* 0.13 mm */
        public const int CAD_LWEIGHT_015 = 15; /* 0.15 mm */
        public const int CAD_LWEIGHT_018 = 18; /* 0.18 mm */
        public const int CAD_LWEIGHT_020 = 20; /* 0.20 mm */
        public const int CAD_LWEIGHT_025 = 25; /* 0.25 mm */
        public const int CAD_LWEIGHT_030 = 30; /* 0.30 mm */
        public const int CAD_LWEIGHT_035 = 35; /* 0.35 mm */
        public const int CAD_LWEIGHT_040 = 40; /* 0.40 mm */
        public const int CAD_LWEIGHT_050 = 50; /* 0.50 mm */
        public const int CAD_LWEIGHT_053 = 53; /* 0.53 mm */
        public const int CAD_LWEIGHT_060 = 60; /* 0.60 mm */
        public const int CAD_LWEIGHT_070 = 70; /* 0.70 mm */
        public const int CAD_LWEIGHT_080 = 80; /* 0.80 mm */
        public const int CAD_LWEIGHT_090 = 90; /* 0.90 mm */
        public const int CAD_LWEIGHT_100 = 100; /* 1.00 mm */
        public const int CAD_LWEIGHT_106 = 106; /* 1.06 mm */
        public const int CAD_LWEIGHT_120 = 120; /* 1.20 mm */
        public const int CAD_LWEIGHT_140 = 140; /* 1.40 mm */
        public const int CAD_LWEIGHT_158 = 158; /* 1.58 mm */
        public const int CAD_LWEIGHT_200 = 200; /* 2.00 mm */
        public const int CAD_LWEIGHT_211 = 211; /* 2.11 mm */

        /*  Zooms  */
        public const int CAD_CMD_ZOOM_EXT = 102; /* zoom extent */
        public const int CAD_CMD_ZOOM_IN = 103; /* zoom in */
        public const int CAD_CMD_ZOOM_OUT = 104; /* zoom out */
        public const int CAD_CMD_ZOOM_PREV = 105; /* zoom previous */
        public const int CAD_CMD_ZOOM_WIN = 106; /* zoom window */
        public const int CAD_CMD_ZOOM_RTIME = 107; /* zoom in RealTime*/
        public const int CAD_CMD_ZOOM_SEL = 108; /* zoom selection extent */

        /* Pans */
        public const int CAD_CMD_PAN_RTIME = 111; /* pan in RealTime*/
        public const int CAD_CMD_PAN_POINT = 112; /* pan the draw window */
        public const int CAD_CMD_PAN_LEFT = 113; /* pan the window left */
        public const int CAD_CMD_PAN_RIGHT = 114; /* pan to right */
        public const int CAD_CMD_PAN_UP = 115; /* pan upw */
        public const int CAD_CMD_PAN_DOWN = 116; /* pan down */

        /* Pages */
        public const int CAD_CMD_PAGE_NEXT = 121; /* go to next page */
        public const int CAD_CMD_PAGE_PREV = 122; /* go to previous page */
        public const int CAD_CMD_PAGE_FIRST = 123; /* go to first page */
        public const int CAD_CMD_PAGE_LAST = 124; /* go to last page */
        public const int CAD_CMD_PAGE_SELECT = 125; /* select page */

        /* Views */
        public const int CAD_CMD_VIEW_TOP = 131; /* plan view */
        public const int CAD_CMD_VIEW_BOTTOM = 132; /* bottom view */
        public const int CAD_CMD_VIEW_LEFT = 133; /* left view */
        public const int CAD_CMD_VIEW_RIGHT = 134; /* right view */
        public const int CAD_CMD_VIEW_FRONT = 135; /* front  view */
        public const int CAD_CMD_VIEW_BACK = 136; /* back view */
        public const int CAD_CMD_VIEW_SW = 137; /* south-west isometric view */
        public const int CAD_CMD_VIEW_SE = 138; /* south-east isometric view */
        public const int CAD_CMD_VIEW_NE = 139; /* north-east isometric view */
        public const int CAD_CMD_VIEW_NW = 140; /* north-west isometric view */
        public const int CAD_CMD_VIEW_VPOINT = 141; /* beginning point of the 3D view*/

        public const int CAD_CMD_SW_VIEW_CURLAYER = 142; /* toggles displaying only current layer */
        public const int CAD_CMD_SW_MAGNIFIER = 143;  /* activates magnifier */

        public const int CAD_CMD_MBUTTONPAN = 144; /* Middle mouse button pan */
        public const int CAD_CMD_IDFIX = 145; /* Fix not unical entities Ids */


        /* Drawing Commands */
        /* point draw commands */
        public const int CAD_CMD_DRAW_POINT = 201;

        /* line draw commands */
        public const int CAD_CMD_DRAW_LINE = 205;
        public const int CAD_CMD_DRAW_RAY = 206;
        public const int CAD_CMD_DRAW_XLINE = 207;
        public const int CAD_CMD_DRAW_MLINE = 208;
        public const int CAD_CMD_DRAW_POLYLINE = 209;

        /* Geometric shape draw funcions */
        public const int CAD_CMD_DRAW_POLYGON = 210;
        public const int CAD_CMD_DRAW_ELLIPSE = 211;
        public const int CAD_CMD_DRAW_RECT = 212;

        /* circle draw commands */
        public const int CAD_CMD_DRAW_CIRCLE = 220;
        public const int CAD_CMD_DRAW_CIRC_CR = 221;
        public const int CAD_CMD_DRAW_CIRC_CD = 222;
        public const int CAD_CMD_DRAW_CIRC_2P = 223;
        public const int CAD_CMD_DRAW_CIRC_3P = 224;

        /* arc draw commands */
        public const int CAD_CMD_DRAW_ARC3P = 227; //obsolete
        public const int CAD_CMD_DRAW_ARC = 228;
        public const int CAD_CMD_DRAW_ARC_3P = 229;
        public const int CAD_CMD_DRAW_ARC_SCE = 230; //obsolete
        public const int CAD_CMD_DRAW_ARC_SCA = 231; //obsolete
        public const int CAD_CMD_DRAW_ARC_SCL = 232; //obsolete
        public const int CAD_CMD_DRAW_ARC_SEA = 233; //obsolete
        public const int CAD_CMD_DRAW_ARC_SED = 234; //obsolete
        public const int CAD_CMD_DRAW_ARC_SER = 235; //obsolete
        public const int CAD_CMD_DRAW_ARC_CSE = 236; //obsolete
        public const int CAD_CMD_DRAW_ARC_CSA = 237; //obsolete
        public const int CAD_CMD_DRAW_ARC_CSL = 238; //obsolete
        public const int CAD_CMD_DRAW_ARC_CONT = 239; //obsolete

        /* B-spline */
        public const int CAD_CMD_DRAW_SPLINE = 242;

        /* text draw command */
        public const int CAD_CMD_DRAW_TEXT = 245;

        /* hatch command */
        public const int CAD_CMD_DRAW_HATCH = 246;

        /* Leader */
        public const int CAD_CMD_DRAW_LEADER = 247;

        /* Center Mark Draw */
        public const int CAD_CMD_DRAW_CENMARK = 248;
        /* text draw command */
        public const int CAD_CMD_DRAW_MTEXT = 249;

        /* text draw command */
        public const int CAD_CMD_DRAW_WTEXT = 250;

        /* insert commands */
        public const int CAD_CMD_INSERT_BLOCK = 252;
        public const int CAD_CMD_INSERT_IMAGE = 253;
        public const int CAD_CMD_INSERT_XREF = 254;
        public const int CAD_CMD_IMAGE_MANAGER = 255;
        public const int CAD_CMD_XREF_MANAGER = 256;

        /* block commands */
        public const int CAD_CMD_CREATE_BLOCK = 257;
        public const int CAD_CMD_CREATE_ATTRIB = 258;

        /* polyline command*/
        public const int CAD_CMD_PLINE_ENTER = 261; /*string value for spline*/
        public const int CAD_CMD_PLINE_CLOSE = 262; /*string value for spline*/
        public const int CAD_CMD_PLINE_POLYGON = 263; /*string value for spline*/
        public const int CAD_CMD_PLINE_CANCEL = 264; /*string value for spline*/
        public const int CAD_CMD_PLINE_UNDO = 265; /*string value for spline*/
        public const int CAD_CMD_PLINE_ARC = 266; /*string value for spline*/
        public const int CAD_CMD_PLINE_LINE = 267; /*string value for spline*/

        /* spline command*/
        public const int CAD_CMD_SPLINE_ENTER = 271; /*string value for spline*/
        public const int CAD_CMD_SPLINE_CLOSE = 272; /*string value for spline*/
        public const int CAD_CMD_SPLINE_POLYGON = 273; /*string value for spline*/
        public const int CAD_CMD_SPLINE_CANCEL = 274; /*string value for spline*/
        public const int CAD_CMD_SPLINE_UNDO = 275; /*string value for spline*/

        /* multi-line cmds */
        public const int CAD_CMD_MLINE_ENTER = 281; /*string value for spline*/
        public const int CAD_CMD_MLINE_CLOSE = 282; /*string value for spline*/
        public const int CAD_CMD_MLINE_CANCEL = 283; /*string value for spline*/
        public const int CAD_CMD_MLINE_UNDO = 284; /*string value for spline*/

        /* dimension draw commands */
        public const int CAD_CMD_DRAW_DIM_LIN = 290;
        public const int CAD_CMD_DRAW_DIM_ALIGN = 291;
        public const int CAD_CMD_DRAW_DIM_ORD = 292;
        public const int CAD_CMD_DRAW_DIM_RAD = 293;
        public const int CAD_CMD_DRAW_DIM_DIAM = 294;
        public const int CAD_CMD_DRAW_DIM_ANG = 295;

        /* undo/redo commands */
        public const int CAD_CMD_UNDO = 301; /*undo last editions */
        public const int CAD_CMD_REDO = 302; /*redo last editions */
        public const int CAD_CMD_CBCUT = 303; /*clipboar cut command*/
        public const int CAD_CMD_CBCOPY = 304; /*clipboar copy command*/
        public const int CAD_CMD_CBPASTE = 305; /*clipboar paste command*/
        public const int CAD_CMD_ENTPROP = 306; /*entity propertirs edition command*/

        /* basic edit commands */
        public const int CAD_CMD_ERASE = 311; /* erase selected entities*/
        public const int CAD_CMD_COPY = 312; /* copy selected entities */
        public const int CAD_CMD_MOVE = 313; /* move selected entities */
        public const int CAD_CMD_ROTATE = 314; /* rotate selected entities */
        public const int CAD_CMD_SCALE = 315; /*scale selected entities*/
        public const int CAD_CMD_MIRROR = 316; /*mirror selected entities*/
        public const int CAD_CMD_EXPLODE = 317; /*explode selected entities*/
        public const int CAD_CMD_JOIN = 318; /*join selected lines and arcs in a polyline*/
        public const int CAD_CMD_TRIM = 319; /*trim segment lines */
        public const int CAD_CMD_EXTEND = 320; /* extends segment lines*/
        public const int CAD_CMD_ATTEDIT = 321; /*attribute dialog edition*/
        public const int CAD_CMD_ATTMAN = 322; /*attribute manager*/
        public const int CAD_CMD_DEP = 323; /* create depression (hatch) hole*/
        public const int CAD_CMD_FILLET = 324; /* create arc between two segments*/

        /* polyline editiom commands */
        public const int CAD_CMD_PLINE_INSVER = 331; /*insert vertex*/
        public const int CAD_CMD_PLINE_DELVER = 332; /*delete vertex*/
        public const int CAD_CMD_PLINE_EDITVER = 333; /*edit vertex*/
        public const int CAD_CMD_PLINE_CONTINUE = 334; /*comtinue the polyline from some vertex*/

        /* snap selection commands (24 Oct 2005) */
        public const int CAD_CMD_SNAP_POINT = 401; /* snap to the specified point */
        /// <summary>
        /// Same value as SNAP_POINT, so one switch can use only one of the two as a case label. The
        /// compiler rejects the duplicate.
        /// </summary>
        public const int CAD_CMD_SNAP_NODE = 401; /* snap to the specified point */
        public const int CAD_CMD_SNAP_ENDPOINT = 402; /* snap to the nearest end point of lines/arcs */
        public const int CAD_CMD_SNAP_MIDPOINT = 403; /* snap to the midle of lines/arcs */
        public const int CAD_CMD_SNAP_CENTER = 404; /* snap to the center of arc/ellipse */
        public const int CAD_CMD_SNAP_NEAREST = 405; /* snap to te nearest point on arc/ellipse */
        public const int CAD_CMD_SNAP_INTER = 406; /* snap to the nearest oregons of intersection */
        public const int CAD_CMD_SNAP_PERPEND = 407; /* snap to pependicular to line or arc */
        public const int CAD_CMD_SNAP_TANGENT = 408; /* snap to tangent point on line or arc */
        public const int CAD_CMD_SNAP_GRIP = 409; /* snap to the nearest entity grip */
        public const int CAD_CMD_SNAP_NONE = 410; /* cancel snap selection */
        public const int CAD_CMD_SNAP_DLG = 411; /* snap settings dialog */

        /* other switch commands */
        public const int CAD_CMD_SW_SHOWGRID = 421; /*shows/hides the grid under cursor */
        public const int CAD_CMD_SW_SNAPGRID = 422; /* snap cursor and entities to the grid lines */
        public const int CAD_CMD_SW_OSNAPON = 423; /* activates/deactivates the Object Snap facility */
        public const int CAD_CMD_GRID_DLG = 425; /* shows the grid configuration dialog */
        public const int CAD_CMD_POLAR_DLG = 426; /* shows the polar settings dialogitne */
        public const int CAD_CMD_SW_POLARON = 427; /* activates polar editing */

        /* selection cmds */
        public const int CAD_CMD_SEL_BYPOINT = 501; /* single point selection */
        public const int CAD_CMD_SEL_BYRECT = 502; /* selection multiple entities by rectangle os selection windows */
        public const int CAD_CMD_SEL_BYPOLYGON = 503; /*select mltiple entities by polygon */
        public const int CAD_CMD_SEL_BYPOLYLINE = 504; /*select mltiple entities by polyline */
        public const int CAD_CMD_SEL_BYDIST = 505; // select entities by distance
        public const int CAD_CMD_SEL_BYID = 507; /* Select entity by its unical Id*/
        /// <summary>
        /// Same value as SEL_BYID, so one switch can use only one of the two as a case label.
        /// </summary>
        public const int CAD_CMD_SEL_BYHANDLER = 507; /* SELECT enTITY BY its unical Id (ART4.5 backward capability)*/
        public const int CAD_CMD_SEL_BYLAYER = 508; /*select all entities in the given layer*/
        public const int CAD_CMD_SEL_BYTEXT = 509; /*select entities containing text*/
        public const int CAD_CMD_SEL_BYKEY = 510; /* Select entity by key */
        /// <summary>
        /// Same value as SEL_BYKEY, so one switch can use only one of the two as a case label.
        /// </summary>
        public const int CAD_CMD_SEL_BYUSERDATA = 510; /* Select entity by key (ART4.5 backward capability)*/

        /* set properties commands */
        public const int CAD_CMD_LAYER = 801;
        public const int CAD_CMD_LAYERS_ORDER = 802;
        public const int CAD_CMD_COLOR = 803;
        public const int CAD_CMD_LINETYPE = 804;
        public const int CAD_CMD_LINEWEIGHT = 805;
        public const int CAD_CMD_TEXTSTYLE = 806;
        public const int CAD_CMD_DIMSTYLE = 807;
        public const int CAD_CMD_PNTSTYLE = 808;
        public const int CAD_CMD_MLINESTYLE = 809;
        public const int CAD_CMD_PAGE = 810;
        public const int CAD_CMD_BLOCK = 811;
        public const int CAD_CMD_SW_LINEWEIGHT = 812;
        public const int CAD_CMD_SW_RASTER = 813;

        /* print & plot commands */
        public const int CAD_CMD_PRINT = 901;
        public const int CAD_CMD_PRINT_NODIALOG = 902;
        public const int CAD_CMD_PRINTPREVIEW = 903; /* go to printpreview */
        public const int CAD_CMD_PRINTPREVIEW_END = 904; /* go back from printpreview */

        /* system commands */
        public const int CAD_CMD_RESET = 911; /* erase and reset all the CAD  system */
        public const int CAD_CMD_REGEN = 912; /* erase all and redraw the entities */
        public const int CAD_CMD_REPEAT = 913; /*repeat the last comand*/
        public const int CAD_CMD_SETFOCUS = 914; /* transfer keyboard focus to ART */
        public const int CAD_CMD_SETVAR = 915; /*do the same as setvar command*/
        public const int CAD_CMD_HELP = 918; /* shows help dialog */
        public const int CAD_CMD_F3 = 921; /* execute the user command on/off */

        /* file operations commands */
        public const int CAD_CMD_EXPORT_AVSHP = 931;
        public const int CAD_CMD_IMPORT_AVSHP = 941;
        public const int CAD_CMD_RASTERIZE = 942; /*rasterize area acquired from avenza or other source*/

        /* utility commands */
        public const int CAD_CMD_OPTIONS = 951;
        public const int CAD_CMD_DISTANCE = 952;
        public const int CAD_CMD_AREA = 953;
        public const int CAD_CMD_CALIBRATE = 954;
        public const int CAD_CMD_DWGINFO = 955;
        public const int CAD_CMD_DRAFT_AIDS = 956;
        public const int CAD_CMD_LATLONG = 962;
        public const int CAD_CMD_AREAIP = 963;
        public const int CAD_CMD_DISTPLINE = 964;

        /// <summary>
        /// CUSTOM is 11000, far above the highest other command (964), so it stays clear of every
        /// group.
        /// </summary>
        public const int CAD_CMD_CUSTOM = 11000; /* command args holds the var address*/

        /* code action */
        public const int CAD_CCS_LBUTTON = 1; // low 16 bits has coordinate
        public const int CAD_CCS_RBUTTON = 2;// low 16 bits has coordinate
        public const int CAD_CCS_STRING = 3; // low 16 bits has Variant string value address
        public const int CAD_CCS_ESCAPE = 4; // low 16 bits zerroed

        /* CadNavset */
        public const int CAD_NAV_LEFT = 0;
        public const int CAD_NAV_TOP = 1;
        public const int CAD_NAV_WIDTH = 2;
        public const int CAD_NAV_HEIGHT = 3;
        public const int CAD_NAV_EXIST = 4; //sets whether is visible or invisible
        public const int CAD_NAV_CHILD = 256;
        public const int CAD_NAV_SUNKEN = 512;
        public const int CAD_NAV_CPANEL = 1024;

        //special value indicators for combobox list
        public const int CAD_PROP_VALUE = 1;
        public const int CAD_PROP_YESNO = 2;
        public const int CAD_PROP_LIST = 3;
        public const int CAD_PROP_SEPARATOR = 4;
        public const int CAD_PROP_READONLY = 256;

        //Angle units
        public const int CAD_ANGLE_DEGREE = 0; // hundredth of a degree or decimal degree
        public const int CAD_ANGLE_RADIAN = 3; // miliradians
        public const int CAD_ANGLE_GRAD = 4; // gradians

        //Combo boxes
        public const int CAD_CBOX_LAYER = 101;
        public const int CAD_CBOX_COLOR = 102;
        public const int CAD_CBOX_LINETYPE = 103;
        public const int CAD_CBOX_LWEIGHT = 104;
        public const int CAD_CBOX_DIMSTYLE = 105;

        //Blinetypen
        public const int CAD_PLINE_LINEAR = 0;
        public const int CAD_PLINE_QUAD = 5;
        public const int CAD_PLINE_CUBIC = 6;
        public const int CAD_PLINE_BEZIER = 8;
        public const int CAD_PLINE_SPLINE = 99;
        public const int CAD_PLINE_ROUND = 201; //special Art version
        public const int CAD_PLINE_LINQUAD = 202; //special Art version

        //Snap modes
        public const int CAD_SNAP_POINT = 0x0001;
        /// <summary>
        /// Same bit as CAD_SNAP_POINT. Setting either one sets both.
        /// </summary>
        public const int CAD_SNAP_NODE = 0x0001;
        public const int CAD_SNAP_ENDPOINT = 0x0002;
        public const int CAD_SNAP_MIDPOINT = 0x0004;
        public const int CAD_SNAP_CENTER = 0x0008;
        public const int CAD_SNAP_NEAREST = 0x0010;
        public const int CAD_SNAP_INTER = 0x0020;
        public const int CAD_SNAP_PERPEND = 0x0040;
        public const int CAD_SNAP_TANGENT = 0x0080;
        public const int CAD_SNAP_GRIP = 0x0100;
        /// <summary>
        /// ALL is the OR of the nine single-bit modes: 0x001 + 0x002 + 0x004 + ... + 0x100 = 0x1FF
        /// (511). A new single-bit mode has to be added here as well, or ALL will not include it.
        /// </summary>
        public const int CAD_SNAP_ALL = 0x01FF;
        /// <summary>
        /// POLAR and IPOLAR are plain numbers, not bits. 1000 is 0x3E8, which shares bits with
        /// CENTER (0x008) and others, so 1000 &amp; CAD_SNAP_ALL gives 488, not 0. Compare these
        /// two with ==. ORing them into a mask would read as several snap bits at once.
        /// </summary>
        public const int CAD_SNAP_POLAR = 1000;
        public const int CAD_SNAP_IPOLAR = 1001;

        /// <summary>
        /// BELOW/ABOVE and POINT/LINE/DOTLINE both start at 0. A value of 1 means ABOVE or LINE
        /// depending on which grid setting it is passed for.
        /// </summary>
        public const int CAD_GRID_BELOW = 0;
        public const int CAD_GRID_ABOVE = 1;
        public const int CAD_GRID_POINT = 0;
        public const int CAD_GRID_LINE = 1;
        public const int CAD_GRID_DOTLINE = 2;
    }
}
