using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The maths the display's camera, picking, zoom and snapping rest on, in Direct3D's conventions
    /// (row vectors, right-handed projections as the display calls them, Quaternion.Multiply(a, b) =
    /// "a, then b"), checked against values worked out by hand.
    /// </summary>
    public class DirectXTests
    {
        private static void Near(Vector3 expected, Vector3 actual, int digits = 4)
        {
            Assert.Equal(expected.X, actual.X, digits);
            Assert.Equal(expected.Y, actual.Y, digits);
            Assert.Equal(expected.Z, actual.Z, digits);
        }

        private static Vector3 Apply(Matrix m, Vector3 v)
        {
            Vector4 r = Vector4.Transform(new Vector4(v.X, v.Y, v.Z, 1f), m);
            return new Vector3(r.X / r.W, r.Y / r.W, r.Z / r.W);
        }

        private static Viewport Screen800x600()
        {
            Viewport vp = new Viewport();
            vp.Width = 800;
            vp.Height = 600;
            vp.MaxZ = 1f;
            return vp;
        }

        [Fact]
        public void PerspectiveAndOrthoMapTheViewVolumeToDepthZeroToOne()
        {
            // 90° field of view, aspect 2, near 1, far 11: x is halved, y kept, and the camera looks
            // down -Z. A near-plane corner (2, 1, -1) lands on (1, 1, 0); the far centre on depth 1.
            Matrix persp = Matrix.PerspectiveFovRH((float) (Math.PI / 2), 2f, 1f, 11f);
            Near(new Vector3(1f, 1f, 0f), Apply(persp, new Vector3(2f, 1f, -1f)));
            Near(new Vector3(0f, 0f, 1f), Apply(persp, new Vector3(0f, 0f, -11f)));
            // Halfway in view depth is not halfway in depth: z = 6 gives (6 * 1.1 - 1.1) / 6.
            Assert.Equal(5.5 / 6.0, Apply(persp, new Vector3(0f, 0f, -6f)).Z, 4);

            // Ortho 200 x 100, near 1, far 11: depth is linear, so the middle of the box is 0.5.
            Matrix ortho = Matrix.OrthoRH(200f, 100f, 1f, 11f);
            Near(new Vector3(1f, -1f, 0.5f), Apply(ortho, new Vector3(100f, -50f, -6f)));
            Near(new Vector3(0f, 0f, 0f), Apply(ortho, new Vector3(0f, 0f, -1f)));
        }

        [Fact]
        public void CameraViewProjectsTheWorldOntoTheViewport()
        {
            // The display's view: Translation(-camera) * RotationQuaternion(conjugate of orientation).
            // Camera at (0, 0, 10), unturned, 90° view, 800 x 600.
            Matrix proj = Matrix.PerspectiveFovRH((float) (Math.PI / 2), 800f / 600f, 1f, 101f);
            Matrix view = Matrix.Multiply(Matrix.Translation(0f, 0f, -10f), Matrix.RotationQuaternion(Quaternion.Identity));
            Viewport vp = Screen800x600();
            // The origin is straight ahead: the viewport centre, depth (10 * 1.01 - 1.01) / 10.
            Near(new Vector3(400f, 300f, 0.909f), Vector3.Project(new Vector3(0f, 0f, 0f), vp, proj, view, Matrix.Identity));
            // x 1 at distance 10 is 0.1 * 0.75 of the half width to the right: 400 + 30.
            Assert.Equal(430f, Vector3.Project(new Vector3(1f, 0f, 0f), vp, proj, view, Matrix.Identity).X, 3);
            // Screen y grows downwards: world +y is above the centre.
            Assert.Equal(270f, Vector3.Project(new Vector3(0f, 1f, 0f), vp, proj, view, Matrix.Identity).Y, 3);

            // The camera rolled 90° about its axis (x towards y): world +x now shows below the centre.
            Quaternion orient = Quaternion.RotationAxis(new Vector3(0f, 0f, 1f), (float) (Math.PI / 2));
            Matrix rolled = Matrix.Multiply(Matrix.Translation(0f, 0f, -10f),
                Matrix.RotationQuaternion(new Quaternion(-orient.X, -orient.Y, -orient.Z, orient.W)));
            Vector3 onScreen = Vector3.Project(new Vector3(1f, 0f, 0f), vp, proj, rolled, Matrix.Identity);
            Assert.Equal(400f, onScreen.X, 3);
            Assert.Equal(330f, onScreen.Y, 3);
        }

        [Fact]
        public void UnprojectReturnsTheProjectedPoint()
        {
            Matrix proj = Matrix.PerspectiveFovRH((float) (Math.PI / 4), 800f / 600f, 10f, 1000f);
            Matrix view = Matrix.Multiply(Matrix.Translation(-20f, 5f, -200f),
                Matrix.RotationQuaternion(Quaternion.RotationYawPitchRoll(0.3f, -0.4f, 0.2f)));
            Matrix world = Matrix.Multiply(Matrix.Scaling(2f, 2f, 2f), Matrix.Translation(3f, -4f, 1f));
            Viewport vp = Screen800x600();
            Vector3 point = new Vector3(12.5f, -7f, 40f);
            Vector3 screen = Vector3.Project(point, vp, proj, view, world);
            // Single-precision depth keeps about three decimals at this distance.
            Near(point, Vector3.Unproject(screen, vp, proj, view, world), 3);

            // Picking: the screen corner at depth 0 is the near-plane corner. 45° vertical view,
            // near 10: half height 10 tan(22.5°), half width 4/3 of it.
            double h = 10 * Math.Tan(Math.PI / 8);
            Vector3 corner = Vector3.Unproject(new Vector3(800f, 0f, 0f), vp, proj, Matrix.Identity, Matrix.Identity);
            Near(new Vector3((float) (h * 4 / 3), (float) h, -10f), corner);
        }

        [Fact]
        public void QuaternionsTurnAsTheMatricesAndMultiplyInApplyOrder()
        {
            Quaternion z90 = Quaternion.RotationAxis(new Vector3(0f, 0f, 1f), (float) (Math.PI / 2));
            Quaternion x90 = Quaternion.RotationAxis(new Vector3(1f, 0f, 0f), (float) (Math.PI / 2));
            // A quarter turn about Z takes x to y, as Matrix.RotationZ does.
            Near(new Vector3(0f, 1f, 0f), Apply(Matrix.RotationQuaternion(z90), new Vector3(1f, 0f, 0f)));
            Near(new Vector3(0f, 1f, 0f), Apply(Matrix.RotationZ((float) (Math.PI / 2)), new Vector3(1f, 0f, 0f)));
            // Multiply(z90, x90) is "Z, then X": x -> y -> z. The other order leaves x on y.
            Near(new Vector3(0f, 0f, 1f), Apply(Matrix.RotationQuaternion(Quaternion.Multiply(z90, x90)), new Vector3(1f, 0f, 0f)));
            Near(new Vector3(0f, 1f, 0f), Apply(Matrix.RotationQuaternion(Quaternion.Multiply(x90, z90)), new Vector3(1f, 0f, 0f)));
            // Yaw 90° and pitch 90°: pitch takes y to z, then yaw takes z to x, in both forms.
            float quarter = (float) (Math.PI / 2);
            Near(new Vector3(1f, 0f, 0f), Apply(Matrix.RotationYawPitchRoll(quarter, quarter, 0f), new Vector3(0f, 1f, 0f)));
            Near(new Vector3(1f, 0f, 0f), Apply(Matrix.RotationQuaternion(Quaternion.RotationYawPitchRoll(quarter, quarter, 0f)), new Vector3(0f, 1f, 0f)));
        }

        [Fact]
        public void SlerpGoesHalfwayAlongTheShorterArc()
        {
            Quaternion z90 = Quaternion.RotationAxis(new Vector3(0f, 0f, 1f), (float) (Math.PI / 2));
            // Halfway from no turn to 90° about Z is 45°: (0, 0, sin 22.5°, cos 22.5°).
            Quaternion half = Quaternion.Slerp(Quaternion.Identity, z90, 0.5f);
            Assert.Equal(0.382683, half.Z, 5);
            Assert.Equal(0.923880, half.W, 5);
            // -q is the same turn; slerp still takes the 45° way, not the 315° one.
            Quaternion viaNegated = Quaternion.Slerp(Quaternion.Identity, new Quaternion(-z90.X, -z90.Y, -z90.Z, -z90.W), 0.5f);
            Assert.Equal(0.382683, viaNegated.Z, 5);
            Assert.Equal(0.923880, viaNegated.W, 5);
            // The ends are the inputs.
            Assert.Equal(z90.W, Quaternion.Slerp(Quaternion.Identity, z90, 1f).W, 5);
        }

        [Fact]
        public void PlaneMeetsTheWholeLineAndNothingWhenParallel()
        {
            Plane ground = Plane.FromPointNormal(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f));
            Near(new Vector3(2f, 3f, 0f), Plane.IntersectLine(ground, new Vector3(1f, 2f, 5f), new Vector3(3f, 4f, -5f)));
            // z = 2, line from (0, 0, 10) through (1, 1, 6): it meets the plane beyond its second
            // point, at t = 2.
            Plane raised = Plane.FromPointNormal(new Vector3(7f, -3f, 2f), new Vector3(0f, 0f, 1f));
            Near(new Vector3(2f, 2f, 2f), Plane.IntersectLine(raised, new Vector3(0f, 0f, 10f), new Vector3(1f, 1f, 6f)));
            // A line parallel to the plane has no point: the zero vector, as Managed DirectX gives.
            Near(Vector3.Empty, Plane.IntersectLine(raised, new Vector3(0f, 0f, 5f), new Vector3(1f, 0f, 5f)));
        }
    }
}
