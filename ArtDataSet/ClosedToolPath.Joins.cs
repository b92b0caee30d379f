using System;
using CydeDor;
using SettingsData.Toolpathing;

namespace ArtDataSet
{
    /// <summary>The names under which entities, links and the save-file readers set a closed tool path.</summary>
    public partial class ClosedToolPath
    {
        internal void setInnerSilently(bool value) { SetIsInnerToolpath(value); }
        internal void setLeadin(LeadinParameters p) { SetLeadin(p); }
        internal void setLeadout(LeadoutParameters p) { SetLeadout(p); }
        internal void setNextLinkSilently(LinkData link) { SetNextLink(link); }
        internal void setPreviousLinkSilently(LinkData link) { SetPreviousLink(link); }
        internal void SetLink(LinkData link) { SetNextLink(link); }
        internal void SetDelink(LinkData link) { SetPreviousLink(link); }

        /// <summary>A true hole is an inner path cut as a circle.</summary>
        internal bool IsTrueHole
        {
            get { return DetermineIsCircular(); }
            set { SetIsCircular(value); }
        }

        internal DCircle2D TrueHoleCircle
        {
            get { return GetCircularCutCentre(); }
            set { SetCircularCutCentre(value); }
        }
    }
}
