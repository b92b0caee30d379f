/*
 * Splits one block of CNC commands into setup commands and motion commands, then builds segments,
 * a tool object and an open contour from them. GetSegmentsWithFeedRates first scans the setup
 * commands to seed the compensation flags and feed rate. It then walks the motion commands from
 * InitialLocation and emits a line for G01 and an arc for G02/G03. GetTool finds a tool ID in the
 * setup commands and builds the tool from the tool changer's defaults. It then fills the tool's
 * properties by reflection from matching codes and from the feed rates on those segments.
 * InitialLocation should be set before any of these calls, since every segment chain starts from
 * it.
 */
using System;
using System.Collections.Generic;
using CydeDor;

namespace ArtManagedLibrary
{
	#region CNCCommandSubset
	public class CNCCommandSubset
	{
		#region Members
		private List<CNCCommand> preSettings = new List<CNCCommand>();
		private List<CNCCommand> toolpath = new List<CNCCommand>();

		private DPoint3D initLocation;
		private bool isEnabled;

		internal bool IsEnabled()
		{
			return isEnabled;
		}
		internal void SetEnabled(bool isEnabled)
		{
			this.isEnabled = isEnabled;
		}

		#endregion Members

		#region Constructors
		public CNCCommandSubset()
		{
		}

		/// <summary>
		/// Each setting is added as a new CNCCommand built from the caller's one, so the subset
		/// holds its own instances; the toolpath list starts empty.
		/// </summary>
		public CNCCommandSubset(IList<CNCCommand> settings)
		{
			foreach (CNCCommand C in settings)
			{
				preSettings.Add(new CNCCommand(C));
			}
		}
		#endregion Constructors

		#region Properties

		public List<CNCCommand> PreSettings
		{
			get { return preSettings; }
			set { preSettings = value; }
		}

		public List<CNCCommand> Toolpath
		{
			get { return toolpath; }
			set { toolpath = value; }
		}

		/// <summary>
		/// Drops the feed rates from GetSegmentsWithFeedRates, keeping segment count and order;
		/// finalPosition is passed straight through.
		/// </summary>
		public IList<DSegment2D> GetSegments(out DPoint3D finalPosition)
		{

			IList<KeyValuePair<DSegment2D, double?>> initialSegments = GetSegmentsWithFeedRates(out finalPosition);
			List<DSegment2D> segments = new List<DSegment2D>();
			foreach (KeyValuePair<DSegment2D, double?> pair in initialSegments)
			{
				segments.Add(pair.Key);
			}
			return segments;
		}

		public DPoint3D InitialLocation
		{
			get { return initLocation; }
			set { initLocation = value; }
		}
		#endregion Properties

