using System;

namespace ArtManagedLibrary.OldDXF
{
    /// <summary>
    /// Section names and codes that frame the entities of a written DXF file, missing from the tree
    /// and written from the calls in DXFParserManaged.WriteToDXF.
    /// </summary>
    [System.CLSCompliant(false)]
    public class DXFParser
    {
        public static string _SECTION = "SECTION";
        public static string _SECTIONCODE = "2";
        public static string _ENTITIES = "ENTITIES";
        public static string _EOF = "EOF";
    }
}
