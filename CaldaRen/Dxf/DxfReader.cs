using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using CaldaRen.DelegateTypes;

namespace CaldaRen.Dxf
{
    ///<summary>
    ///Represents and parses a .dxf file, the standard
    ///AutoCAD document.
    ///</summary>
    ///<remarks>
    ///The DxfReader class is responsible for opening .dxf file
    ///and parsing all of the entities within into their respective
    ///dxf entity classes.  These classes in turn contain all the necessary
    ///information about their respective dxf entites which can then be
    ///used to analyze the dxf entities.
    ///</remarks>
    public sealed class DxfReader : IDisposable
    {
        /// <summary>
        /// Name of the block whose records are being filed. Empty means none.
        /// </summary>
        private string currentBlockName = String.Empty;

        #region Entity Record Constants

        // ReSharper disable RedundantCast.0


        // all known entity types
        private static readonly string[] entityTypeNames =
            {
                "LINE", "CIRCLE", "ARC", "DIMENSION", "POINT", "POLYLINE", "SHAPE", "3DFACE", "TEXT", "SOLID",
                "VERTEX", "SEQEND", "LWPOLYLINE", "ELLIPSE", "STYLE", "LAYER", "SPLINE", "LTYPE", "VPORT",
                "INSERT", "ATTRIB", "BLOCK"
            };


        // the array of all possible entity values
        // this is a two dimensional array where the first dimension
        // corresponds to the index in entityTypeNames and the second
        // dimension simply holds all the group codes possible for that
        // entity type.
        private static readonly int[][] entityGroupCodes =
            {
                new[] {10, 20, 30, 11, 21, 31},
                new[] {10, 20, 30, 40},
                new[] {10, 20, 30, 40, 50, 51},
                new[] {10, 20, 30, 11, 21, 31, 40, 1, 3, 7, 41, 50, 71, 72, 73, 44},
                new[] {10, 20, 30, 50},
                new[] {10, 20, 30, 71, 72, 73, 74, 40, 41, 75, 70, 66},
                new[] {2, 10, 20, 30, 40, 41, 50, 51},
                new[] {10, 11, 12, 13, 20, 21, 22, 23, 30, 31, 32, 33},
                new[] {10, 20, 30, 11, 21, 31, 40, 1, 7, 41, 50, 51, 71, 72, 73},
                new[] {10, 11, 12, 13, 20, 21, 22, 23, 30, 31, 32, 33},
                new[] {10, 20, 30, 42, 50, 40, 41, 70},
                new int[0],
                new[] {70},
                new[] {10, 20, 30, 11, 21, 31, 40, 41, 42},
                new[] {2, 3, 4, 40, 41, 42, 50, 70, 71},
                new[] {2, 70},
                new[] {70, 71, 72, 73, 74, 42, 43, 44, 12, 22, 32, 13, 23, 33},
                new[] {70},
                new[] {70},
                new[] {66, 2, 10, 20, 30, 41, 42, 43, 50},
                new[] {10, 20, 30, 40, 1, 2, 70, 7},
                new[] {2, 70, 10, 20, 30, 3, 1}
            };


