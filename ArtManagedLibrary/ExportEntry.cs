/*
 * Holds one export item's name, alias, export mode, enabled flag and tag. After construction, only
 * the enabled flag can change, through SetEnabled.
 */
using ArtManagedLibrary;

internal sealed class ExportEntry
{
	private string name;

	private string alias;

	private ExportModeEnum exportMode;

	private bool isEnabled;

	/// <summary>
	/// An opaque object passed through unchanged; this class never reads it.
	/// </summary>
	private object tag;

	public ExportEntry(string name, string alias, ExportModeEnum exportMode, bool isEnabled, object tag)
	{
		this.name = name;
		this.exportMode = exportMode;
		this.isEnabled = isEnabled;
		this.alias = alias;
		this.tag = tag;
	}

	public string Name()
	{
		return this.name;
	}

	public string Alias()
	{
		return this.alias;
	}

	public ExportModeEnum ExportMode()
	{
		return this.exportMode;
	}

	public bool IsEnabled()
	{
		return this.isEnabled;
	}

	public void SetEnabled(bool enabled)
	{
		this.isEnabled = enabled;
	}

	public object Tag()
	{
		return this.tag;
	}
}
