/*
 * Holds the camera for a Direct3D drawing view and turns user navigation into a view matrix.
 * Rotation and movement calls change a target orientation (m_quatNew) and position. Update
 * combines them into m_ViewMatrix through the interpolated copies (the m_vLerp and m_quatLerp
 * fields). With smooth camera on, a 10 ms WinForms timer moves those copies 15% toward the targets
 * on each tick until they settle. Otherwise Update copies the targets straight across. The camera
 * axes, CameraDirection and the selection scale factors are all read back from the last built view
 * matrix, so they lag until GetViewMatrix or Update runs. LookInDirection places the camera on
 * preset views around the active work centre.
 */
namespace ArtControlLibrary.DisplayComponent.DXView
{
    using CaldaRen;
    using Microsoft.DirectX;
    using Microsoft.DirectX.Direct3D;
    using SettingsData;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;
    using global::ArtControlLibrary.DisplayComponent.DXDisplay;
    using global::ArtControlLibrary.DisplayComponent.DXTiming;

    /// <summary>
    /// The two change flags mean different things. m_bCameraChange means the view matrix must be
    /// rebuilt, or smoothing is still running. m_bWasCameraChanged only tells the lazily cached
    /// SelRectNodeScaleFactor to recompute.
    /// </summary>
    public class ARTView : IDisposable
    {
        /// <summary>
        /// Shared by every instance. The constructor copies it into m_vCameraOffset, and Init
        /// subtracts that from the starting camera position.
        /// </summary>
        public static Microsoft.DirectX.Vector3 m_DefCamOffset;
        public float m_CameraViewRadius;
        public float m_CameraOrbitIncrement;
        public float m_CameraSlideIncrement;
        public float m_CameraSpeed;
        public float m_CameraRPM;
        public float m_CameraSlerpSpeed;
        public Microsoft.DirectX.Vector3 m_CameraLookAtPoint;
        /// <summary>
        /// Static, so the last preset view is shared by all views. NOTDEFINED requests re-use it.
        /// </summary>
        private static LookingDirection m_PrevLookDirection;
        private ART3DX DisplayClass;
        private Control Display;
        private TimerType AnimationTimer;
        /// <summary>
        /// Built only in Update. GetCameraAxisX/Y/Z and CameraDirection read their columns, so they
        /// reflect the last Update and not any pending target change.
        /// </summary>
        private Microsoft.DirectX.Matrix m_ViewMatrix;
        private bool m_bCameraChange;
        /// <summary>
        /// The m_vLerp fields and m_quatLerpOrient are the displayed camera state, which the
        /// smooth-camera timer moves toward the targets. In non-smooth mode Update copies the
        /// targets into them.
        /// </summary>
        private Microsoft.DirectX.Vector3 m_vLerpCameraDir;
        private Microsoft.DirectX.Vector3 m_vLerpCameraPos;
        private Microsoft.DirectX.Vector3 m_vLerpCamOrthoPos;
        private float m_vLerpOrthoFactor;
        private Quaternion m_quatLerpOrient;
        /// <summary>
        /// Target orientation. Rotations, SetLookAt, Slerp and SetCameraOrientation all write here,
        /// and the displayed orientation follows it.
        /// </summary>
        private Quaternion m_quatNew;
        private Microsoft.DirectX.Vector3 m_vCameraOffset;
        /// <summary>
        /// A position kept apart from m_vCameraPos for orthographic moves. The CameraPosition
        /// setter overwrites it, but OrthoMoveCamera changes only this one.
        /// </summary>
        private Microsoft.DirectX.Vector3 m_vCameraOrthoPos;
        private Microsoft.DirectX.Vector3 m_vCameraPos;
        private Plane m_CoordinatePlane;
        private bool m_bFreezeCamera;
        /// <summary>
        /// Created once in Init and disposed in Dispose(bool). It is enabled through the
        /// SmoothCamera setter.
        /// </summary>
        private System.Windows.Forms.Timer m_timerSmoothCam;
        private bool m_bPauseSmoothCamera;
        private bool m_bPerspective;
        private float m_OrthoZoomFactor;
        private float m_SelRectLineScaleFactor;
        private bool m_bWasCameraChanged;
        private float m_SelRectNodeScaleFactor;
        private float m_SelectionTolerance;
        private Microsoft.DirectX.Vector3 m_ActiveWorkCentreCoordinate;
        private float m_ActiveWorkCentreRadius;
        /// <summary>
        /// Guards only the lazy recompute in the SelRectNodeScaleFactor getter.
        /// </summary>
        private object thisLock = new object();

        /// <summary>
        /// Static and built once on the first FreezeCameraOffDelayed call, then reused for each
        /// later enqueue.
        /// </summary>
        private static Action m_FreezeCameraOffAction;

        static ARTView()
        {
            // Until a preset view has been chosen, a NOTDEFINED request falls back to the plan
            // view.
            m_PrevLookDirection = LookingDirection.WORLDPLAN;
            m_DefCamOffset = new Microsoft.DirectX.Vector3(0f, 0f, 0f);
        }

        /// <summary>
        /// Sets no display, timer or camera defaults. The CameraPosition setter and Init both
        /// dereference DisplayClass.
        /// </summary>
        public ARTView()
        {
        }

        public ARTView(ART3DX pClass, Control p, TimerType pTimeDelta)
        {
            // DisplayClass must be assigned before the CameraPosition setter below runs, because
            // that setter reads and writes the far plane through it.
            this.DisplayClass = pClass;
            this.Display = p;
            this.AnimationTimer = pTimeDelta;
            this.m_vCameraOffset = m_DefCamOffset;
            this.m_bWasCameraChanged = true;
            this.CameraPosition = new Microsoft.DirectX.Vector3(0f, 0f, 0f);
            this.Perspective = false;
            this.OrthoZoomFactor = 1f;
            this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), new Microsoft.DirectX.Vector3(0f, 0f, 1f));
            this.FreezeCamera = false;
            // Init runs last so its defaults and the offset subtraction apply to the zero position
            // set above.
            this.Init();
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Microsoft.DirectX.Vector3 CameraPosition
        {
            get
            {
                return this.m_vCameraPos;
            }
            set
            {
                // The far clip plane is reset on every position change to twice the distance to
                // the work box centre plus 10000. For example, a distance of 300 gives a far plane
                // of 10600.
                float a = this.DisplayClass.GetDistanceIn3D(value, this.DisplayClass.WorkBoxCentreCoordinate);
                if ((a * 2f) > this.DisplayClass.ZFarPlane)
                {
                    this.DisplayClass.ZFarPlane = a * 2f;
                    this.DisplayClass.ZFarPlane += 10000f;
                }
                else
                {
                    this.DisplayClass.ZFarPlane = a * 2f;
                    this.DisplayClass.ZFarPlane += 10000f;
                }
                // Moving the perspective camera also moves the orthographic position to the same
                // point, discarding any earlier OrthoMoveCamera change.
                this.SetCameraOrthoPos(value);
                this.m_bWasCameraChanged = true;
                this.DisplayClass.StartPointMarkersDataChanged = true;
                this.m_vCameraPos = value;
                // Marks the view matrix for rebuild on the next GetViewMatrix call, and wakes the
                // smooth-camera timer.
                this.m_bCameraChange = true;
            }
        }

