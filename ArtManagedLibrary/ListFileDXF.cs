using System;
using System.Collections.Generic;
using ArtDataSet;

namespace ArtManagedLibrary
{

    /// <summary>
    /// One drawing entry in a job list. The file name and other named values live in a property
    /// list that is matched ignoring case. Quantity, material and thickness are plain fields.
    /// </summary>
    public partial class ListFileDXF : ICloneable
    {

        /// <summary>
        /// The number of files loaded with the list. 
        /// </summary>
        static int nFiles = 0;


        /// <summary>
        /// Unique ID for this file.
        /// </summary>
        int fileID;


        /// <summary>
        /// The number of copies specified for the list. 
        /// </summary>
        int copies;


        /// <summary>
        /// The DXF file properties. 
        /// </summary>
        List<KeyValuePair<string, string>> properties = new List<KeyValuePair<string, string>>();


        /// <summary>
        /// The material for the list.
        /// </summary>
        string material;


        /// <summary>
        /// The thickness of the list.
        /// </summary>
        double thickness;


        /// <summary>
        /// Layers contained in the DXF file.
        /// </summary>
        List<Layer> layers = new List<Layer>();


        /// <summary>
        /// True iff this file was derived from a DXT script internally by the DXFParser.
        /// </summary>
        bool fromDXT;


        /// <summary>
        /// Initializes a new instance of the ListFileDXF class.
        /// </summary>
        /// <param name="file">The file name.</param>
        /// <param name="copies">The copies specified in the list.</param>
        public ListFileDXF(string file, int copies)
        {
            // Initialized stuff
            init();
            // Now set stuff
            this.FileName = file;
            this.Quantity = copies;
            this.Material = String.Empty;
            this.Thickness = 1;
            fromDXT = false;
        }

        /// <summary>
        /// Initializes a new instance of the ListFileDXF class. Used by DXFParser.
        /// </summary>
        /// <param name="fromDXT">True iff this file was derived from a DXT script internally by the DXFParser.</param>
        public ListFileDXF(bool fromDXT)
        {
            // Initialized stuff
            init();
            this.FileName = String.Empty;
            this.Quantity = 1;
            this.Material = String.Empty;
            this.Thickness = -1;
            this.fromDXT = fromDXT;
        }

        /// <summary>
        /// Must run before FileName is assigned, because SetProperty only replaces existing
        /// entries. Each call takes the next ID from a counter shared by all instances, so three
        /// new objects get 0, 1 and 2.
        /// </summary>
        private void init()
        {
            fileID = nFiles++;
            properties.Add(new KeyValuePair<string, string>("Filename", String.Empty));
            properties.Add(new KeyValuePair<string, string>("OCCURS", String.Empty));
            properties.Add(new KeyValuePair<string, string>("MATERIAL", String.Empty));
        }

        /// <summary>
        /// Add a property to the file.
        /// </summary>
        /// <param name="prop">The property.</param>
        /// <param name="value">The property's value.</param>
        public void AddProperty(string prop, string value)
        {
            // Matching ignores case, but the stored key is always upper case, so Properties shows
            // "FOO" even if "Foo" was passed. An existing key is overwritten in place and keeps
            // its position.
            int index = this.properties.FindIndex(delegate(KeyValuePair<string, string> kvp)
            {
                return kvp.Key.ToUpper() == prop.ToUpper();
            });

            if (index != -1)
            {
                this.properties[index] = new KeyValuePair<string, string>(prop.ToUpper(), value);
            }
            else
            {
                this.properties.Add(new KeyValuePair<string, string>(prop.ToUpper(), value));
            }
        }

        /// <summary>
        /// An enumeration of the list's properties.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Properties { get { return this.properties; } }

        /// <summary>
        /// A dictionary of the list's properties.
        /// </summary>
        public IDictionary<string, string> PropertiesDictionary
        {
            // A new dictionary is built on every call, so edits to it don't change this object.
            // Its keys are case-sensitive, unlike GetProperty, and the first entry for a key wins.
            get
            {
                // The DXF file may contain several instances of a single property.
                // We are simply going to ignore these duplicates and use the first value.
                IDictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (KeyValuePair<string, string> kvp in this.properties)
                {
                    if (!dictionary.ContainsKey(kvp.Key))
                    {
                        dictionary.Add(kvp.Key, kvp.Value);
                    }
                }

                return dictionary;
            }
        }

