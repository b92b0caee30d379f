/*
 * Holds the settings of one drawing layer and saves and loads lists of them as SOAP-formatted
 * files. Save writes the layers as a plain Layer array. Read deserializes whatever the file holds.
 * If the file holds the older Layer_1_6_0 records, it converts them to Layer, filling the missing
 * material and thickness with empty and zero. It then copies every non-null result into a fresh
 * list. Both classes reset their defaults in an OnDeserializing callback, so files written before
 * a field existed still load with sensible values.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

using SettingsData;

using ArtMessageBox;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace ArtDataSet {
    /// <summary>
    /// The formatter stores private fields by name, so renaming or removing a field changes which
    /// stored values it can read back.
    /// </summary>
    [Serializable]
    public class Layer {
        #region Member variables

        // Default values are set inside the deserialization method below.
        // See also 'SetStreamingContext'.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string name = String.Empty;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LayerType layerType = LayerType.Cutting;
		/// <summary>
		/// OptionalField lets files that lack this field load without a serialization error. The
		/// value then stays at what SetStreamingContext assigned.
		/// </summary>
		[OptionalField]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool visible = true;
		[OptionalField]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool locked = false;
		[OptionalField]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool import = true;
		[OptionalField]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hierarchy = true;
		[OptionalField]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool invert = false;
		/// <summary>
		/// The "MATERIALREMOVAL" default is written in the field initializer, the parameterless
		/// constructor and SetStreamingContext, and all three must be changed together.
		/// </summary>
		[OptionalField]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string template = "MATERIALREMOVAL";
		[OptionalField]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string  material = string.Empty;
		[OptionalField]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double thickness = 0;
		/// <summary>
		/// Records the name the layer had when it was built or copied. Setting Name later does not
		/// touch it.
		/// </summary>
		[OptionalField]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string originalname =string.Empty;

        #endregion

        #region Constructors



        /// <summary>
        /// Repeats the field initializers, so a layer built here matches one built by deserializing
        /// a file that holds none of the optional fields.
        /// </summary>
        public Layer() 
        {
            layerType = LayerType.Cutting;
            visible = true;
            locked = false;
            import = true;
            name = String.Empty;
            hierarchy = true;
            invert = false;
            material = "";
			thickness = 0;
			template = "MATERIALREMOVAL";
            originalname = string.Empty;
		}

        /// <summary>
        /// OriginalName is taken from the source's current Name, not from its OriginalName. For
        /// example, a source with Name "Cut2" and OriginalName "Cut" gives a copy whose
        /// OriginalName is "Cut2".
        /// </summary>
        public Layer(Layer other) {
            name = other.name;
            layerType = other.layerType;
            visible = other.visible;
            locked = other.locked;
            import = other.import;
            hierarchy = other.hierarchy;
            invert = other.invert;
            template = other.template;
            material = other.material;
            thickness = other.thickness;
            this.originalname = other.name;
        }
		
		/// <summary>
		/// The older format has no material or thickness, so these are cleared to "" and 0.
		/// </summary>
		public Layer(Layer_1_6_0 other) 
		{
			name = other.Name;
			layerType = other.LayerType;
			visible = other.Visible;
			locked = other.Locked;
			import = other.Import;
			hierarchy = other.Hierarchy;
			invert = other.InvertShapes;
			template = other.ToolpathingTemplate;
			material = "";
			thickness = 0;
            this.originalname = other.Name;
        }

        /// <summary>
        /// Only name and type are set here. Visible, import and hierarchy stay true, locked and
        /// invert stay false, and template stays "MATERIALREMOVAL", all from the field
        /// initializers.
        /// </summary>
        public Layer(string name, LayerType type) {
            if (name == null) throw new ArgumentNullException("name");
            this.name = name;
            layerType = type;
            this.originalname = name;
        }

        /// <summary>
        /// Only name is checked for null. Template and material are stored as passed, null
        /// included.
        /// </summary>
        public Layer(
			string name, LayerType type, bool visible, bool locked, bool import, bool hierarchy,
			bool invertShapes, string toolpathingTemplate, string material, double thickness) {

            if (name == null) throw new ArgumentNullException("name");
            this.name = name;
			this.layerType = type;
			this.visible = visible;
			this.locked = locked;
			this.import = import;
			this.hierarchy = hierarchy;
			this.invert = invertShapes;
			this.template = toolpathingTemplate;
			this.material = material;
			this.thickness = thickness;
            this.originalname = name;
        }
        #endregion

        #region Properties

        public string Name {
            [DebuggerStepThrough]
            get { return this.name; }

            [DebuggerStepThrough]
            set {
                // Null is rejected but an empty name is accepted.
                if (value == null) throw new ArgumentNullException("value");
                this.name = value;
            }
        }
        public bool Locked {
            [DebuggerStepThrough]
            get { return this.locked; }
            [DebuggerStepThrough]
            set { this.locked = value; }
        }
        public bool Visible {
            [DebuggerStepThrough]
            get { return this.visible; }
            [DebuggerStepThrough]
            set { this.visible = value; }
        }
        public bool Import {
            [DebuggerStepThrough]
            get { return this.import; }
            [DebuggerStepThrough]
            set { this.import = value; }
        }
        public bool Hierarchy {
            [DebuggerStepThrough]
            get { return this.hierarchy; }
            [DebuggerStepThrough]
            set { this.hierarchy = value; }
        }
        public bool InvertShapes {
            [DebuggerStepThrough]
            get { return this.invert; }
            [DebuggerStepThrough]
            set { this.invert = value; }
        }
        public string ToolpathingTemplate {
            [DebuggerStepThrough]
            get { return this.template; }
            [DebuggerStepThrough]
            set { this.template = value; }
        }
        public LayerType LayerType {
            [DebuggerStepThrough]
            get { return this.layerType; }
            [DebuggerStepThrough]
            set { this.layerType = value; }
        }



        public string Material 
        {
            [DebuggerStepThrough]
            get {return this.material;}

            [DebuggerStepThrough]
            set {this.material = value;}
        }

        public double Thickness 
        {
            [DebuggerStepThrough]
            get {return this.thickness;}

            [DebuggerStepThrough]
            set {this.thickness = value;}
        }
        /// <summary>
        /// Unlike Name, this setter has no null check.
        /// </summary>
        public string OriginalName 
        {
            get { return this.originalname; }

            set { this.originalname = value; }
        }
        #endregion
		
		#region Internal helper methods for Layer Deserialize.

        /// <summary>
        /// Formatter deserialization creates the object without running constructors or field
        /// initializers. This callback runs before the stored values are applied, so any field
        /// missing from the file keeps the value set here.
        /// </summary>
        [OnDeserializing]
        void SetStreamingContext(StreamingContext context)
        {
            layerType = LayerType.Cutting;
            visible = true;
            locked = false;
            import = true;
            name = String.Empty;
            hierarchy = true;
            invert = false;
            template = "MATERIALREMOVAL";
            material = "";
            thickness = 0;
            originalname = string.Empty;
        }
		#endregion

		#region Static file I/O methods
		
        /// <summary>
        /// Save the supplied layers to the ATP managed user layer file.
        /// </summary>
		public static void SaveLayerSettings(ICollection<Layer> layers)
		{
            if (layers == null)
                throw new System.ArgumentNullException("layers");
			// When IsATPLoaded is false the method returns without saving and without any message.
			if(Globals.IsATPLoaded)
			{
                string path = Globals.GetFullPath(FilePath.ATP_User_Layers);
				SaveLayerSettings(path, layers);
			}
		}
		        
		public static void SaveLayerSettings(string path, ICollection<Layer> layers)
		{
			FileStream layerSettings = null;
			SoapFormatter formatter = null;
			
			try
			{
				layerSettings = new FileStream(path, FileMode.Create);
				formatter = new SoapFormatter();

                // Weakly typed serialization works for both C# arrays and .NET 4.0 + IList<>

                Layer[] array = new Layer[layers.Count];
                // SoapFormatter cannot serialize generic types, so the collection is copied into a
                // plain array first. For example, a List of 3 layers becomes a Layer[3].
                layers.CopyTo(array, 0);
				formatter.Serialize(layerSettings, array);				
			}
			catch(Exception ex)
			{
                // Failures are shown in a message box and not rethrown, so the caller cannot tell
                // whether the save succeeded.
                MessageBoxEx.Show(L.Genl_ATP + path + System.Environment.NewLine + System.Environment.NewLine + L.Genl_Exception + ex.GetType().ToString() + L.Genl_Message + ex.Message, L.Genl_Error);
			}
			finally	
			{
				// The finally block runs on success and on failure, so the file handle is released
				// in both cases.
				if(null != layerSettings)
				{
				  layerSettings.Close();
				  layerSettings = null;
				}
			}
		}
		
		public static IList<Layer> ReadLayerSettings(string path)
		{
			if(null==path)
				throw new System.ArgumentNullException("path");

			List<Layer> layers = new List<Layer>();			
			try
			{
				// Opening a missing file raises FileNotFoundException, which the catch below turns
				// into a silent empty result.
				using(FileStream settingsFile = new FileStream(path, FileMode.Open, FileAccess.Read))
				{
					// A zero-length file skips deserialization and returns an empty list with no
					// message.
					if(settingsFile.Length > 0)
					{
						SoapFormatter formatter = new SoapFormatter();
                        // The binder must be assigned before Deserialize is called for it to take
                        // part in resolving the stored type names.
                        formatter.Binder = new GenericArtSerializationBinder();
                        object data = formatter.Deserialize(settingsFile);

                        ICollection<Layer> collection = null;
                        // An array written in the older format implements ICollection<Layer_1_6_0>
                        // and goes to the converter. Any other data goes to GetLayers, which
                        // returns an empty list when the data is not a Layer collection.
                        if (data is ICollection<Layer_1_6_0>)
                        {
                            collection = Layer_1_6_0.GetLayers(data);
                        }
                        else
                        {
                            collection = GetLayers(data);
                        }


                        // Each layer is rebuilt through the copy constructor, so every returned
                        // OriginalName equals its stored Name. Null entries are dropped.
                        foreach (Layer layerTmp in collection)
                        {
                            if (layerTmp != null)
                            {
                                layers.Add(new Layer(layerTmp));
                            }
                        }
					}
				}

                return layers;
            }
            catch(Exception ex)
            {            
                // Only serialization, I/O and XML errors are handled here. Any other exception
                // reaches the caller.
                if(!(ex is SerializationException) && !(ex is System.IO.IOException) && !(ex is System.Xml.XmlException))
                    throw;

                // FileNotFoundException derives from IOException, so it passes the check above. A
                // missing file therefore yields an empty list without a message, while other
                // handled errors show a message first.
                if(!(ex is System.IO.FileNotFoundException))
                    MessageBoxEx.Show(L.Genl_UnableAccess + path + System.Environment.NewLine + System.Environment.NewLine + L.Genl_Exception + ex.GetType().ToString() + L.Genl_Message + ex.Message, L.Genl_Error);

                return layers;
            }           
		}

        // Returns the deserialized data as a collection of layers, or an empty
        // collection when the data holds no layers.

        public static ICollection<Layer> GetLayers(object data)
        {
            ICollection<Layer> layers;

            // Look as weakly coded safe collections supporting the base
            // ICollection interface (those that support CopyTo<>).

            if (((layers = data as ICollection<Layer>) != null))
            {
            }

            // Default case creates and populates a default collection
            // of layers so that the calling code above can remain generic.

            else
            {
                return new List<Layer>();
            }

            // The matching collection itself is returned, not a copy. For example, a stored
            // Layer[3] comes back as that same array, and ReadLayerSettings then copies its
            // entries.
            return layers;
        }

		#endregion
    }

    /// <summary>
    /// The older layer record with no material, thickness or original name. It is kept so that
    /// files in that format can still be read and converted.
    /// </summary>
    [Serializable]
    public class Layer_1_6_0 {
        #region Member variables

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string name = String.Empty;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LayerType layerType = LayerType.Cutting;

        [OptionalField]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool visible = true;

        [OptionalField]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool locked = false;

        [OptionalField]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool import = true;

        [OptionalField]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hierarchy = true;

        [OptionalField]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool invert = false;

        /// <summary>
        /// The default here is empty, unlike Layer's "MATERIALREMOVAL". Converted layers therefore
        /// keep an empty template when the file had none.
        /// </summary>
        [OptionalField]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string template = string.Empty;

        #endregion

        #region Constructors

        public Layer_1_6_0() {
        }

        #endregion

        #region Properties

        public string Name {
            [DebuggerStepThrough]
            get { return this.name; }

            [DebuggerStepThrough]
            set {
                if (value == null) throw new ArgumentNullException("value");
                this.name = value;
            }
        }
        public bool Locked {
            [DebuggerStepThrough]
            get { return this.locked; }
            [DebuggerStepThrough]
            set { this.locked = value; }
        }
        public bool Visible {
            [DebuggerStepThrough]
            get { return this.visible; }
            [DebuggerStepThrough]
            set { this.visible = value; }
        }
        public bool Import {
            [DebuggerStepThrough]
            get { return this.import; }
            [DebuggerStepThrough]
            set { this.import = value; }
        }
        public bool Hierarchy {
            [DebuggerStepThrough]
            get { return this.hierarchy; }
            [DebuggerStepThrough]
            set { this.hierarchy = value; }
        }
        public bool InvertShapes {
            [DebuggerStepThrough]
            get { return this.invert; }
            [DebuggerStepThrough]
            set { this.invert = value; }
        }
        public string ToolpathingTemplate {
            [DebuggerStepThrough]
            get { return this.template; }
            [DebuggerStepThrough]
            set { this.template = value; }
        }
        public LayerType LayerType {
            [DebuggerStepThrough]
            get { return this.layerType; }
            [DebuggerStepThrough]
            set { this.layerType = value; }
        }

        #endregion
		#region Internal helper methods for Layer Deserialize.
        /// <summary>
        /// Same role as in Layer. Locked is not reset here, so when it is absent from the file it
        /// keeps the false value of the zeroed new object.
        /// </summary>
        [OnDeserializing]
        void SetStreamingContext(StreamingContext context)
        {
            layerType = LayerType.Cutting;
            visible = true;
            import = true;
            name = String.Empty;
            hierarchy = true;
            invert = false;
            template = string.Empty;
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Data that is not a Layer_1_6_0 collection gives an empty list. Each old record becomes a
        /// Layer with material "" and thickness 0, and its OriginalName is set to its Name.
        /// </summary>
        public static ICollection<Layer> GetLayers(object data)
        {
            ICollection<Layer_1_6_0> oldLayers = data as ICollection<Layer_1_6_0>;
            List<Layer> layers = new List<Layer>();
            if (oldLayers != null)
                foreach (Layer_1_6_0 oldLayer in oldLayers)
                    layers.Add(new Layer(oldLayer.Name, oldLayer.LayerType, oldLayer.Visible, oldLayer.Locked, oldLayer.Import,
                        oldLayer.Hierarchy, oldLayer.InvertShapes, oldLayer.ToolpathingTemplate, "", 0.0));
            return layers;
        }
        #endregion
    }
}