        // the array of entity types corresponding to each entity value
        // for each entity value
        private static readonly Type[][] entityValueTypes =
            {
                new[] {typeof (double), typeof (double), typeof (double), typeof (double), typeof (double), typeof (double)},
                new[] {typeof (double), typeof (double), typeof (double), typeof (double)},
                new[] {typeof (double), typeof (double), typeof (double), typeof (double), typeof (double), typeof (double)},
                new[]
                    {
                        typeof (double), typeof (double), typeof (double), typeof (double), typeof (double), typeof (double),
                        typeof (double), typeof (string), typeof (string), typeof (string), typeof (double), typeof (double),
                        typeof (int), typeof (int), typeof (int), typeof (double)
                    },
                new[] {typeof (double), typeof (double), typeof (double), typeof (double)},
                new[]
                    {
                        typeof (double), typeof (double), typeof (double), typeof (double), typeof (double), typeof (double),
                        typeof (double), typeof (double), typeof (double), typeof (int), typeof (int), typeof (int)
                    },
                new[]
                    {
                        typeof (string), typeof (double), typeof (double), typeof (double), typeof (double), typeof (double),
                        typeof (double), typeof (double)
                    },
                new[]
                    {
                        typeof (double), typeof (double), typeof (double), typeof (double), typeof (double), typeof (double),
                        typeof (double), typeof (double), typeof (double), typeof (double), typeof (double), typeof (double)
                    },
                new[]
                    {
                        typeof (double), typeof (double), typeof (double), typeof (double), typeof (double), typeof (double),
                        typeof (double), typeof (string), typeof (string), typeof (double), typeof (double), typeof (double),
                        typeof (int), typeof (int), typeof (int)
                    },
                new[]
                    {
                        typeof (double), typeof (double), typeof (double), typeof (double), typeof (double), typeof (double),
                        typeof (double), typeof (double), typeof (double), typeof (double), typeof (double), typeof (double)
                    },
                new[]
                    {
                        typeof (double), typeof (double), typeof (double), typeof (double), typeof (double), typeof (double),
                        typeof (double), typeof (int)
                    },
                new Type[0],
                new[] {typeof (int)},
                new[]
                    {
                        typeof (double), typeof (double), typeof (double), typeof (double), typeof (double), typeof (double),
                        typeof (double), typeof (double), typeof (double)
                    },
                new[]
                    {
                        typeof (string), typeof (string), typeof (string), typeof (double), typeof (double), typeof (double),
                        typeof (double), typeof (int), typeof (int)
                    },
                new[] {typeof (string), typeof (int)},
                new[]
                    {
                        typeof (int), typeof (int), typeof (int), typeof (int), typeof (int), typeof (double), typeof (double),
                        typeof (double), typeof (double), typeof (double), typeof (double), typeof (double), typeof (double),
                        typeof (double)
                    },
                new[] {typeof (int)},
                new[] {typeof (int)},
                new[]
                    {
                        typeof (int), typeof (string), typeof (double), typeof (double), typeof (double), typeof (double),
                        typeof (double), typeof (double), typeof (double)
                    },
                new[]
                    {
                        typeof (double), typeof (double), typeof (double), typeof (double), typeof (string), typeof (string),
                        typeof (int), typeof (string)
                    },
                new[]
                    {
                        typeof (string), typeof (int), typeof (double), typeof (double), typeof (double), typeof (string),
                        typeof (string)
                    }
            };


        // the array of variable names corresponding to each entity value
        private static readonly string[][] entityValueNames =
            {
                new[] {"X1", "Y1", "Z1", "X2", "Y2", "Z2"},
                new[] {"CenterX", "CenterY", "CenterZ", "Radius"},
                new[] {"CenterX", "CenterY", "CenterZ", "Radius", "StartAngle", "EndAngle"},
                new[]
                    {
                        "X", "Y", "Z", "AlignmentX", "AlignmentY", "AlignmentZ", "Height", "Text", "TextExtension",
                        "StyleName", "ReferenceWidth", "Rotation", "AttachmentPoint", "DrawingDirection",
                        "LineSpacingStyle", "LineSpacingFactor"
                    },
                new[] {"X", "Y", "Z", "Angle"},
                new[]
                    {
                        "X", "Y", "Z", "MVertexCount", "NVertexCount", "MDensity", "NDensity", "StartWidth", "EndWidth",
                        "SurfaceType", "PolylineFlag", "VerticesFollow"
                    },
                new[] {"ShapeName", "X", "Y", "Z", "Size", "WidthFactor", "Rotation", "ObliqueAngle"},
                new[] {"X1", "X2", "X3", "X4", "Y1", "Y2", "Y3", "Y4", "Z1", "Z2", "Z3", "Z4"},
                new[]
                    {
                        "X", "Y", "Z", "AlignmentX", "AlignmentY", "AlignmentZ", "Height", "Text", "StyleName",
                        "WidthFactor", "Rotation", "ObliqueAngle", "GenerationFlags", "HorizontalJustification",
                        "VerticalJustification"
                    },
                new[] {"X1", "X2", "X3", "X4", "Y1", "Y2", "Y3", "Y4", "Z1", "Z2", "Z3", "Z4"},
                new[] {"X", "Y", "Z", "Bulge", "TangentDirection", "VertexStartWidth", "VertexEndWidth", "PolylineFlag"},
                new string[0],
                new[] {"PolylineFlag"},
                new[]
                    {
                        "CenterX", "CenterY", "CenterZ", "MajorAxisX", "MajorAxisY", "MajorAxisZ", "AxisRatio",
                        "StartParameter", "EndParameter"
                    },
                new[]
                    {
                        "StyleTableName", "PrimaryFontFile", "BigFontFile", "FixedHeight", "StyleWidthFactor", "LastHeight",
                        "ObliqueAngle", "StandardFlags", "GenerationFlags"
                    },
                new[] {"LayerName", "StandardFlags"},
                new[]
                    {
                        "SplineFlags", "Degree", "KnotCount", "ControlPointCount", "FitPointCount", "KnotTolerance",
                        "ControlPointTolerance", "FitTolerance", "StartTangentX", "StartTangentY", "StartTangentZ",
                        "EndTangentX", "EndTangentY", "EndTangentZ"
                    },
                new[] {"RecordFlags"},
                new[] {"RecordFlags"},
                new[] {"AttributesFollow", "Flags", "X", "Y", "Z", "XScale", "YScale", "ZScale", "InsertRotation"},
                new[]
                    {
                        "X", "Y", "Z", "AttributeHeight", "AttributeValue", "AttributeTag", "AttributeFlags",
                        "AttributeStyle"
                    },
                new[] {"Flags", "BlockFlags", "X", "Y", "Z", "SecondName", "XrefPath"}
            };


