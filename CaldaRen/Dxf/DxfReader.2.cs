/*
 * Reads an ASCII DXF text file and sorts what it finds into header variables, table entries, block
 * definitions and drawing entities, each built as a DxfEntity. Parallel static arrays, which the
 * static constructor turns into lookup maps, say for each entity type which numeric codes it
 * knows, under which key a value is stored and which type it is parsed to. ParseDxfInput loops
 * over ProcessSections, which reads one section opener and hands the section's contents to
 * ProcessEntities; that calls ParseEntity once per entity and files each result into the instance
 * lists and block maps. Malformed input is signalled with InvalidDataException, which
 * ProcessSections catches, and progress can be reported through an optional BackgroundWorker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using CaldaRen.DelegateTypes;

namespace CaldaRen.Dxf
{
    /// <summary>
    /// Represents a reader for parsing AutoCAD DXF files into DxfEntities.
    /// </summary>
    public sealed class DxfReader : IDisposable
    {
        /// <summary>
        /// Entity type names. Each one is the key for the row at the same index in
        /// ATTRIBUTES_NUMBERS, ATTRIBUTE_TYPES and ATTRIBUTE_NAMES. The static constructor walks
        /// all four arrays in step, so they must keep the same length (22 rows here), and a new
        /// type must be added at the same position in every array. ParseEntity matches these keys
        /// against the token text exactly, with no case folding, so "MTEXT" matches only that
        /// spelling.
        /// </summary>
        private static readonly string[] SECTION_TYPES =
            {
                ResourceStringDecoder.DecodeString(-17846542),
                ResourceStringDecoder.DecodeString(-17846535),
                ResourceStringDecoder.DecodeString(-17846582),
                "MTEXT",
                ResourceStringDecoder.DecodeString(-17846564),
                ResourceStringDecoder.DecodeString(-17846616),
                ResourceStringDecoder.DecodeString(-17846597),
                ResourceStringDecoder.DecodeString(-17846649),
                ResourceStringDecoder.DecodeString(-17846637),
                ResourceStringDecoder.DecodeString(-17846626),
                ResourceStringDecoder.DecodeString(-17846422),
                ResourceStringDecoder.DecodeString(-17846409),
                ResourceStringDecoder.DecodeString(-17846464),
                ResourceStringDecoder.DecodeString(-17846447),
                ResourceStringDecoder.DecodeString(-17846493),
                ResourceStringDecoder.DecodeString(-17846481),
                ResourceStringDecoder.DecodeString(-17846469),
                ResourceStringDecoder.DecodeString(-17846524),
                ResourceStringDecoder.DecodeString(-17846501),
                ResourceStringDecoder.DecodeString(-17846293),
                ResourceStringDecoder.DecodeString(-17846284),
                DxfStringCodes.L_BLOCK
            };

        /// <summary>
        /// Codes recognised for each entity type, where row i belongs to SECTION_TYPES[i] and
        /// position j pairs with position j in the matching rows of ATTRIBUTE_TYPES and
        /// ATTRIBUTE_NAMES. For example, in row 3 (the "MTEXT" row) code 3 sits at position 8,
        /// which pairs with typeof(string) and DxfStringCodes.L_TEXT. A code may appear only once
        /// per row, because Dictionary.Add throws on a repeat during type initialisation. The empty
        /// row at index 11 gives its type an empty map, so every non-header code of that type is
        /// stored as unknown.
        /// </summary>
        private static readonly int[][]
            ATTRIBUTES_NUMBERS =
                {
                    new int[]
                        {
                            10, 20, 30, 11, 21, 31
                        },
                    new int[]
                        {
                            10, 20, 30, 40
                        },
                    new int[]
                        {
                            10, 20, 30, 40, 50, 51
                        },
                    new int[]
                        {
                            10, 20, 30, 11, 21, 31, 40, 1,
                            3, 7, 41, 50, 71, 72, 73, 44
                        },
                    new int[]
                        {
                            10, 20, 30, 50
                        },
                    new int[]
                        {
                            10, 20, 30, 71, 72, 73,
                            74, 40, 41, 75, 70, 66
                        },
                    new int[]
                        {
                            2, 10, 20, 30, 40, 41, 50, 51
                        },
                    new int[]
                        {
                            10, 11, 12, 13, 20, 21,
                            22, 23, 30, 31, 32, 33
                        },
                    new int[]
                        {
                            10, 20, 30, 11, 21, 31, 40, 1,
                            7, 41, 50, 51, 71, 72, 73
                        },
                    new int[]
                        {
                            10, 11, 12, 13, 20, 21,
                            22, 23, 30, 31, 32, 33
                        },
                    new int[]
                        {
                            10, 20, 30, 42, 50, 40, 41, 70
                        },
                    new int[]
                        { },
                    new int[]
                        {
                            70
                        },
                    new int[]
                        {
                            10, 20, 30, 11, 21, 31, 40, 41, 42
                        },
                    new int[]
                        {
                            2, 3, 4, 40, 41, 42, 50, 70, 71
                        },
                    new int[]
                        {
                            2, 70
                        },
                    new int[]
                        {
                            70, 71, 72, 73, 74, 42, 43,
                            44, 12, 22, 32, 13, 23, 33
                        },
                    new int[]
                        {
                            70
                        },
                    new int[]
                        {
                            70
                        },
                    new int[]
                        {
                            66, 2, 10, 20, 30, 41, 42, 43, 50
                        },
                    new int[]
                        {
                            10, 20, 30, 40, 1, 2, 70
                        },
                    new int[]
                        {
                            2, 70, 10, 20, 30, 3, 1
                        }
                };

        /// <summary>
        /// Target value type for each code in ATTRIBUTES_NUMBERS, in the same shape. string values
        /// are stored exactly as read. double and int values are converted by ParseEntity through
        /// the type's static Parse(string, IFormatProvider), so a type listed here must have that
        /// overload; otherwise ParseEntity raises InvalidDataException when it meets the code.
        /// </summary>
        private static readonly Type[][] ATTRIBUTE_TYPES =
            {
                new Type[]
                    {
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double)
                    },
                new Type[]
                    {
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double)
                    },
                new Type[]
                    {
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double)
                    },
                new Type[]
                    {
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(string),
                        typeof(string),
                        typeof(string),
                        typeof(double),
                        typeof(double),
                        typeof(int),
                        typeof(int),
                        typeof(int),
                        typeof(double)
                    },
                new Type[]
                    {
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double)
                    },
                new Type[]
                    {
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(int),
                        typeof(int),
                        typeof(int)
                    },
                new Type[]
                    {
                        typeof(string),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double)
                    },
                new Type[]
                    {
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double)
                    },
                new Type[]
                    {
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(string),
                        typeof(string),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(int),
                        typeof(int),
                        typeof(int)
                    },
                new Type[]
                    {
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double)
                    },
                new Type[]
                    {
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(int)
                    },
                new Type[0],
                new Type[]
                    {
                        typeof(int)
                    },
                new Type[]
                    {
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double)
                    },
                new Type[]
                    {
                        typeof(string),
                        typeof(string),
                        typeof(string),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(int),
                        typeof(int)
                    },
                new Type[]
                    {
                        typeof(string),
                        typeof(int)
                    },
                new Type[]
                    {
                        typeof(int),
                        typeof(int),
                        typeof(int),
                        typeof(int),
                        typeof(int),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double)
                    },
                new Type[]
                    {
                        typeof(int)
                    },
                new Type[]
                    {
                        typeof(int)
                    },
                new Type[]
                    {
                        typeof(int),
                        typeof(string),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double)
                    },
                new Type[]
                    {
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(string),
                        typeof(string),
                        typeof(int)
                    },
                new Type[]
                    {
                        typeof(string),
                        typeof(int),
                        typeof(double),
                        typeof(double),
                        typeof(double),
                        typeof(string),
                        typeof(string)
                    }
            };

        /// <summary>
        /// Key under which each code's value is stored in a DxfEntity, again in the same shape as
        /// ATTRIBUTES_NUMBERS. Lookups elsewhere depend on specific positions.
        /// DxfStringCodes.TXTSTYLENAME is code 2 in row 14, which GetStyleTable reads.
        /// DxfStringCodes.L_LAYERNAME is code 2 in row 15, which GetLayerTable reads.
        /// DxfStringCodes.BLOCKNAME is code 2 in row 21, the L_BLOCK row, which the block handling
        /// in ParseEntity reads. Moving any of these breaks those methods.
        /// </summary>
        private static readonly string[][] ATTRIBUTE_NAMES =
            {
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17846323),
                        ResourceStringDecoder.DecodeString(-17846310),
                        ResourceStringDecoder.DecodeString(-17846365),
                        ResourceStringDecoder.DecodeString(-17846360),
                        ResourceStringDecoder.DecodeString(-17846351),
                        ResourceStringDecoder.DecodeString(-17846338)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17846393),
                        ResourceStringDecoder.DecodeString(-17846383),
                        ResourceStringDecoder.DecodeString(-17847197),
                        ResourceStringDecoder.DecodeString(-17847187)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17846393),
                        ResourceStringDecoder.DecodeString(-17846383),
                        ResourceStringDecoder.DecodeString(-17847197),
                        ResourceStringDecoder.DecodeString(-17847187),
                        ResourceStringDecoder.DecodeString(-17847170),
                        ResourceStringDecoder.DecodeString(-17847210)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17847256),
                        ResourceStringDecoder.DecodeString(-17847248),
                        ResourceStringDecoder.DecodeString(-17847240),
                        ResourceStringDecoder.DecodeString(-17847296),
                        ResourceStringDecoder.DecodeString(-17847270),
                        ResourceStringDecoder.DecodeString(-17847060),
                        ResourceStringDecoder.DecodeString(-17847098),
                        ResourceStringDecoder.DecodeString(-17847085),
                        DxfStringCodes.L_TEXT,
                        ResourceStringDecoder.DecodeString(-17847117),
                        ResourceStringDecoder.DecodeString(-17847161),
                        ResourceStringDecoder.DecodeString(-17846943),
                        ResourceStringDecoder.DecodeString(-17846917),
                        ResourceStringDecoder.DecodeString(-17846963),
                        ResourceStringDecoder.DecodeString(-17847004),
                        ResourceStringDecoder.DecodeString(-17846977)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17847256),
                        ResourceStringDecoder.DecodeString(-17847248),
                        ResourceStringDecoder.DecodeString(-17847240),
                        ResourceStringDecoder.DecodeString(-17847017)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17847256),
                        ResourceStringDecoder.DecodeString(-17847248),
                        ResourceStringDecoder.DecodeString(-17847240),
                        ResourceStringDecoder.DecodeString(-17846801),
                        ResourceStringDecoder.DecodeString(-17846788),
                        ResourceStringDecoder.DecodeString(-17846835),
                        ResourceStringDecoder.DecodeString(-17846820),
                        ResourceStringDecoder.DecodeString(-17846865),
                        ResourceStringDecoder.DecodeString(-17846905),
                        ResourceStringDecoder.DecodeString(-17846887),
                        ResourceStringDecoder.DecodeString(-17849751),
                        ResourceStringDecoder.DecodeString(-17849740)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17849784),
                        ResourceStringDecoder.DecodeString(-17847256),
                        ResourceStringDecoder.DecodeString(-17847248),
                        ResourceStringDecoder.DecodeString(-17847240),
                        ResourceStringDecoder.DecodeString(-17849769),
                        ResourceStringDecoder.DecodeString(-17849822),
                        ResourceStringDecoder.DecodeString(-17846943),
                        ResourceStringDecoder.DecodeString(-17849801)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17846323),
                        ResourceStringDecoder.DecodeString(-17846360),
                        ResourceStringDecoder.DecodeString(-17849846),
                        ResourceStringDecoder.DecodeString(-17849837),
                        ResourceStringDecoder.DecodeString(-17846310),
                        ResourceStringDecoder.DecodeString(-17846351),
                        ResourceStringDecoder.DecodeString(-17849832),
                        ResourceStringDecoder.DecodeString(-17849631),
                        ResourceStringDecoder.DecodeString(-17846365),
                        ResourceStringDecoder.DecodeString(-17846338),
                        ResourceStringDecoder.DecodeString(-17849618),
                        ResourceStringDecoder.DecodeString(-17849609)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17847256),
                        ResourceStringDecoder.DecodeString(-17847248),
                        ResourceStringDecoder.DecodeString(-17847240),
                        ResourceStringDecoder.DecodeString(-17847296),
                        ResourceStringDecoder.DecodeString(-17847270),
                        ResourceStringDecoder.DecodeString(-17847060),
                        ResourceStringDecoder.DecodeString(-17847098),
                        ResourceStringDecoder.DecodeString(-17847085),
                        ResourceStringDecoder.DecodeString(-17847117),
                        ResourceStringDecoder.DecodeString(-17849822),
                        ResourceStringDecoder.DecodeString(-17846943),
                        ResourceStringDecoder.DecodeString(-17849801),
                        ResourceStringDecoder.DecodeString(-17849604),
                        ResourceStringDecoder.DecodeString(-17849638),
                        ResourceStringDecoder.DecodeString(-17849676)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17846323),
                        ResourceStringDecoder.DecodeString(-17846360),
                        ResourceStringDecoder.DecodeString(-17849846),
                        ResourceStringDecoder.DecodeString(-17849837),
                        ResourceStringDecoder.DecodeString(-17846310),
                        ResourceStringDecoder.DecodeString(-17846351),
                        ResourceStringDecoder.DecodeString(-17849832),
                        ResourceStringDecoder.DecodeString(-17849631),
                        ResourceStringDecoder.DecodeString(-17846365),
                        ResourceStringDecoder.DecodeString(-17846338),
                        ResourceStringDecoder.DecodeString(-17849618),
                        ResourceStringDecoder.DecodeString(-17849609)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17847256),
                        ResourceStringDecoder.DecodeString(-17847248),
                        ResourceStringDecoder.DecodeString(-17847240),
                        ResourceStringDecoder.DecodeString(-17849712),
                        ResourceStringDecoder.DecodeString(-17849700),
                        ResourceStringDecoder.DecodeString(-17849485),
                        ResourceStringDecoder.DecodeString(-17849536),
                        ResourceStringDecoder.DecodeString(-17849751)
                    },
                new string[0],
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17849751)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17846393),
                        ResourceStringDecoder.DecodeString(-17846383),
                        ResourceStringDecoder.DecodeString(-17847197),
                        ResourceStringDecoder.DecodeString(-17849517),
                        ResourceStringDecoder.DecodeString(-17849568),
                        ResourceStringDecoder.DecodeString(-17849551),
                        ResourceStringDecoder.DecodeString(-17849594),
                        ResourceStringDecoder.DecodeString(-17849578),
                        ResourceStringDecoder.DecodeString(-17849365)
                    },
                new string[]
                    {
                        DxfStringCodes.TXTSTYLENAME,
                        ResourceStringDecoder.DecodeString(-17849394),
                        ResourceStringDecoder.DecodeString(-17849436),
                        ResourceStringDecoder.DecodeString(-17849410),
                        ResourceStringDecoder.DecodeString(-17849456),
                        ResourceStringDecoder.DecodeString(-17850266),
                        ResourceStringDecoder.DecodeString(-17849801),
                        ResourceStringDecoder.DecodeString(-17850245),
                        ResourceStringDecoder.DecodeString(-17849604)
                    },
                new string[]
                    {
                        DxfStringCodes.L_LAYERNAME,
                        ResourceStringDecoder.DecodeString(-17850245)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17850336),
                        ResourceStringDecoder.DecodeString(-17850314),
                        ResourceStringDecoder.DecodeString(-17850356),
                        ResourceStringDecoder.DecodeString(-17850138),
                        ResourceStringDecoder.DecodeString(-17850175),
                        ResourceStringDecoder.DecodeString(-17850148),
                        ResourceStringDecoder.DecodeString(-17850191),
                        ResourceStringDecoder.DecodeString(-17850221),
                        ResourceStringDecoder.DecodeString(-17850009),
                        ResourceStringDecoder.DecodeString(-17849991),
                        ResourceStringDecoder.DecodeString(-17850029),
                        ResourceStringDecoder.DecodeString(-17850075),
                        ResourceStringDecoder.DecodeString(-17850055),
                        ResourceStringDecoder.DecodeString(-17850099)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17849887)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17849887)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17849868),
                        DxfStringCodes.BLOCKNAME,
                        ResourceStringDecoder.DecodeString(-17847256),
                        ResourceStringDecoder.DecodeString(-17847248),
                        ResourceStringDecoder.DecodeString(-17847240),
                        ResourceStringDecoder.DecodeString(-17849941),
                        ResourceStringDecoder.DecodeString(-17849922),
                        ResourceStringDecoder.DecodeString(-17849971),
                        ResourceStringDecoder.DecodeString(-17848736)
                    },
                new string[]
                    {
                        ResourceStringDecoder.DecodeString(-17847256),
                        ResourceStringDecoder.DecodeString(-17847248),
                        ResourceStringDecoder.DecodeString(-17847240),
                        ResourceStringDecoder.DecodeString(-17848716),
                        ResourceStringDecoder.DecodeString(-17848763),
                        ResourceStringDecoder.DecodeString(-17848744),
                        ResourceStringDecoder.DecodeString(-17848785)
                    },
                new string[]
                    {
                        DxfStringCodes.BLOCKNAME,
                        ResourceStringDecoder.DecodeString(-17848829),
                        ResourceStringDecoder.DecodeString(-17847256),
                        ResourceStringDecoder.DecodeString(-17847248),
                        ResourceStringDecoder.DecodeString(-17847240),
                        ResourceStringDecoder.DecodeString(-17848809),
                        ResourceStringDecoder.DecodeString(-17848604)
                    }
            };

        /// <summary>
        /// Codes that are checked for every entity type before the type's own row. The value types
        /// are in HEADER_CODE_TYPES and the keys in HEADER_CODE_STRINGS, at the same positions.
        /// Because ParseEntity tests this map first, adding a code here overrides any row that also
        /// lists it. A second occurrence of one of these codes inside one entity ends that entity
        /// early.
        /// </summary>
        private static readonly int[] HEADER_CODES =
            {
                48, 6, 38, 39, 62, 67, 210, 220,
                230, 5, 8, 1001, 1000, 1071
            };

        /// <summary>
        /// Paired by position with HEADER_CODES. So 62, 67 and 1071 are parsed as int; 48, 38, 39
        /// and 210/220/230 are parsed as double; the rest are kept as strings.
        /// </summary>
        private static readonly Type[] HEADER_CODE_TYPES =
            {
                typeof(double),// 48
                typeof(string),
                typeof(double), // 38
                typeof(double),
                typeof(int),
                typeof(int), // 67
                typeof(double),
                typeof(double),
                typeof(double), // 230
                typeof(string),
                typeof(string),
                typeof(string), // 1001
                typeof(string), // 1000
                typeof(int)
            };

        /// <summary>
        /// Entity keys for the header codes, paired by position with HEADER_CODES. A value read
        /// under code 210, for instance, is stored under DxfStringCodes.NORMALX.
        /// </summary>
        private static readonly string[] HEADER_CODE_STRINGS =
            {
                DxfStringCodes.TOLERANCE,
                DxfStringCodes.L_LINETYPE,
                DxfStringCodes.THICKNESS, // 38
                DxfStringCodes.F1000,
                ResourceStringDecoder.DecodeString(-17848646),
                ResourceStringDecoder.DecodeString(-17848698), // 67
                DxfStringCodes.NORMALX, // 210
                DxfStringCodes.NORMALY, // 220
                DxfStringCodes.NORMALZ, // 230
                DxfStringCodes.HANDLE,
                DxfStringCodes.RASTERVARIABLESUBCLASS,
                ResourceStringDecoder.DecodeString(-17848542), // 1001
                DxfStringCodes.EXTENTUNITS, // 1000
                ResourceStringDecoder.DecodeString(-17848551) // 1071
            };

        /// <summary>
        /// Built once by the static constructor from the header arrays. Like the other three maps
        /// it is static, so every DxfReader instance shares it, and nothing writes to it after
        /// initialisation.
        /// </summary>
        private static IDictionary<int, string> headerCodes = new Dictionary<int, string>();

        /// <summary>
        /// Gives, for each header code, the type its value is parsed to; its keys are exactly those
        /// of headerCodes.
        /// </summary>
        private static IDictionary<int, Type> headerCodeTypes = new Dictionary<int, Type>();

        /// <summary>
        /// Maps an entity type name from SECTION_TYPES to that type's code-to-key map. ParseEntity
        /// looks it up with the raw token text, so a type that is absent or spelled differently
        /// gets no map and its non-header codes all go to AddUnknown.
        /// </summary>
        private static IDictionary<string, IDictionary<int, string>>
            attributeCodeNames = new Dictionary<string, IDictionary<int, string>>();

        /// <summary>
        /// Parallel to attributeCodeNames with the same keys. ParseEntity reads it only after
        /// finding the type in attributeCodeNames, which relies on both maps being filled together.
        /// </summary>
        private static IDictionary<string, IDictionary<int, Type>>
            attributeCodeTypes = new Dictionary<string, IDictionary<int, Type>>();

        /// <summary>
        /// Builds the four lookup maps by walking the parallel arrays in step. A row shorter than
        /// its partner rows causes IndexOutOfRangeException, and a repeated code or type name
        /// causes ArgumentException. Either one surfaces as TypeInitializationException on the
        /// first use of DxfReader.
        /// </summary>
        static DxfReader()
        {
            // SECTION_TYPES sets the row count, so ATTRIBUTES_NUMBERS, ATTRIBUTE_NAMES and
            // ATTRIBUTE_TYPES need at least as many rows.
            for (int i = 0; i < SECTION_TYPES.Length; i++)
            {
                Dictionary<int, string> attributes =
                    new Dictionary<int, string>();

                Dictionary<int, Type> types =
                    new Dictionary<int, Type>();

                for (int j = 0; j < ATTRIBUTES_NUMBERS[i].Length; j++)
                {
                    attributes.Add(
                        ATTRIBUTES_NUMBERS[i][j], ATTRIBUTE_NAMES[i][j]);

                    types.Add(
                        ATTRIBUTES_NUMBERS[i][j], ATTRIBUTE_TYPES[i][j]);
                }
                // A type name repeated in SECTION_TYPES would throw at this point.
                attributeCodeNames.Add(SECTION_TYPES[i], attributes);
                attributeCodeTypes.Add(SECTION_TYPES[i], types);
            }

            // HEADER_CODES sets the count here, so both paired header arrays must be at least as
            // long (14 entries each).
            for (int i = 0; i < HEADER_CODES.Length; i++)
            {
                headerCodes.Add(
                    HEADER_CODES[i], HEADER_CODE_STRINGS[i]);

                headerCodeTypes.Add(
                    HEADER_CODES[i], HEADER_CODE_TYPES[i]);
            }
        }

        private string dxfFilename = string.Empty;
        /// <summary>
        /// Entities from the ENTITIES section, in file order.
        /// </summary>
        private List<DxfEntity> dxfEntities =
            new List<DxfEntity>();
        /// <summary>
        /// Entries from the TABLES section, with the TABLE and ENDTAB wrapper records left out.
        /// Entries of all tables share this one list and are told apart by Type.
        /// </summary>
        private List<DxfEntity> dxfTables =
            new List<DxfEntity>();
        /// <summary>
        /// One entity per HEADER-section variable; its Type holds the variable name text and its
        /// fields hold the values that follow.
        /// </summary>
        private List<DxfEntity> dxfHeaderList =
            new List<DxfEntity>();
        /// <summary>
        /// The first BLOCK entity seen for each block name. Names containing B_STAR or
        /// B_DOLLARMODEL are never added.
        /// </summary>
        private Dictionary<string, DxfEntity> blockDict =
            new Dictionary<string, DxfEntity>();
        /// <summary>
        /// Entities found between a recorded BLOCK and the next ENDBLK, listed by block name. If a
        /// block name repeats, its entities are appended to the same list.
        /// </summary>
        private Dictionary<string, List<DxfEntity>>
            blockEntityDict =
                new Dictionary<string, List<DxfEntity>>();
        /// <summary>
        /// Name of the block whose contents are being collected, or empty when outside one. Each
        /// recorded BLOCK sets it and each ENDBLK clears it.
        /// </summary>
        private string currentBlock = string.Empty;

        /// <summary>
        /// Owned by this instance. The constructor creates it, and ParseDxfInput disposes it and
        /// sets it to null once parsing ends.
        /// </summary>
        private RecordReader dxfLineReader;
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// File size in bytes, taken at construction; PercentageCompleted divides by it.
        /// </summary>
        private ulong fileLength = 0;

        /// <summary>
        /// Initializes a new instance of the DxfReader class with the specified
        /// DXF filename and DXF text replacements.
        /// </summary>
        /// <param name="dxfFilename">
        ///     Filename of a DXF file.
        /// </param>
        /// <param name="dxfReplacements">
        ///     DXF text replacements.
        /// </param>
        public DxfReader(string dxfFilename,
                         IDictionary<string, string> dxfReplacements)
        {
            this.dxfFilename = dxfFilename;

            // FileInfo.Length throws FileNotFoundException for a missing file, before any reader
            // is opened.
            FileInfo fi = new FileInfo(this.dxfFilename);

            fileLength = (ulong)fi.Length;

            // Only InvalidDataException from RecordReader is rewrapped, as IOException naming the
            // file. Other exceptions, such as those from StreamReader, propagate unchanged.
            try
            {
                // Encoding.ASCII decodes every byte above 127 as '?'. The replacements dictionary
                // is handed to RecordReader as it stands.
                dxfLineReader = new RecordReader(new StreamReader(
                    dxfFilename, Encoding.ASCII), dxfReplacements);
            }
            catch (InvalidDataException e)
            {
                throw new IOException(
                    "An error occurred while reading from the file: " +
                    this.dxfFilename + "." + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        ///     Gets the filename of the DXF file being read.
        /// </summary>
        public string FileName
        {
            get
            {
                return dxfFilename;
            }
        }

        /// <summary>
        ///     Gets or sets the background worker reference for updating
        ///     the percentage complete when DXF reader is being used in
        ///     a background thread.
        /// </summary>
        public BackgroundWorker BackgroundWorker
        {

            get
            {
                return backgroundWorker;
            }
            // A worker set here is also disposed by this reader's Dispose, so the caller must not
            // rely on using it afterwards.
            set
            {
                backgroundWorker = value;
            }
        }

        /// <summary>
        ///     Gets the percent complete if the <see cref="DxfReader"/> is being used
        ///     in a background thread.
        /// </summary>
        public int PercentageCompleted
        {
            // Uses dxfLineReader, which ParseDxfInput sets to null when it finishes, so this value
            // can only be read while parsing is under way or before it starts.
            get
            {
                // Returns 0 before any characters have been counted.
                if (dxfLineReader.GetCharCount() <= 0)
                {
                    return 0;
                }

                // Multiplying by 100 before the integer division keeps small fractions from
                // rounding to zero. For example, 2,500 characters of a 10,000-byte file gives
                // 250,000 / 10,000 = 25.
                ulong percentage = dxfLineReader.GetCharCount() * 100;

                return (int)(percentage / fileLength);

            }
        }

        /// <summary>
        ///     Parses the input DXF file into a standard data model of supported entity types
        ///     within a DXF file.
        /// </summary>
        public void ParseDxfInput()
        {
            // Parses all four known sections, not only entities.
            ParseDxfInput(false);
        }

        /// <summary>
        ///     Parses the input DXF file into a standard data model of supported entity types
        ///     within a DXF file.
        /// </summary>
        public void ParseDxfInput(bool entitiesOnly)
        {
            // Each ProcessSections call consumes one section, and the loop stops when it returns
            // false.
            try
            {
                while (ProcessSections(entitiesOnly));
            }
            catch (InvalidDataException e)
            {
                // ProcessSections handles the InvalidDataException it sees itself, so this handler
                // covers only those that escape it. They are rethrown as IOException naming the
                // file.
                throw new IOException(
                    "An error occurred while reading from the file: " +
                    dxfFilename + "." + Environment.NewLine + e.Message);
            }

            // The reader is released as soon as parsing ends. An instance can therefore parse only
            // once, and Dispose later skips the null reader.
            this.dxfLineReader.Dispose();
            this.dxfLineReader = null;

            if (BackgroundWorker != null)
            {
                // BackgroundWorker.ReportProgress throws InvalidOperationException unless
                // WorkerReportsProgress is true on the worker, and the same holds for the
                // per-section and per-entity calls.
                BackgroundWorker.ReportProgress(100);
            }
        }

        /// <summary>
        ///     Gets the list of DXF entities found within the DXF file.
        /// </summary>
        public IList<DxfEntity> DxfEntities
        {
            get
            {
                // Returns the reader's own list rather than a copy, so changes made by callers
                // affect it directly. The same holds for the tables, header, block and
                // block-entity properties below.
                return dxfEntities;
            }
        }

        /// <summary>
        ///     Gets the <see cref="IList <DxfEntity>"/> of DXF tables.
        /// </summary>
        public IList<DxfEntity> DxfTables
        {
            get
            {
                return dxfTables;
            }
        }

        /// <summary>
        ///     Gets the <see cref="IList <DxfEntity>"/> of DXF header entries.
        /// </summary>
        public IList<DxfEntity> DxfHeaderList
        {
            get
            {
                return dxfHeaderList;
            }
        }

        /// <summary>
        ///     Gets an <see cref="IDictionary"/> of collections of DXF entities in blocks.
        /// </summary>
        public IDictionary<string, List<DxfEntity>> DxfBlockEntities
        {
            get
            {
                return blockEntityDict;
            }
        }

        /// <summary>
        ///     Gets an <see cref="IDictionary"/> of DXF blocks in the DXF file.
        /// </summary>
        public IDictionary<string, DxfEntity> DxfBlockList
        {
            get
            {
                return blockDict;
            }
        }

        /// <summary>
        ///     Gets a setting from the DXF header.
        /// </summary>
        /// <param name="setting">
        ///     The setting ($ANGBASE, for example).
        /// </param>
        /// <returns>
        ///     The setting as a <see cref="DxfEntity"/>.
        /// </returns>
        public DxfEntity DxfHeaderSetting(string setting)
        {
            // Linear search of the header list, comparing names case-insensitively. It returns the
            // first match, so "$angbase" finds a "$ANGBASE" entry, and it returns null when no
            // entry matches.
            foreach (DxfEntity dxfEntity in dxfHeaderList)
            {
                if (dxfEntity.Type.ToUpperInvariant() ==
                    setting.ToUpperInvariant())
                {
                    return dxfEntity;
                }
            }
            return null;
        }

        /// <summary>
        ///     Gets a style <see cref="DxfEntity"/> from the specified style table
        ///     list by name.
        /// </summary>
        /// <param name="styleTableList">
        ///     The list of style tables.
        /// </param>
        /// <param name="styleName">
        ///     The name of the style table to find.
        /// </param>
        /// <returns>
        ///     The style table <see cref="DxfEntity"/>.
        /// </returns>
        public DxfEntity GetStyleTable(IList<DxfEntity> styleTableList,
                                       string styleName)
        {
            // Returns the first entry in the given list whose TXTSTYLENAME value matches
            // styleName, ignoring case, or null if none matches.
            string tableName = string.Empty;

            foreach (DxfEntity dxfEntity in styleTableList)
            {
                // Entries without a style name, including entries from other tables in a mixed
                // list, are skipped. The cast holds because row 14 parses code 2 as a string.
                if (dxfEntity.ContainsKey(DxfStringCodes.TXTSTYLENAME))
                {
                    tableName = (string)dxfEntity[DxfStringCodes.TXTSTYLENAME];

                    if (tableName.ToUpperInvariant() ==
                        styleName.ToUpperInvariant())
                    {
                        return dxfEntity;
                    }
                }
            }
            return null;
        }

        /// <summary>
        ///     Gets a layer <see cref="DxfEntity"/> from the specified
        ///     layer table list by name.
        /// </summary>
        /// <param name="layerTableList">
        ///     The list of layer tables.
        /// </param>
        /// <param name="layerName">
        ///     The name of the layer table to find.
        /// </param>
        /// <returns>
        ///     The layer <see cref="DxfEntity"/>.
        /// </returns>
        public DxfEntity GetLayerTable(IList<DxfEntity> layerTableList,
                                       string layerName)
        {
            // Same search as GetStyleTable, but keyed on DxfStringCodes.L_LAYERNAME, which row 15
            // fills from code 2 as a string.
            string tableName = string.Empty;

            foreach (DxfEntity dxfEntity in layerTableList)
            {
                // Entries that have no layer-name key are skipped, so an unfiltered table list can
                // be passed.
                if (dxfEntity.ContainsKey(DxfStringCodes.L_LAYERNAME))
                {
                    tableName = (string)dxfEntity[DxfStringCodes.L_LAYERNAME];

                    if (tableName.ToUpperInvariant() ==
                        layerName.ToUpperInvariant())
                    {
                        return dxfEntity;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches Type exactly and case-sensitively, unlike the name lookups above.
        /// </summary>
        private IEnumerable<DxfEntity> FilterTablesOfType(string typeName)
        {
            return DelegateFunctions.Filter<DxfEntity>(DxfTables,
                delegate(DxfEntity a)
                {
                    return a.Type == typeName;
                });
        }

        /// <summary>
        ///     Gets a list of DXF tables of the specified type.
        /// </summary>
        /// <param name="typeName">
        ///     The name of the type to get.
        /// </param>
        /// <returns>
        ///     The list of DXF tables
        ///     of the specified type as a <see cref="IList <DxfEntity>"/>.
        /// </returns>
        public List<DxfEntity> DxfTablesOfType(string typeName)
        {
            // Each call builds a new list, so callers can add to or remove from it without
            // touching DxfTables. The entities in it are the same objects held by DxfTables.
            List<DxfEntity> tableList =
                new List<DxfEntity>();

            foreach (DxfEntity dxfEntity in FilterTablesOfType(typeName))
            {
                tableList.Add(dxfEntity);
            }

            return tableList;
        }

        /// <summary>
        /// Reads one section opener: a token whose iv() is 0 with SECTION text (ENDSEC text returns
        /// false instead), then a token whose iv() is 2 carrying the section name. It then hands
        /// the section's contents to ProcessEntities. A true result asks ParseDxfInput for another
        /// round.
        /// </summary>
        private bool ProcessSections(bool entitiesOnly)
        {
            try
            {
                // Progress is reported once per section here and once per entity in ParseEntity.
                if (backgroundWorker != null)
                {
                    backgroundWorker.ReportProgress(
                        PercentageCompleted);
                }

                this.dxfLineReader.Advance();
                DxfToken dxfRecord =
                        this.dxfLineReader.GetPrevious();

                // A missing token counts as malformed input and goes to the catch at the end of
                // this method, like every other check here.
                if (dxfRecord == null)
                {
                    throw new InvalidDataException();
                }

                if (dxfRecord.iv() != 0)
                {
                    throw new InvalidDataException();
                }

                // The text is upper-cased before it is matched against the DxfStringCodes
                // constants, so the case of these keywords in the file does not matter.
                switch (dxfRecord.ix().ToUpperInvariant())
                {
                    case DxfStringCodes.SECTION:
                        break;
                    // Reaching ENDSEC at this point returns false, which ends the loop in
                    // ParseDxfInput.
                    case DxfStringCodes.ENDSEC:
                        return false;
                    default:
                        throw new InvalidDataException();
                }

                this.dxfLineReader.Advance();
                dxfRecord =
                        this.dxfLineReader.GetPrevious();

                if (dxfRecord == null)
                {
                    throw new InvalidDataException();
                }

                if (dxfRecord.iv() != 2)
                {
                    throw new InvalidDataException();
                }

                switch (dxfRecord.ix().ToUpperInvariant())
                {
                    case DxfStringCodes.HEADER:
                        // With entitiesOnly set, the HEADER, TABLES and BLOCKS sections are not
                        // turned into entities, and their lists and block maps stay empty.
                        if (!entitiesOnly)
                        {
                            ProcessEntities(SectionType.HEADER);
                        }
                        break;
                    case DxfStringCodes.TABLES:
                        if (!entitiesOnly)
                        {
                            ProcessEntities(SectionType.TABLE);
                        }
                        break;
                    case DxfStringCodes.BLOCKS:
                        if (!entitiesOnly)
                        {
                            ProcessEntities(SectionType.BLOCK);
                        }
                        break;
                    case DxfStringCodes.ENTITIES:
                        ProcessEntities(SectionType.ENTITIES);
                        break;
                    // For a section name that is not recognised, nothing of its contents is parsed
                    // here. The result of TestPair(0, DxfStringCodes.EOF) becomes this method's
                    // return value and decides whether ParseDxfInput keeps looping.
                    default:
                        return dxfLineReader.
                            TestPair(0, DxfStringCodes.EOF);
                }

            }
            catch (InvalidDataException)
            {
                // Every InvalidDataException raised in this method or passed up from ParseEntity
                // arrives here. The same TestPair result decides whether parsing continues, so a
                // failing section does not by itself raise an exception to the caller.
                return dxfLineReader.TestPair(
                    0, DxfStringCodes.EOF);
            }

            // A section was parsed in full, so the caller should look for another one.
            return true;
        }
        /// <summary>
        /// Calls ParseEntity until it returns false. Exceptions are not caught here; they go on to
        /// ProcessSections.
        /// </summary>
        private void ProcessEntities(SectionType section)
        {
            while (ParseEntity(section));

        }

        /// <summary>
        /// Reads one entity or header variable. The opening token supplies its Type. The following
        /// tokens, up to the next opener, become entries: a code is looked up in headerCodes first,
        /// then in the type's own map, and otherwise stored through AddUnknown. The finished entity
        /// is filed according to the section. Returns false when the opener's text is
        /// DxfStringCodes.EOF.
        /// </summary>
        private bool ParseEntity(SectionType section)
        {
            try
            {
                if (backgroundWorker != null)
                {
                    backgroundWorker.ReportProgress(
                        PercentageCompleted);
                }

                this.dxfLineReader.Advance();
                DxfToken dxfRecord =
                        this.dxfLineReader.GetPrevious();

                if (dxfRecord == null)
                {
                    throw new InvalidDataException();
                }

                // && binds tighter than ||, so this reads: header entries must open with iv() 9,
                // and all other entries with iv() 0. In the HEADER section a token with iv() 0
                // fails this test, and that InvalidDataException is how the header section is
                // left, through the catch in ProcessSections.
                if (dxfRecord.iv() != 9 && section == SectionType.HEADER ||
                    dxfRecord.iv() != 0 && section != SectionType.HEADER)
                {
                    throw new InvalidDataException();
                }


                // Outside the HEADER section, an opener with EOF text ends the ProcessEntities
                // loop. This comparison is exact, unlike the upper-cased matching of section
                // keywords.
                if (dxfRecord.ix() == DxfStringCodes.EOF)
                {
                    return false;
                }

                // Type keeps the token text exactly as read, and later lookups by type compare
                // against that text.
                DxfEntity dxfEntity = new DxfEntity();
                dxfEntity.Type = dxfRecord.ix();

                IDictionary<int, string> attributeCode = null;
                IDictionary<int, Type> attributeType = null;

                // For a type missing from SECTION_TYPES both maps stay null, and each code that is
                // not a header code is stored as unknown.
                if (attributeCodeNames.ContainsKey(dxfRecord.ix()))
                {
                     attributeCode = attributeCodeNames[dxfRecord.ix()];
                     attributeType = attributeCodeTypes[dxfRecord.ix()];
                }

                // True only for the exact text "MTEXT". In that row, code 3 maps to
                // DxfStringCodes.L_TEXT, which is the only key that the suffixing below applies
                // to.
                bool isPolyLine = dxfRecord.ix().Equals("MTEXT");
                // The counter is local, so the suffix numbers restart at 0 for each entity.
                int anonNumber = 0;

                // The loop condition tests this upcoming token, and the body then takes a token
                // through Advance and GetPrevious. An opener that stops the loop is left for the
                // next ParseEntity call.
                dxfRecord =
                    this.dxfLineReader.GetCurrent();

                // Shared by both lookup branches; each branch overwrites it before use.
                string attributeName = null;
                // Continues until the upcoming token is an opener for this section (iv() 0 outside
                // HEADER, iv() 9 inside it) or no token remains.
                while (dxfRecord != null &&
                       (dxfRecord.iv() != 0 && section != SectionType.HEADER ||
                       dxfRecord.iv() != 9 && section == SectionType.HEADER))
                {
                    this.dxfLineReader.Advance();
                    dxfRecord =
                            this.dxfLineReader.GetPrevious();

                    // Header codes are checked before the type's own codes, so they take
                    // precedence.
                    if (headerCodes.ContainsKey(dxfRecord.iv()))
                    {
                        attributeName = headerCodes[dxfRecord.iv()];
                        // When a header code repeats within one entity, the entity is closed
                        // instead of receiving a second value under a key it already holds.
                        // AdvanceToInt(0) moves the reader on, and the tokens it passes are not
                        // stored.
                        if (dxfEntity.ContainsKey(attributeName))
                        {
                            this.dxfLineReader.AdvanceToInt(0);
                            break;
                        }
                        Type attributeEntryType =
                            headerCodeTypes[dxfRecord.iv()];

                        // String values are stored verbatim, including any spaces that
                        // RecordReader leaves in place.
                        if (attributeEntryType == typeof(string))
                        {
                            dxfEntity.Add(attributeName,
                                          dxfRecord.ix());
                        }
                        else
                        {
                            // Non-string values are converted through the static Parse(string,
                            // IFormatProvider) of the target type, so int and double are parsed
                            // with the invariant culture; a malformed value raises FormatException wrapped in
                            // TargetInvocationException, which is turned into InvalidDataException
                            // below.
                            MethodInfo parseMethod =
                                attributeEntryType.GetMethod(
                                "Parse", new Type[]
                                {
                                    typeof(string), typeof(IFormatProvider)
                                });

                            // int and double both have this overload, so this check fires only if
                            // a different type is listed in HEADER_CODE_TYPES.
                            if (parseMethod == null)
                            {
                                throw new InvalidDataException();
                            }
                            dxfEntity.Add(attributeName,
                                          parseMethod.Invoke(null, new object[]
                                { dxfRecord.ix(), CultureInfo.InvariantCulture }));
                        }
                    }
                    else if (attributeCode != null &&
                        attributeCode.ContainsKey(dxfRecord.iv()))
                    {
                        attributeName =
                            attributeCode[dxfRecord.iv()];
                        Type attributeEntryType =
                            attributeType[dxfRecord.iv()];

                        // String-typed codes are stored verbatim, and only the multiline-text case
                        // below is renamed.
                        if (attributeEntryType == typeof(string))
                        {
                            // Multiline text can carry the same string code several times, and
                            // DxfEntity keys must be unique, so each repeat gets a running suffix:
                            // the first becomes name + ANON + "0" + ANONCLOSE, the next "1", and
                            // so on.
                            if (isPolyLine &&
                                attributeName.Equals(
                                DxfStringCodes.L_TEXT))
                            {
                                attributeName = attributeName
                                    + DxfStringCodes.ANON
                                    + anonNumber.ToString() +
                                    DxfStringCodes.ANONCLOSE;
                                ++anonNumber;
                            }
                            dxfEntity.Add(attributeName,
                                          dxfRecord.ix());
                        }
                        else
                        {
                            // Uses the same invariant-culture conversion as the header branch, so
                            // a malformed number ends up as InvalidDataException in the same way.
                            MethodInfo parseMethod =
                                attributeEntryType.GetMethod(
                                "Parse", new Type[]
                                {
                                    typeof(string), typeof(IFormatProvider)
                                });

                            if (parseMethod == null)
                            {
                                throw new InvalidDataException();
                            }
                            dxfEntity.Add(attributeName,
                                          parseMethod.Invoke(null, new object[]
                                { dxfRecord.ix(), CultureInfo.InvariantCulture }));
                        }


                    }
                    else
                    {
                        // Codes that neither map knows are kept with their iv() and text, so the
                        // data is retained even though no named key is used.
                        dxfEntity.AddUnknown(dxfRecord.iv(),
                                            dxfRecord.ix());
                    }
                    // Reads the next token ahead so that the loop condition and the check below
                    // can act on it.
                    dxfRecord =
                        this.dxfLineReader.GetCurrent();
                    // In the HEADER section the loop stops only at iv() 9. Without this check, the
                    // token ending the header (iv() 0 with EOF text) would be read into the last
                    // variable. Breaking leaves that token for the next ParseEntity call, whose
                    // opener test then raises InvalidDataException.
                    if (section == SectionType.HEADER &&
                        dxfRecord != null &&
                        dxfRecord.iv() == 0 &&
                       (dxfRecord.ix() == DxfStringCodes.EOF))
                    {
                        break;
                    }
                }

                // Each entity is filed by its section. An entity that failed earlier is never
                // added, because the exception leaves the method before this point.
                if (section == SectionType.HEADER)
                {
                    dxfHeaderList.Add(dxfEntity);
                }
                else if (section == SectionType.ENTITIES)
                {
                    dxfEntities.Add(dxfEntity);
                }
                else if (section == SectionType.TABLE)
                {
                    // The TABLE and ENDTAB wrapper records are dropped, so the list holds only the
                    // table entries themselves.
                    if (dxfEntity.Type != DxfStringCodes.L_TABLE &&
                        dxfEntity.Type != DxfStringCodes.L_ENDTAB)
                    {
                        dxfTables.Add(dxfEntity);
                    }
                }
                else if (section == SectionType.BLOCK)
                {
                    if (dxfEntity.Type == DxfStringCodes.L_BLOCK)
                    {
                        // Block names that contain B_STAR or B_DOLLARMODEL after ToUpper are not
                        // recorded. For those blocks currentBlock keeps its value, which is empty
                        // after the previous ENDBLK, so their contents are not collected.
                        if (!dxfEntity[DxfStringCodes.BLOCKNAME].
                             ToString().ToUpper().Contains(DxfStringCodes.B_STAR) &&
                             !dxfEntity[DxfStringCodes.BLOCKNAME].
                             ToString().ToUpper().Contains(DxfStringCodes.B_DOLLARMODEL))
                        {
                            string blockName =
                                dxfEntity[DxfStringCodes.BLOCKNAME].ToString();
                            // Set before the blockDict check, so a repeated block name still
                            // directs its contents into the list for that name.
                            currentBlock = blockName;

                            // Only the first BLOCK entity with a given name is kept; later
                            // duplicates are collected for their contents but not stored here.
                            if (!blockDict.ContainsKey(blockName))
                            {
                                blockDict.Add(blockName, dxfEntity);
                            }
                        }
                    }
                    if (dxfEntity.Type == DxfStringCodes.L_ENDBLK)
                    {
                        // Any entity after ENDBLK and before the next recorded BLOCK is not
                        // assigned to any block.
                        currentBlock = string.Empty;
                    }

                    // Collects only the entities inside a recorded block; the BLOCK and ENDBLK
                    // records themselves are excluded.
                    if (dxfEntity.Type != DxfStringCodes.L_BLOCK &&
                        dxfEntity.Type != DxfStringCodes.L_ENDBLK &&
                        currentBlock.Length > 0)
                    {
                        if (!blockEntityDict.ContainsKey(currentBlock))
                        {
                            // Create the list if the block is not found.
                            blockEntityDict.Add(currentBlock,
                                        new List<DxfEntity>());
                        }

                        if (blockEntityDict.ContainsKey(currentBlock))
                        {
                            if (blockEntityDict[currentBlock] == null)
                            {
                                blockEntityDict[currentBlock] =
                                    new List<DxfEntity>();
                            }

                            if (blockEntityDict[currentBlock] != null)
                            {
                                // Entities are appended in file order, so each list follows the
                                // order of the block's definition.
                                blockEntityDict[currentBlock].Add(dxfEntity);
                            }
                        }
                    }
                }
            }
            catch (ArgumentException)
            {
                // ArgumentException, FormatException and TargetInvocationException are all
                // converted to InvalidDataException, so ProcessSections treats them like any other
                // malformed token. InvalidDataException raised inside this method is not caught
                // here and passes straight through.
                throw new InvalidDataException();
            }
            catch (FormatException)
            {
                throw new InvalidDataException();
            }
            catch (TargetInvocationException)
            {
                throw new InvalidDataException();
            }
            // An entity was read and filed, so ProcessEntities should ask for another.
            return true;
        }

        /// <summary>
        ///     Disposes of resources held by the <see cref="DxfReader"/>
        ///     instance.
        /// </summary>
        public void Dispose()
        {
            // Also disposes a worker supplied through the BackgroundWorker property, so this
            // reader takes ownership of it.
            if (backgroundWorker != null)
            {
                backgroundWorker.Dispose();
            }
            // After a completed parse the reader is already null. If parsing failed or never ran,
            // the open reader is closed here.
            if (dxfLineReader != null)
            {
                dxfLineReader.Dispose();
            }
        }
    }
}
