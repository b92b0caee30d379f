/*
 * Turns one block of parsed CNC commands into geometry and a tool description. The commands sit in
 * two lists: preSettings fixes the modal state, feed rate and tool number before motion starts,
 * and toolPath holds the moves. getSegmentsWithFeedRate walks both lists in that order, chaining
 * each move from InitialLocation to build line and arc segments tagged with the feed rate in
 * force. GetSegments strips the rates, and GetTool reads the tool number and parameter commands
 * and also uses those rates. GetEntity combines both results into an OpenContour, so
 * InitialLocation should be set before it is called.
 */
using System;
using System.Collections.Generic;

namespace ArtManagedLibrary
{
	public class CNCCommandSubset
	{
		#region Internal fields

		/// <summary>
		/// Commands read before any motion; only G and F codes here affect segment building, and
		/// GetTool looks for the tool number here.
		/// </summary>
		List<CNCCommand> preSettings = new List<CNCCommand>();
		List<CNCCommand> toolPath = new List<CNCCommand>();
		/// <summary>
		/// Start point of the first segment built by getSegmentsWithFeedRate.
		/// </summary>
		CydeDor.DPoint3D initialLocation;
		/// <summary>
		/// Only read and written through GetEnabled and SetEnabled; segment building does not
		/// consult it.
		/// </summary>
		bool rapidPositioning;

		#endregion

		#region Constructors

		public CNCCommandSubset()
		{
		}

		/// <summary>
		/// Builds a new CNCCommand from each entry of settings into this object's own list, so
		/// adding to or removing from the caller's list later has no effect here; toolPath starts
		/// empty.
		/// </summary>
		public CNCCommandSubset(IList<CNCCommand> settings)
		{
			foreach(CNCCommand cc in settings)
			{
				preSettings.Add(new CNCCommand(cc));
			}
		}

		#endregion

		#region Internal methods

		internal bool GetEnabled()
		{
			return rapidPositioning;
		}

