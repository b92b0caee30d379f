/*
 * Abstract Checksum base that keeps the glyph factory handed to its constructor and exposes it,
 * typed as T, through Factory.
 */
namespace CaldaRen.Barcode
{

    public abstract class FactoryChecksum<T> : Checksum
        where T : GlyphFactory
    {

        private T factory_;

        protected FactoryChecksum(T factory)
        {
            this.factory_ = factory;
        }

        public T Factory
        {
            get
            {
                return this.factory_;
            }
        }
    }
}
