/*
 * Converts a tool path into lists of SegmentInfo, one inner list per continuous run, picking the
 * conversion by the tool path's runtime type. Linear tool paths go to
 * Methods.GetNormalToolpathSegmentInfos with the material thickness; engravings and thread mills
 * are converted here.
 */
using System;
using System.Collections.Generic;
using ArtDataSet;
using CydeDor;
using SettingsData;

namespace DataTools
{
    public static class ControllerTools
    {
        /// <summary>
        /// The first matching type test wins, so the order of checks decides the conversion for a
        /// type that matches more than one; any other type throws.
        /// </summary>
        public static IList<IList<SegmentInfo>> GetToolpathData(ToolPath toolpath, double materialThickness)
        {
            if (toolpath is Engraving)
                return GetEngravingToolpathSegmentInfos((Engraving)toolpath);
            else if (toolpath is LinearToolPath)
                return Methods.GetNormalToolpathSegmentInfos((LinearToolPath)toolpath, materialThickness);
            else if (toolpath is ThreadMill)
                return GetThreadMillToolpathSegmentInfos((ThreadMill)toolpath);
            throw new InvalidOperationException("GetToolpathData does not support tool paths of type ");
        }

        private static IList<IList<SegmentInfo>> GetEngravingToolpathSegmentInfos(Engraving ene)
        {
            List<IList<SegmentInfo>> acc = new List<IList<SegmentInfo>>();
            DPoint2D prevPoint = null;
            List<SegmentInfo> currSegment = null;
            for (int i = 0; i < ene.Count; i++)
            {
                DSegment2D s = ene[i];
                SegmentType type;
                // Without per-segment types every segment is marked RETRACT.
                if (ene.SegmentTypes == null)
                    type = SegmentType.RETRACT;
                else
                    type = ene.SegmentTypes[i];

                // A new inner list starts whenever a segment does not begin within the toolpathing
                // tolerance of the previous end; e.g. (0,0)-(1,0), (1,0)-(2,0), (5,5)-(6,5) give
                // lists of two and one segments. An empty engraving gives an empty result.
                if (prevPoint == null || !prevPoint.IsWithinDistance(s.P1, Globals.ToolpathingTolerance))
                {
                    if (currSegment != null)
                        acc.Add(currSegment);

                    currSegment = new List<SegmentInfo>();
                }
                SegmentInfo segInfo = new SegmentInfo(i, 0, s);
                segInfo.SegmentType = type;
                currSegment.Add(segInfo);
                prevPoint = s.P2;
            }

            if (currSegment != null)
                acc.Add(currSegment);
            return acc;
        }

        private static IList<IList<SegmentInfo>> GetThreadMillToolpathSegmentInfos(ThreadMill tm)
        {
            List<IList<SegmentInfo>> retVal = new List<IList<SegmentInfo>>();

            // Each pass becomes one inner list of copied segments: lead-in, main path, then
            // lead-out.
            foreach (ThreadMill.ThreadMillPass pass in tm.Passes)
            {
                List<SegmentInfo> list = new List<SegmentInfo>();
                retVal.Add(list);
                if (pass.Leadin != null)
                {
                    foreach (DSegment2D seg in pass.Leadin)
                    {
                        SegmentInfo segInfo = new SegmentInfo(0, 0, seg.Duplicate());
                        segInfo.SegmentType = SegmentType.RETRACT;
                        list.Add(segInfo);
                    }
                }

                // Lead-in segments carry index 0 and main path segments count up from 0; lead-out
                // segments take the last main index, or 0 when there is none, e.g. three main
                // segments give 0, 1, 2 and lead-out 2.
                int index = 0;
                if (pass.MainPath != null)
                {
                    foreach (DSegment2D seg in pass.MainPath)
                    {
                        SegmentInfo segInfo = new SegmentInfo(index++, 0, seg.Duplicate());
                        segInfo.SegmentType = SegmentType.RETRACT;
                        list.Add(segInfo);
                    }
                }
                if (index > 0)
                    index--;

                if (pass.Leadout != null)
                {
                    foreach (DSegment2D seg in pass.Leadout)
                    {
                        SegmentInfo segInfo = new SegmentInfo(index, 0, seg.Duplicate());
                        segInfo.SegmentType = SegmentType.LEADOUT;
                        list.Add(segInfo);
                    }
                }
            }
            return retVal;
        }
    }
}
