/*
 * Extends PlasmaTorch with thirteen public double fields for AVC, IHS, height and plunge settings,
 * each marked Browsable(false). They are plain fields with no validation, so units and ranges rest
 * with the code that reads and writes them.
 */
using ArtControlLibrary;
using CydeDor;
using ArtTransform;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.ComponentModel;

namespace CylaRen.Tools
{
    public class PlasmaFloatingTorch : PlasmaTorch
    {
        [Browsable(false)]
        public double AVCSpeed;
        [Browsable(false)]
        public double AVCVolts;
        [Browsable(false)]
        public double AVCOff;
        [Browsable(false)]
        public double AVCMinimumRadius;
        [Browsable(false)]
        public double AVCBackup;
        [Browsable(false)]
        public double AVCCreep;
        [Browsable(false)]
        public double AVCAccel;
        [Browsable(false)]
        public double IHSAcceleration;
        [Browsable(false)]
        public double IHSSpeed;
        /// <summary>
        /// Pierce height, cut height and the two plunge values are stored independently; nothing
        /// here keeps the default plunge within the maximum.
        /// </summary>
        [Browsable(false)]
        public double PierceHeight;
        [Browsable(false)]
        public double CutHeight;
        [Browsable(false)]
        public double DefaultPlunge;
        [Browsable(false)]
        public double MaximumPlunge;
    }
}