		/// <summary>
		/// Pairs each generated segment with the feed rate in force when it was cut (null if none
		/// was seen yet). The preSettings pass only updates the modal flags and rate and produces
		/// no geometry; the toolpath pass moves the current point.
		/// </summary>
		private IList<KeyValuePair<DSegment2D, double?>> GetSegmentsWithFeedRates(out DPoint3D finalPosition)
		{
			CNCCommand previousCommand = null;
			string GCode = null;
			bool isRadiusCompensationPositive = false; //for the G41 and G42 codes
			bool isCuttingWithToolCenterOffset = false; //for the G40 code
			double? curFeedRate = null;
			foreach (CNCCommand currentBlock in preSettings)
			{
				if (currentBlock.CommandType == CNCCommandTypeEnum.GCode)
				{
					previousCommand = currentBlock;
					GCode = previousCommand.PrimaryCodeNumber;
					switch (GCode)
					{
						case "G40":
							isCuttingWithToolCenterOffset = false;
							break;
						case "G41":
							isRadiusCompensationPositive = true;
							break;
						case "G42":
							isRadiusCompensationPositive = false;
							break;
						case "G91":
							isCuttingWithToolCenterOffset = true;
							break;
						case "G92":
							break;
						default:
							break;
					}
				}
				else if (currentBlock.CommandType == CNCCommandTypeEnum.FCode)
				{
					double v;
					// An F code whose number does not parse is ignored, so the last valid rate
					// stays in force.
					if (double.TryParse(currentBlock.PrimaryCodeNumber, out v))
					{
						curFeedRate = v;
					}
				}
			}

			List<KeyValuePair<DSegment2D, double?>> segments = new List<KeyValuePair<DSegment2D, double?>>();
			// Every G block advances lastpoint to whatever ResolvePoint3D returns, whatever its
			// code, so non-motion G codes also pass through it.
			DPoint3D lastpoint = InitialLocation;
			foreach (CNCCommand currentBlock in toolpath)
			{
				if (currentBlock.CommandType == CNCCommandTypeEnum.FCode)
				{
					double v;
					if (double.TryParse(currentBlock.PrimaryCodeNumber, out v))
					{
						curFeedRate = v;
					}
				}
				else if (currentBlock.CommandType == CNCCommandTypeEnum.GCode)
				{
					// An inline feed rate on a G block replaces the running F value and stays in
					// force for later blocks too.
					if (currentBlock.FeedRate != null)
					{
						curFeedRate = currentBlock.FeedRate;
					}
					// The point is resolved with the flags as they stood before this block; a
					// G40/G41/G42/G91 in the same block only affects the next block, because the
					// switch below updates them afterwards.
					DPoint3D currentPoint = currentBlock.ResolvePoint3D(lastpoint, isCuttingWithToolCenterOffset, isRadiusCompensationPositive);
					switch (currentBlock.PrimaryCodeNumber)
					{
						case "G94":
							break;
						case "G95":
							break;
						// Rapid moves add no segment but still move lastpoint at the end of the
						// loop, so the next cut starts at the rapid target.
						case "G00": //Rapid Linear Contour
							break;
						case "G01": //Linear Contour
							// E.g. lastpoint (0,0,0), a G01 resolving to (10,0,-1) and F 500
							// earlier gives a line (0,0,0)→(10,0,-1) paired with 500.
							segments.Add(new KeyValuePair<DSegment2D, double?>(new DLine3D(lastpoint, currentPoint), curFeedRate));
							break;
						case "G02": //Clockwise
							{
								// If no centre can be resolved, the arc falls back to a straight
								// G01 line; the arc takes its Z from the end point, and false here
								// versus true for G03 sets the direction.
								DPoint2D center = currentBlock.ResolvePoint2D(currentPoint, isCuttingWithToolCenterOffset, isRadiusCompensationPositive);
								if (center != null)
								{
									segments.Add(new KeyValuePair<DSegment2D, double?>(new DArc3D(center, lastpoint.ToDPoint2D(), currentPoint.ToDPoint2D(), false, currentPoint.Z), curFeedRate));
								}
								else
								{
									goto case "G01";
								}
							}
							break;
						case "G03": //Counter-Clockwise
							{
								DPoint2D center = currentBlock.ResolvePoint2D(currentPoint, isCuttingWithToolCenterOffset, isRadiusCompensationPositive);
								if (center != null)
								{
									segments.Add(new KeyValuePair<DSegment2D, double?>(new DArc3D(center, lastpoint.ToDPoint2D(), currentPoint.ToDPoint2D(), true, currentPoint.Z), curFeedRate));
								}
								else
								{
									goto case "G01";
								}
							}
							break;
						case "G40": //Radius Compensation Cancel
							isCuttingWithToolCenterOffset = false;
							break;
						case "G41": //Radius Compensation Left
							isRadiusCompensationPositive = true;
							break;
						case "G42": //Radius Compensation Right
							isRadiusCompensationPositive = false;
							break;
						case "G91":
							isCuttingWithToolCenterOffset = true;
							break;
						default:
							break;
					}
					lastpoint = currentPoint;
				}
			}
			// finalPosition is the last resolved point, or InitialLocation unchanged if the
			// toolpath has no G blocks.
			finalPosition = lastpoint;
			return segments;
		}

