/*
 * Declares one method that returns an object's DXF text; the interface is marked not
 * CLS-compliant.
 */
using System;

namespace ArtManagedLibrary.OldDXF
{
	[CLSCompliant(false)]
	public interface DXFOutputType
	{
		string getDXF();
	}
}
