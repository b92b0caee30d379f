/*
 * Interface for objects with a settable integer Number under a tab-prefixed display name.
 */
using System.ComponentModel;

namespace CylaRen
{
    public interface INumber
    {
        [DisplayName("\tNumber")]
        int Number { get; set; }
    }
}
