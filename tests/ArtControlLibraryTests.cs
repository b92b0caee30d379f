using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ArtControlLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 005_ArtControlLibrary's controls (outside the display): the rules each one holds, worked
    /// through the control itself under Xvfb.
    /// </summary>
    public class ArtControlLibraryTests
    {
        private static object Call(object target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return m.Invoke(target, args);
        }

        /// <summary>
        /// A click on the angle selector steps its snapping angle to the next larger one and from
        /// the largest (90) back to the smallest (5).
        /// </summary>
        [Fact]
        public void AngleSelectorClickStepsTheSnappingAngleAndWraps()
        {
            using (var selector = new AngleSelector())
            {
                var click = new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0);
                Assert.Equal(SnappingAngles.FortyFive, selector.showEveryDegrees);
                Call(selector, "OnMouseDown", click);
                Assert.Equal(SnappingAngles.Ninety, selector.showEveryDegrees);
                Call(selector, "OnMouseDown", click);
                Assert.Equal(SnappingAngles.Five, selector.showEveryDegrees);
                Call(selector, "OnMouseDown", click);
                Assert.Equal(SnappingAngles.Ten, selector.showEveryDegrees);
                selector.showEveryDegrees = SnappingAngles.Eighteen;
                Call(selector, "OnMouseDown", click);
                Assert.Equal(SnappingAngles.TwentyTwoPointFive, selector.showEveryDegrees);
            }
        }

        /// <summary>
        /// The angle of a point seen from the centre of a 100-pixel selector (centre 50,50):
        /// counter-clockwise from the right in degrees, in (-180, 180], truncated; a point on an
        /// axis through the centre gives -1.
        /// </summary>
        [Theory]
        [InlineData(60, 40, 45)]
        [InlineData(60, 33, 59)]
        [InlineData(40, 40, 135)]
        [InlineData(60, 60, -45)]
        [InlineData(40, 60, -135)]
        [InlineData(60, 50, -1)]
        [InlineData(50, 20, -1)]
        public void AngleSelectorAngleFromAPoint(int x, int y, int expected)
        {
            using (var form = new Form())
            using (var selector = new AngleSelector())
            {
                form.Controls.Add(selector);
                selector.Size = new Size(100, 100);
                Assert.Equal(expected, (int)Call(selector, "GetAngle", new Point(x, y)));
            }
        }
    }
}
