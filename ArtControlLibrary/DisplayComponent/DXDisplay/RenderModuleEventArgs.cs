using System;
using System.Collections.Generic;
using ArtControlLibrary.Components.States;
using ArtDataSet;
using Microsoft.DirectX.Direct3D;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Objeto que contém as informações usadas para realizar o desenho de um quadro.
    /// </summary>
    public class RenderModuleEventArgs : EventArgs
    {
        private Device m_device;
        private ICollection<Layer> m_layers;

        /// <summary>
        /// Cria uma nova instância do objeto <see cref="RenderModuleEventArgs"/>
        /// </summary>
        /// <param name="device">Dispostivo D3D usado para renderizar o mundo.</param>
        /// <param name="drawingLayers">Layers de desenho.</param>
        public RenderModuleEventArgs(Device device, ICollection<Layer> drawingLayers)
        {
            // The device is checked before any field is set, so a null device throws
            // NullReferenceException with ExceptionMessage.NullDevice. drawingLayers is not
            // checked, may be null, and is held by reference.
            if (device == null)
                throw new NullReferenceException(ExceptionMessage.NullDevice);

            m_device = device;
            m_layers = drawingLayers;
        }

        /// <summary>
        /// O dispositivo do objeto Direct3D.
        /// </summary>
        public Device Device
        {
            get { return m_device; }
        }

        /// <summary>
        /// As Layers da imagem.
        /// </summary>
        public ICollection<Layer> DrawingLayers
        {
            get { return m_layers; }
        }
    }
}
