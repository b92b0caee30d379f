/*
 * Hosts a COM control inside a Windows Forms AxHost and exposes it to managed code as events and
 * pass-through methods. On the event side, each public event is backed by a private delegate field
 * that its own Synchronized add and remove accessors change, so subscribing means combining or
 * removing delegates under a lock on the instance. On the method side, every wrapper reads the ocx
 * field and throws InvalidActiveXStateException while it is null. Otherwise it forwards its
 * arguments to the control and returns the result untouched. Methods can therefore only be used
 * once the control instance exists, while the event accessors never look at ocx.
 */
namespace AxVECAD_OCXLib {

    /// <summary>
    /// This class contains the wrapper code for the ActiveX control &quot;VECAD&quot;.
    /// </summary>
    [System.Windows.Forms.AxHost.ClsidAttribute("{2de52d6e-fbd2-43bd-82c7-11c099216131}")]
    [System.ComponentModel.DesignTimeVisible(true)]
    [System.ComponentModel.DefaultEvent("RegenEvent")]
    public partial class AxVecad : System.Windows.Forms.AxHost {
        /// <summary>
        /// Null until the underlying control instance has been created. Every wrapper method checks
        /// it first and throws InvalidActiveXStateException instead of calling into a missing
        /// object.
        /// </summary>
        private VECAD_OCXLib._DVecad ocx;
        
        /// <summary>
        /// Held together with the cookie below, so that the control's event connection has one
        /// relay object and one connection handle per host.
        /// </summary>
        private AxVecadEventMulticaster eventMulticaster;
        /// <summary>
        /// Handle for the connection point to the control's event source. Keep it paired with the
        /// multicaster above.
        /// </summary>
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;
        
        /// <summary>
        /// Each handler field below is null until a subscriber is added, and goes back to null when
        /// the last one is removed. Anything that raises these events must check for null before
        /// invoking them.
        /// </summary>
        private _DVecadEvents_CEntGetExtsEventHandler cEntGetExtsHandler;
        
        /// <summary>
        /// Backs CEntNumGrips. Each handler field is paired with the public event of the same stem,
        /// and that event's accessors are where the field changes, so a new event needs both a new
        /// field and an accessor pair that names it.
        /// </summary>
        private _DVecadEvents_CEntNumGripsEventHandler cEntNumGripsHandler;
        
        private _DVecadEvents_CEntGetGripEventHandler cEntGetGripHandler;
        
        private _DVecadEvents_CEntMoveGripEventHandler cEntMoveGripHandler;
        
        private _DVecadEvents_CEntMoveEventHandler cEntMoveHandler;
        
        private _DVecadEvents_CEntRotateEventHandler cEntRotateHandler;
        
        private _DVecadEvents_CEntScaleEventHandler cEntScaleHandler;
        
        private _DVecadEvents_CEntMirrorEventHandler cEntMirrorHandler;
        
        private _DVecadEvents_CEntDisplayEventHandler cEntDisplayHandler;
        
        private _DVecadEvents_EntLoadEventHandler entLoadHandler;
        
        private _DVecadEvents_EntCopyEventHandler entCopyHandler;
        
        private _DVecadEvents_CCmdExecuteEventHandler cCmdExecuteHandler;
        
        private _DVecadEvents_CCmdMouseMoveEventHandler cCmdMouseMoveHandler;
        
        private _DVecadEvents_LevelProgressEventHandler levelProgressHandler;
        
        private _DVecadEvents_MouseSnapEventHandler mouseSnapHandler;
        
        private _DVecadEvents_PolyFillEventHandler polyFillHandler;
        
        private _DVecadEvents_EntRotateEventHandler entRotateHandler;
        
        private _DVecadEvents_EntScaleEventHandler entScaleHandler;
        
        /// <summary>
        /// Backs MouseWheelEvent, which is separate from the MouseWheel event AxHost inherits from
        /// Control. The two keep separate delegate lists, so a handler on one is not reached
        /// through the other.
        /// </summary>
        private _DVecadEvents_MouseWheelEventHandler mouseWheelEventHandler;
        
        private _DVecadEvents_BlockCreateEventHandler blockCreateHandler;
        
        private _DVecadEvents_RegenEventHandler regenEventHandler;
        
        private _DVecadEvents_LoadSaveEventHandler loadSaveHandler;
        
