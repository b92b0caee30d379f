using System;
using System.Collections.Generic;
using ArtControlLibrary.Components.States;
using ArtDataSet;
using Microsoft.DirectX.Direct3D;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Objeto que contém as informações usadas para realizar atualizações no request artístico do layer.
    /// </summary>
    public class RefreshModuleEventArgs : EventArgs
    {
        private Device m_device;
        private ICollection<Layer> m_layers;

        /// <summary>
        /// Cria uma nova instância do objeto <see cref="RefreshModuleEventArgs"/>
        /// </summary>
        /// <param name="device">Dispostivo D3D usado para renderizar o mundo.</param>
        /// <param name="drawingLayers">Layers de desenho.</param>
        public RefreshModuleEventArgs(Device device, ICollection<Layer> drawingLayers)
        {
            m_layers = drawingLayers;

            // Layers are stored before this check and may be null. A null device throws
            // NullReferenceException carrying ExceptionMessage.NullDevice. The layer collection is
            // kept by reference, so later changes show through DrawingLayers.
            if (device == null)

                throw new NullReferenceException(ExceptionMessage.NullDevice);

            m_device = device;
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
