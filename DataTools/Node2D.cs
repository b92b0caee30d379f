/*
 * Holds a point with the lists of segments arriving at it and leaving it; the lists start empty
 * and are handed out directly, so callers fill them in.
 */
using System;
using System.Collections.Generic;
using CydeDor;

namespace DataTools
{
    public class Node2D
    {
        private DPoint2D location = null;
        private IList<PathSegment2D> incomingPathSegments = new List<PathSegment2D>();
        private IList<PathSegment2D> outgoingPathSegments = new List<PathSegment2D>();


        /// <summary>
        /// Only code in the same assembly can create a node, and a null location is rejected here.
        /// </summary>
        internal Node2D(DPoint2D location)
        {
            if (location == null)
            {
                throw new ArgumentNullException("location");
            }

            this.location = location;

        }

        public DPoint2D Location { get { return this.location; } }
        public IList<PathSegment2D> IncomingPathSegments { get { return this.incomingPathSegments; } }
        public IList<PathSegment2D> OutgoingPathSegments { get { return this.outgoingPathSegments; } }
    
        public override string ToString()
        {
 	        // Shows the location and the numbers of incoming and outgoing segments.
 	        return "Location: " + this.location + 
                 ", #Incoming = " + this.incomingPathSegments.Count +
                 ", #Outgoing = " + this.outgoingPathSegments.Count + "";
        }
    }
}