        private _DVecadEvents_PaintEventHandler paintEventHandler;
        
        private _DVecadEvents_DistanceEventHandler distanceHandler;
        
        private _DVecadEvents_AreaEventHandler areaHandler;
        
        private _DVecadEvents_DrawImageEventHandler drawImageHandler;
        
        private _DVecadEvents_SaveDibEventHandler saveDibHandler;
        
        /// <summary>
        /// This is the only event in the list typed as a plain EventHandler rather than a
        /// control-specific delegate, so its subscribers get the standard sender and EventArgs
        /// signature.
        /// </summary>
        private System.EventHandler selCodepageHandler;
        
        private _DVecadEvents_FontReplaceEventHandler fontReplaceHandler;
        
        private _DVecadEvents_PromptEventHandler promptHandler;
        
        private _DVecadEvents_SelPageEventHandler selPageHandler;
        
        /// <summary>
        /// The mouse and key fields from here on back events whose names end in Event, which keeps
        /// them apart from Control's inherited MouseMove, MouseDown, MouseUp and KeyDown events and
        /// their lists.
        /// </summary>
        private _DVecadEvents_MouseMoveEventHandler mouseMoveEventHandler;
        
        private _DVecadEvents_MouseDownEventHandler mouseDownEventHandler;
        
        private _DVecadEvents_MouseUpEventHandler mouseUpEventHandler;
        
        private _DVecadEvents_KeyDownEventHandler keyDownEventHandler;
        
        private _DVecadEvents_EntChangeEventHandler entChangeHandler;
        
        private _DVecadEvents_EntCreateEventHandler entCreateHandler;
        
        private _DVecadEvents_ExecuteEventHandler executeEventHandler;
        
        private _DVecadEvents_GripDragEventHandler gripDragHandler;
        
        private _DVecadEvents_GripMoveEventHandler gripMoveHandler;
        
        private _DVecadEvents_CmdStartEventHandler cmdStartHandler;
        
        private _DVecadEvents_CmdLBDownEventHandler cmdLBDownHandler;
        
        private _DVecadEvents_CmdFinishEventHandler cmdFinishHandler;
        
        private _DVecadEvents_EntSelectEventHandler entSelectHandler;
        
        private _DVecadEvents_MouseDblClkEventHandler mouseDblClkHandler;
        
        private _DVecadEvents_ViewEventHandler viewHandler;
        
        private _DVecadEvents_EngraveEventHandler engraveEventHandler;
        
        private _DVecadEvents_EntEraseEventHandler entEraseHandler;
        
        private _DVecadEvents_EntMoveEventHandler entMoveHandler;
        
        private _DVecadEvents_CEntGetNameEventHandler cEntGetNameHandler;
        
        private _DVecadEvents_CEntGetPropsEventHandler cEntGetPropsHandler;
        
        /// <summary>
        /// No handler field has an initializer, so each starts out null, with no subscribers, until
        /// its add accessor runs.
        /// </summary>
        private _DVecadEvents_CEntPutPropEventHandler cEntPutPropHandler;
        
        /// <summary>
        /// The class id string passed to the base constructor must match the ClsidAttribute on the
        /// class. AxHost uses it to create the control, and a mismatch would create a different
        /// object or fail.
        /// </summary>
        public AxVecad() : 
                base("2de52d6e-fbd2-43bd-82c7-11c099216131") {
            // Registers AboutBox as the handler the base host uses when the control's about box is
            // requested.
            SetAboutBoxDelegate(new System.Windows.Forms.AxHost.AboutBoxDelegate(AboutBox));
        }
        