		/// <summary>
		/// Returns null unless a GeneralCode with the tool ID letter is in preSettings, its number
		/// parses as an int, and the tool changer holds that ID; the first matching code in
		/// preSettings wins.
		/// </summary>
		public Object GetTool()
		{
			//find the tool ID code
			CNCCommand ToolIDCode = null; //if we haven't found one, it will be null
			foreach (CNCCommand C in preSettings)
			{
				if (C.CommandType != CNCCommandTypeEnum.GeneralCode)
					continue;
				if (C.CodeLetter == SettingsData.Toolpathing.ToolParameter.IDLetter)
				{
					ToolIDCode = C;
					break;
				}
			}

			//no ID found? well no tool then...
			if (ToolIDCode == null)
				return null;

			//parse the ID found
			int ToolID;
			if (!int.TryParse(ToolIDCode.PrimaryCodeNumber, out ToolID))
				return null;

			//find the tool the ID refers to
			IDictionary<int, SettingsData.Toolpathing.ToolChangerType> Toolchanger =
				SettingsData.Toolpathing.ToolChangerType.GetToolChanger();

			//ID unknown? well no tool then.
			if (!Toolchanger.ContainsKey(ToolID))
				return null;

			//get the defaults for that tool.
			SettingsData.Toolpathing.ToolDefaults ToolDefaults = Toolchanger[ToolID].ToolDefaults;

			//start creating a tool off of those defaults.
			Object TheTool = SettingsData.Toolpathing.ToolTypeBuilder.GenerateTool(ToolDefaults, false);

			//start filling in the specifics
			List<CNCCommand> allCommands = new List<CNCCommand>(this.preSettings);
			// The backward loop keeps only M codes and GeneralCodes other than the tool ID and
			// removes the rest; going from the end keeps RemoveAt from shifting entries not yet
			// visited.
			allCommands.AddRange(this.toolpath);
			//clean up unwanted parse commands
			for (int i = allCommands.Count - 1; i >= 0; i--)
			{
				switch (allCommands[i].CommandType)
				{
					//the Scribe Height M code sets the scribe height
					case CNCCommandTypeEnum.MCode:
						continue;

					case CNCCommandTypeEnum.GeneralCode:
						//the tool ID code is not a tool parameter
						if (allCommands[i].CodeLetter != SettingsData.Toolpathing.ToolParameter.IDLetter)
							continue;
						break;
				}
				//Remove if we haven't found one that matches
				allCommands.RemoveAt(i);
			}
			// Parameters with no code or the code "--" are skipped; each remaining one is set by
			// reflection on the property named P.Name.
			foreach (SettingsData.Toolpathing.ToolParameter P in ToolDefaults.Parameters)
			{
				if (P.Code == null || P.Code == string.Empty || P.Code == "--")
					continue;

				if (P.Code.Trim() == "M")
				{
					//M code, the z Height
					for (int i = allCommands.Count - 1; i >= 0; i--)
					{
						CNCCommand C = allCommands[i];
						if (C.CommandType == CNCCommandTypeEnum.MCode && C.PrimaryCodeNumber == "03")
						{
							string heightstring = C.Parameters.Count > 0 ? C.Parameters[0] as string : null;
							if (heightstring == null)
								break;
							TheTool.GetType().GetProperty(P.Name).SetValue(TheTool, heightstring, null);
							break;
						}
					}
				}
				else
				{
					//something else
					for (int i = allCommands.Count - 1; i >= 0; i--)
					{
						CNCCommand C = allCommands[i];
						if (C.CommandType == CNCCommandTypeEnum.GeneralCode
							&& C.CodeLetter == P.Code.Trim())
						{
							switch (P.ParameterType)
							{
								case SettingsData.Toolpathing.ParameterTypes.String:
									if (C.Parameters.Count > 0 && C.Parameters[0] is String)
										TheTool.GetType().GetProperty(P.Name).SetValue(TheTool, C.Parameters[0], null);
									break;
								case SettingsData.Toolpathing.ParameterTypes.Int:
									int n;
									if (C.PrimaryCodeNumber != null && int.TryParse(C.PrimaryCodeNumber, out n))
										TheTool.GetType().GetProperty(P.Name).SetValue(TheTool, n, null); ;
									break;
								case SettingsData.Toolpathing.ParameterTypes.RealNumber:
									double d;
									if (C.PrimaryCodeNumber != null && double.TryParse(C.PrimaryCodeNumber, out d))
										TheTool.GetType().GetProperty(P.Name).SetValue(TheTool, d, null);
									break;
								case SettingsData.Toolpathing.ParameterTypes.Bool:
									bool b;
									if (C.Parameters.Count > 0 && C.Parameters[0] is String
										&& Boolean.TryParse((String)C.Parameters[0], out b))
										TheTool.GetType().GetProperty(P.Name).SetValue(TheTool, b, null);
									break;
							}
							break;
						}
					}
				}
			}

			//last thing to do: get feedrate

			//check for the feed rate simple tools would use
			System.Reflection.PropertyInfo ToolTypeMaxZFeedRate = TheTool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.MaxZFeedRate.Name);
			// Runs only if the tool type has a property named after MaxZFeedRate. It tracks the
			// latest F code across preSettings and toolpath, and uses the first G00, or G01 that
			// moves only Z, for which a rate can be found. That block's own feed rate is taken
			// first, else the latest F seen so far; if neither exists, later blocks are tried.
			if (ToolTypeMaxZFeedRate != null)
			{
				double? SimpleFeedRate = null;
				CNCCommand LatestFCode = null; //we need this find the FeedRate

				//get any compound FeedRates
				foreach (CNCCommand preCommand in this.preSettings)
				{
					if (preCommand.CommandType == CNCCommandTypeEnum.FCode)
					{
						LatestFCode = preCommand;
					}
				}
				foreach (CNCCommand toolpathCommand in this.toolpath)
				{
					if (toolpathCommand.CommandType == CNCCommandTypeEnum.FCode)
					{
						LatestFCode = toolpathCommand;
					}
					if (toolpathCommand.CommandType == CNCCommandTypeEnum.GCode
						&& (toolpathCommand.PrimaryCodeNumber == "G00"
						|| (toolpathCommand.PrimaryCodeNumber == "G01"
						&& toolpathCommand.X == null
						&& toolpathCommand.Y == null
						&& toolpathCommand.Z != null))
						)
					{
						if (toolpathCommand.FeedRate != null)
						{
							SimpleFeedRate = toolpathCommand.FeedRate;
							break;
						}
						if (LatestFCode != null && double.TryParse(
							LatestFCode.PrimaryCodeNumber, out double TryFeedRate))
						{
							SimpleFeedRate = TryFeedRate;
							break;
						}
					}
				}
				if (SimpleFeedRate != null)
				{
					ToolTypeMaxZFeedRate.SetValue(TheTool, SimpleFeedRate.Value, null);
				}
			}