        // the array of group codes corresponding to special entity values
        private static readonly int[] specialGroupCodes =
            {
                48,
                6,
                38,
                39,
                62,
                67,
                210,
                220,
                230,
                5,
                8,
                1001,
                1000,
                1071
            };


        // the array of entity types corresponding to the special group codes
        private static readonly Type[] specialValueTypes =
            {
                typeof (double),
                typeof (string),
                typeof (double),
                typeof (double),
                typeof (int),
                typeof (int),
                typeof (double),
                typeof (double),
                typeof (double),
                typeof (string),
                typeof (string),
                typeof (string),
                typeof (string),
                typeof (int)
            };


        // the array of variable names corresponding to special entity values
        private static readonly string[] specialValueNames =
            {
                "LinetypeScale",
                "LinetypeName",
                "Elevation",
                "Thickness",
                "Color",
                "PaperSpace",
                "ExtrusionDirectionX",
                "ExtrusionDirectionY",
                "ExtrusionDirectionZ",
                "Handle",
                "Layer",
                "AppID",
                "ExtendedString",
                "ExtendedLong"
            };


        /// <summary>
        /// These dictionaries are filled once in the static constructor and only read afterwards.
        /// specialNames and specialTypes are keyed by code; entityNames and entityTypes are keyed
        /// by type name, then by code.
        /// </summary>
        private static readonly IDictionary<int, string> specialNames;


        private static readonly IDictionary<int, Type> specialTypes;

        private static readonly IDictionary<string, IDictionary<int, string>> entityNames;

        private static readonly IDictionary<string, IDictionary<int, Type>> entityTypes;

        // static constructors
        static DxfReader()
        {
            // populate the records dictionary
            specialNames = new Dictionary<int, string>();
            specialTypes = new Dictionary<int, Type>();
            entityNames =
                new Dictionary<string, IDictionary<int, string>>();
            entityTypes =
                new Dictionary<string, IDictionary<int, Type>>();
            for (int i = 0; i < entityTypeNames.Length; i++)
            {
                Dictionary<int, string> codeNames =
                    new Dictionary<int, string>();
                Dictionary<int, Type> codeTypes =
                    new Dictionary<int, Type>();
                // Rows with the same index in entityGroupCodes, entityValueNames and
                // entityValueTypes are read in step, so they must match in length and order. For
                // CIRCLE, code 40 maps to "Radius" and double. A duplicate code in a row, or a
                // duplicate type name, makes Add throw and the type initializer fail.
                for (int j = 0; j < entityGroupCodes[i].Length; j++)
                {
                    codeNames.Add(entityGroupCodes[i][j], entityValueNames[i][j]);
                    codeTypes.Add(entityGroupCodes[i][j], entityValueTypes[i][j]);
                }
                entityNames.Add(entityTypeNames[i], codeNames);
                entityTypes.Add(entityTypeNames[i], codeTypes);
            }
            // populate the entity dictionary



            for (int k = 0; k < specialGroupCodes.Length; k++)
            {
                // specialGroupCodes, specialValueTypes and specialValueNames are likewise read in
                // step. Code 62 maps to "Color" and int.
                specialNames.Add(specialGroupCodes[k], specialValueNames[k]);
                specialTypes.Add(specialGroupCodes[k], specialValueTypes[k]);
            }
        }