        [Browsable(false)]
        public Microsoft.DirectX.Vector3 CameraDirection
        {
            get
            {
                // Read from the current view matrix, so right after a position or orientation
                // change this is still the old axis until Update runs.
                return this.GetCameraAxisZ();
            }
        }


        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the smoothing timer is released. Nothing else here is disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && (this.m_timerSmoothCam != null))
            {
                this.m_timerSmoothCam.Dispose();
                this.m_timerSmoothCam = null;
            }
        }

        public void FreezeCameraOffInternal()
        {
            // Clears the freeze flag immediately on the calling thread, unlike
            // FreezeCameraOffDelayed.
            this.m_bFreezeCamera = false;
        }

        public void FreezeCameraOffDelayed()
        {
            // Does not touch m_bFreezeCamera itself. It queues one action on Globals.Producer, and
            // that action calls Globals.Execute on Globals.MdiParent with a single integer
            // argument.
            ProducerConsumerQueue producer = Globals.Producer;
            if (m_FreezeCameraOffAction == null)
            {
                m_FreezeCameraOffAction = delegate {
                    object[] parameters = new object[] { 0x43726153 };
                    Globals.Execute.Invoke(Globals.MdiParent, parameters);
                };
            }
            producer.EnqueueTask(m_FreezeCameraOffAction);
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool FreezeCamera
        {
            get
            {
                return this.m_bFreezeCamera;
            }
            set
            {
                this.m_bFreezeCamera = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public float SelectionTolerance
        {
            get
            {
                // Always recomputed as twice the node scale factor. A value stored by
                // SetSelectionTolerance is overwritten at the next read.
                this.m_SelectionTolerance = this.SelRectNodeScaleFactor * 2f;
                return this.m_SelectionTolerance;
            }
        }

        private void SetSelectionTolerance(float fSelRectToleranceNew)
        {
            this.m_SelectionTolerance = fSelRectToleranceNew;
        }

        private void SetSelRectNodeScaleFactor(float fSelRectNodeScaleFactorNew)
        {
            // A value stored here survives only until the next camera change sets
            // m_bWasCameraChanged, when the getter recomputes it.
            this.m_SelRectNodeScaleFactor = fSelRectNodeScaleFactorNew;
        }


        [Bindable(false), Description("Selection node scale factor"), Category("Selection")]
        public float SelRectNodeScaleFactor
        {
            get
            {
                // The cached factor is recomputed under the lock only when a camera or resize
                // change has been flagged. The flag is cleared inside the same lock, so concurrent
                // readers trigger at most one recompute per change.
                Monitor.Enter(this.thisLock);
                try
                {
                    if (this.m_bWasCameraChanged)
                    {
                        this.m_SelRectNodeScaleFactor = this.ComputeSelRectNodeScaleFactor(this.ActiveWorkCentreCoordinate);
                        this.m_bWasCameraChanged = false;
                    }
                }
                finally
                {
                    Monitor.Exit(this.thisLock);
                }
                return this.m_SelRectNodeScaleFactor;
            }
        }


        private void SetSelRectLineScaleFactor(float fSelRectLineScaleFactorNew)
        {
            this.m_SelRectLineScaleFactor = fSelRectLineScaleFactorNew;
        }


        [Description("Selection line scale factor"), Bindable(false), Category("Selection")]
        public float SelRectLineScaleFactor
        {
            get
            {
                // Always one tenth of the node scale factor. With a node factor of 5 the line
                // factor is 0.5.
                this.m_SelRectLineScaleFactor = 0.1f * this.SelRectNodeScaleFactor;
                return this.m_SelRectLineScaleFactor;
            }
        }

        [Bindable(true), Description("Creates smooth camera transitions."), Browsable(false), Category("View")]
        public bool SmoothCamera
        {
            get
            {
                // True only when smoothing is enabled globally and this view has not paused it.
                if (Globals.UseSmoothCamera)
                {
                    return !this.PauseSmoothCamera;
                }
                return false;
            }
            set
            {
                bool bUseSmoothCamera = value;
                // Writes the shared global flag, so other views reading Globals.UseSmoothCamera
                // see the change. Only this instance's timer is switched.
                Globals.UseSmoothCamera = bUseSmoothCamera;
                if (this.m_timerSmoothCam != null)
                {
                    this.m_timerSmoothCam.Enabled = value;
                }
            }
        }

        [Bindable(false), Category("View"), Browsable(false), Description("Pauses Smooth Camera transitions.")]
        public bool PauseSmoothCamera
        {
            get
            {
                return this.m_bPauseSmoothCamera;
            }
            set
            {
                this.m_bPauseSmoothCamera = value;
            }
        }


        [Description("Perspective view."), Category("View"), Bindable(true)]
        public bool Perspective
        {
            get
            {
                return this.m_bPerspective;
            }
            set
            {
                this.m_bPerspective = value;
            }
        }

        [Category("View"), Bindable(true), Description("Determines view radius for orbit movement.")]
        public float ViewRadius
        {
            get
            {
                return this.m_CameraViewRadius;
            }
            set
            {
                this.m_CameraViewRadius = value;
            }
        }

        [Bindable(true), Description("Determines increment for orbit movement in radians."), Category("View")]
        public float CameraOrbitIncrement
        {
            get
            {
                return this.m_CameraOrbitIncrement;
            }
            set
            {
                this.m_CameraOrbitIncrement = value;
            }
        }

        [Category("View"), Description("Determines increment for camera slide."), Bindable(true)]
        public float CameraSlideIncrement
        {
            get
            {
                return this.m_CameraSlideIncrement;
            }
            set
            {
                this.m_CameraSlideIncrement = value;
            }
        }

        [Category("View"), Description("Determines camera speed."), Bindable(true)]
        public float CameraSpeed
        {
            get
            {
                return this.m_CameraSpeed;
            }
            set
            {
                // Negative speeds are clamped to 0, which makes MoveCamera and OrthoMoveCamera
                // leave the position unchanged.
                this.m_CameraSpeed = (value < 0f) ? 0f : value;
            }
        }

        [Description("Determines camera rotations/minute (RPM)."), Category("View"), Bindable(true)]
        public float CameraRPM
        {
            get
            {
                return this.m_CameraRPM;
            }
            set
            {
                // Negative values are clamped to 0. Rotate scales every angle by CameraRPM/60, so
                // 0 disables rotation and 120 doubles it.
                this.m_CameraRPM = (value < 0f) ? 0f : value;
            }
        }

        [Bindable(true), Description("Determines camera slerp speed."), Category("View")]
        public float CameraSlerpSpeed
        {
            get
            {
                return this.m_CameraSlerpSpeed;
            }
            set
            {
                // Values outside 0..1 are ignored and the previous speed is kept. Slerp uses this
                // as the fraction moved toward the new orientation per call.
                this.m_CameraSlerpSpeed = ((value >= 0f) && (value <= 1.0)) ? value : this.m_CameraSlerpSpeed;
            }
        }


        [Bindable(true), Category("View"), Description("Selection plane location.")]
        public Plane CoordinatePlane
        {
            get
            {
                return this.m_CoordinatePlane;
            }
            set
            {
                this.m_CoordinatePlane = value;
            }
        }


        [Bindable(true), Description("Orthogonal view zooming factor."), Category("View")]
        public float OrthoZoomFactor
        {
            get
            {
                return this.m_OrthoZoomFactor;
            }
            set
            {
                // Target zoom. The smoothing timer moves CurOrthoZoomFactor toward it.
                this.m_OrthoZoomFactor = value;
            }
        }


        [Description("Current Smooth Camera Orthogonal view zooming factor."), Category("View"), Bindable(true)]
        public float CurOrthoZoomFactor
        {
            get
            {
                // The interpolated zoom actually in use. Writing it jumps the displayed zoom
                // without changing the target.
                return this.m_vLerpOrthoFactor;
            }
            set
            {
                this.m_vLerpOrthoFactor = value;
            }
        }


        /// <summary>
        /// Set by LookInDirection. ComputeSelRectNodeScaleFactor uses it as the depth at which the
        /// selection scale is measured.
        /// </summary>
        public Microsoft.DirectX.Vector3 ActiveWorkCentreCoordinate
        {
            get
            {
                return this.m_ActiveWorkCentreCoordinate;
            }
            set
            {
                this.m_ActiveWorkCentreCoordinate = value;
            }
        }

        public float ActiveWorkCentreRadius
        {
            get
            {
                return this.m_ActiveWorkCentreRadius;
            }
            set
            {
                this.m_ActiveWorkCentreRadius = value;
            }
        }


        public void Init()
        {
            this.ViewRadius = 130f;
            this.CameraSlideIncrement = 1f;
            // Converts 0.02 radians to degrees, giving about 1.146 degrees per orbit step.
            this.CameraOrbitIncrement = Microsoft.DirectX.Direct3D.Geometry.RadianToDegree(0.02f);
            this.CameraSlerpSpeed = 0.1f;
            this.CameraSpeed = 1f;
            this.CameraRPM = 60f;
            // The timer and its handler are created only once, so calling Init again resets the
            // settings without adding a second Tick handler.
            if (this.m_timerSmoothCam == null)
            {
                this.m_timerSmoothCam = new System.Windows.Forms.Timer();
                this.m_timerSmoothCam.Interval = 10;
                this.m_timerSmoothCam.Tick += new EventHandler((sender, args) => {
                    // A tick does nothing while the display is paused, nothing has changed, or
                    // smoothing is paused. Update then drives the view from the targets.
                    if (!this.DisplayClass.Paused && this.m_bCameraChange && !this.PauseSmoothCamera)
                    {
                        // Each tick covers 15% of the remaining gap, whatever the real elapsed
                        // time. For example, going from 0 to 100 gives 15, then 27.75, then about
                        // 38.6.
                        float timeDelta = 0.15f;
                        Microsoft.DirectX.Vector3 nCameraOldDir = this.m_vLerpCameraDir;
                        Microsoft.DirectX.Vector3 nCameraOldPos = this.m_vLerpCameraPos;
                        Quaternion nCameraOldRot = this.m_quatLerpOrient;
                        this.m_quatLerpOrient = Quaternion.Slerp(this.m_quatLerpOrient, this.m_quatNew, timeDelta);
                        this.m_vLerpCameraDir = Microsoft.DirectX.Vector3.Lerp(this.m_vLerpCameraDir, this.CameraDirection, timeDelta);
                        this.m_vLerpCameraPos = Microsoft.DirectX.Vector3.Lerp(this.m_vLerpCameraPos, this.CameraPosition, timeDelta);
                        this.m_vLerpCamOrthoPos = Microsoft.DirectX.Vector3.Lerp(this.m_vLerpCamOrthoPos, this.m_vCameraOrthoPos, timeDelta);
                        // The zoom factor is lerped through the X component of a Vector2, since it
                        // is a single float.
                        this.m_vLerpOrthoFactor = Microsoft.DirectX.Vector2.Lerp(new Microsoft.DirectX.Vector2(this.m_vLerpOrthoFactor, 0f), new Microsoft.DirectX.Vector2(this.m_OrthoZoomFactor, 0f), timeDelta).X;
                        this.m_bWasCameraChanged = true;
                        this.DisplayClass.Invalidate();
                        // Smoothing stops only when direction, position and orientation no longer
                        // change at two decimal places between ticks, and the zoom is within 0.001
                        // of its target.
                        Microsoft.DirectX.Vector3 check1 = this.Round(nCameraOldDir, 2);
                        if (check1.Equals(this.Round(this.m_vLerpCameraDir, 2)))
                        {
                            Microsoft.DirectX.Vector3 check2 = this.Round(nCameraOldPos, 2);
                            if (check2.Equals(this.Round(this.m_vLerpCameraPos, 2)))
                            {
                                Quaternion check3 = this.Round(nCameraOldRot, 2);
                                if (check3.Equals(this.Round(this.m_quatLerpOrient, 2)) && (Math.Abs((float) (this.m_vLerpOrthoFactor - this.m_OrthoZoomFactor)) < 0.001f))
                                {
                                    // Clearing the flag stops further ticks from doing work until
                                    // a new change sets it again.
                                    this.m_bCameraChange = false;
                                    // A data refresh and display update are requested only once
                                    // the camera has come to rest, and only if the display allows
                                    // it.
                                    if (this.DisplayClass.IsItOKToRefreshData())
                                    {
                                        this.DisplayClass.DataSetDataChanged = true;
                                        this.DisplayClass.UpdateDisplay = true;
                                    }
                                }
                            }
                        }
                    }
                });
            }
            // Runs the SmoothCamera setter so this instance's timer matches the global setting.
            this.SmoothCamera = Globals.UseSmoothCamera;
            // Applies the starting offset by subtracting it from the position, through the setter,
            // which also updates the far plane.
            this.CameraPosition -= this.m_vCameraOffset;
            this.m_quatNew = Quaternion.Identity;
            this.m_ViewMatrix = Microsoft.DirectX.Matrix.Identity;
            this.m_bCameraChange = true;
        }

        public void ViewWasResized()
        {
            this.m_bWasCameraChanged = true;
        }

        private float ComputeSelRectNodeScaleFactor(Microsoft.DirectX.Vector3 vCenterCoord)
        {
            // The camera direction comes from the current view matrix, so the result reflects the
            // last Update.
            Microsoft.DirectX.Vector3 camDir = this.CameraDirection;
            camDir.Normalize();
            Microsoft.DirectX.Vector3 plLoc = camDir;
            // Projects the centre point onto the camera axis. The plane built below passes through
            // that depth and faces the camera.
            float vNew = Microsoft.DirectX.Vector3.Dot((Microsoft.DirectX.Vector3) (vCenterCoord - this.CameraPosition), camDir);
            plLoc.Multiply(vNew);
            plLoc.Add(this.CameraPosition);
            Plane plane = Plane.FromPointNormal(plLoc, -camDir);
            // The midpoints of the left and right edges of the primary screen are unprojected onto
            // that plane, and the distance between them is the world width seen across the screen.
            Microsoft.DirectX.Vector3 v3C0 = new Microsoft.DirectX.Vector3(0f, Screen.PrimaryScreen.Bounds.Height / 2f, 0f);
            v3C0 = this.DisplayClass.UnProject(v3C0, plane);
            Rectangle resolution = Screen.PrimaryScreen.Bounds;
            Microsoft.DirectX.Vector3 v3Cr = new Microsoft.DirectX.Vector3((float) resolution.Width, Screen.PrimaryScreen.Bounds.Height / 2f, 0f);
            v3Cr = this.DisplayClass.UnProject(v3Cr, plane);
            // Takes 1% of that world width. For example, if the screen spans 500 world units, the
            // node factor is 5 and the selection tolerance is 10.
            return (this.DisplayClass.GetDistanceIn3D(v3C0, v3Cr) * 0.01f);
        }

        public void SetCameraOffset(Microsoft.DirectX.Vector3 vOffset)
        {
            this.m_vCameraOffset = vOffset;
            Microsoft.DirectX.Vector3 vCamPos = this.CameraPosition;
            // The offset is subtracted from the current position, not from the previous offset.
            // Two calls with (1,0,0) move the camera by (-2,0,0) in total.
            vCamPos -= vOffset;
            this.CameraPosition = vCamPos;
            this.m_bCameraChange = true;
        }

        public void SetCameraOrientation(Quaternion quatOrient)
        {
            // Only the target changes. The smoothing timer or the next Update brings the displayed
            // orientation to it.
            this.m_quatNew = quatOrient;
            this.m_bCameraChange = true;
        }

        public void DecomposeRollPitchYawZXYMatrix(Microsoft.DirectX.Matrix mx, out double xPitch, out double yYaw, out double zRoll)
        {
            // Pitch is taken from -M32 by arcsine. Math.Asin returns NaN if rounding pushes the
            // entry outside -1..1.
            xPitch = Math.Asin((double) -mx.M32);
            double threshold = 0.001;
            double cos = Math.Cos(xPitch);
            // When cos(pitch) is at or below 0.001, pitch is near ±90 degrees and roll and yaw
            // cannot be separated. Yaw is fixed at 0 and all the remaining rotation is reported as
            // roll.
            if (cos > threshold)
            {
                zRoll = Math.Atan2((double) mx.M12, (double) mx.M22);
                yYaw = Math.Atan2((double) mx.M31, (double) mx.M33);
            }
            else
            {
                zRoll = Math.Atan2((double) -mx.M21, (double) mx.M11);
                yYaw = 0.0;
            }
        }

        public void SetLookAt(Microsoft.DirectX.Vector3 vCamPosition, Microsoft.DirectX.Vector3 vViewDir, Microsoft.DirectX.Vector3 vApproxCamUp)
        {
            float fX;
            float fY;
            float fZ;
            float fS = -400f;
            // Builds a camera basis. The view direction is negated for Z, and the approximate up
            // vector has its Z component removed and is normalised for Y. Up must not be parallel
            // to the view direction, or Y becomes a zero vector.
            Microsoft.DirectX.Vector3 zAxis = -vViewDir;
            Microsoft.DirectX.Vector3 yAxis = vApproxCamUp - (Microsoft.DirectX.Vector3.Dot(vApproxCamUp, zAxis) * zAxis);
            yAxis.Normalize();
            Microsoft.DirectX.Vector3 xAxis = Microsoft.DirectX.Vector3.Cross(yAxis, zAxis);
            // The starting -400 is replaced here by the result of LicenceSecurity.GetViewW2 for
            // the three diagonal entries of the basis. Its square root becomes the quaternion W.
            fS = (float) LicenceSecurity.GetViewW2((double) xAxis.X, (double) yAxis.Y, (double) zAxis.Z);
            float fSqrt = (float) Math.Sqrt((double) fS);
            // A W of exactly 1 leaves the vector part at zero, which gives the identity
            // orientation.
            if (fSqrt == 1f)
            {
                fZ = 0f;
                fY = 0f;
                fX = 0f;
            }
            else
            {
                // The terms a to f are sums and differences of mirrored off-diagonal basis
                // entries. Below, only whether each is zero and its sign are used, to choose the
                // signs of fX, fY and fZ.
                float a = zAxis.X + xAxis.Z;
                float b = zAxis.X - xAxis.Z;
                float c = xAxis.Y + yAxis.X;
                float d = xAxis.Y - yAxis.X;
                float e = yAxis.Z + zAxis.Y;
                float f = yAxis.Z - zAxis.Y;
                // Each magnitude is fS minus half the sum of two diagonal entries. If that
                // difference is negative, Math.Sqrt returns NaN, which compares unequal to 0 and
                // so counts as non-zero below.
                float squareMagnitudeW = fS - ((yAxis.Y + zAxis.Z) / 2f);
                float squareMagnitudeY = fS - ((xAxis.X + zAxis.Z) / 2f);
                float squareMagnitudeZ = fS - ((yAxis.Y + xAxis.X) / 2f);
                fX = (float) Math.Sqrt((double) squareMagnitudeW);
                fY = (float) Math.Sqrt((double) squareMagnitudeY);
                fZ = (float) Math.Sqrt((double) squareMagnitudeZ);
                // Encodes which magnitudes are non-zero as three bits: 4 for fX, 2 for fY and 1
                // for fZ. For example, fX and fZ non-zero with fY zero gives 5.
                int maxIndex = ((fX == 0f) ? 0 : 1) * 4;
                maxIndex += ((fY == 0f) ? 0 : 1) * 2;
                maxIndex += (fZ == 0f) ? 0 : 1;
                switch (maxIndex)
                {
                    case 0:
                        break;

                    // Only fZ is non-zero, and its sign follows d unless W is zero.
                    case 1:
                        if ((fSqrt != 0f) && (d < 0f))
                        {
                            fZ = -fZ;
                        }
                        break;

                    // Only fY is non-zero, and its sign follows b unless W is zero.
                    case 2:
                        if ((fSqrt != 0f) && (b < 0f))
                        {
                            fY = -fY;
                        }
                        break;

                    // fY and fZ are non-zero. When W is zero, fY takes the sign of e. Otherwise
                    // the sub-case depends on which of b and d are non-zero.
                    case 3:
                        if (fSqrt == 0f)
                        {
                            if (e >= 0f)
                            {
                                break;
                            }
                            fY = -fY;
                        }
                        else
                        {
                            switch ((((b == 0f) ? 0 : 1) * 2) + ((d == 0f) ? 0 : 1))
                            {
                                case 0:
                                    if (e >= 0f)
                                    {
                                    }
                                    else
                                    {
                                        fY = -fY;
                                    }
                                    break;

                                case 1:
                                    // Magnitudes below the square root of the smallest positive
                                    // float are treated as zero.
                                    if (Math.Abs(fY) < Math.Sqrt((double) 1.401298E-45f))
                                    {
                                        if (d < 0f)
                                        {
                                            fZ = -fZ;
                                        }
                                    }
                                    else if (e < 0f)
                                    {
                                        fY = -fY;
                                    }
                                    break;

                                case 2:
                                    if (Math.Abs(fZ) < Math.Sqrt((double) 1.401298E-45f))
                                    {
                                        if (b < 0f)
                                        {
                                            fY = -fY;
                                        }
                                    }
                                    else if (e < 0f)
                                    {
                                        fY = -fY;
                                    }
                                    break;

                                case 3:
                                    if (b < 0f)
                                    {
                                        fY = -fY;
                                    }
                                    if (d >= 0f)
                                    {
                                    }
                                    else
                                    {
                                        fZ = -fZ;
                                    }
                                    break;
                            }
                        }
                        break;

                    // Only fX is non-zero, and its sign follows f unless W is zero.
                    case 4:
                        if ((fSqrt != 0f) && (f < 0f))
                        {
                            fX = -fX;
                        }
                        break;

                    // fX and fZ are non-zero. With W zero, fX follows a. Otherwise the sub-case
                    // bits are f (2) and d (1).
                    case 5:
                        if (fSqrt == 0f)
                        {
                            if (a >= 0f)
                            {
                                break;
                            }
                            fX = -fX;
                        }
                        else
                        {
                            int maskIndex = ((f == 0f) ? 0 : 1) * 2;
                            maskIndex += (d == 0f) ? 0 : 1;
                            switch (maskIndex)
                            {
                                case 0:
                                    if (a >= 0f)
                                    {
                                    }
                                    else
                                    {
                                        fX = -fX;
                                    }
                                    break;

                                case 1:
                                    if (Math.Abs(fX) < Math.Sqrt((double) 1.401298E-45f))
                                    {
                                        if (d < 0f)
                                        {
                                            fZ = -fZ;
                                        }
                                    }
                                    else if (a < 0f)
                                    {
                                        fX = -fX;
                                    }
                                    break;

                                case 2:
                                    if (Math.Abs(fZ) < Math.Sqrt((double) 1.401298E-45f))
                                    {
                                        if (f < 0f)
                                        {
                                            fX = -fX;
                                        }
                                    }
                                    else if (a < 0f)
                                    {
                                        fX = -fX;
                                    }
                                    break;

                                case 3:
                                    if (d < 0f)
                                    {
                                        fZ = -fZ;
                                    }
                                    if (f >= 0f)
                                    {
                                    }
                                    else
                                    {
                                        fX = -fX;
                                    }
                                    break;
                            }
                        }
                        break;

                    // fX and fY are non-zero. With W zero, fX follows c. Otherwise the sub-case
                    // bits are f (2) and b (1).
                    case 6:
                        if (fSqrt == 0f)
                        {
                            if (c >= 0f)
                            {
                                break;
                            }
                            fX = -fX;
                        }
                        else
                        {
                            int maskIndex = ((f == 0f) ? 0 : 1) * 2;
                            maskIndex += (b == 0f) ? 0 : 1;
                            switch (maskIndex)
                            {
                                case 0:
                                    if (c >= 0f)
                                    {
                                    }
                                    else
                                    {
                                        fX = -fX;
                                    }
                                    break;

                                case 1:
                                    if (Math.Abs(fX) < Math.Sqrt((double) 1.401298E-45f))
                                    {
                                        if (b < 0f)
                                        {
                                            fY = -fY;
                                        }
                                    }
                                    else if (c < 0f)
                                    {
                                        fX = -fX;
                                    }
                                    break;

                                case 2:
                                    if (Math.Abs(fZ) < Math.Sqrt((double) 1.401298E-45f))
                                    {
                                        if (f < 0f)
                                        {
                                            fX = -fX;
                                        }
                                    }
                                    else if (c < 0f)
                                    {
                                        fX = -fX;
                                    }
                                    break;

                                case 3:
                                    if (b < 0f)
                                    {
                                        fY = -fY;
                                    }
                                    if (f >= 0f)
                                    {
                                    }
                                    else
                                    {
                                        fX = -fX;
                                    }
                                    break;
                            }
                        }
                        break;

                    case 7:
                        {
                            // All three magnitudes are non-zero. maskNeg records which differences
                            // f, b and d are non-zero (bits 4, 2, 1). maskSignsIndexer does the
                            // same for the sums a, c and e.
                            int maskNeg = ((f == 0f) ? 0 : 1) * 4;
                            maskNeg += ((b == 0f) ? 0 : 1) * 2;
                            maskNeg += (d == 0f) ? 0 : 1;
                            int maskSignsIndexer = ((a == 0f) ? 0 : 1) * 4;
                            maskSignsIndexer += ((c == 0f) ? 0 : 1) * 2;
                            maskSignsIndexer += (e == 0f) ? 0 : 1;
                            // Near-zero W is tested against a tolerance here, instead of the exact
                            // zero used in the smaller cases.
                            bool fSqrtIsZero = Math.Abs(fSqrt) < Math.Sqrt((double) 1.401298E-45f);
                            switch (maskNeg)
                            {
                                // With no non-zero differences, signs are adjusted only when W is
                                // near zero, using the sums.
                                case 0:
                                    if (fSqrtIsZero)
                                    {
                                        switch (maskSignsIndexer)
                                        {
                                            case 1:
                                                if (e < 0f)
                                                {
                                                    fY = -fY;
                                                }
                                                break;

                                            case 2:
                                                if (c < 0f)
                                                {
                                                    fX = -fX;
                                                }
                                                break;

                                            case 3:
                                                if (Math.Abs(fX) < Math.Sqrt((double) 1.401298E-45f))
                                                {
                                                    if (e < 0f)
                                                    {
                                                        fY = -fY;
                                                    }
                                                }
                                                else if (c < 0f)
                                                {
                                                    fX = -fX;
                                                }
                                                break;

                                            case 4:
                                                if (a < 0f)
                                                {
                                                    fZ = -fZ;
                                                }
                                                break;

                                            case 5:
                                                if (Math.Abs(fX) < Math.Sqrt((double) 1.401298E-45f))
                                                {
                                                    if (e < 0f)
                                                    {
                                                        fY = -fY;
                                                    }
                                                }
                                                else if (a < 0f)
                                                {
                                                    fX = -fX;
                                                }
                                                break;

                                            case 6:
                                                if (Math.Abs(fZ) < Math.Sqrt((double) 1.401298E-45f))
                                                {
                                                    if (c < 0f)
                                                    {
                                                        fY = -fY;
                                                    }
                                                }
                                                else if (a < 0f)
                                                {
                                                    fX = -fX;
                                                }
                                                break;

                                            case 7:
                                                {
                                                    // Bits are set for sums that are non-negative. If
                                                    // exactly one is set, one component is flipped: e
                                                    // alone flips fX, c alone flips fZ, and a alone
                                                    // flips fY. All other patterns are left as they are.
                                                    int maskSignCompIndexer = ((a < 0f) ? 0 : 1) * 4;
                                                    maskSignCompIndexer += ((c < 0f) ? 0 : 1) * 2;
                                                    maskSignCompIndexer += (e < 0f) ? 0 : 1;
                                                    switch (maskSignCompIndexer)
                                                    {
                                                        case 1:
                                                            fX = -fX;
                                                            break;

                                                        case 2:
                                                            fZ = -fZ;
                                                            break;

                                                        case 4:
                                                            fY = -fY;
                                                            break;
                                                    }
                                                    break;
                                                }
                                        }
                                    }
                                    break;

                                // Only d is non-zero, so fZ takes its sign first. With W near
                                // zero, the other components are then aligned to fZ through the
                                // sums.
                                case 1:
                                    if (d < 0f)
                                    {
                                        fZ = -fZ;
                                    }
                                    if (fSqrtIsZero)
                                    {
                                        switch (maskSignsIndexer)
                                        {
                                            case 1:
                                                if ((e > 0f) ? (fZ < 0f) : (fZ > 0f))
                                                {
                                                    fY = -fY;
                                                }
                                                break;

                                            case 2:
                                                if (c < 0f)
                                                {
                                                    fY = -fY;
                                                }
                                                break;

                                            case 3:
                                                if ((e > 0f) ? (fZ < 0f) : (fZ > 0f))
                                                {
                                                    fY = -fY;
                                                }
                                                if ((c > 0f) ? (fY < 0f) : (fY > 0f))
                                                {
                                                    fX = -fX;
                                                }
                                                break;

                                            case 4:
                                                if ((a > 0f) ? (fZ < 0f) : (fZ > 0f))
                                                {
                                                    fX = -fX;
                                                }
                                                break;

                                            case 5:
                                            case 7:
                                                if ((e > 0f) ? (fZ < 0f) : (fZ > 0f))
                                                {
                                                    fY = -fY;
                                                }
                                                if ((a > 0f) ? (fZ < 0f) : (fZ > 0f))
                                                {
                                                    fX = -fX;
                                                }
                                                break;

                                            case 6:
                                                if ((a > 0f) ? (fZ < 0f) : (fZ > 0f))
                                                {
                                                    fX = -fX;
                                                }
                                                if ((c > 0f) ? (fX < 0f) : (fX > 0f))
                                                {
                                                    fY = -fY;
                                                }
                                                break;
                                        }
                                    }
                                    break;

                                // Only b is non-zero, so fY takes its sign first. The sums then
                                // align fX and fZ relative to it.
                                case 2:
                                    if (b < 0f)
                                    {
                                        fY = -fY;
                                    }
                                    if (fSqrtIsZero)
                                    {
                                        switch (maskSignsIndexer)
                                        {
                                            case 1:
                                                if ((e > 0f) ? (fY < 0f) : (fY > 0f))
                                                {
                                                    fZ = -fZ;
                                                }
                                                break;

                                            case 2:
                                                if ((c > 0f) ? (fY < 0f) : (fY > 0f))
                                                {
                                                    fX = -fX;
                                                }
                                                break;

                                            case 3:
                                            case 7:
                                                if ((c > 0f) ? (fY < 0f) : (fY > 0f))
                                                {
                                                    fX = -fX;
                                                }
                                                if ((e > 0f) ? (fY < 0f) : (fY > 0f))
                                                {
                                                    fZ = -fZ;
                                                }
                                                break;

                                            case 4:
                                                if (a < 0f)
                                                {
                                                    fX = -fX;
                                                }
                                                break;

                                            case 5:
                                                if ((e > 0f) ? (fY < 0f) : (fY > 0f))
                                                {
                                                    fZ = -fZ;
                                                }
                                                if ((a > 0f) ? (fZ < 0f) : (fZ > 0f))
                                                {
                                                    fX = -fX;
                                                }
                                                break;

                                            case 6:
                                                if ((c > 0f) ? (fY < 0f) : (fY > 0f))
                                                {
                                                    fX = -fX;
                                                }
                                                if ((a > 0f) ? (fX < 0f) : (fX > 0f))
                                                {
                                                    fZ = -fZ;
                                                }
                                                break;
                                        }
                                    }
                                    break;

                                // d and b fix fZ and fY. fX is then aligned to fZ through a, or to
                                // fY through c if a is zero.
                                case 3:
                                    if (b < 0f)
                                    {
                                        fY = -fY;
                                    }
                                    if (d < 0f)
                                    {
                                        fZ = -fZ;
                                    }
                                    if (a != 0f)
                                    {
                                        if ((a > 0f) ? (fZ < 0f) : (fZ > 0f))
                                        {
                                            fX = -fX;
                                        }
                                    }
                                    else if (c != 0f)
                                    {
                                        if ((c > 0f) ? (fY < 0f) : (fY > 0f))
                                        {
                                            fX = -fX;
                                        }
                                    }
                                    break;

                                // Only f is non-zero, so fX takes its sign first. With W near
                                // zero, the sums align fY and fZ to it.
                                case 4:
                                    if (f < 0f)
                                    {
                                        fX = -fX;
                                    }
                                    if (fSqrtIsZero)
                                    {
                                        switch (maskSignsIndexer)
                                        {
                                            case 1:
                                                if (e < 0f)
                                                {
                                                    fZ = -fZ;
                                                }
                                                break;

                                            case 2:
                                                if ((c > 0f) ? (fX < 0f) : (fX > 0f))
                                                {
                                                    fY = -fY;
                                                }
                                                break;

                                            case 3:
                                                if ((c > 0f) ? (fX < 0f) : (fX > 0f))
                                                {
                                                    fY = -fY;
                                                }
                                                if ((e > 0f) ? (fY < 0f) : (fY > 0f))
                                                {
                                                    fZ = -fZ;
                                                }
                                                break;

                                            case 4:
                                                if ((a > 0f) ? (fX < 0f) : (fX > 0f))
                                                {
                                                    fZ = -fZ;
                                                }
                                                break;

                                            case 5:
                                                if ((a > 0f) ? (fX < 0f) : (fX > 0f))
                                                {
                                                    fZ = -fZ;
                                                }
                                                if ((e > 0f) ? (fZ < 0f) : (fZ > 0f))
                                                {
                                                    fY = -fY;
                                                }
                                                break;

                                            case 6:
                                            case 7:
                                                if ((a > 0f) ? (fX < 0f) : (fX > 0f))
                                                {
                                                    fZ = -fZ;
                                                }
                                                if ((c > 0f) ? (fX < 0f) : (fX > 0f))
                                                {
                                                    fY = -fY;
                                                }
                                                break;
                                        }
                                    }
                                    break;

                                case 5:
                                    if (f < 0f)
                                    {
                                        fX = -fX;
                                    }
                                    if (d < 0f)
                                    {
                                        fZ = -fZ;
                                    }
                                    if (e != 0f)
                                    {
                                        if ((e > 0f) ? (fZ < 0f) : (fZ > 0f))
                                        {
                                            fY = -fY;
                                        }
                                    }
                                    else if (c != 0f)
                                    {
                                        if ((c > 0f) ? (fX < 0f) : (fX > 0f))
                                        {
                                            fY = -fY;
                                        }
                                    }
                                    break;

                                case 6:
                                    if (f < 0f)
                                    {
                                        fX = -fX;
                                    }
                                    if (b < 0f)
                                    {
                                        fY = -fY;
                                    }
                                    if (e != 0f)
                                    {
                                        if ((e > 0f) ? (fY < 0f) : (fY > 0f))
                                        {
                                            fZ = -fZ;
                                        }
                                    }
                                    else if (a != 0f)
                                    {
                                        if ((a > 0f) ? (fX < 0f) : (fX > 0f))
                                        {
                                            fZ = -fZ;
                                        }
                                    }
                                    break;

                                // All three differences are non-zero, and each component takes the
                                // sign of its own difference.
                                case 7:
                                    if (f < 0f)
                                    {
                                        fX = -fX;
                                    }
                                    if (b < 0f)
                                    {
                                        fY = -fY;
                                    }
                                    if (d < 0f)
                                    {
                                        fZ = -fZ;
                                    }
                                    break;
                            }
                            break;
                        }
                }
            }
            this.m_quatNew = new Quaternion(fX, fY, fZ, fSqrt);
            // Normalising makes the result a unit rotation even if the computed magnitudes are not
            // exact.
            this.m_quatNew.Normalize();
            // Set after the orientation so the setter's far-plane update and change flags cover
            // both.
            this.CameraPosition = vCamPosition;
        }

        public Microsoft.DirectX.Vector3 GetCameraOrthoPos()
        {
            return this.m_vCameraOrthoPos;
        }

        public void SetCameraOrthoPos(Microsoft.DirectX.Vector3 NewPos)
        {
            this.m_vCameraOrthoPos = NewPos;
            // Invalidates the cached selection scale, but does not set m_bCameraChange, so the
            // view matrix is not rebuilt by this call alone.
            this.m_bWasCameraChanged = true;
        }

        public Microsoft.DirectX.Vector3 GetLightDirection()
        {
            // The light points along the camera's current Z axis from the view matrix.
            return this.GetCameraAxisZ();
        }

        public void PitchUp(float AngleIncrementInDegrees)
        {
            float rIncrement = Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(AngleIncrementInDegrees);
            this.RotateCamera(-rIncrement, OrientationEnum.PITCH);
        }

        public void PitchDown(float AngleIncrementInDegrees)
        {
            float rIncrement = Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(AngleIncrementInDegrees);
            this.RotateCamera(rIncrement, OrientationEnum.PITCH);
        }

        public void YawRight(float AngleIncrementInDegrees)
        {
            float rIncrement = Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(AngleIncrementInDegrees);
            this.RotateCamera(-rIncrement, OrientationEnum.YAW);
        }

        public void YawLeft(float AngleIncrementInDegrees)
        {
            float rIncrement = Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(AngleIncrementInDegrees);
            this.RotateCamera(rIncrement, OrientationEnum.YAW);
        }

        public void RollRight(float AngleIncrementInDegrees)
        {
            float rIncrement = Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(AngleIncrementInDegrees);
            this.RotateCamera(-rIncrement, OrientationEnum.ROLL);
        }

        public void RollLeft(float AngleIncrementInDegrees)
        {
            float rIncrement = Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(AngleIncrementInDegrees);
            this.RotateCamera(rIncrement, OrientationEnum.ROLL);
        }

        public void MoveForwards(float Distance)
        {
            // MoveCamera adds the distance times the camera Z axis, so forwards passes a negative
            // distance.
            this.MoveCamera(-Distance, MovingDirection.FORWARDS);
        }

        public void MoveBackwards(float Distance)
        {
            this.MoveCamera(Distance, MovingDirection.BACKWARDS);
        }

        public void OrthoMoveForwards(float Distance)
        {
            this.OrthoMoveCamera(-Distance, MovingDirection.FORWARDS);
        }

        public void OrthoMoveBackwards(float Distance)
        {
            this.OrthoMoveCamera(Distance, MovingDirection.BACKWARDS);
        }

        public void MoveForwards()
        {
            // Steps forward by half the Z distance to the work box centre. For example, a camera
            // at Z 1000 with the centre at Z 0 moves 500 along its view axis.
            Microsoft.DirectX.Vector3 vCamPos = this.CameraPosition;
            Microsoft.DirectX.Vector3 vWorkBoxCentre = this.DisplayClass.WorkBoxCentreCoordinate;
            Microsoft.DirectX.Vector3 vDiff = (Microsoft.DirectX.Vector3) (vWorkBoxCentre - vCamPos);
            float delta = Math.Abs(vDiff.Z);
            this.MoveForwards(delta * 0.5f);
        }

        public void MoveBackwards()
        {
            Microsoft.DirectX.Vector3 vCamPos = this.CameraPosition;
            Microsoft.DirectX.Vector3 vWorkBoxCentre = this.DisplayClass.WorkBoxCentreCoordinate;
            Microsoft.DirectX.Vector3 vDiff = (Microsoft.DirectX.Vector3) (vWorkBoxCentre - vCamPos);
            float delta = Math.Abs(vDiff.Z);
            // Steps back by the full Z distance to the work box centre. Only Z is used, whatever
            // the view direction.
            this.MoveBackwards(delta * 1f);
        }

        public void SlideLeft(float Distance)
        {
            this.MoveCamera(-Distance, MovingDirection.SLIDELEFT);
        }

        public void SlideRight(float Distance)
        {
            this.MoveCamera(Distance, MovingDirection.SLIDERIGHT);
        }

        public void SlideUp(float Distance)
        {
            this.MoveCamera(Distance, MovingDirection.SLIDEUP);
        }

        public void SlideDown(float Distance)
        {
            this.MoveCamera(-Distance, MovingDirection.SLIDEDOWN);
        }

        public void OrbitLeft(float degrees)
        {
            // Turns about the camera Y axis, then slides sideways by sin(angle) times ViewRadius.
            // For example, 10 degrees with a radius of 130 slides about 22.6 units. The rotation
            // is scaled by CameraRPM/60, but the slide is not.
            float rIncrement = Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(degrees);
            this.RotateCamera(rIncrement, OrientationEnum.YAW);
            this.SlideRight(((float) Math.Sin((double) rIncrement)) * this.ViewRadius);
        }

        public void OrbitRight(float degrees)
        {
            float rIncrement = Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(degrees);
            this.RotateCamera(-rIncrement, OrientationEnum.YAW);
            this.SlideLeft(((float) Math.Sin((double) rIncrement)) * this.ViewRadius);
        }

        public void OrbitUp(float degrees)
        {
            float rIncrement = Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(degrees);
            this.RotateCamera(-rIncrement, OrientationEnum.PITCH);
            this.SlideUp(((float) Math.Sin((double) rIncrement)) * this.ViewRadius);
        }

        public void OrbitDown(float degrees)
        {
            float rIncrement = Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(degrees);
            this.RotateCamera(rIncrement, OrientationEnum.PITCH);
            this.SlideDown(((float) Math.Sin((double) rIncrement)) * this.ViewRadius);
        }

        public Microsoft.DirectX.Matrix GetViewMatrix()
        {
            // Rebuilds the matrix only while a change is pending or smoothing has not finished.
            if (this.m_bCameraChange)
            {
                this.Update();
            }
            return this.m_ViewMatrix;
        }


        /// <summary>
        /// Each camera axis is a column of the view matrix's upper 3×3 block: the first, second and
        /// third columns give X, Y and Z.
        /// </summary>
        public Microsoft.DirectX.Vector3 GetCameraAxisX()
        {
            Microsoft.DirectX.Vector3 vAxisX;
            vAxisX.X = this.m_ViewMatrix.M11;
            vAxisX.Y = this.m_ViewMatrix.M21;
            vAxisX.Z = this.m_ViewMatrix.M31;
            return vAxisX;
        }

        public Microsoft.DirectX.Vector3 GetCameraAxisY()
        {
            Microsoft.DirectX.Vector3 vAxisY;
            vAxisY.X = this.m_ViewMatrix.M12;
            vAxisY.Y = this.m_ViewMatrix.M22;
            vAxisY.Z = this.m_ViewMatrix.M32;
            return vAxisY;
        }

        public Microsoft.DirectX.Vector3 GetCameraAxisZ()
        {
            Microsoft.DirectX.Vector3 vAxisZ;
            vAxisZ.X = this.m_ViewMatrix.M13;
            vAxisZ.Y = this.m_ViewMatrix.M23;
            vAxisZ.Z = this.m_ViewMatrix.M33;
            return vAxisZ;
        }

        public Quaternion GetCameraRotation()
        {
            // Returns the target orientation, which may differ from what is displayed while
            // smoothing is running.
            return this.m_quatNew;
        }

        public bool RotateAroundCameraXAxis(ref Quaternion pOrientation, float Angle)
        {
            bool fRotated = false;
            // The local unit axis is first rotated by the given orientation, so the turn is about
            // the camera's own current axis. Always returns true.
            Quaternion qRot = Quaternion.RotationAxis(this.TransformVector(pOrientation, new Microsoft.DirectX.Vector3(1f, 0f, 0f)), Angle);
            pOrientation = Quaternion.Multiply(pOrientation, qRot);
            return (fRotated = true);
        }

        public bool RotateAroundCameraYAxis(ref Quaternion pOrientation, float Angle)
        {
            bool fRotated = false;
            Quaternion qRot = Quaternion.RotationAxis(this.TransformVector(pOrientation, new Microsoft.DirectX.Vector3(0f, 1f, 0f)), Angle);
            pOrientation = Quaternion.Multiply(pOrientation, qRot);
            return (fRotated = true);
        }

        public bool RotateAroundCameraZAxis(ref Quaternion pOrientation, float Angle)
        {
            bool fRotated = false;
            Quaternion qRot = Quaternion.RotationAxis(this.TransformVector(pOrientation, new Microsoft.DirectX.Vector3(0f, 0f, 1f)), Angle);
            pOrientation = Quaternion.Multiply(pOrientation, qRot);
            return (fRotated = true);
        }

        public bool RotateAroundCameraArbitraryAxis(ref Quaternion pOrientation, Microsoft.DirectX.Vector3 Axis, float Angle)
        {
            bool fRotated = false;
            Quaternion qRot = Quaternion.RotationAxis(this.TransformVector(pOrientation, Axis), Angle);
            pOrientation = Quaternion.Multiply(pOrientation, qRot);
            return (fRotated = true);
        }

        public bool Slerp(Quaternion NewOrientation)
        {
            bool fWasCameraMoved = false;
            // Returns false, and leaves the change flag alone, when the target already equals the
            // new orientation.
            if (this.m_quatNew == NewOrientation)
            {
                return false;
            }
            // Moves CameraSlerpSpeed of the way toward the new orientation per call. With the
            // default 0.1, repeated calls approach it gradually.
            Quaternion newOrient = Quaternion.Slerp(this.m_quatNew, NewOrientation, this.CameraSlerpSpeed);
            this.m_quatNew = newOrient;
            this.m_quatNew = Quaternion.Normalize(this.m_quatNew);
            fWasCameraMoved = true;
            this.m_bCameraChange = true;
            return fWasCameraMoved;
        }

        public void Look_NotDefined()
        {
            this.LookInDirection(LookingDirection.NOTDEFINED);
        }

        public void Look_Extents()
        {
            this.LookInDirection(LookingDirection.EXTENTS);
        }

        public void Look_WorldPlan()
        {
            this.LookInDirection(LookingDirection.WORLDPLAN);
        }

        public void Look_WorldPlanSheet()
        {
            this.LookInDirection(LookingDirection.WORKSHEET);
        }

        public void Look_Left()
        {
            this.LookInDirection(LookingDirection.LEFT);
        }

        public void Look_Front()
        {
            this.LookInDirection(LookingDirection.FRONT);
        }

        public void Look_Bottom()
        {
            this.LookInDirection(LookingDirection.BOTTOM);
        }

        public void Look_Back()
        {
            this.LookInDirection(LookingDirection.BACK);
        }

        public void Look_Right()
        {
            this.LookInDirection(LookingDirection.RIGHT);
        }

        public void Look_Isometric_SE()
        {
            this.LookInDirection(LookingDirection.ISOMETRIC_SE);
        }

        public void Look_Isometric_SW()
        {
            this.LookInDirection(LookingDirection.ISOMETRIC_SW);
        }

        public void Look_Isometric_NE()
        {
            this.LookInDirection(LookingDirection.ISOMETRIC_NE);
        }

        public void Look_Isometric_NW()
        {
            this.LookInDirection(LookingDirection.ISOMETRIC_NW);
        }

        public void Look_Isometric_NegSE()
        {
            this.LookInDirection(LookingDirection.ISOMETRIC_NEGSE);
        }

        public void Look_Isometric_NegSW()
        {
            this.LookInDirection(LookingDirection.ISOMETRIC_NEGSW);
        }

        public void Look_Isometric_NegNE()
        {
            this.LookInDirection(LookingDirection.ISOMETRIC_NEGNE);
        }

        public void Look_Isometric_NegNW()
        {
            this.LookInDirection(LookingDirection.ISOMETRIC_NEGNW);
        }

        private Microsoft.DirectX.Vector3 TransformVector(Quaternion qOrient, Microsoft.DirectX.Vector3 vToTransform)
        {
            Microsoft.DirectX.Vector3 result;
            Microsoft.DirectX.Matrix mRotate = Microsoft.DirectX.Matrix.RotationQuaternion(qOrient);
            // Multiplies the vector as a row by the rotation matrix. The fourth-row terms add any
            // translation held in the matrix.
            result.X = (((vToTransform.X * mRotate.M11) + (vToTransform.Y * mRotate.M21)) + (vToTransform.Z * mRotate.M31)) + mRotate.M41;
            result.Y = (((vToTransform.X * mRotate.M12) + (vToTransform.Y * mRotate.M22)) + (vToTransform.Z * mRotate.M32)) + mRotate.M42;
            result.Z = (((vToTransform.X * mRotate.M13) + (vToTransform.Y * mRotate.M23)) + (vToTransform.Z * mRotate.M33)) + mRotate.M43;
            return result;
        }

        private void RotateCamera(float rRotation, OrientationEnum OrientType)
        {
            OrientationEnum enum2 = OrientType;
            if (enum2 != OrientationEnum.PITCH)
            {
                if (enum2 == OrientationEnum.ROLL)
                {
                    this.Rotate(rRotation, OrientationEnum.ROLL);
                }
                else
                {
                    this.Rotate(rRotation, OrientationEnum.YAW);
                }
            }
            else
            {
                this.Rotate(rRotation, OrientationEnum.PITCH);
            }
        }

        private void MoveCamera(float Distance, MovingDirection MoveType)
        {
            Microsoft.DirectX.Vector3 vCameraPos = this.CameraPosition;
            MovingDirection direction = MoveType;
            switch (direction)
            {
                case MovingDirection.FORWARDS:
                case MovingDirection.BACKWARDS:
                    {
                        Microsoft.DirectX.Vector3 axesZCamera = this.GetCameraAxisZ();
                        vCameraPos += (axesZCamera * Distance) * this.CameraSpeed;
                        break;
                    }
                case MovingDirection.SLIDELEFT:
                case MovingDirection.SLIDERIGHT:
                    {
                        Microsoft.DirectX.Vector3 axesXCamera = this.GetCameraAxisX();
                        vCameraPos += (axesXCamera * Distance) * this.CameraSpeed;
                        break;
                    }
                case MovingDirection.SLIDEUP:
                case MovingDirection.SLIDEDOWN:
                    {
                        Microsoft.DirectX.Vector3 axesYCamera = this.GetCameraAxisY();
                        vCameraPos += (axesYCamera * Distance) * this.CameraSpeed;
                        break;
                    }
            }
            this.CameraPosition = vCameraPos;
        }

        private void OrthoMoveCamera(float Distance, MovingDirection MoveType)
        {
            Microsoft.DirectX.Vector3 vCameraPos = this.GetCameraOrthoPos();
            MovingDirection direction = MoveType;
            if ((direction == MovingDirection.FORWARDS) || (direction == MovingDirection.BACKWARDS))
            {
                Microsoft.DirectX.Vector3 axesZCamera = this.GetCameraAxisZ();
                vCameraPos += (axesZCamera * Distance) * this.CameraSpeed;
            }
            this.SetCameraOrthoPos(vCameraPos);
        }

        private void Rotate(float rRotation, OrientationEnum OrientType)
        {
            // Scales the angle by CameraRPM/60. At the default 60 it is unchanged, and at 30 it is
            // halved.
            rRotation *= this.CameraRPM / 60f;
            OrientationEnum enum2 = OrientType;
            if (enum2 != OrientationEnum.PITCH)
            {
                if (enum2 == OrientationEnum.ROLL)
                {
                    // The ROLL, PITCH and YAW choice is made again here. Any value other than
                    // PITCH or ROLL is treated as yaw.
                    this.RotateAroundCameraZAxis(ref this.m_quatNew, rRotation);
                }
                else
                {
                    this.RotateAroundCameraYAxis(ref this.m_quatNew, rRotation);
                }
            }
            else
            {
                this.RotateAroundCameraXAxis(ref this.m_quatNew, rRotation);
            }
            // Normalised after every step so repeated small rotations do not let the quaternion
            // drift from unit length.
            this.m_quatNew = Quaternion.Normalize(this.m_quatNew);
            this.m_bCameraChange = true;
        }

        public void Update()
        {
            // Without active smoothing, the displayed state jumps straight to the targets, so the
            // matrix below shows the final camera at once.
            if (!this.SmoothCamera || this.PauseSmoothCamera)
            {
                this.m_quatLerpOrient = this.m_quatNew;
                this.m_vLerpCameraDir = this.CameraDirection;
                this.m_vLerpCameraPos = this.CameraPosition;
                this.m_vLerpCamOrthoPos = this.m_vCameraOrthoPos;
                this.m_vLerpOrthoFactor = this.m_OrthoZoomFactor;
            }
            Microsoft.DirectX.Matrix matTrans = Microsoft.DirectX.Matrix.Translation(-this.m_vLerpCameraPos.X, -this.m_vLerpCameraPos.Y, -this.m_vLerpCameraPos.Z);
            // Negating the vector part gives the conjugate, which for a unit quaternion is the
            // inverse rotation. Translating by the negated position and then applying the inverse
            // rotation maps world space into camera space.
            Microsoft.DirectX.Matrix matRotate = Microsoft.DirectX.Matrix.RotationQuaternion((Quaternion) new Quaternion(-this.m_quatLerpOrient.X, -this.m_quatLerpOrient.Y, -this.m_quatLerpOrient.Z, this.m_quatLerpOrient.W));
            this.m_ViewMatrix = Microsoft.DirectX.Matrix.Multiply(matTrans, matRotate);
            // In smooth mode the flag stays set so the timer keeps interpolating. The timer clears
            // it once the motion settles.
            if (!this.SmoothCamera)
            {
                this.m_bCameraChange = false;
            }
            this.m_bWasCameraChanged = true;
        }

        private Microsoft.DirectX.Vector3 Round(Microsoft.DirectX.Vector3 v, int nDigits)
        {
            // Rounds on a copy of the struct and returns it. For example, 1.2345 with two digits
            // becomes 1.23.
            v.X = (float) Math.Round((double) v.X, nDigits);
            v.Y = (float) Math.Round((double) v.Y, nDigits);
            v.Z = (float) Math.Round((double) v.Z, nDigits);
            return v;
        }

        private Quaternion Round(Quaternion v, int nDigits)
        {
            v.W = (float) Math.Round((double) v.W, nDigits);
            v.X = (float) Math.Round((double) v.X, nDigits);
            v.Y = (float) Math.Round((double) v.Y, nDigits);
            v.Z = (float) Math.Round((double) v.Z, nDigits);
            return v;
        }

        private double GetAnimationTimeDelta()
        {
            if (this.AnimationTimer != null)
            {
                return this.AnimationTimer.m_TimeDelta;
            }
            // Without a timer a fixed step of 0.01 is returned.
            return 0.01f;
        }

        private void LookInDirection(LookingDirection Direction)
        {
            float fDistance;
            // A newly loaded drawing always centres on the whole work box. If that box has a zero
            // radius, the view is left unchanged.
            if (this.DisplayClass.m_newDrawingLoaded)
            {
                if (this.DisplayClass.WorkBoxCentreRadius == 0f)
                {
                    return;
                }
                this.ActiveWorkCentreCoordinate = this.DisplayClass.WorkBoxCentreCoordinate;
                this.ActiveWorkCentreRadius = this.DisplayClass.WorkBoxCentreRadius;
            }
            else if ((this.DisplayClass.VertexBuffers.ContainsKey(Globals.GetWorkSheetName(Globals.WorkSheet)) && (this.DisplayClass.VertexBuffers[Globals.GetWorkSheetName(Globals.WorkSheet)].Count < 1) && (this.DisplayClass.GetMeshEntities().Count < 1)) || (this.DisplayClass.GetDataBase() == null) || (this.DisplayClass.GetDataBase().Count < 1))
            {
                this.ActiveWorkCentreCoordinate = this.DisplayClass.WorkSheetBoxCentreCoordinate;
                this.ActiveWorkCentreRadius = this.DisplayClass.WorkSheetBoxCentreRadius;
            }
            else if ((Direction == LookingDirection.WORKSHEET) || ((Direction == LookingDirection.NOTDEFINED) && (m_PrevLookDirection == LookingDirection.WORKSHEET)))
            {
                this.ActiveWorkCentreCoordinate = this.DisplayClass.WorkSheetBoxCentreCoordinate;
                this.ActiveWorkCentreRadius = this.DisplayClass.WorkSheetBoxCentreRadius;
            }
            else if ((Direction == LookingDirection.EXTENTS) || ((Direction == LookingDirection.NOTDEFINED) && (m_PrevLookDirection == LookingDirection.EXTENTS)))
            {
                this.ActiveWorkCentreCoordinate = this.DisplayClass.WorkBoxCentreCoordinate;
                this.ActiveWorkCentreRadius = this.DisplayClass.WorkBoxCentreRadius;
            }
            else
            {
                this.ActiveWorkCentreCoordinate = this.DisplayClass.WorkBoxCentreCoordinate;
                this.ActiveWorkCentreRadius = this.DisplayClass.WorkBoxCentreRadius;
            }
            // Sets the eye distance to 2.613 times the radius. For example, a radius of 100 puts
            // the camera 261.3 units from the centre.
            float eyeDistanceMultiplier = 2.613f;
            fDistance = eyeDistanceMultiplier * this.ActiveWorkCentreRadius;
            if (Direction != LookingDirection.NOTDEFINED)
            {
                this.ViewRadius = fDistance;
            }
            else
            {
                fDistance = this.ViewRadius;
                this.ActiveWorkCentreRadius = fDistance / eyeDistanceMultiplier;
            }
            Microsoft.DirectX.Vector3 camUp = new Microsoft.DirectX.Vector3(0f, 0f, 1f);
            Microsoft.DirectX.Vector3 camDir = new Microsoft.DirectX.Vector3();
            Microsoft.DirectX.Vector3 camPos = new Microsoft.DirectX.Vector3();
            LookingDirection insDirection = Direction;
            // A newly loaded drawing always opens in the plan view, whatever direction was asked
            // for.
            if (this.DisplayClass.m_newDrawingLoaded)
            {
                insDirection = LookingDirection.WORLDPLAN;
            }
            if (insDirection == LookingDirection.NOTDEFINED)
            {
                // Re-applying an unnamed view after EXTENTS does nothing.
                if (m_PrevLookDirection == LookingDirection.EXTENTS)
                {
                    return;
                }
                insDirection = m_PrevLookDirection;
            }
            else
            {
                // Choosing any named view resets the orthographic zoom.
                this.OrthoZoomFactor = 1f;
            }
            LookingDirection prevLookDirection = insDirection;
            switch (prevLookDirection)
            {
                case LookingDirection.WORLDPLAN:
                    camDir = new Microsoft.DirectX.Vector3(0f, 0f, 1f);
                    // Plan, worksheet and bottom views look along Z, so Y is used as up. The
                    // default Z up would be parallel to the view direction and leave SetLookAt
                    // without a Y axis.
                    camUp = new Microsoft.DirectX.Vector3(0f, 1f, 0f);
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), camDir);
                    break;

                case LookingDirection.WORKSHEET:
                    camDir = new Microsoft.DirectX.Vector3(0f, 0f, 1f);
                    camUp = new Microsoft.DirectX.Vector3(0f, 1f, 0f);
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), camDir);
                    break;

                case LookingDirection.EXTENTS:
                    // EXTENTS keeps the current orientation and only moves back along the camera Z
                    // axis to the distance from the centre. It returns before SetLookAt.
                    camDir = -this.GetCameraAxisZ();
                    this.CameraPosition = (Microsoft.DirectX.Vector3) (this.ActiveWorkCentreCoordinate - (camDir * fDistance));
                    m_PrevLookDirection = insDirection;
                    return;

                case LookingDirection.LEFT:
                    camDir = new Microsoft.DirectX.Vector3(-1f, 0f, 0f);
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), camDir);
                    break;

                case LookingDirection.FRONT:
                    camDir = new Microsoft.DirectX.Vector3(0f, -1f, 0f);
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), camDir);
                    break;

                case LookingDirection.BOTTOM:
                    camDir = new Microsoft.DirectX.Vector3(0f, 0f, -1f);
                    camUp = new Microsoft.DirectX.Vector3(0f, 1f, 0f);
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), camDir);
                    break;

                case LookingDirection.BACK:
                    camDir = new Microsoft.DirectX.Vector3(0f, 1f, 0f);
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), camDir);
                    break;

                case LookingDirection.RIGHT:
                    camDir = new Microsoft.DirectX.Vector3(1f, 0f, 0f);
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), camDir);
                    break;

                case LookingDirection.ISOMETRIC_SE:
                    // Each isometric direction has components of ±1/√3, so it is already unit
                    // length. Positive-Z views use a +Z selection plane and negative-Z views use a
                    // -Z plane.
                    camDir = new Microsoft.DirectX.Vector3((float) (1.0 / Math.Sqrt(3.0)), -((float) (1.0 / Math.Sqrt(3.0))), (float) (1.0 / Math.Sqrt(3.0)));
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), new Microsoft.DirectX.Vector3(0f, 0f, 1f));
                    break;

                case LookingDirection.ISOMETRIC_SW:
                    camDir = new Microsoft.DirectX.Vector3(-((float) (1.0 / Math.Sqrt(3.0))), -((float) (1.0 / Math.Sqrt(3.0))), (float) (1.0 / Math.Sqrt(3.0)));
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), new Microsoft.DirectX.Vector3(0f, 0f, 1f));
                    break;

                case LookingDirection.ISOMETRIC_NE:
                    camDir = new Microsoft.DirectX.Vector3((float) (1.0 / Math.Sqrt(3.0)), (float) (1.0 / Math.Sqrt(3.0)), (float) (1.0 / Math.Sqrt(3.0)));
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), new Microsoft.DirectX.Vector3(0f, 0f, 1f));
                    break;

                case LookingDirection.ISOMETRIC_NW:
                    camDir = new Microsoft.DirectX.Vector3(-((float) (1.0 / Math.Sqrt(3.0))), (float) (1.0 / Math.Sqrt(3.0)), (float) (1.0 / Math.Sqrt(3.0)));
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), new Microsoft.DirectX.Vector3(0f, 0f, 1f));
                    break;

                case LookingDirection.ISOMETRIC_NEGSE:
                    camDir = new Microsoft.DirectX.Vector3((float) (1.0 / Math.Sqrt(3.0)), -((float) (1.0 / Math.Sqrt(3.0))), -((float) (1.0 / Math.Sqrt(3.0))));
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), new Microsoft.DirectX.Vector3(0f, 0f, -1f));
                    break;

                case LookingDirection.ISOMETRIC_NEGSW:
                    camDir = new Microsoft.DirectX.Vector3(-((float) (1.0 / Math.Sqrt(3.0))), -((float) (1.0 / Math.Sqrt(3.0))), -((float) (1.0 / Math.Sqrt(3.0))));
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), new Microsoft.DirectX.Vector3(0f, 0f, -1f));
                    break;

                case LookingDirection.ISOMETRIC_NEGNE:
                    camDir = new Microsoft.DirectX.Vector3((float) (1.0 / Math.Sqrt(3.0)), (float) (1.0 / Math.Sqrt(3.0)), -((float) (1.0 / Math.Sqrt(3.0))));
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), new Microsoft.DirectX.Vector3(0f, 0f, -1f));
                    break;

                case LookingDirection.ISOMETRIC_NEGNW:
                    camDir = new Microsoft.DirectX.Vector3(-((float) (1.0 / Math.Sqrt(3.0))), (float) (1.0 / Math.Sqrt(3.0)), -((float) (1.0 / Math.Sqrt(3.0))));
                    this.CoordinatePlane = Plane.FromPointNormal(new Microsoft.DirectX.Vector3(0f, 0f, 0f), new Microsoft.DirectX.Vector3(0f, 0f, -1f));
                    break;

                case LookingDirection.NOTDEFINED:
                    break;
            }
            camDir.Normalize();
            // The camera sits at the distance along camDir from the centre, and SetLookAt is given
            // -camDir so it looks back at the centre.
            camPos = this.ActiveWorkCentreCoordinate + (camDir * fDistance);
            if (this.DisplayClass.m_newDrawingLoaded)
            {
                this.SetLookAt(camPos, -camDir, camUp);
                this.DisplayClass.m_newDrawingLoaded = false;
            }
            else if (Direction != LookingDirection.NOTDEFINED)
            {
                this.SetLookAt(camPos, -camDir, camUp);
            }
            // Records the direction actually applied, so a later NOTDEFINED request re-uses it.
            m_PrevLookDirection = insDirection;
        }

        public void RenderText(List<CutOrderData> textList, int sheetNo, SafeDictionary<string, ArtDataSet.Layer> drawingLayers)
        {

            CutOrderData cutpoint;

            // A null or empty list draws nothing.
            if ((textList != null) && (textList.Count > 0))
            {
                string myText = null;
                Color textColour ;
                VectorPair punkt, screencoord;
                Rectangle r;
         
                foreach (CutOrderData cutpoint_loopVariable in textList)
                {
                    cutpoint = cutpoint_loopVariable;
                    if (cutpoint.WorkSheet != sheetNo)
                    {
                        continue;
                    }
                    // Items are skipped when their layer is missing from the dictionary or is
                    // hidden.
                    if (!drawingLayers.ContainsKey(cutpoint.Layer) || !drawingLayers[cutpoint.Layer].Visible)
                    {
                        continue;
                    }
                    punkt = new VectorPair();
                    punkt.xreal = (float)cutpoint.X; punkt.yreal = (float) cutpoint.Y; punkt.zreal = (float)cutpoint.Z;
                    // The world point is converted to screen coordinates. The text is drawn in a
                    // 60×20 pixel box whose top-left corner is that point.
                    screencoord = this.DisplayClass.ConvertToMouseCoordinates(punkt);
                    r = new Rectangle((int)screencoord.xreal, (int)screencoord.yreal, 60, 20);
                    if (cutpoint.IsCleanupPass)
                    {
                        // Cleanup passes are shifted 20 pixels right, so their index does not sit
                        // on top of the index of a pass at the same point.
                        r.X = r.X + 20;
                    }
                    myText = Convert.ToString(cutpoint.CutOrderIndex);
                    textColour = cutpoint.TextColour;
                    this.DisplayClass.DrawMyText(myText, r, textColour);

                }
            }
        }
    }
}
