/*
 * Declares the delegate type for callbacks that receive one DirectInput BufferedData item.
 */
using System.Windows.Forms;

using ArtMessageBox;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using ArtCollections;

namespace ArtControlLibrary.DisplayComponent.DXKeyboard
{
    public delegate void KeyProcessorEvent(BufferedData key);
}