        /// <summary>
        /// Add a layer required by the file.
        /// </summary>
        /// <param name="layer">The layer.</param>
        public void AddLayer(string layer)
        {
            // A name that matches an existing layer, ignoring case, is dropped and the first
            // spelling is kept. New layers always get LayerType.Cut.
            int index = this.layers.FindIndex(delegate(Layer lyr)
            {
                return lyr.Name.ToUpper() == layer.ToUpper();
            });

            if (index == -1)
            {
                this.layers.Add(new Layer(layer, LayerType.Cutting));
            }
        }

        /// <summary>
        /// An enumeration of the layers contained in the DXF file.
        /// </summary>
        public IEnumerable<Layer> Layers { get { return this.layers; } }

        /// <summary>
        /// The DXF file name.
        /// </summary>
        public string FileName
        {
            // Never returns null: a null or empty stored value reads back as empty.
            get
            {
                string str = this.GetProperty("Filename");
                if (str != null && str.Length > 0)
                {
                    return str;
                }
                else
                {
                    return String.Empty;
                }
            }
            // After the first set the key reads "FILENAME", since SetProperty upper-cases it.
            set { this.SetProperty("Filename", value); }
        }

        /// <summary>
        /// True iff this file was derived from a DXT script internally by the DXFParser.
        /// </summary>
        public bool IsFromDXT { get { return this.fromDXT; } }

        /// <summary>
        /// The quantity of the list.
        /// </summary>
        public int Quantity
        {
            get { return this.copies; }
            // Kept apart from the OCCURS property entry.
            set { this.copies = value; }
        }

        /// <summary>
        /// The material for this list.
        /// </summary>
        public string Material
        {
            get { return this.material; }
            // Kept apart from the MATERIAL property entry; setting one doesn't update the other.
            set { this.material = value; }
        }

        /// <summary>
        /// The thickness of the list.
        /// </summary>
        public double Thickness
        {
            get { return this.thickness; }
            set { this.thickness = value; }
        }

        /// <summary>
        /// The file id of this DXF file.
        /// </summary>
        public int FileID { get { return this.fileID; } }

        /// <summary>
        /// Assigns a new ID to this file.
        /// </summary>
        /// <param name="id">The new ID.</param>
        internal void SetFileId(int id)
        {
            // Moves the shared counter past this ID so that later new instances don't reuse it.
            // For example, with the counter at 3, SetFileId(10) makes the next new file get 11. A
            // smaller ID leaves the counter unchanged.
            this.fileID = id;
            if (nFiles <= this.fileID)
            {
                nFiles = this.fileID + 1;
            }
        }

        /// <summary>
        /// Find the list file associated with a file ID.
        /// </summary>
        /// <param name="list">A list of files.</param>
        /// <param name="fileID">The file ID.</param>
        /// <returns>The file associated with the given ID.</returns>
        public static ListFileDXF findListFileDXF(List<ListFileDXF> list, int fileID)
        {
            // Returns the first file with this ID, or null if none matches.
            ListFileDXF file = list.Find(delegate(ListFileDXF f) { return f.fileID == fileID; });

            if (file != null)
            {
                return file;
            }
            else
            {
                // Could not find a file with the given id.
                return null;
            }
        }

        /// <summary>
        /// Get a specific property.
        /// </summary>
        /// <param name="name">The property's name.</param>
        /// <returns>The property's value.</returns>
        public string GetProperty(string name)
        {
            int index = this.properties.FindIndex(delegate(KeyValuePair<string, string> kvp)
            {
                return kvp.Key.ToUpper() == name.ToUpper();
            });

            if (index != -1)
            {
                return this.properties[index].Value;
            }

            return null;
        }

        /// <summary>
        /// Set a specific property.
        /// </summary>
        /// <param name="name">The property's name.</param>
        /// <param name="value">The property's value.</param>
        public void SetProperty(string name, string value)
        {
            int index = this.properties.FindIndex(delegate(KeyValuePair<string, string> kvp)
            {
                return kvp.Key.ToUpper() == name.ToUpper();
            });

            if (index != -1)
            {
                // Unknown names are ignored, not added; AddProperty creates them.
                this.properties[index] = new KeyValuePair<string, string>(name.ToUpper(), value);
            }
        }

        /// <summary>
        /// Create a shallow copy.
        /// </summary>
        /// <returns>A copy.</returns>
        public object Clone()
        {
            // The copy shares the property and layer lists with the original and keeps the same
            // FileID, so AddProperty or AddLayer on either object affects both.
            return this.MemberwiseClone();
        }
    } 
}