		internal void SetEnabled(bool value)
		{
			rapidPositioning = value;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// List of CNCCommands that precede the tool path
		/// </summary>
		public List<CNCCommand> PreSettings
		{
			get
			{
				return preSettings;
			}

			// Replaces the list reference; the getter returns the live list, so callers can also
			// edit it in place.
			set
			{
				preSettings = value;
			}
		}

		/// <summary>
		/// List of CNCCommands that describe the tool path
		/// </summary>
		public List<CNCCommand> Toolpath
		{
			get
			{
				return toolPath;
			}

			set
			{
				toolPath = value;
			}
		}

		/// <summary>
		/// Keeps the segment order of getSegmentsWithFeedRate and drops the feed rate paired with
		/// each one; finalPosition is passed through unchanged.
		/// </summary>
		public IList<CydeDor.DSegment2D> GetSegments(out CydeDor.DPoint3D finalPosition)
		{
			IList<KeyValuePair<CydeDor.DSegment2D, double?>> withPower = getSegmentsWithFeedRate(out finalPosition);
			List<CydeDor.DSegment2D> segmentsOnly = new List<CydeDor.DSegment2D>();

			foreach(KeyValuePair<CydeDor.DSegment2D, double?> pair in withPower)
			{
				segmentsOnly.Add(pair.Key);
			}

			return segmentsOnly;
		}

		public CydeDor.DPoint3D InitialLocation
		{
			get
			{
				return initialLocation;
			}
			set
			{
				initialLocation = value;
			}
		}

		#endregion

		#region Method Code

		/// <summary>
		/// Works in two passes. The first replays preSettings to set the starting rapid flag,
		/// cutter-compensation flag and feed rate. The second walks toolPath, turning each G code
		/// into a target point from the previous one. For codes "0", "1", "2", "3", "12" and "13"
		/// it also adds a segment paired with the current feed rate. Commands in toolPath other
		/// than G and F codes are skipped. finalPosition is the last target, or InitialLocation
		/// when toolPath has no G code.
		/// </summary>
		private IList<KeyValuePair<CydeDor.DSegment2D, double?>> getSegmentsWithFeedRate(out CydeDor.DPoint3D finalPosition)
		{
			bool isRapid = false;
			bool cutterCompensation = false;

			double? feedRate = null;

			// Get feedRates (F) and initial modal states from preSettings
			foreach(CNCCommand cc in preSettings)
			{
				switch(cc.CommandType)
				{
					case CNCCommandTypeEnum.GCode:
						// Codes "17" and "18" are matched but change nothing; any other code is
						// ignored in this pass.
						switch(cc.PrimaryCodeNumber)
						{
							case "0.1":
								isRapid = true;
								break;

							case "1.1":
								isRapid = false;
								break;

							case "4.2":
								cutterCompensation = true;
								break;

							case "4.1":
								cutterCompensation = false;
								break;

							case "17":
								break;

							case "18":
								break;
						}
						break;

					case CNCCommandTypeEnum.FCode:
						double temp;
						// An unparsable F value leaves the previous rate in place; e.g. F "100"
						// then F "x" keeps 100.
						if(double.TryParse(cc.PrimaryCodeNumber, out temp))
						{
							feedRate = temp;
						}
						break;
				}
				
			}

			List<KeyValuePair<CydeDor.DSegment2D, double?>> matches = new List<KeyValuePair<CydeDor.DSegment2D, double?>>();

			CydeDor.DPoint3D lastPosition = InitialLocation;

			// Now parse all segments.
			foreach(CNCCommand cc in toolPath)
			{
				if(cc.CommandType == CNCCommandTypeEnum.FCode)
				{
					double temp;
					if(double.TryParse(cc.PrimaryCodeNumber, out temp))
					{
						feedRate = temp;
					}
				}
				else if(cc.CommandType == CNCCommandTypeEnum.GCode)
				{
					// A rate carried on the G command itself replaces the running rate and stays
					// in force for later commands, just like an F command.
					if(cc.FeedRate != null)
					{
						feedRate = cc.FeedRate;
					}

					// The target is computed with the flags as they stand before this command, so
					// a code that switches a flag here affects only later commands.
					CydeDor.DPoint3D lastRelevant = cc.GetTargetPoint(lastPosition, cutterCompensation, isRapid);
					switch(cc.PrimaryCodeNumber)
					{
						case "0":
						case "1":
							matches.Add(new KeyValuePair<CydeDor.DSegment2D, double?>(new CydeDor.DLine3D(lastPosition, lastRelevant), feedRate));
							break;
						case "2":
						case "3":
							{
								// The centre is asked for relative to the arc end; when none comes
								// back, the move falls back to a straight line from the previous
								// point.
								CydeDor.DPoint2D center = cc.GetTargetPoint2D(lastRelevant, cutterCompensation, isRapid);
								if(center == null)
								{
									matches.Add(new KeyValuePair<CydeDor.DSegment2D, double?>(new CydeDor.DLine3D(lastPosition, lastRelevant), feedRate));
								}
								else
								{
									// The arc is built in 2D from the previous point to the
									// target, at the target's Z, passing false here and true for
									// codes "12" and "13".
									matches.Add(new KeyValuePair<CydeDor.DSegment2D, double?>(new CydeDor.DArc3D(center, lastPosition.ToDPoint2D(), lastRelevant.ToDPoint2D(),
										false, lastRelevant.Z), feedRate));
								}
								break;
							}
						case "12":
						case "13":
							{
								CydeDor.DPoint2D center = cc.GetTargetPoint2D(lastRelevant, cutterCompensation, isRapid);
								if(center == null)
								{
									matches.Add(new KeyValuePair<CydeDor.DSegment2D, double?>(new CydeDor.DLine3D(lastPosition, lastRelevant), feedRate));
								}
								else
								{
									matches.Add(new KeyValuePair<CydeDor.DSegment2D, double?>(new CydeDor.DArc3D(center, lastPosition.ToDPoint2D(), lastRelevant.ToDPoint2D(),
										true, lastRelevant.Z), feedRate));
								}
								break;
							}
						// These flag changes still move lastPosition below, because every G
						// command's target becomes the next start point.
						case "0.1":
							isRapid = true;
							break;
						case "1.1":
							isRapid = false;
							break;
						case "4.1":
							cutterCompensation = false;
							break;
						case "4.2":
							cutterCompensation = true;
							break;
					}

					// Every G code, including those that add no segment, updates the chain
					// position.
					lastPosition = lastRelevant;
				}
			}
			
			finalPosition = lastPosition;

			return matches;
		}
		
		/// <summary>
		/// Returns null when preSettings has no T general code, when its number is not an integer,
		/// or when the tool changer has no entry for it. Only the first T code in preSettings
		/// counts. Otherwise it builds a tool from the changer's defaults. It then overwrites
		/// properties, named by each tool parameter, from commands in preSettings and toolPath, and
		/// finally sets the max Z feed rate and the XY and Z feed rates.
		/// </summary>
		public object GetTool()
		{
			CNCCommand t = null;
			foreach(CNCCommand cc in preSettings)
			{
				if(cc.CommandType != CNCCommandTypeEnum.GeneralCode)
					continue;

				if(cc.CodeLetter == "T")
				{
					t = cc;
					break;
				}
			}

			if(t == null)
				return null;

			int toolNumber;
			if(!int.TryParse(t.PrimaryCodeNumber, out toolNumber))
				return null;

			IDictionary<int, SettingsData.Toolpathing.ToolChangerType> toolChanger = SettingsData.Toolpathing.ToolChangerType.GetToolChanger();
			if(toolChanger.ContainsKey(toolNumber) == false)
				return null;

			SettingsData.Toolpathing.ToolDefaults defaults = toolChanger[toolNumber].ToolDefaults;
			object retval = SettingsData.Toolpathing.ToolTypeBuilder.GenerateTool(defaults, false);

			// Works on a merged copy of both lists, so the removals below leave the fields
			// untouched.
			List<CNCCommand> settings = new List<CNCCommand>(preSettings);
			settings.AddRange(this.toolPath);

			// Walks from the end so RemoveAt does not shift entries not yet visited; only M codes
			// and general codes other than T remain.
			for(int i = settings.Count - 1; i >= 0; i--)
			{
				switch(settings[i].CommandType)
				{
					case CNCCommandTypeEnum.MCode:
						break;
					case CNCCommandTypeEnum.GeneralCode:
						if(settings[i].CodeLetter == "T")
							settings.RemoveAt(i);
						break;
					case CNCCommandTypeEnum.FCode:
						settings.RemoveAt(i);
						break;
					default:
						settings.RemoveAt(i);
						break;
				}
				
			}

			foreach(SettingsData.Toolpathing.ToolParameter tp in defaults.Parameters)
			{
				// Parameters with no code, an empty code or "NA" are left at their default.
				if(tp.Code == null || tp.Code == string.Empty || tp.Code == "NA") continue;
				// M-Codes
				if(tp.Code.Trim() == "M")
				{
					// Searching from the end makes the last M "33" command win; if its first
					// parameter is missing or is not a string, the search stops without setting
					// anything.
					for(int i = settings.Count - 1; i >= 0; i--)
					{
						CNCCommand cmd = settings[i];
						if(cmd.CommandType != CNCCommandTypeEnum.MCode)
							continue;

						if(cmd.PrimaryCodeNumber != "33")
							continue;

						string parameter = (cmd.Parameters.Count > 0 ? cmd.Parameters[0] : null) as string;
						if(parameter == null)
							break;

						System.Reflection.PropertyInfo pi = retval.GetType().GetProperty(tp.Name);
						pi.SetValue(retval, parameter, null);
						break;
					}
				}
				else // G-Codes
				{
					// Only the last general code with the matching letter is examined. The break
					// after the switch ends the search even when that command's value fails to
					// parse, so an earlier command with a usable value is not used.
					for(int i = settings.Count - 1; i >= 0; i--)
					{
						CNCCommand cmd = settings[i];
						if(cmd.CommandType != CNCCommandTypeEnum.GeneralCode)
							continue;

						if(cmd.CodeLetter != tp.Code.Trim())
							continue;

						switch(tp.ParameterType)
						{
							case SettingsData.Toolpathing.ParameterTypes.String:
								if(cmd.Parameters.Count > 0 && cmd.Parameters[0] is string)
								{
									System.Reflection.PropertyInfo pi = retval.GetType().GetProperty(tp.Name);
									pi.SetValue(retval, cmd.Parameters[0], null);
								}
								break;
							case SettingsData.Toolpathing.ParameterTypes.Integer:
								int iTemp;
								if(cmd.PrimaryCodeNumber != null && int.TryParse(cmd.PrimaryCodeNumber, out iTemp))
								{
									System.Reflection.PropertyInfo pi = retval.GetType().GetProperty(tp.Name);
									pi.SetValue(retval, iTemp, null);
								}
								break;
							case SettingsData.Toolpathing.ParameterTypes.Double:
								double dTemp;
								if(cmd.PrimaryCodeNumber != null && double.TryParse(cmd.PrimaryCodeNumber, out dTemp))
								{
									System.Reflection.PropertyInfo pi = retval.GetType().GetProperty(tp.Name);
									pi.SetValue(retval, dTemp, null);
								}
								break;
							case SettingsData.Toolpathing.ParameterTypes.Boolean:
								if(cmd.Parameters.Count > 0 && cmd.Parameters[0] is string)
								{
									bool bTemp;
									// bool.TryParse accepts "true" or "false" in any case; any
									// other text leaves the property unchanged.
									if(bool.TryParse((string) cmd.Parameters[0], out bTemp))
									{
										System.Reflection.PropertyInfo pi = retval.GetType().GetProperty(tp.Name);
										pi.SetValue(retval, bTemp, null);
									}
								}
								break;
						}
						break;
					}
				}
			}

			{
				// Skipped when the generated tool has no such property.
				System.Reflection.PropertyInfo zFeed = retval.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.MaxZFeedRate.Name);
				if(zFeed != null)
				{
					double? fRate = null;
					CNCCommand lastF = null;
					foreach(CNCCommand cmd in preSettings)
					{
						if(cmd.CommandType == CNCCommandTypeEnum.FCode)
							lastF = cmd;
					}
					// G wins over F
					foreach(CNCCommand cmd in toolPath)
					{
						if(cmd.CommandType == CNCCommandTypeEnum.FCode)
							lastF = cmd;

						if(cmd.CommandType == CNCCommandTypeEnum.GCode)
						{
							// The rate comes from the first toolPath G "40", or G "41" with Z but
							// no X or Y. The command's own feed rate is preferred, else the most
							// recent F before it in preSettings or toolPath; e.g. F "50" then G
							// "40" without a rate gives 50. If neither yields a number, the scan
							// moves on to the next match.
							if(cmd.PrimaryCodeNumber == "40"
								|| (cmd.PrimaryCodeNumber == "41" && cmd.X == null && cmd.Y == null && cmd.Z != null))
							{
								if(cmd.FeedRate != null)
								{
									fRate = cmd.FeedRate;
									break;
								}
								else if(lastF != null && lastF.PrimaryCodeNumber != null)
								{
									double temp;
									if(double.TryParse(lastF.PrimaryCodeNumber, out temp))
									{
										fRate = temp;
										break;
									}
								}
							}
						}
					}

					if(fRate != null)
						zFeed.SetValue(retval, fRate.Value, null);
				}
			}


			{
				// Fills whichever of the XY and Z feed-rate properties the tool has, using the
				// first segment of each kind that carries a rate.
				System.Reflection.PropertyInfo xy = retval.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.XYFeedRate.Name);
				System.Reflection.PropertyInfo z = retval.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.ZFeedRate.Name);
				if(xy != null || z != null)
				{
					double? fRate = null;
					double? zRate = null;

					CydeDor.DPoint3D fp;
					IList<KeyValuePair<CydeDor.DSegment2D, double?>> withFeedRates = getSegmentsWithFeedRate(out fp);

					foreach(KeyValuePair<CydeDor.DSegment2D, double?> pair in withFeedRates)
					{
						if(pair.Value != null)
						{
							// A segment counts as a Z move when its Z change exceeds its 2D
							// length: a line from (0,0,0) to (1,0,-5) has a change of 5 against a
							// length of 1, so its rate goes to Z.
							if(Math.Abs(pair.Key.Z2 - pair.Key.Z1) > CydeDor.Methods.Length2D(pair.Key))
							{
								if(zRate == null)
								{
									zRate = pair.Value;
									// The scan stops once both rates are found, or once the one
									// rate the tool has a property for is found.
									if(fRate != null)
										break;
									else if(xy == null)
										break;
								}
							}
							else
							{
								if(fRate == null)
								{
									fRate = pair.Value;
									if(zRate != null || z == null)
										break;
								}
							}
						}
					}

					if(xy != null && fRate != null)
						xy.SetValue(retval, fRate.Value, null);
					if(z != null && zRate != null)
						z.SetValue(retval, zRate.Value, null);
				}
			}

