using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Soap;
using System.IO;
using System.Collections;
using ProtoBuf;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ArtDataSet
{
	/// <summary>
	/// Stores data about layers, such as locked and visible status.
	/// </summary>
	[Serializable()]
	[ProtoContract(UseProtoMembersOnly = true)]
	public class Layer
	{
		# region MemberVariables

		/// <summary>The name of the layer.</summary>
		[DefaultValue("")]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[ProtoMember(1)]
		string name = String.Empty;

		/// <summary>
		/// The type of the layer.
		/// </summary>
		[DefaultValue(LayerType.Cutting)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[ProtoMember(2)]
		LayerType layerType = LayerType.Cutting;

		/// <summary>
		/// Is the shape locked?
		/// </summary>
		[DefaultValue(false)]
		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[ProtoMember(3)]
		bool locked = false;

		/// <summary>
		/// Is the shapes visible?
		/// </summary>
		[DefaultValue(true)]
		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[ProtoMember(4)]
		bool visible = true;

		/// <summary>
		/// Allow import on this layer?
		/// </summary>
		[DefaultValue(true)]
		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[ProtoMember(5)]
		bool import = true;

		/// <summary>
		/// Is hierarchy enabled?
		/// </summary>
		[DefaultValue(true)]
		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[ProtoMember(6)]
		bool hierarchy = true;

		/// <summary>
		/// ProtoMember numbers identify fields in stored data. Renumbering or reusing one makes
		/// existing data load into the wrong field.
		/// </summary>
		[DefaultValue(false)]
		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[ProtoMember(7)]
		bool invert = false;

		[DefaultValue("None")]
		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[ProtoMember(8)]
		string template = n.bp(-346120749);

		[DefaultValue("")]
		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[ProtoMember(9)]
		string material = String.Empty;

		[DefaultValue(0)]
		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[ProtoMember(10)]
		double thickness = 0;

		/// <summary>
		/// OriginalName is the name of the layer at import (prior to any user changes).
		/// </summary>
		[DefaultValue("")]
		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[ProtoMember(11)]
		string originalname = String.Empty;

		#endregion

		#region Constructors
		public Layer()
		{
			layerType	= LayerType.Cutting;
			visible		= true;
			locked		= false;
			import		= true;
			name		= String.Empty;
			hierarchy	= true;
			invert = false;
			material = n.bp(-346120728);
			thickness = 0;
			template = n.bp(-346120749);
			originalname = string.Empty;
		}

		/// <summary>
		/// Used for deep cloning.
		/// </summary>
		/// <param name="other">Another layer.</param>
		public Layer(Layer other)
		{
			// Copies all eleven stored fields; a new field must be added here as well.
			this.name = other.name;
			this.layerType = other.layerType;
			this.visible = other.visible;
			this.locked = other.locked;
			this.import = other.import;
			this.hierarchy = other.hierarchy;
			this.invert = other.invert;
			this.template = other.template;
			this.material = other.material;
			this.thickness = other.thickness;
			this.originalname = other.originalname;
		}

		/// <summary>
		/// Converts a layer of the older format.
		/// </summary>
		/// <param name="other">Another layer.</param>
		public Layer(Layer_1_6_0 other)
		{
			// The old format has no original name, material or thickness. OriginalName takes the
			// current name and the others take their defaults.
			this.name = other.Name;
			this.layerType = other.LayerType;
			this.visible = other.Visible;
			this.locked = other.Locked;
			this.import = other.Import;
			this.hierarchy = other.Hierarchy;
			this.invert = other.InvertShapes;
			this.template = other.ToolpathingTemplate;
			this.material = n.bp(-346120728);
			this.thickness = 0;
			this.originalname = other.Name;
		}

		/// <summary>
		/// Fields other than name, type and original name keep their initializer values.
		/// </summary>
		public Layer(string name, LayerType type)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			this.name		= name;
			this.layerType	= type;
			this.originalname = name;
		}

		/// <summary>
		/// Used to create modifiable copies of existing layers.
		/// </summary>
		/// <param name="name">The name of the layer.</param>
		/// <param name="type">The layer type of the layer.</param>
		/// <param name="visible">The visibility of the layer.</param>
		/// <param name="locked">The locked state of the layer.</param>
		/// <param name="import">If true, entities on this layer may be imported.</param>
		/// <param name="hierarchy">If true, closed shapes on this layer cannot be parent/child combined.</param>
		public Layer(string name, LayerType type, bool visible, bool locked, bool import, bool hierarchy, 
			bool invertShapes, string toolpathingTemplate, string material, double thickness)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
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
		#region Locked
		/// <summary>
		/// The name of the layer.
		/// </summary>
		public string Name
		{
			[DebuggerStepThrough()]
			get { return name; }
			[DebuggerStepThrough()]
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(n.bp(-346120717));
				}
				name = value;
			}
		}

		#endregion

		#region Invisible
		/// <summary>
		/// True if the layer is Locked and cannot be edited, false otherwise.
		/// </summary>
		public bool Locked
		{
			[DebuggerStepThrough()]
			get { return locked; }
			[DebuggerStepThrough()]
			set { locked = value; }
		}

		/// <summary>
		/// True if the layer is Visible and can be seen.
		/// </summary>
		public bool Visible
		{
			[DebuggerStepThrough()]
			get { return visible; }
			[DebuggerStepThrough()]
			set { visible = value; }
		}

		/// <summary>
		/// Indicates whether this layer may be imported.
		/// </summary>
		public bool Import
		{
			[DebuggerStepThrough()]
			get { return import; }
			[DebuggerStepThrough()]
			set { import = value; }
		}

		/// <summary>
		/// Indicates whether children can be nested inside parent shapes.
		/// </summary>
		public bool Hierarchy
		{
			[DebuggerStepThrough()]
			get { return hierarchy; }
			[DebuggerStepThrough()]
			set { hierarchy = value; }
		}

		public bool InvertShapes
		{
			[DebuggerStepThrough()]
			get { return invert; }
			[DebuggerStepThrough()]
			set { invert = value; }
		}

		public string ToolpathingTemplate
		{
			[DebuggerStepThrough()]
			get { return template; }
			[DebuggerStepThrough()]
			set { template = value; }
		}
		#endregion

		/// <summary>
		/// The type of layer.
		/// </summary>
		public LayerType LayerType
		{
			[DebuggerStepThrough()]
			get { return layerType; }
			[DebuggerStepThrough()]
			set { layerType = value; }
		}

		/// <summary>
		/// The material label for associated ATCs
		/// </summary>
		public string Material
		{
			[DebuggerStepThrough()]
			get { return material; }
			[DebuggerStepThrough()]
			set { material = value; }
		}

		/// <summary>
		/// The thickness of the material for associated ATCs
		/// </summary>
		public double Thickness
		{
			[DebuggerStepThrough]
			get { return thickness; }
			[DebuggerStepThrough]
			set { thickness = value; }
		}

		public string OriginalName
		{
			get { return originalname; }
			set { originalname = value; }
		}
		#endregion

		/// <summary>
		/// Binary and SOAP deserialization do not run constructors, so fields missing from older
		/// files ([OptionalField]) would be left null or zero. This sets the same values as the
		/// parameterless constructor. When a field is added, update the constructor, both default
		/// methods and the copy constructor together.
		/// </summary>
		[OnDeserializing]
		void SoapSetDefaults(StreamingContext sc)
		{
			layerType = LayerType.Cutting;
			visible = true;
			locked = false;
			import = true;
			name = String.Empty;
			hierarchy = true;
			invert = false;
			template = n.bp(-346120749);
			material = n.bp(-346120728);
			thickness = 0;
			originalname = string.Empty;
		}

		/// <summary>
		/// This runs before protobuf-net fills the object, so a member absent from the stream keeps
		/// the value set here. Each value should match its [DefaultValue], because protobuf-net may
		/// leave out a member that equals its declared default.
		/// </summary>
		[ProtoBeforeDeserialization]
		void ProtoSetDefaults()
		{
			layerType = LayerType.Cutting;
			visible = true;
			locked = false;
			import = true;
			name = String.Empty;
			hierarchy = true;
			invert = false;
			template = n.bp(-346120749);
			material = n.bp(-346120728);
			thickness = 0;
			originalname = string.Empty;
		}

		/// <summary>
		/// Save a list of layer settings to the standard path.
		/// </summary>
		/// <param name="layers">A collection/list of layers.</param>
		public static void SaveLayerSettings(ICollection<Layer> layers)
		{
			if (layers == null)
			{
				throw new ArgumentNullException(n.bp(-346120825));
			}

			// When IsATPLoaded is false, nothing is saved and no error is raised.
			if (SettingsData.Globals.IsATPLoaded)
			{
				string path = SettingsData.Globals.GetFullPath(n.bp(-346124288));
				SaveLayerSettings(path, layers);
			}
		}

		public static void SaveLayerSettings(string path, ICollection<Layer> layers)
		{
			try
			{
				// The old file is renamed to a backup before writing. If the rename fails, the
				// error is swallowed and the save goes on without a backup.
				if (File.Exists(path))
				{
					// delete the backup copy
					try
					{
						File.Delete(path + n.bp(-346120806));
						File.Move(path, path + n.bp(-346120806));
					}
					catch (Exception)
					{
					}
				}

				// FileMode.Create truncates any file still at path, for example when the backup
				// rename failed.
				using (FileStream stream = new FileStream(path, FileMode.Create))
				{
					SoapFormatter sf = new SoapFormatter();
					Layer[] a = layers.ToArray();
					sf.Serialize(stream, a);
					// This is reached only after Serialize returns, so the backup is removed only
					// once the new file has been written in full.
					File.Delete(path + n.bp(-346120806));
				}
			}
			catch (Exception E)
			{
				// delete the new file, restore the old file
				File.Delete(path);
				// On failure the partial new file is deleted and the backup, if any, is moved
				// back. The error is shown but not rethrown, so callers cannot tell that the save
				// failed.
				if (File.Exists(path + n.bp(-346120806)))
				{
					File.Move(path + n.bp(-346120806), path);
				}

				ArtMessageBox.MessageBoxEx.Show(n.bp(-346120785) + path + Environment.NewLine + Environment.NewLine + n.bp(-346120886) + E.GetType().ToString() + n.bp(-346120894) + E.Message, n.bp(-346120871));
			}
		}

		public static IList<Layer> ReadLayerSettings(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException(n.bp(-346120854));
			}

			List<Layer> layers = new List<Layer>();

			try
			{
				using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
				{
					// An empty file yields an empty list instead of a deserialization error.
					if (stream.Length > 0)
					{
						SoapFormatter sf = new SoapFormatter();
						sf.Binder = new SettingsData.GenericArtSerializationBinder();

						object o = sf.Deserialize(stream);

						ICollection<Layer> collection = null;

						// Older files hold Layer_1_6_0 objects; they are converted with the
						// default material and zero thickness.
						if (o is ICollection<Layer_1_6_0>)
						{
							collection = Layer_1_6_0.GetLayers(o);
						}
						else
						{
							// newly upgraded file format
							collection = GetLayers(o);
						}

						// Null entries are skipped and every layer is copied, so callers do not
						// share instances with the deserialized graph.
						foreach (Layer l in collection)
						{
							if (l != null)
							{
								layers.Add(new Layer(l));
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// Only serialization, IO and XML errors are handled; anything else propagates. A
				// missing file returns an empty list with no message. Other handled errors show a
				// message and return the list, which is empty if deserialization failed.
				if (!(e is SerializationException || e is IOException || e is System.Xml.XmlException))
				{
					throw;
				}

				if (!(e is FileNotFoundException))
				{
					ArtMessageBox.MessageBoxEx.Show(n.bp(-346120833) + path + Environment.NewLine + Environment.NewLine + n.bp(-346120886) + e.GetType().ToString() + n.bp(-346120894) + e.Message, n.bp(-346120871));
				}
			}

			return layers;
		}

		/// <summary>
		/// Returns the deserialized data as a collection of layers, or an empty collection.
		/// </summary>
		/// <param name="data">The deserialized data.</param>
		public static ICollection<Layer> GetLayers(object data)
		{
			// A Layer[] as written by SaveLayerSettings matches ICollection<Layer>; null or any
			// other type gives an empty list.
			ICollection<Layer> serialized = data as ICollection<Layer>;

			if (serialized != null)
			{
				return serialized;
			}

			return new List<Layer>();
		}
	}

	/// <summary>
	/// Older stored layer format; ReadLayerSettings converts collections of it to Layer.
	/// </summary>
	[Serializable()]
	public class Layer_1_6_0
	{
		#region MemberVariables

		/// <summary>The name of the layer.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		string name = String.Empty;

		/// <summary>
		/// The type of the layer.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		LayerType layerType = LayerType.Cutting;

		/// <summary>
		/// Is the shape locked?
		/// </summary>
		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool locked = false;

		/// <summary>
		/// Is the shapes visible?
		/// </summary>
		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool visible = true;

		/// <summary>
		/// Allow import on this layer?
		/// </summary>
		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool import = true;

		/// <summary>
		/// Is hierarchy enabled?
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[OptionalField()]
		bool hierarchy = true;

		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool invert = false;

		[OptionalField()]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		string template = String.Empty;

		#endregion

		#region Locked
		/// <summary>
		/// The name of the layer.
		/// </summary>
		public string Name
		{
			[DebuggerStepThrough()]
			get { return name; }
			[DebuggerStepThrough()]
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(n.bp(-346120717));
				}

				name = value;
			}
		}

		#endregion

		#region Invisible
		/// <summary>
		/// True if the layer is Locked and cannot be edited, false otherwise.
		/// </summary>
		public bool Locked
		{
			[DebuggerStepThrough()]
			get { return locked; }
			[DebuggerStepThrough()]
			set { locked = value; }
		}

		/// <summary>
		/// True if the layer is Visible and can be seen.
		/// </summary>
		public bool Visible
		{
			[DebuggerStepThrough()]
			get { return visible; }
			[DebuggerStepThrough()]
			set { visible = value; }
		}

		/// <summary>
		/// Indicates whether this layer may be imported.
		/// </summary>
		public bool Import
		{
			[DebuggerStepThrough()]
			get { return import; }
			[DebuggerStepThrough()]
			set { import = value; }
		}

		/// <summary>
		/// Indicates whether children can be nested inside parent shapes.
		/// </summary>
		public bool Hierarchy
		{
			[DebuggerStepThrough()]
			get { return hierarchy; }
			[DebuggerStepThrough()]
			set { hierarchy = value; }
		}

		public bool InvertShapes
		{
			[DebuggerStepThrough()]
			get { return invert; }
			[DebuggerStepThrough()]
			set { invert = value; }
		}

		public string ToolpathingTemplate
		{
			[DebuggerStepThrough()]
			get { return template; }
			[DebuggerStepThrough()]
			set { template = value; }
		}
		#endregion

		/// <summary>
		/// The type of layer.
		/// </summary>
		public LayerType LayerType
		{
			[DebuggerStepThrough()]
			get { return layerType; }
			[DebuggerStepThrough()]
			set { layerType = value; }
		}

		#region SerializationDefaults
		/// <summary>
		/// Formatter deserialization skips constructors and field initializers, so these values
		/// cover fields absent from the stream. locked is not set here, so without stored data it
		/// is false.
		/// </summary>
		[OnDeserializing]
		void SetDefaults(StreamingContext sc)
		{
			layerType = LayerType.Cutting;
			visible = true;
			import = true;
			name = String.Empty;
			hierarchy = true;
			invert = false;
			template = String.Empty;
		}
		#endregion

		/// <summary>
		/// Converts a collection of layers of the older format to current layers.
		/// </summary>
		/// <param name="data">The deserialized data.</param>
		public static ICollection<Layer> GetLayers(object data)
		{
			List<Layer> layers = new List<Layer>();

			ICollection<Layer_1_6_0> serialized = data as ICollection<Layer_1_6_0>;

			if (serialized != null)
			{
				foreach (Layer_1_6_0 l in serialized)
				{
					// Same conversion as the Layer(Layer_1_6_0) constructor: default material,
					// zero thickness, and OriginalName taken from the name.
					layers.Add(new Layer(l.Name, l.LayerType, l.Visible, l.Locked, l.Import, l.Hierarchy, l.InvertShapes, l.ToolpathingTemplate, n.bp(-346120728), 0));
				}
			}

			return layers;
		}
	}
}
