/*
 * Homing trigger options, each carrying a StringValue attribute with display text; two of them
 * also add a C channel.
 */
#pragma warning disable 1591

namespace CylaRen
{
    public enum HomingActiveState
    {
        [StringValue("Off when triggered")]
        OffWhenTriggered,
        [StringValue("On when triggered")]
        OnWhenTriggered,
        [StringValue("Off + C Channel")]
        OffPlusCChannel,
        [StringValue("On + C Channel")]
        OnPlusCChannel,
    }
}
