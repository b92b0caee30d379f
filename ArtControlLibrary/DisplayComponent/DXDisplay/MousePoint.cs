namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Aqui subscreve o valor do Point que é retornado pela mexida de mouse no Display,
    /// pois a forma normal do point trabalhar a cordenada X e Y não seria compativel com
    /// a que esta na EditorForm
    /// </summary>
    public struct MousePoint
    {
        /// <summary>
        /// Cria uma nova estrutura do tipo MousePoint 
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        public MousePoint(float X, float Y)
        {
            // Both fields are public and writable. As a struct, each assignment copies the pair,
            // so changing a copy leaves the original untouched.
            screenX = X;
            screenY = Y;
        }
        /// <summary>
        /// Cordenada X do Mouse Event
        /// </summary>
        public float screenX; // posição X da Cordenada X do Point

        /// <summary>
        /// Cordenada Y do Mouse Event
        /// </summary>
        public float screenY; // posição Y da Cordenada Y do Point
    }

}
