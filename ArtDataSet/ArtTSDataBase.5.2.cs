/*
 * Saves the entity database to a file and loads it back, and gives read-only views of the entities
 * grouped by layer. Save serializes a SaveDatabaseFormat_1_6_0 snapshot with BinaryFormatter into
 * memory, then writes it gzip-compressed. Load reads the file header to choose between gzip with
 * BinaryFormatter and SOAP. The deserialized format object then rebuilds this database through
 * UpdateDatabase. During that rebuild a change handler moves each added entity whose sheet number
 * is not a known work sheet, and the warnings it records are passed to the caller's settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using CaldaRen;
using CydeDor;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters.Soap;
using System.Runtime.Serialization;
using ArtDataSet.SaveFileTypes;
using SettingsData;
using System.IO.Compression;

namespace ArtDataSet
{
    public partial class ArtTSDataBase : IEnumerable<Entity>
    {
        /// <summary>
        /// A new adapter wraps dc on every access. The adapter keeps the reference, so later
        /// changes to dc show through it.
        /// </summary>
        public IReadOnlyIndexedCollection<string, IEnumerable<Entity>> EntitiesByLayer
        {
            get
            {
                return new CollectionFromDictionary(this.dc);
            }
        }

        public IDictionary<string, Layer> LayerSetDictionary
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Returns the stored dictionary itself, so a caller that changes it changes the
                // database's layers directly.
                return this.db;
            }
        }

        public void Save(string filename)
        {
            FileStream fileStream = null;
            MemoryStream ms = null;
            GZipStream gzs = null;
            try
            {
                ms = new MemoryStream();
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, new SaveDatabaseFormat_1_6_0(this));

                // Read all the memory to bytes
                byte[] b = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(b, 0, b.Length);

                // The file is opened only after serialization succeeds, so a serialization error
                // leaves any existing file untouched by FileMode.Create.
                fileStream = new FileStream(filename, FileMode.Create);

                // leaveOpen is true, so closing gzs leaves fileStream open. The finally block
                // closes gzs first, which flushes the compressed data into the still-open file
                // before the file is closed.
                gzs = new GZipStream(fileStream, CompressionMode.Compress, true);
                gzs.Write(b, 0, b.Length);
            }
            catch (Exception exception)
            {
                // Only serialization and cast failures are wrapped with the localized message,
                // with the original kept as the inner exception. Any other exception is rethrown
                // unchanged with its stack.
                if (exception is SerializationException || exception is InvalidCastException)
                    throw new SerializationException(
                        Strings.Error_ArtTouchRev200Checksum, exception);
                throw;
            }
            finally
            {
                if (gzs != null) gzs.Close();
                if (fileStream != null) fileStream.Close();
                if (ms != null) ms.Close();
            }
        }

        public void Load(string filename)
        {
            this.Load(filename, null);
        }

        public void Load(string filename, SaveDatabaseSettings_1_5_0 settings)
        {
            this.cn = new List<string>();
            using (FileStream fileStream = new FileStream(filename, FileMode.Open))
            using (BufferedStream stream = new BufferedStream(fileStream))
            {
                // This flag stays set while loading and is cleared at the end.
                SettingsData.Globals.ListMissingTools = true;

                // Check if it is compressed
                object tmp;
                byte[] b = new byte[3];
                // These are the gzip signature bytes. A file shorter than three bytes leaves zeros
                // in b and goes down the SOAP path.
                stream.Read(b, 0, 3);
                // Rewinding lets either deserializer read the stream from its first byte.
                stream.Seek(0, SeekOrigin.Begin);
                if (b[0] == 0x1f && b[1] == 0x8b && b[2] == 0x8)
                {
                    // leaveOpen is true so that disposing gzs leaves stream to the outer using
                    // block.
                    using (GZipStream gzs = new GZipStream(stream, CompressionMode.Decompress, true))
                    {
                        BinaryFormatter bf = new BinaryFormatter();
                        bf.Binder = new GenericArtSerializationBinder();
                        tmp = bf.Deserialize(gzs);
                    }
                }
                else
                {
                    SoapFormatter formatter = new SoapFormatter();
                    formatter.Binder = new GenericArtSerializationBinder();
                    tmp = formatter.Deserialize(stream);
                }

                // Whichever formatter produced the object, it is rejected unless it implements
                // ISaveDatabaseFormat.
                ISaveDatabaseFormat fileversion = tmp as ISaveDatabaseFormat;
                if (fileversion == null)
                    throw new InvalidOperationException(Strings.Error_ArtTouchWrongDataFormat);

                fileversion.Settings = settings;
                // The handler is attached only around UpdateDatabase, so sheet corrections apply
                // to entities added by the loaded file and not to later edits.
                this.cq += this.debugClass_TmpLayerFixAdd;
                fileversion.UpdateDatabase(this);
                this.cq -= this.debugClass_TmpLayerFixAdd;

                // With null settings, as in the single-argument Load, the collected warnings are
                // discarded.
                if (settings != null)
                    settings.Warnings.AddRange(this.cn);

                SettingsData.Globals.ListMissingTools = false;
            }

            this.cn.Clear();
            this.cn = null;
        }

        private void debugClass_TmpLayerFixAdd(object sender, DatabaseChangedEventArgs e)
        {
            // Only Add records are checked. For example, an entity on sheet 7 when the work sheets
            // are {1, 2} moves to whichever sheet the set enumerates first, and a warning naming 7
            // and that sheet is added.
            if (e.ChangeRecord.Type == ChangeType.Add)
            {
                ICollection<int> wss = Globals.GetWorkSheets();
                if (!wss.Contains(e.ChangeRecord.Entity.SheetNumber))
                {
                    int oldsheetnr = e.ChangeRecord.Entity.SheetNumber;
                    IEnumerator<int> ssEnum = wss.GetEnumerator();
                    ssEnum.MoveNext();
                    this.SetSheetNumber(e.ChangeRecord.Entity, ssEnum.Current);
                    // If the handler runs while cn is null, the list is created again.
                    if (this.cn == null)
                        this.cn = new List<string>();
                    this.cn.Add(
                        String.Format(Strings.Warning_ArtTouchEntityOldSheetNr, oldsheetnr, ssEnum.Current));
                }
            }
        }

        private static KeyValuePair<DSegment2D, string> createCurveLinePairFromSegment(DSegment2D l)
        {
            return new KeyValuePair<DSegment2D, string>(l, string.Empty);
        }
        #region MEMBERS

        /// <summary>
        /// Layer disapears with the visible field
        /// </summary>
        private bool testVisibility(Entity e)
        {
            // An entity whose layer is missing from LayerSet counts as not visible.
            if (this.LayerSet.ContainsKey(e.Layer))
                return this.LayerSet[e.Layer].Visible;
            return false;
        }

        private static string getNameConflictMessage(Entity e)
        {
            return String.Format(Strings.Error_ArtTouchLayerNameConflict, e.Layer);
        }

        private static string checkAddNameLength(Entity e)
        {
            return String.Format(Strings.Error_ArtTouchLayerNameLength, e.Layer);
        }
        #endregion MEMBERS

        /// <summary>
        /// Adapts a dictionary of layer to (int to entity) into layer to entities. The inner int
        /// keys are dropped and nothing is copied.
        /// </summary>
        private sealed class CollectionFromDictionary 
            : IReadOnlyIndexedCollection<string, IEnumerable<Entity>>
        {
            private Dictionary<string, Dictionary<int, Entity>> entitiesByLayer;

            public CollectionFromDictionary(
                Dictionary<string, Dictionary<int, Entity>> dict)
            {
                this.entitiesByLayer = dict;
            }

            public IEnumerable<Entity> this[string key]
            {
                get 
                {
                    // An unknown layer name throws KeyNotFoundException from the dictionary
                    // lookup.
                    return this.entitiesByLayer[key].Values;
                }
            }

            public int Count
            {
                get 
                {
                    // Counts layers, not entities.
                    return this.entitiesByLayer.Count;
                }
            }

            public bool ContainsKey(string key)
            {
                return this.entitiesByLayer.ContainsKey(key);
            }

            public IEnumerator<KeyValuePair<string, IEnumerable<Entity>>> GetEnumerator()
            {
                // Select is lazy, so each layer's Values is read only when the enumeration reaches
                // that layer.
                return this.entitiesByLayer
                    .Select(kv => new KeyValuePair<string, IEnumerable<Entity>>(kv.Key, kv.Value.Values))
                    .GetEnumerator();
            }

            public System.Collections.Generic.ICollection<string> Keys
            {
                get 
                {
                    return this.entitiesByLayer.Keys;
                }
            }
        }
    }
}