			//now check for the feed rate advanced tools would use
			double? XYFeedRate = null;
			double? ZFeedRate = null;

			if (TheTool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.XYFeedRate.Name) != null
				|| TheTool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.ZFeedRate.Name) != null)
			{
				// Segments with no feed rate are skipped; only the first XY rate and the first Z
				// rate are kept, and the loop stops once both are found or the other property does
				// not exist.
				IList<KeyValuePair<DSegment2D, double?>> segments = GetSegmentsWithFeedRates(out _);
				foreach(KeyValuePair<DSegment2D, double?> pair in segments)
				{
					if (pair.Value == null)
						continue;
					//if !ZMove
					if (Math.Abs(pair.Key.Z2 - pair.Key.Z1) <= pair.Key.Length2D())
					{
						if (XYFeedRate == null)
						{
							XYFeedRate = pair.Value;
							if (ZFeedRate != null || TheTool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.ZFeedRate.Name) == null)
								break;
						}
					}
					else
					{
						if (ZFeedRate == null)
						{
							ZFeedRate = pair.Value;
							if (XYFeedRate != null || TheTool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.XYFeedRate.Name) == null)
								break;
						}
					}
				}
				// Each feed rate is set only when the tool has the property and a value was found,
				// so otherwise the generated default stays.
				if (TheTool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.XYFeedRate.Name) != null && XYFeedRate != null)
				{
					TheTool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.XYFeedRate.Name).SetValue(TheTool, XYFeedRate.Value, null);
				}
				if (TheTool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.ZFeedRate.Name) != null && ZFeedRate != null)
				{
					TheTool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.ZFeedRate.Name).SetValue(TheTool, ZFeedRate.Value, null);
				}
			}
				

			return TheTool;
		}

		/// <summary>
		/// Returns null when no segments were produced, but finalPosition is still set, so a caller
		/// can chain positions across subsets.
		/// </summary>
		public ArtDataSet.OpenContour GetEntity(out DPoint3D finalPosition)
		{
			IList<DSegment2D> segments = GetSegments(out finalPosition);
			if (segments.Count == 0)
				return null;
			// GetTool walks the commands again and recomputes the segments for its feed rates.
			Object tool = GetTool();//assumes contours imported stay open
			ArtDataSet.OpenContour ReVal = new ArtDataSet.OpenContour(segments);
			// A toolpath is attached only when a tool was built; its strategy uses fixed values,
			// and the tool number is read by reflection from the property named after ToolNumber
			// and cast to int.
			if (tool != null)
			{
				ArtDataSet.LinearToolPath newPath
					= new ArtDataSet.LinearToolPath(
					segments);
				newPath.Strategy = new SettingsData.Toolpathing.ToolpathingStrategy();
				newPath.Strategy.MainToolChangerNumber = (int)tool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.ToolNumber.Name).GetValue(tool, null);
				newPath.Strategy.MainTool = tool;
				newPath.Strategy.AutoPlaceBridges = false;
				newPath.Strategy.CentreLineEngraving = true;
				newPath.Strategy.CleanupPassParameters = new SettingsData.Toolpathing.CleanupPassParameters();
				newPath.Strategy.CleanupPassParameters.HasCleanupPass = false;
				newPath.Strategy.DrillPointToolPathing = false;
				newPath.Strategy.HasInlay = false;
				newPath.Strategy.HasPrePiercing = false;
				newPath.Strategy.Leadin = new SettingsData.Toolpathing.LeadinParameters();
				newPath.Strategy.Leadin.Type = SettingsData.Toolpathing.LeadinType.None;
				newPath.Strategy.Leadout = new SettingsData.Toolpathing.LeadoutParameters();
				newPath.Strategy.Leadout.Type = SettingsData.Toolpathing.LeadinType.None;
				newPath.Strategy.OpenContourOffset = SettingsData.Toolpathing.ToolpathOffset.Middle;
				newPath.Strategy.TextToolPathing = false;
				newPath.Strategy.ToolpathOpenContours = true;
				newPath.Strategy.IsReconstructed = true;
				ReVal.RawToolPaths.Add(newPath);
			}
			return ReVal;
		}
	}
	#endregion CNCCommandSubset
}