        // ReSharper restore RedundantCast.0

        #endregion

        #region Private/Protected Members

        private readonly List<DxfEntity> entities = new List<DxfEntity>();
        private readonly List<DxfEntity> tables = new List<DxfEntity>();
        private readonly List<DXFHeaderVariable> headerVariables = new List<DXFHeaderVariable>();


        private readonly Dictionary<string, DxfEntity> blockList = new Dictionary<string, DxfEntity>();
        private readonly Dictionary<string, List<DxfEntity>> blockEntities = new Dictionary<string, List<DxfEntity>>();


        private BackgroundWorker backgroundWorker;
        private string fileName;
        private DxfParser parser;
        private ulong fileLength;

        #endregion

        #region Constructors

        /// <summary>
        /// The standard constructor for the DxfReader class, used
        /// to initialize the object with the name of the .dxf file
        /// that will be read and parsed.
        /// </summary>
        /// <token>memmgmt</token>
        /// <param name="dxfFilename">The path and filename of the .dxf file to be
        /// opened for reading and parsing.</param>
        /// <param name="dxfReplacements">A list of replacement text that will be used
        /// as a 'find and replace' method where any value found is replaced with the associated
        /// value.</param>
        /// <exception cref="IOException">A general IO exception thrown when
        /// the specified file cannot be opened or read.</exception>
        public DxfReader(string dxfFilename, IDictionary<string, string> dxfReplacements)
        {
            // copy the filename to the class
            fileName = dxfFilename;

            // copy the file length
            FileInfo info = new FileInfo(fileName);
            // FileInfo.Length throws FileNotFoundException for a missing file before any stream is
            // opened. The length is kept as ulong for the percentage arithmetic.
            fileLength = (ulong) info.Length;

            try
            {
                // make a dxf parser
                parser = new DxfParser(new StreamReader(dxfFilename, Encoding.ASCII), dxfReplacements);
            }
            catch (InvalidDataException exc)
            {
                // Only InvalidDataException is rewrapped, so callers get an IOException naming the
                // file. Failures opening the StreamReader already derive from IOException.
                throw new IOException("Unable to open file " + fileName + "." + Environment.NewLine + exc.Message);
            }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Returns the filename that was passed to the class constructor.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// Provides access to the backgroundworker object used to asynchronously
        /// execute the parsing member function (if parsing asynchronously).
        /// </summary>
        public BackgroundWorker BackgroundWorker
        {
            // A worker set here must have WorkerReportsProgress set to true, because
            // ReportProgress is called on it before each section and each record. Dispose also
            // disposes it.
            get { return backgroundWorker; }
            set { backgroundWorker = value; }
        }

        /// <summary>
        /// Used to determine the percentage that has been read from the
        /// .dxf file during the parsing process.
        /// </summary>
        public int PercentageCompleted
        {
            get
            {
                // A zero from CharsRead() reports 0 without any division.
                if (parser.CharsRead() == 0)
                    return 0;

                // Multiplying before dividing keeps whole percents in integer arithmetic. For
                // example, 2,500 * 100 / 10,000 gives 25.
                ulong percent = parser.CharsRead()*100;

                return (int) (percent/fileLength);
            }
        }

        /// <summary>
        /// Starts the parsing of the .dxf file and populates the dxf entities
        /// list.
        /// </summary>
        /// <exception cref="IOException">Thrown if the .dxf file contains
        /// unparsable text or the file can no longer be read.</exception>
        public void ParseDxfInput()
        {
            ParseDxfInput(false);
        }

        /// <summary>
        /// Starts the parsing of the .dxf file and populates the dxf entities
        /// list.
        /// </summary>
        /// <param name="entitiesOnly">If true, only the entities will be parsed.</param>
        /// <exception cref="IOException">Thrown if the .dxf file contains
        /// unparsable text or the file can no longer be read.</exception>
        public void ParseDxfInput(bool entitiesOnly)
        {
            try
            {
                // Each call handles one section. The loop ends at EOF or when parser.SkipPast returns
                // false.
                while (ParseSection(entitiesOnly))
                    ;
            }
            catch (InvalidDataException exc)
            {
                // Malformed content reaching this point is reported as an IOException naming the
                // file, as the constructor does.
                throw new IOException("Unable to open file " + fileName + "." + Environment.NewLine + exc.Message);
            }

            // close the input stream since we're done with the data
            parser.Dispose();

            // set the parse to null
            parser = null;

            // if we're parsing asynchronously generate a 100% completed event
            if (BackgroundWorker != null)
                BackgroundWorker.ReportProgress(100);

            // Unknowns are processed only after every section has been read and the parser
            // released. Block contents, block definitions, entities and tables are each processed
            // once. From here on parser is null, so PercentageCompleted and a further
            // ParseDxfInput call have no parser to use.
            foreach (KeyValuePair<string, List<DxfEntity>> item in DxfBlockEntities)
                item.Value.ForEach(entity => entity.ProcessUnknowns());

            foreach (KeyValuePair<string, DxfEntity> item in DxfBlockList)
                item.Value.ProcessUnknowns();

            foreach (DxfEntity entity in DxfEntities)
                entity.ProcessUnknowns();

            // process the table entities
            foreach (DxfEntity entity in DxfTables)
                entity.ProcessUnknowns();
        }

        /// <summary>
        /// Returns a generic list of DxfEntity objects which is a list of
        /// all the dxf entities in the .dxf file that was parsed.
        /// </summary>
        public IList<DxfEntity> DxfEntities
        {
            get { return entities; }
        }

        /// <summary>
        /// Returns a generic list of DxfEntity objects which is a list of
        /// all the table dxf entities in the .dxf file that was parsed.
        /// </summary>
        public IList<DxfEntity> DxfTables
        {
            get { return tables; }
        }

        /// <summary>
        /// Returns a generic list of DxfHeaderVariable objects which is a
        /// list of all the header variables in the .dxf file that was parsed.
        /// </summary>
        public IList<DXFHeaderVariable> DxfHeaderList
        {
            get { return headerVariables; }
        }

        /// <summary>
        /// Returns the list of dxf blocks that were found while parsing the
        /// .dxf file.
        /// </summary>
        public IDictionary<string, List<DxfEntity>> DxfBlockEntities
        {
            get { return blockEntities; }
        }

        /// <summary>
        /// Returns the list of dxf blocks that were found while parsing the
        /// .dxf file.
        /// </summary>
        public IDictionary<string, DxfEntity> DxfBlockList
        {
            get { return blockList; }
        }

        /// <summary>
        /// Returns the value for a particular header setting.
        /// </summary>
        /// <token>file</token>
        /// <param name="setting">The header setting to retrieve.</param>
        /// <returns>The value for the corresponding setting.</returns>
        public DXFHeaderVariable DxfHeaderSetting(string setting)
        {
            foreach (DXFHeaderVariable item in headerVariables)
            {
                // Names compare case-insensitively. The first match wins, and null is returned
                // when none matches.
                if (item.Name.ToUpperInvariant() == setting.ToUpperInvariant())
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Provides the actual data for all of the entities defined in a
        /// TABLE entity for a particular DXF type.
        /// </summary>
        /// <token>data</token>
        /// <param name="typeName">The DXF type to find in the table entities.</param>
        /// <returns>A list of DxfEntity objects.</returns>
        public List<DxfEntity> DxfTablesOfType(string typeName)
        {
            // A new list is returned, so callers can change it without touching DxfTables.
            List<DxfEntity> tables = new List<DxfEntity>();
            foreach (DxfEntity table in TablesOfType(typeName))
                tables.Add(table);

            return tables;
        }


        /// <summary>
        /// Records lacking StyleTableName are skipped. Names compare case-insensitively, the first
        /// match wins, and null is returned when none matches.
        /// </summary>
        public static DxfEntity GetStyleTable(IList<DxfEntity> styleTableList, string styleName)
        {
            foreach (DxfEntity entity in styleTableList)
                if (entity.ContainsKey("StyleTableName"))
                {
                    string name = (string) entity["StyleTableName"];

                    if (name.ToUpperInvariant() == styleName.ToUpperInvariant())
                    {
                        return entity;
                    }
                }

            return null;
        }

        /// <summary>
        /// Records lacking LayerName are skipped. Names compare case-insensitively, the first match
        /// wins, and null is returned when none matches.
        /// </summary>
        public DxfEntity GetLayerTable(IList<DxfEntity> layerTableList, string layerName)
        {
            foreach (DxfEntity entity in layerTableList)
                if (entity.ContainsKey("LayerName"))
                {
                    string name = (string) entity["LayerName"];

                    if (name.ToUpperInvariant() == layerName.ToUpperInvariant())
                    {
                        return entity;
                    }
                }

            return null;
        }

        #endregion

        #region Private Members

        private IEnumerable<DxfEntity> TablesOfType(string typeName)
        {
            // Type is compared with ==, so the match is exact and case-sensitive.
            return DelegateFunctions.Filter<DxfEntity>(DxfTables,
                                                       new Predicate<DxfEntity>(entity => entity.Type == typeName));
        }

        private bool ParseSection(bool entitiesOnly)
        {
            try
            {
                if (BackgroundWorker != null)
                    BackgroundWorker.ReportProgress(PercentageCompleted);

                parser.Advance();

                DxfCodePair pair = parser.Previous();

                // A null pair or a first Code() other than 0 counts as malformed and goes to the
                // catch below.
                if (pair == null)
                {
                    throw new InvalidDataException();
                }
                if (pair.Code() != 0)
                {
                    throw new InvalidDataException();
                }

                // The first pair must have Code() 0 and read EOF or SECTION, in any case. EOF is the
                // only place this method itself returns false.
                switch (pair.Value().ToUpperInvariant())
                {
                    case "EOF":
                        return false;
                    case "SECTION":
                        break;
                    default:
                        throw new InvalidDataException();
                }

                parser.Advance();
                DxfCodePair sectionPair = parser.Previous();

                // The section name must come with Code() 2.
                if (sectionPair == null || sectionPair.Code() != 2)
                {
                    throw new InvalidDataException();
                }

                switch (sectionPair.Value().ToUpperInvariant())
                {
                    case "HEADER":
                        // With entitiesOnly, HEADER, BLOCKS and TABLES are passed over by
                        // parser.SkipPast(0, "ENDSEC") instead of being parsed. Only ENTITIES then fills
                        // a list.
                        if (entitiesOnly)
                            return parser.SkipPast(0, "ENDSEC");
                        ParseSectionContents(DxfSection.HeaderSection);
                        break;
                    case "ENTITIES":
                        ParseSectionContents(DxfSection.EntitySection);
                        break;
                    case "BLOCKS":
                        if (entitiesOnly)
                            return parser.SkipPast(0, "ENDSEC");
                        ParseSectionContents(DxfSection.BlockSection);
                        break;
                    case "TABLES":
                        if (entitiesOnly)
                            return parser.SkipPast(0, "ENDSEC");
                        ParseSectionContents(DxfSection.TableSection);
                        break;
                    default:
                        // Any other section name is passed over the same way, whether or not
                        // entitiesOnly is set.
                        return parser.SkipPast(0, "ENDSEC");
                }

                return true;
            }
            catch (InvalidDataException)
            {
                // An InvalidDataException anywhere in the section abandons the rest of it. This
                // includes one raised from ParseRecord. Whether parsing continues then depends
                // only on what parser.SkipPast returns.
                return parser.SkipPast(0, "ENDSEC");
            }
        }

        private void ParseSectionContents(DxfSection section)
        {
            DxfSection state;
            do
            {
                // Each ParseRecord call handles one record. It returns false at the section's
                // ENDSEC.
                state = section;
            } while (ParseRecord(state));
        }

        private bool ParseRecord(DxfSection state)
        {
            try
            {
                if (BackgroundWorker != null)
                    BackgroundWorker.ReportProgress(PercentageCompleted);

                parser.Advance();

                DxfCodePair pair = parser.Previous();

                if (pair == null)
                {
                    throw new InvalidDataException();
                }


                if (state == DxfSection.HeaderSection)
                {
                    // In the header, a record must have Code() 9, whose Value() is the variable name,
                    // or Code() 0 with exactly "ENDSEC". Anything else is malformed.
                    if (pair.Code() == 0)
                    {
                        if (pair.Value() == "ENDSEC")
                            return false;
                        else
                            throw new InvalidDataException();
                    }
                    else if (pair.Code() != 9)
                    {
                        throw new InvalidDataException();
                    }
                    else
                    {
                        DXFHeaderVariable header = new DXFHeaderVariable();
                        header.Name = pair.Value();
                        pair = parser.Peek();

                        // Values are gathered until the next Code() of 9, a null, or the 0/"ENDSEC"
                        // pair. GroupCodes and Values grow together, so index i of one belongs
                        // with index i of the other.
                        while (pair != null && pair.Code() != 9)
                        {
                            parser.Advance();
                            pair = parser.Previous();

                            header.GroupCodes.Add(pair.Code());
                            header.Values.Add(pair.Value());

                            pair = parser.Peek();

                            // Without this check the 0/"ENDSEC" pair would be stored as a value of
                            // the last variable, since its Code() is not 9.
                            if (pair != null && pair.Code() == 0 && pair.Value() == "ENDSEC")
                                break;
                        }

                        // add the header to the data collection
                        headerVariables.Add(header);
                    }
                }
                else
                {
                    // Outside the header, every record must start with Code() 0. Its Value() becomes
                    // Type, and an exact "ENDSEC" ends the section.
                    if (pair.Code() != 0)
                        throw new InvalidDataException();

                    if (pair.Value() == "ENDSEC")
                        return false;

                    DxfEntity result = new DxfEntity();

                    result.Type = pair.Value();
                    IDictionary<int, string> entity = null;
                    IDictionary<int, Type> entityTypesByCode = null;

                    // The lookup is case-sensitive. A type not listed in entityTypeNames leaves
                    // entity null, so all its non-special codes go to AddUnknown.
                    if (entityNames.ContainsKey(pair.Value()))
                    {
                        entity = entityNames[pair.Value()];
                        entityTypesByCode = entityTypes[pair.Value()];
                    }

                    bool isDim = false;

                    // Only the exact type name DIMENSION turns on TextExtension numbering.
                    if (pair.Value().Equals("DIMENSION"))
                        isDim = true;

                    pair = parser.Peek();

                    // Counter for the TextExtension suffix. It starts at 0 for each record.
                    int textExtensionVar = 0;
                    // The record runs until a pair whose Code() is 0, which begins the next record,
                    // or until Peek() returns null.
                    while (pair != null && pair.Code() != 0)
                    {
                        parser.Advance();
                        pair = parser.Previous();

                        string value;
                        Type type;

                        // Special codes are checked before the record's own codes, so a code in
                        // specialGroupCodes is always read with the special name and type.
                        if (specialNames.ContainsKey(pair.Code()))
                        {
                            value = specialNames[pair.Code()];

                            // A special name already present in result ends this record, so each
                            // special name is stored at most once per record.
                            if (result.ContainsKey(value))
                            {
                                // end of the entity - push the value back and go to
                                // the next state
                                parser.SkipTo(0);
                                break;
                            }

                            type = specialTypes[pair.Code()];

                            if (type == typeof (string))
                            {
                                result.Add(value, pair.Value());
                            }
                            else
                            {
                                // Parse(string, IFormatProvider) is looked up by reflection so one path serves both
                                // int and double. For a double value, "12.5" becomes 12.5.
                                // Parse is given the invariant culture, and text that
                                // does not parse ends the record with an exception.
                                MethodInfo tryParse = type.GetMethod("Parse", new[] {typeof (string), typeof (IFormatProvider)});

                                if (tryParse == null)
                                    throw new InvalidDataException();

                                result.Add(value, tryParse.Invoke(null, new object[] {pair.Value(), CultureInfo.InvariantCulture}));
                            }
                        }
                        else if (entity != null && entity.ContainsKey(pair.Code()))
                        {
                            value = entity[pair.Code()];
                            type = entityTypesByCode[pair.Code()];

                            if (type == typeof (string))
                            {
                                // handle the case where there is more than one text extension
                                // entity in the dimension list
                                if (isDim && value.Equals("TextExtension"))
                                {
                                    // For DIMENSION, each string value named TextExtension gets a
                                    // running suffix, so three of them are stored as
                                    // "TextExtension(0)", "TextExtension(1)" and
                                    // "TextExtension(2)". Without the suffix the second one would
                                    // reuse a name already in result. Even a lone one is stored as
                                    // "TextExtension(0)".
                                    value = value + "(" + textExtensionVar.ToString() + ")";
                                    textExtensionVar++;
                                }
                                result.Add(value, pair.Value());
                            }
                            else
                            {
                                MethodInfo tryParse = type.GetMethod("Parse", new[] {typeof (string), typeof (IFormatProvider)});
                                if (tryParse == null)
                                    throw new InvalidDataException();

                                result.Add(value, tryParse.Invoke(null, new object[] {pair.Value(), CultureInfo.InvariantCulture}));
                            }
                        }
                        else
                        {
                            // Codes that neither table names are kept as unknowns. ProcessUnknowns
                            // handles them after the whole file has been read.
                            result.AddUnknown(pair.Code(), pair.Value());
                        }

                        pair = parser.Peek();
                    }

                    switch (state)
                    {
                        case DxfSection.EntitySection:
                            entities.Add(result);
                            break;
                        case DxfSection.TableSection:
                            // Only BLOCK_RECORD and ENDTAB are left out. Every other record of the
                            // TABLES section is kept, including the TABLE records themselves.
                            if (result.Type != "BLOCK_RECORD" && result.Type != "ENDTAB")
                                tables.Add(result);
                            break;
                        case DxfSection.BlockSection:
                            // For BLOCK, the "Flags" entry holds the code 2 value from the BLOCK
                            // row of the tables, and it serves as the block name. Names containing
                            // ANONYMOUS or XREF, in any case, are neither listed nor made current.
                            if (result.Type == "BLOCK" &&
                                (!result["Flags"].ToString().ToUpper().Contains("ANONYMOUS")) &&
                                (!result["Flags"].ToString().ToUpper().Contains("XREF")))
                            {
                                string blockName = result["Flags"].ToString();
                                // currentBlockName is a field, so it survives across ParseRecord
                                // calls. Every later record other than BLOCK and XREF is filed
                                // under it until another listed BLOCK or an XREF record replaces
                                // it.
                                currentBlockName = blockName;
                                // Only the first BLOCK with a given name enters blockList. A later
                                // one with the same name still becomes current.
                                if (!blockList.ContainsKey(blockName))
                                    blockList.Add(blockName, result);
                            }

                            if (result.Type == "XREF")
                            {
                                // After an XREF record nothing is filed until the next listed
                                // BLOCK. The same holds for records before the first listed BLOCK,
                                // while the name is still empty.
                                currentBlockName = string.Empty;
                            }

                            if (result.Type != "BLOCK" && result.Type != "XREF" && currentBlockName.Length > 0)
                            {
                                if (!blockEntities.ContainsKey(currentBlockName))
                                    blockEntities.Add(currentBlockName, new List<DxfEntity>());

                                if (blockEntities.ContainsKey(currentBlockName))
                                {
                                    if (blockEntities[currentBlockName] == null)
                                        blockEntities[currentBlockName] = new List<DxfEntity>();
                                    if (blockEntities[currentBlockName] != null)
                                        blockEntities[currentBlockName].Add(result);
                                }
                            }

                            break;
                    }
                }

                return true;
            }
            catch (ArgumentException)
            {
                // ArgumentException, FormatException and TargetInvocationException all leave as
                // InvalidDataException. ParseSection catches it, and the rest of that section is
                // left to parser.SkipPast(0, "ENDSEC").
                throw new InvalidDataException();
            }
            catch (FormatException)
            {
                throw new InvalidDataException();
            }
            catch (TargetInvocationException)
            {
                // MethodInfo.Invoke wraps any exception thrown by Parse, such as a FormatException
                // or OverflowException, in TargetInvocationException. Catching it is what turns
                // unparsable numbers into InvalidDataException.
                throw new InvalidDataException();
            }
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Disposes the worker assigned through BackgroundWorker. It also disposes the parser if
        /// ParseDxfInput has not already released it.
        /// </summary>
        public void Dispose()
        {
            if (BackgroundWorker != null)
                BackgroundWorker.Dispose();
            if (parser != null)
                parser.Dispose();
        }

        #endregion
    }
}
