using CydeDor;
using ArtManagedLibrary;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static class BSplineCurves
{
    public static List<DSegment2D> BuildSubdivision(int n, List<double> knots, List<Vector2D> controlPoints, List<double> weights, double minDistance)
    {
        // Rescales the knots so the first becomes 0 and the last 1; with all knots equal that is
        // impossible, so the curve collapses to one chord between the end control points.
        double num = knots[0];
        double num2 = knots[knots.Count - 1];
        double num3 = num2 - num;
        if (num3 == 0.0)
        {
            return new List<DSegment2D> { new DLine2D(new DPoint2D(controlPoints[0]), new DPoint2D(controlPoints[controlPoints.Count - 1])) };
        }
        List<double> list = new List<double>();
        list.Add(0.0);
        for (int i = 1; i < (knots.Count - 1); i++)
        {
            list.Add((knots[i] - num) / num3);
        }
        list.Add(1.0);
        knots = list;
        // Length of the control polygon, used as a rough scale: a parameter gap times this length
        // estimates how long that stretch of curve is.
        double num5 = 0.0;
        for (int j = 0; j < (controlPoints.Count - 1); j++)
        {
            num5 += controlPoints[j + 1].Minus(controlPoints[j]).Length;
        }
        List<double> list2 = new List<double>();
        List<DPoint2D> list3 = new List<DPoint2D>();
        list3.Add(new DPoint2D(controlPoints[0]));
        list2.Add(0.0);
        // Seeds one point per distinct-valued interior knot; end points come straight from the
        // control points because at t = 1 the half-open degree-0 intervals give every basis zero.
        // Example: knots 2,2,2,5,8,8,8 normalize to 0,0,0,0.5,1,1,1, giving parameters 0, 0.5, 1.
        for (int k = 0; k < knots.Count; k++)
        {
            if (knots[k] == 0.0)
            {
                continue;
            }
            if (knots[k] == 1.0)
            {
                break;
            }
            list3.Add(new DPoint2D(EvaluateCurve(n, knots[k], knots, controlPoints, weights)));
            list2.Add(knots[k]);
        }
        list3.Add(new DPoint2D(controlPoints[controlPoints.Count - 1]));
        list2.Add(knots[knots.Count - 1]);
        // list2 works as a stack of unfinished parameters whose entries line up by index with the
        // points in list3; entries of list3 past list2.Count-1 are finished. Each pass either
        // accepts the last span (popping its end) or splits it in half, so with a positive
        // minDistance the halving gaps eventually fall below the threshold.
        while (list2.Count > 1)
        {
            if ((((list2[list2.Count - 1] - list2[list2.Count - 2]) / knots[knots.Count - 1]) * num5) < minDistance)
            {
                list2.RemoveAt(list2.Count - 1);
                continue;
            }
            double item = (list2[list2.Count - 1] + list2[list2.Count - 2]) / 2.0;
            DPoint2D midPoint = new DPoint2D(EvaluateCurve(n, item, knots, controlPoints, weights));
            // Places the midpoint between the points of the last two parameters, so the chord
            // check below uses its two neighbours.
            list3.Insert(list2.Count - 1, midPoint);
            double num8 = Methods.MinDistance2D(new DLine2D(list3[list2.Count - 2], list3[list2.Count]), midPoint);
            // A nearly straight span keeps the midpoint as a vertex but stops refining; otherwise
            // the midpoint parameter joins the stack and its right half is processed next.
            if (num8 < minDistance)
            {
                list2.RemoveAt(list2.Count - 1);
                continue;
            }
            list2.Insert(list2.Count - 1, item);
        }
        List<DSegment2D> list4 = new List<DSegment2D>();
        for (int m = 0; m < (list3.Count - 1); m++)
        {
            list4.Add(new DLine2D(list3[m], list3[m + 1]));
        }
        return list4;
    }

    /// <summary>
    /// Needs at least as many weights as control points when any are given; an empty weight list
    /// means a plain, non-rational B-spline.
    /// </summary>
    public static Vector2D EvaluateCurve(int N, double t, IList<double> knots, IList<Vector2D> controlPoints, IList<double> weights)
    {
        if (weights.Count <= 0)
        {
            Vector2D vectord = new Vector2D();
            for (int k = 0; k < controlPoints.Count; k++)
            {
                vectord = vectord.Plus(controlPoints[k].Times(BasisValue(N, k, t, knots)));
            }
            return vectord;
        }
        double num3 = 0.0;
        for (int i = 0; i < controlPoints.Count; i++)
        {
            num3 += weights[i] * BasisValue(N, i, t, knots);
        }
        Vector2D vectord2 = new Vector2D();
        for (int j = 0; j < controlPoints.Count; j++)
        {
            Vector2D vectord3 = controlPoints[j];
            vectord2 = vectord2.Plus(vectord3.Times(weights[j] * BasisValue(N, j, t, knots)));
        }
        // A zero denominator, for example t at the last knot where every basis is zero, returns
        // the weighted sum undivided, here the origin.
        if (num3 == 0.0)
        {
            return vectord2;
        }
        return vectord2.Divide(num3);
    }

    /// <summary>
    /// Cox–de Boor recursion of degree n for basis k; knots must reach index k + n + 1. Example: n
    /// = 1, knots 0,1,2, k = 0, u = 0.5 gives 0.5 · 1 + 0 = 0.5.
    /// </summary>
    public static double BasisValue(int n, int k, double u, IList<double> knots)
    {
        if (n == 0)
        {
            int num;
            if ((u >= knots[k]) && (u < knots[k + 1]))
            {
                num = 1;
            }
            else
            {
                num = 0;
            }
            return (double) num;
        }
        double num2 = BasisValue(n - 1, k, u, knots);
        double num3 = BasisValue(n - 1, k + 1, u, knots);
        // Zero lower-degree terms are skipped without computing their weight.
        return ((num2 == 0.0) ? 0.0 : (DeBoorWeight(n, k, u, knots) * num2)) + ((num3 == 0.0) ? 0.0 : (DeBoorWeight2(n, k + 1, u, knots) * num3));
    }

    private static double DeBoorWeight(int n, int k, double u, IList<double> knots)
    {
        double num = knots[k];
        double num2 = knots[k + n];
        // Repeated knots make the fraction 0/0; the term is taken as 0 instead.
        if (num == num2)
        {
            return 0.0;
        }
        return ((u - num) / (num2 - num));
    }

    private static double DeBoorWeight2(int n, int k, double u, IList<double> knots)
    {
        double num = knots[k];
        double num2 = knots[k + n];
        if (num == num2)
        {
            return 0.0;
        }
        return ((num2 - u) / (num2 - num));
    }
}

/// <summary>
/// Holds one export's settings; every field except the enabled flag is fixed at construction.
/// </summary>
internal sealed class ExportEntry
{
    private string exportName;
    private string entryPoint;
    private ExportModeEnum mode;
    private bool enabled;
    private object tag;

    public ExportEntry(string exportName, string entryPoint, ExportModeEnum mode, bool enabled, object tag)
    {
        this.exportName = exportName;
        this.mode = mode;
        this.enabled = enabled;
        this.entryPoint = entryPoint;
        this.tag = tag;
    }

    public string GetExportName()
    {
        return this.exportName;
    }

    public string GetEntryPoint()
    {
        return this.entryPoint;
    }

    public ExportModeEnum GetExportMode()
    {
        return this.mode;
    }

    public bool IsEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool Value)
    {
        this.enabled = Value;
    }

    public object GetTag()
    {
        return this.tag;
    }
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class ArrayHelpers
{
    internal static T FirstElement<T>(T[] a)
    {
        if (a == null)
        {
            throw new ArgumentNullException();
        }
        // An empty array yields the type's default value rather than throwing; only a null array
        // throws.
        if (a.Length == 0)
        {
            return default(T);
        }
        return a[0];
    }
}