			return retval;
		}

		/// <summary>
		/// Returns null when there are no segments, but finalPosition is still set so the caller's
		/// chaining continues. GetTool runs getSegmentsWithFeedRate a second time to get its feed
		/// rates.
		/// </summary>
		public ArtDataSet.OpenContour GetEntity(out CydeDor.DPoint3D finalPosition)
		{
			IList<CydeDor.DSegment2D> m_Segments = GetSegments(out finalPosition);

			if(m_Segments.Count == 0)
				return null;

			//
			// Get Tool
			//
			object tool = GetTool();

			ArtDataSet.OpenContour retval = new ArtDataSet.OpenContour(m_Segments);
			// Without a tool the contour carries only geometry. With one, a linear tool path over
			// the same segments is attached with a fixed strategy: centre-line engraving of the
			// open contour on its pathline, with no lead-in, lead-out, cleanup pass, bridges or
			// pre-piercing, and marked as reconstructed.
			if(tool != null)
			{
				ArtDataSet.LinearToolPath temp = new ArtDataSet.LinearToolPath(m_Segments);
				temp.Strategy = new SettingsData.Toolpathing.ToolpathingStrategy();
				// The tool's number property is unboxed to int, so it must hold an int.
				temp.Strategy.MainToolChangerNumber = (int) tool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.ToolNumber.Name).GetValue(tool, null);
				temp.Strategy.MainTool = tool;
				temp.Strategy.AutoPlaceBridges = false;
				temp.Strategy.CentreLineEngraving = true;
				temp.Strategy.CleanupPassParameters = new SettingsData.Toolpathing.CleanupPassParameters();
				temp.Strategy.CleanupPassParameters.HasCleanupPass = false;
				temp.Strategy.DrillPointToolPathing = false;
				temp.Strategy.HasInlay = false;
				temp.Strategy.HasPrePiercing = false;
				temp.Strategy.Leadin = new SettingsData.Toolpathing.LeadinParameters();
				temp.Strategy.Leadin.Type = SettingsData.Toolpathing.LeadinType.None;
				temp.Strategy.Leadout = new SettingsData.Toolpathing.LeadoutParameters();
				temp.Strategy.Leadout.Type = SettingsData.Toolpathing.LeadinType.None;
				temp.Strategy.OpenContourOffset = SettingsData.Toolpathing.ToolpathOffset.Pathline;
				temp.Strategy.TextToolPathing = false;
				temp.Strategy.ThreadMilling = false;
				temp.Strategy.ToolpathOpenContours = true;
				temp.Strategy.IsReconstructed = true;
				retval.AddRawLinearToolPath(temp);
			}

			return retval;
		}

		#endregion

	}

}
