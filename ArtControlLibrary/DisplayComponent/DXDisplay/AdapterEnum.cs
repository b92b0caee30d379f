/*
 * Groups one Direct3D adapter's ordinal, information and description with lists of its display
 * modes and device entries.
 */
using System.Collections.Generic;
using Microsoft.DirectX.Direct3D;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public class AdapterEnum
    {
        public uint AdapterOrdinal;
        public AdapterInformation AdapterInformation;
        public List<DisplayMode> DisplayModeList;
        public List<DeviceEnum> DeviceEnumList;
        public string Description;

        public AdapterEnum()
        {
            // Both lists start empty, never null, so callers can add to them directly.
            DisplayModeList = new List<DisplayMode>();
            DeviceEnumList = new List<DeviceEnum>();
        }

    }
}