        /// <summary>
        /// All add and remove accessors are marked Synchronized, so they lock on this instance.
        /// Subscribing from several threads therefore cannot lose a delegate through a race on the
        /// += or -= read-modify-write. Invocation is not covered by that lock.
        /// </summary>
        public event _DVecadEvents_CEntGetExtsEventHandler CEntGetExts {
            // Synchronized on an instance accessor locks this object. Every add and remove in this
            // class therefore shares one lock with the others and with any lock(this) taken by
            // outside code, so one long hold delays subscriptions to all events.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Delegate combine keeps duplicates. Adding the same handler twice makes it run
                // twice per event, and each remove takes out only one copy.
                cEntGetExtsHandler += value;
            }
            // Because remove takes the same lock as add, an unsubscribe cannot interleave with a
            // subscribe on this or any other event of the same instance.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing a handler that was never added leaves the field unchanged and throws
                // nothing.
                cEntGetExtsHandler -= value;
            }
        }
        
        public event _DVecadEvents_CEntNumGripsEventHandler CEntNumGrips {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // += on a delegate field is Delegate.Combine followed by assignment. Combining
                // with a null value returns the current list, so adding null changes nothing and
                // throws nothing.
                cEntNumGripsHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Delegate removal takes out the last matching occurrence. If one handler was
                // added twice, the copy added first stays and keeps running.
                cEntNumGripsHandler -= value;
            }
        }
        
        public event _DVecadEvents_CEntGetGripEventHandler CEntGetGrip {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // When the combined delegate is invoked, handlers run in the order they were
                // added, and an exception from one stops the ones after it from running.
                cEntGetGripHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // -= builds a new delegate and stores it in the field, so a delegate instance
                // already read from the field still contains the removed handler.
                cEntGetGripHandler -= value;
            }
        }
        
        public event _DVecadEvents_CEntMoveGripEventHandler CEntMoveGrip {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cEntMoveGripHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cEntMoveGripHandler -= value;
            }
        }
        
        /// <summary>
        /// CEntMove and EntMove are distinct events with distinct fields and delegate types.
        /// Subscribing to one does not subscribe to the other.
        /// </summary>
        public event _DVecadEvents_CEntMoveEventHandler CEntMove {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cEntMoveHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cEntMoveHandler -= value;
            }
        }
        
        /// <summary>
        /// CEntRotate is likewise separate from EntRotate, and its handler must match
        /// _DVecadEvents_CEntRotateEventHandler. One method can serve both only if the two delegate
        /// types share a signature.
        /// </summary>
        public event _DVecadEvents_CEntRotateEventHandler CEntRotate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cEntRotateHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cEntRotateHandler -= value;
            }
        }
        
        /// <summary>
        /// CEntScale and EntScale also differ in field and delegate type. The similar names imply
        /// no shared subscribers.
        /// </summary>
        public event _DVecadEvents_CEntScaleEventHandler CEntScale {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cEntScaleHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cEntScaleHandler -= value;
            }
        }
        
        public event _DVecadEvents_CEntMirrorEventHandler CEntMirror {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cEntMirrorHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cEntMirrorHandler -= value;
            }
        }
        
        public event _DVecadEvents_CEntDisplayEventHandler CEntDisplay {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cEntDisplayHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cEntDisplayHandler -= value;
            }
        }
        
        /// <summary>
        /// Subscribing works whether or not the control exists yet, since no accessor in this class
        /// reads ocx.
        /// </summary>
        public event _DVecadEvents_EntLoadEventHandler EntLoad {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                entLoadHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                entLoadHandler -= value;
            }
        }
        
        public event _DVecadEvents_EntCopyEventHandler EntCopy {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                entCopyHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                entCopyHandler -= value;
            }
        }
        
        /// <summary>
        /// CCmdExecute is not ExecuteEvent. Each has its own field, so a handler added to one is
        /// invisible to the other.
        /// </summary>
        public event _DVecadEvents_CCmdExecuteEventHandler CCmdExecute {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cCmdExecuteHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cCmdExecuteHandler -= value;
            }
        }
        
        /// <summary>
        /// CCmdMouseMove is separate both from MouseMoveEvent here and from the MouseMove event
        /// inherited from Control.
        /// </summary>
        public event _DVecadEvents_CCmdMouseMoveEventHandler CCmdMouseMove {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cCmdMouseMoveHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cCmdMouseMoveHandler -= value;
            }
        }
        
        public event _DVecadEvents_LevelProgressEventHandler LevelProgress {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Adding a handler does not start or stop anything in the control. It only changes
                // which delegates this field holds.
                levelProgressHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                levelProgressHandler -= value;
            }
        }
        
        public event _DVecadEvents_MouseSnapEventHandler MouseSnap {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                mouseSnapHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                mouseSnapHandler -= value;
            }
        }
        
        public event _DVecadEvents_PolyFillEventHandler PolyFill {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                polyFillHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                polyFillHandler -= value;
            }
        }
        
        public event _DVecadEvents_EntRotateEventHandler EntRotate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                entRotateHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                entRotateHandler -= value;
            }
        }
        
        public event _DVecadEvents_EntScaleEventHandler EntScale {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                entScaleHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                entScaleHandler -= value;
            }
        }
        
        /// <summary>
        /// Events whose names end in Event, such as this one, leave the inherited Control member
        /// with the shorter name in place. Code that writes MouseWheel gets the Windows Forms event
        /// instead of this one.
        /// </summary>
        public event _DVecadEvents_MouseWheelEventHandler MouseWheelEvent {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                mouseWheelEventHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                mouseWheelEventHandler -= value;
            }
        }
        
        public event _DVecadEvents_BlockCreateEventHandler BlockCreate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                blockCreateHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                blockCreateHandler -= value;
            }
        }
        
        /// <summary>
        /// This is the event named by the class's DefaultEvent attribute, so a designer
        /// double-click subscribes to it. Renaming it means updating the attribute string, which
        /// the compiler does not check.
        /// </summary>
        public event _DVecadEvents_RegenEventHandler RegenEvent {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                regenEventHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                regenEventHandler -= value;
            }
        }
        
        public event _DVecadEvents_LoadSaveEventHandler LoadSave {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                loadSaveHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                loadSaveHandler -= value;
            }
        }
        
        /// <summary>
        /// PaintEvent and the inherited Paint event keep separate lists. A handler added to Paint
        /// does not end up in paintEventHandler.
        /// </summary>
        public event _DVecadEvents_PaintEventHandler PaintEvent {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                paintEventHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                paintEventHandler -= value;
            }
        }
        
        public event _DVecadEvents_DistanceEventHandler Distance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                distanceHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                distanceHandler -= value;
            }
        }
        
        public event _DVecadEvents_AreaEventHandler Area {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                areaHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                areaHandler -= value;
            }
        }
        
        public event _DVecadEvents_DrawImageEventHandler DrawImage {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                drawImageHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                drawImageHandler -= value;
            }
        }
        
        public event _DVecadEvents_SaveDibEventHandler SaveDib {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                saveDibHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // -= also matches a different delegate instance that has the same target and
                // method, so a handler can be removed through a freshly created delegate for the
                // same method.
                saveDibHandler -= value;
            }
        }
        
        /// <summary>
        /// SelCodepage subscribers receive standard EventHandler arguments, unlike the other events
        /// here, which carry control-specific delegate types.
        /// </summary>
        public event System.EventHandler SelCodepage {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // The field is a plain EventHandler, so any method taking object and EventArgs can
                // be added here, including one already used for Control events.
                selCodepageHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                selCodepageHandler -= value;
            }
        }
        
        public event _DVecadEvents_FontReplaceEventHandler FontReplace {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                fontReplaceHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                fontReplaceHandler -= value;
            }
        }
        
        public event _DVecadEvents_PromptEventHandler Prompt {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                promptHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                promptHandler -= value;
            }
        }
        
        public event _DVecadEvents_SelPageEventHandler SelPage {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                selPageHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                selPageHandler -= value;
            }
        }
        
        /// <summary>
        /// Writing MouseMove instead of MouseMoveEvent is accepted by the compiler, since Control
        /// has such an event, but it attaches to the Windows Forms event rather than to this one.
        /// </summary>
        public event _DVecadEvents_MouseMoveEventHandler MouseMoveEvent {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                mouseMoveEventHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                mouseMoveEventHandler -= value;
            }
        }
        
        /// <summary>
        /// The same holds for MouseDown. Only subscriptions made through MouseDownEvent reach
        /// mouseDownEventHandler.
        /// </summary>
        public event _DVecadEvents_MouseDownEventHandler MouseDownEvent {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                mouseDownEventHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                mouseDownEventHandler -= value;
            }
        }
        
        /// <summary>
        /// MouseUp and MouseUpEvent are likewise two events. A handler meant for this field must be
        /// added through MouseUpEvent.
        /// </summary>
        public event _DVecadEvents_MouseUpEventHandler MouseUpEvent {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                mouseUpEventHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                mouseUpEventHandler -= value;
            }
        }
        
        /// <summary>
        /// KeyDownEvent, not the inherited KeyDown, is the accessor pair that changes
        /// keyDownEventHandler.
        /// </summary>
        public event _DVecadEvents_KeyDownEventHandler KeyDownEvent {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                keyDownEventHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                keyDownEventHandler -= value;
            }
        }
        
        /// <summary>
        /// EntChange and EntCreate keep separate lists, so code that wants both must subscribe to
        /// each.
        /// </summary>
        public event _DVecadEvents_EntChangeEventHandler EntChange {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                entChangeHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                entChangeHandler -= value;
            }
        }
        
        public event _DVecadEvents_EntCreateEventHandler EntCreate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                entCreateHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                entCreateHandler -= value;
            }
        }
        
        /// <summary>
        /// ExecuteEvent carries the Event suffix although Control has no Execute event. Subscribers
        /// must use the full name.
        /// </summary>
        public event _DVecadEvents_ExecuteEventHandler ExecuteEvent {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                executeEventHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                executeEventHandler -= value;
            }
        }
        
        /// <summary>
        /// GripDrag, GripMove and CEntMoveGrip are three separate events. The accessors of one
        /// never touch another's field.
        /// </summary>
        public event _DVecadEvents_GripDragEventHandler GripDrag {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                gripDragHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                gripDragHandler -= value;
            }
        }
        
        public event _DVecadEvents_GripMoveEventHandler GripMove {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // A lambda written twice in source gives two delegates with different methods, so
                // writing it again cannot remove it. Keep the delegate in a variable if it must be
                // unsubscribed later.
                gripMoveHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                gripMoveHandler -= value;
            }
        }
        
        /// <summary>
        /// CmdStart, CmdLBDown and CmdFinish are separate events, so code that wants to see each of
        /// them must subscribe to each one.
        /// </summary>
        public event _DVecadEvents_CmdStartEventHandler CmdStart {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cmdStartHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cmdStartHandler -= value;
            }
        }
        
        public event _DVecadEvents_CmdLBDownEventHandler CmdLBDown {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cmdLBDownHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cmdLBDownHandler -= value;
            }
        }
        
        public event _DVecadEvents_CmdFinishEventHandler CmdFinish {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cmdFinishHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cmdFinishHandler -= value;
            }
        }
        
        public event _DVecadEvents_EntSelectEventHandler EntSelect {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                entSelectHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                entSelectHandler -= value;
            }
        }
        
        /// <summary>
        /// MouseDblClk is separate from Control's DoubleClick and MouseDoubleClick events. Handlers
        /// for this one go only into mouseDblClkHandler.
        /// </summary>
        public event _DVecadEvents_MouseDblClkEventHandler MouseDblClk {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                mouseDblClkHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                mouseDblClkHandler -= value;
            }
        }
        
        public event _DVecadEvents_ViewEventHandler View {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                viewHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                viewHandler -= value;
            }
        }
        
        public event _DVecadEvents_EngraveEventHandler EngraveEvent {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                engraveEventHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                engraveEventHandler -= value;
            }
        }
        
        public event _DVecadEvents_EntEraseEventHandler EntErase {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                entEraseHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                entEraseHandler -= value;
            }
        }
        
        /// <summary>
        /// EntMove lines up with CEntMove by name only. They share no field, and each uses its own
        /// delegate type.
        /// </summary>
        public event _DVecadEvents_EntMoveEventHandler EntMove {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                entMoveHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                entMoveHandler -= value;
            }
        }
        
        /// <summary>
        /// The three events from here to the end of the list use the same locked add and remove
        /// pattern, so the ordering, duplicate and null rules above apply to them unchanged.
        /// </summary>
        public event _DVecadEvents_CEntGetNameEventHandler CEntGetName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cEntGetNameHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cEntGetNameHandler -= value;
            }
        }
        
        public event _DVecadEvents_CEntGetPropsEventHandler CEntGetProps {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cEntGetPropsHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cEntGetPropsHandler -= value;
            }
        }
        
        public event _DVecadEvents_CEntPutPropEventHandler CEntPutProp {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                cEntPutPropHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                cEntPutPropHandler -= value;
            }
        }
        
        /// <summary>
        /// Every method from here on follows the same rule: it refuses the call with
        /// InvalidActiveXStateException while the control is not created, and otherwise forwards
        /// its arguments unchanged and returns the control's result as is. The wrapper does no
        /// range or null checks of its own, so handles and strings reach the control exactly as
        /// passed.
        /// </summary>
        public virtual string WTextGetText(int hEnt) {
            // ocx is read fresh on each call, so a call succeeds or throws according to the
            // field's state at that moment, not when this AxVecad was constructed.
            if ((ocx == null)) {
                // The exception names the method and marks the call as a method invoke, so the
                // caller can tell which call was made too early.
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("WTextGetText", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Whatever string reference the control returns is handed back with no copying,
            // trimming or replacement in the wrapper.
            return ocx.WTextGetText(hEnt);
        }
        
        /// <summary>
        /// Returned as an unsigned value, so callers that store it in an int must expect the
        /// conversion to overflow for values above int.MaxValue.
        /// </summary>
        public virtual uint WTextGetLen(int hEnt) {
            if ((ocx == null)) {
                // The name string in each exception is written out by hand. A copied method must
                // change it, or the error will name the wrong call.
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("WTextGetLen", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.WTextGetLen(hEnt);
        }
        
        /// <summary>
        /// The coordinates are passed straight through as doubles, with no rounding or validation
        /// here.
        /// </summary>
        public virtual void WTextPutPoint(int hEnt, double x, double y, double z) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("WTextPutPoint", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // z must be supplied like x and y. For flat work a caller still passes a value, such
            // as 0, which reaches the control untouched.
            ocx.WTextPutPoint(hEnt, x, y, z);
        }
        
        /// <summary>
        /// The three ref arguments are passed to the control by reference, so the values the
        /// control writes into them appear in the caller's variables after the call. Whatever they
        /// held before the call is also visible to the control.
        /// </summary>
        public virtual void WTextGetPoint(int hEnt, ref double pX, ref double pY, ref double pZ) {
            // When this check throws, the control is never called, so pX, pY and pZ keep exactly
            // the values the caller passed in.
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("WTextGetPoint", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // If the control throws, the ref arguments may be left with whatever the control had
            // written before failing.
            ocx.WTextGetPoint(hEnt, ref pX, ref pY, ref pZ);
        }
        
        /// <summary>
        /// The style id is taken as uint here, while WTextGetStyleID returns int. A caller
        /// comparing the two must convert one of them. For example, an id above int.MaxValue read
        /// back as int would come out negative.
        /// </summary>
        public virtual void WTextPutStyleID(int hEnt, uint iD) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("WTextPutStyleID", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The uint is passed on with no range check, so any value from 0 to 4294967295 reaches
            // the control.
            ocx.WTextPutStyleID(hEnt, iD);
        }
        
        /// <summary>
        /// Pairs with WTextPutStyleID on the same hEnt. Traced example: an id of 3000000000 passed
        /// there, if it comes back here with the same 32 bits, arrives as 3000000000 minus
        /// 4294967296, which is -1294967296.
        /// </summary>
        public virtual int WTextGetStyleID(int hEnt) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("WTextGetStyleID", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // To compare with a value given to WTextPutStyleID, cast back with
            // unchecked((uint)value). -1294967296 then becomes 3000000000 again, while ids up to
            // int.MaxValue are equal in either type.
            return ocx.WTextGetStyleID(hEnt);
        }
        
        /// <summary>
        /// The bItalic, bUnderline and bStrikeout flags are ints, not bools, and are forwarded
        /// without being normalised to 0 or 1.
        /// </summary>
        public virtual int AddWText2(int hDwg, string szText, double x, double y, double z, int align, double h, double rotAngle, int bItalic, int bUnderline, int bStrikeout) {
            // The check runs first, so none of the eleven arguments, the text string included, is
            // inspected while the control is missing.
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AddWText2", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The int returned by the control is passed back unchanged. The wrapper does not turn
            // a failure value into an exception.
            return ocx.AddWText2(hDwg, szText, x, y, z, align, h, rotAngle, bItalic, bUnderline, bStrikeout);
        }
        
        /// <summary>
        /// Unlike AddWText2, the style flags here are real bools. Callers moving values between the
        /// two methods must convert them.
        /// </summary>
        public virtual bool SaveTTF2VCF(string szFontName, bool bBold, bool bItalic, bool bUnderline, string szFileName) {
            // Strings go through as given. The wrapper checks neither szFontName nor szFileName
            // for null or empty before calling.
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SaveTTF2VCF", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The result comes straight from the control, and false is not turned into an
            // exception, so callers must check it.
            return ocx.SaveTTF2VCF(szFontName, bBold, bItalic, bUnderline, szFileName);
        }
        
        /// <summary>
        /// The font name string is forwarded as given, with no trimming or empty-string check here.
        /// </summary>
        public virtual void TStylePutTTFName(int hTStyle, string tTFName) {
            // The check comes before the string is used, so a missing control throws even when the
            // name is empty.
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TStylePutTTFName", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The call changes state in the control only. This class keeps no copy of the font
            // name, so any later read has to ask the control.
            ocx.TStylePutTTFName(hTStyle, tTFName);
        }
        
        /// <summary>
        /// Style flags are read and written as ints. Values other than 0 and 1 are passed to the
        /// control unchanged.
        /// </summary>
        public virtual int TStyleGetBold(int hTStyle) {
            // Each read goes to the control and is not cached, so two reads around a TStylePutBold
            // call see whatever the control holds at each moment.
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TStyleGetBold", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Test the result as nonzero rather than as equal to 1, so that any nonzero flag the
            // control returns counts as set.
            return ocx.TStyleGetBold(hTStyle);
        }
        
        /// <summary>
        /// The value is forwarded as is, so any normalisation of the flag is left to the control.
        /// </summary>
        public virtual void TStylePutBold(int hTStyle, int bBold) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TStylePutBold", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The parameter is an int, so a caller holding a bool must convert it first, for
            // example true as 1 and false as 0.
            ocx.TStylePutBold(hTStyle, bBold);
        }
        
        /// <summary>
        /// Reads the italic flag in the same way TStyleGetBold reads bold: same int type, same
        /// forwarding and no caching between reads.
        /// </summary>
        public virtual int TStyleGetItalic(int hTStyle) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TStyleGetItalic", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.TStyleGetItalic(hTStyle);
        }
        
        /// <summary>
        /// Pairs with TStyleGetItalic on the same hTStyle. As with bold, a bool must be turned into
        /// an int before it is passed.
        /// </summary>
        public virtual void TStylePutItalic(int hTStyle, int bItalic) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TStylePutItalic", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.TStylePutItalic(hTStyle, bItalic);
        }
        
        /// <summary>
        /// Like the bold and italic getters, this returns an int, so a value read here can be
        /// passed back to TStylePutUnderline unchanged.
        /// </summary>
        public virtual int TStyleGetUnderline(int hTStyle) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TStyleGetUnderline", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.TStyleGetUnderline(hTStyle);
        }
        
        /// <summary>
        /// Accepts the same int the getter returns, so copying the flag from one hTStyle to another
        /// is a get on one handle followed by a put on the other.
        /// </summary>
        public virtual void TStylePutUnderline(int hTStyle, int bUnderline) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TStylePutUnderline", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.TStylePutUnderline(hTStyle, bUnderline);
        }
        
        /// <summary>
        /// Forwards the menu id without checking it against any record kept here, because this
        /// class keeps no menu state of its own.
        /// </summary>
        public virtual void MenuDestroy(int menuId) {
            // While ocx is null the menu id is never used, and the method throws rather than
            // returning quietly.
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("MenuDestroy", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Passing the same id twice makes two calls to the control. This class does nothing to
            // detect a repeat.
            ocx.MenuDestroy(menuId);
        }
        
        /// <summary>
        /// Both the parameter id and the result are ints, and the result comes straight from the
        /// control with no conversion in the wrapper.
        /// </summary>
        public virtual int GetParamDouble(int param) {
            // The int param selects the setting, and it is not validated against any list here.
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetParamDouble", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Each call reads the current value from the control. Nothing is cached between calls.
            return ocx.GetParamDouble(param);
        }
        
        /// <summary>
        /// The value is passed as an int, and the control's int result is returned to the caller
        /// unchanged.
        /// </summary>
        public virtual int SetParamDouble(int param, int value) {
            // The call is refused before the value is sent, so a call made too early changes
            // nothing in the control.
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetParamDouble", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The control's int result is the only sign of how the call went. It is not turned
            // into an exception here.
            return ocx.SetParamDouble(param, value);
        }
    }
}
