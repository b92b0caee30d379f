/*
 * Turns a closed shape into serializable lists and rebuilds a ClosedShape from them. Holes and
 * open contours are stored as entity records, while toolpaths and engravings are stored as
 * toolpath records. Each cleanup pass is kept as a pair of indices into the same list, and these
 * pairs are rewired only after every toolpath and engraving has been rebuilt. Links met while
 * saving toolpaths are appended to the entityLinks list the caller supplies.
 */
using ArtDataSet.SaveFileTypes;
using ArtDataSet.SaveFileTypes.Legacy;
using CydeDor;
using SettingsData;
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ArtDataSet.SaveFileTypes
{
	[Serializable]
	internal sealed class ClosedShapeData_1_5_1
	{
		private ArrayList holes;

		private ArrayList openContours;

		private ArrayList toolPaths;

		/// <summary>
		/// Marked optional, so streams written before these fields existed leave them null;
		/// CreateClosedShape checks for that.
		/// </summary>
		[OptionalField]
		private ArrayList engravings;

		/// <summary>
		/// Key is a toolpath's index in ToolPaths and value is the index of its cleanup pass in the
		/// same list. For example, entry 0 → 2 means ToolPaths[0].CleanupPass is ToolPaths[2].
		/// </summary>
		[OptionalField]
		private Hashtable toolpathCleanupPassIndicies;

		[OptionalField]
		private Hashtable engravingCleanupPassIndicies;

		public ClosedShapeData_1_5_1(ClosedShape closedShape, ArrayList entityLinks)
		{
			this.holes = new ArrayList();
			this.openContours = new ArrayList();
			this.toolPaths = new ArrayList();
			this.engravings = new ArrayList();
			this.toolpathCleanupPassIndicies = new Hashtable();
			this.engravingCleanupPassIndicies = new Hashtable();
			foreach (ClosedShape hole in closedShape.Holes)
			{
				this.holes.Add(new EntityData_1_5_1(hole, null));
			}
			foreach (OpenContour openContour in closedShape.OpenContours)
			{
				this.openContours.Add(new EntityData_1_5_1(openContour, null));
			}
			foreach (ClosedToolPath toolPath in closedShape.ToolPaths)
			{
				this.toolPaths.Add(new ToolPathData_1_5_1(toolPath, entityLinks));
				if (toolPath.CleanupPass != null)
				{
					// Indices come from the live list, so they match the order in which the
					// records are added to toolPaths.
					this.toolpathCleanupPassIndicies.Add(closedShape.ToolPaths.IndexOf(toolPath), closedShape.ToolPaths.IndexOf((ClosedToolPath)toolPath.CleanupPass));
				}
			}
			foreach (Engraving engraving in closedShape.Engravings)
			{
				this.engravings.Add(new ToolPathData_1_5_1(engraving, entityLinks));
				if (engraving.CleanupPass != null)
				{
					this.engravingCleanupPassIndicies.Add(closedShape.Engravings.IndexOf(engraving), closedShape.Engravings.IndexOf((Engraving)engraving.CleanupPass));
				}
			}
		}

		public ClosedShapeData_1_5_1()
		{
			this.holes = new ArrayList();
			this.openContours = new ArrayList();
			this.toolPaths = new ArrayList();
			this.engravings = new ArrayList();
			this.toolpathCleanupPassIndicies = new Hashtable();
			this.engravingCleanupPassIndicies = new Hashtable();
		}

		public ClosedShape CreateClosedShape()
		{
			ClosedShape closedShape = new ClosedShape();
			foreach (object hole in this.holes)
			{
				closedShape.Holes.Add((ClosedShape)((EntityData_1_5_1)hole).CreateEntity());
				// Count - 1 addresses the hole just added, which is then marked as inner and
				// parented to the new shape.
				closedShape.Holes[closedShape.Holes.Count - 1].IsOutsideShape = false;
				closedShape.Holes[closedShape.Holes.Count - 1].SetOutsideShape(closedShape);
			}
			foreach (object openContour in this.openContours)
			{
				closedShape.OpenContours.Add((OpenContour)((EntityData_1_5_1)openContour).CreateEntity());
				closedShape.OpenContours[closedShape.OpenContours.Count - 1].IsOutsideShape = false;
				closedShape.OpenContours[closedShape.OpenContours.Count - 1].SetOutsideShape(closedShape);
			}
			foreach (object toolPath in this.toolPaths)
			{
				closedShape.ToolPaths.Add((ClosedToolPath)((ToolPathData_1_5_1)toolPath).ToToolpath(closedShape));
			}
			if (this.engravings != null)
			{
				foreach (object obj in this.engravings)
				{
					// Only ToolPathData_1_5_1 records are converted; an EngravingData_1_5_1 object
					// in this list stops the load with a SerializationException.
					if (obj is EngravingData_1_5_1)
					{
						throw new SerializationException("Attempting to deserialize an Engraving data structure which it is not compatible with.");
					}
					closedShape.Engravings.Add((Engraving)((ToolPathData_1_5_1)obj).ToToolpath(closedShape));
				}
			}
			// This runs after all toolpaths exist because an index pair can point forward to a
			// toolpath added later in the list.
			if (this.toolpathCleanupPassIndicies != null)
			{
				foreach (DictionaryEntry toolpathCleanupPassIndex in this.toolpathCleanupPassIndicies)
				{
					closedShape.ToolPaths[(int)toolpathCleanupPassIndex.Key].CleanupPass = closedShape.ToolPaths[(int)toolpathCleanupPassIndex.Value];
				}
			}
			if (this.engravingCleanupPassIndicies != null)
			{
				foreach (DictionaryEntry engravingCleanupPassIndex in this.engravingCleanupPassIndicies)
				{
					closedShape.Engravings[(int)engravingCleanupPassIndex.Key].CleanupPass = closedShape.Engravings[(int)engravingCleanupPassIndex.Value];
				}
			}
			return closedShape;
		}
	}
}
