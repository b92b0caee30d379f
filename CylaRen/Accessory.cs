/*
 * Holds one numbered accessory's name, mode, enabled flag and an AccessoryModes value for each job
 * event, from job start through loading, rapids, plunge, shapes and lifts to job end and emergency
 * stop.
 */
using System;

namespace CylaRen;

[Serializable]
public class Accessory : INumber {
	public string Name { get; set; }
	public int Number { get; set; }
	public AccessoryMode Mode { get; set; }
	public bool Enabled { get; set; }
	public AccessoryModes StartJob { get; set; }
	public AccessoryModes BeforeLoad { get; set; }
	public AccessoryModes AfterLoad { get; set; }
	public AccessoryModes StartRapid { get; set; }
	public AccessoryModes EndRapid { get; set; }
	public AccessoryModes BottomOfPlunge { get; set; }
	public AccessoryModes StartShape { get; set; }
	public AccessoryModes EndShape { get; set; }
	public AccessoryModes BeforeLift { get; set; }
	public AccessoryModes AfterLift { get; set; }
	public AccessoryModes EndJob { get; set; }
	public AccessoryModes EStopTriggered { get; set; }
	/// <summary>
	/// Number comes first, so Number 3 with Name "Air" gives "3: Air".
	/// </summary>
	public override string ToString() => $"{Number}: {Name}";
}
