/*
 * Two serializable enumerations naming who owns an accessory button and how it behaves.
 */
using CydeDor;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

#pragma warning disable 1591

namespace CylaRen
{
    [Serializable()]
    public enum AccessoryButtonOwner
    {
        AccessoryTab,
    }

    [Serializable()]
    public enum AccessoryButtonType
    {
        /// <summary>
        /// Toggle starts at 1, so a zero default matches no member.
        /// </summary>
        Toggle = 1,
        Momentary,
        Disabled = 3
    }
}
