namespace AxVECAD_OCXLib
{
	// The event types of the control's wrapper. Those FormArtCad handles carry the arguments it reads;
	// the others are declared with plain EventArgs, since nothing in the program handles them.

	public delegate void _DVecadEvents_CEntGetExtsEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CEntNumGripsEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CEntGetGripEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CEntMoveGripEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CEntMoveEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CEntRotateEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CEntScaleEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CEntMirrorEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CEntDisplayEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_EntLoadEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_EntCopyEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CCmdExecuteEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CCmdMouseMoveEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_LevelProgressEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_MouseSnapEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_PolyFillEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_EntRotateEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_EntScaleEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_MouseWheelEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_BlockCreateEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_RegenEventHandler(object sender, _DVecadEvents_RegenEvent e);
	public delegate void _DVecadEvents_LoadSaveEventHandler(object sender, _DVecadEvents_LoadSaveEvent e);
	public delegate void _DVecadEvents_PaintEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_DistanceEventHandler(object sender, _DVecadEvents_DistanceEvent e);
	public delegate void _DVecadEvents_AreaEventHandler(object sender, _DVecadEvents_AreaEvent e);
	public delegate void _DVecadEvents_DrawImageEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_SaveDibEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_FontReplaceEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_PromptEventHandler(object sender, _DVecadEvents_PromptEvent e);
	public delegate void _DVecadEvents_SelPageEventHandler(object sender, _DVecadEvents_SelPageEvent e);
	public delegate void _DVecadEvents_MouseMoveEventHandler(object sender, _DVecadEvents_MouseMoveEvent e);
	public delegate void _DVecadEvents_MouseDownEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_MouseUpEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_KeyDownEventHandler(object sender, _DVecadEvents_KeyDownEvent e);
	public delegate void _DVecadEvents_EntChangeEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_EntCreateEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_ExecuteEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_GripDragEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_GripMoveEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CmdStartEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CmdLBDownEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CmdFinishEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_EntSelectEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_MouseDblClkEventHandler(object sender, _DVecadEvents_MouseDblClkEvent e);
	public delegate void _DVecadEvents_ViewEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_EngraveEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_EntEraseEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_EntMoveEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CEntGetNameEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CEntGetPropsEventHandler(object sender, System.EventArgs e);
	public delegate void _DVecadEvents_CEntPutPropEventHandler(object sender, System.EventArgs e);
	public class _DVecadEvents_KeyDownEvent
	{
		public int virtKey;

		public _DVecadEvents_KeyDownEvent(int virtKey)
		{
			this.virtKey = virtKey;
		}
	}

	public class _DVecadEvents_MouseMoveEvent
	{
		public double xdwg;
		public double ydwg;
		public double zdwg;

		public _DVecadEvents_MouseMoveEvent(double xdwg, double ydwg, double zdwg)
		{
			this.xdwg = xdwg;
			this.ydwg = ydwg;
			this.zdwg = zdwg;
		}
	}

	public class _DVecadEvents_MouseDblClkEvent
	{
	}

	public class _DVecadEvents_RegenEvent
	{
		public int step;
		public int percent;

		public _DVecadEvents_RegenEvent(int step, int percent)
		{
			this.step = step;
			this.percent = percent;
		}
	}

	public class _DVecadEvents_LoadSaveEvent
	{
		public int step;
		public int mode;
		public int percent;

		public _DVecadEvents_LoadSaveEvent(int step, int mode, int percent)
		{
			this.step = step;
			this.mode = mode;
			this.percent = percent;
		}
	}

	public class _DVecadEvents_DistanceEvent
	{
		public int step;
		public double dist;
		public double x1;
		public double y1;
		public double x2;
		public double y2;

		public _DVecadEvents_DistanceEvent(int step, double dist, double x1, double y1, double x2, double y2)
		{
			this.step = step;
			this.dist = dist;
			this.x1 = x1;
			this.y1 = y1;
			this.x2 = x2;
			this.y2 = y2;
		}
	}

	public class _DVecadEvents_AreaEvent
	{
		public int step;
		public double areaLast;
		public double areaTotal;

		public _DVecadEvents_AreaEvent(int step, double areaLast, double areaTotal)
		{
			this.step = step;
			this.areaLast = areaLast;
			this.areaTotal = areaTotal;
		}
	}

	public class _DVecadEvents_SelPageEvent
	{
		public string pageName;

		public _DVecadEvents_SelPageEvent(string pageName)
		{
			this.pageName = pageName;
		}
	}

	/// <summary>
	/// The sink the host connects to the control's event source on Windows. Under Mono there is no
	/// connection point to join, and the control's stand-in raises no events.
	/// </summary>
	public class AxVecadEventMulticaster
	{
		private AxVecad parent;

		public AxVecadEventMulticaster(AxVecad parent)
		{
			this.parent = parent;
		}
	}
}
