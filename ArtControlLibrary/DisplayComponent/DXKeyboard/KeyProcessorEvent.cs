/*
 * Callback type that receives one buffered DirectInput keyboard entry to process.
 */
using Microsoft.DirectX.DirectInput;

namespace ArtControlLibrary.DisplayComponent.DXKeyboard
{
    public delegate void KeyProcessorEvent(BufferedData key);
}
