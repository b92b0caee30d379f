/*
 * Links a segment to the nodes before and after it; all three are plain settable fields with no
 * checks, so any of them may be null.
 */
using CydeDor;

namespace DataTools
{
    public class PathSegment2D
    {
        private DSegment2D segment;
        private Node2D previousNode;
        private Node2D nextNode;

        public DSegment2D Segment
        {
            get { return this.segment; }
            set { this.segment = value; }
        }
        public Node2D PreviousNode
        {
            get { return this.previousNode; }
            set { this.previousNode = value; }
        }
        public Node2D NextNode
        {
            get { return this.nextNode; }
            set { this.nextNode = value; }
        }

        public override string ToString()
        {
 	        // Prints only the segment; the linked nodes are left out.
 	        return "Segment: " + this.segment + "";
        }

    }
}
