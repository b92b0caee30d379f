/*
 * Wraps a string so property grids edit it through pstringConverter and sstringEditor, while other
 * code still compares it with plain strings. Equality and hashing follow Value alone, from either
 * side of == or !=. Serialization writes only Value; the reading constructor also maps
 * auto-property backing-field names and sets other matching public properties by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Reflection;

namespace CylaRen
{
	/// <summary>
	/// pstring is an alternative to string that is used when a value of string
	/// needs special treatment in a property grid. The major reason for this 
	/// class is to get the property grid to use the pstringConverter.
	/// </summary>
	[Serializable]
	[Editor(typeof(sstringEditor), typeof(UITypeEditor))]
	[TypeConverterAttribute(typeof(pstringConverter))]
	public class pstring : IEquatable<string>, ISerializable
	{
		public string Value;
		public pstring()
		{
		}
		public pstring( string val)
		{
			Value = val;
		}

		#region Serialization constructor
		/// <summary>
		/// Reads entries one by one: a name like &lt;Value&gt;k__BackingField is cut to Value by
		/// the regex; Value goes to the field as text, and any other name is set only if a public
		/// property of that name exists, else skipped.
		/// </summary>
		public pstring(SerializationInfo info, StreamingContext context)
		{
			Type myType = this.GetType();

			SerializationInfoEnumerator e = info.GetEnumerator();
			while (e.MoveNext())
			{
				SerializationEntry s = e.Current;

				string name = s.Name;

				if (name[0] == '<')
					name = System.Text.RegularExpressions.Regex.Match(name, @"<(.*?)>k__BackingField").Groups[1].Value;

				if (name == "Value") 
					this.Value = s.Value.ToString();
                else
                {
                    PropertyInfo pi = myType.GetProperty(name);
                    if (pi != null)
                        pi.SetValue(this, s.Value, null);
                }
			}
		}
		#endregion

		// overrides and shared members to make it behave
		// like a string

        bool IEquatable<string>.Equals(string a)
        {
            return Value == a;
        }

		public override string ToString()
		{
			return this.Value;
		}


		public static implicit operator pstring(string x)
		{
			return new pstring(x);
		}
		/// <summary>
		/// A null pstring converts to null rather than throwing.
		/// </summary>
		public static explicit operator string(pstring x)
		{
			if (x == null)
				return null;
			return x.Value;
		}

		/// <summary>
		/// A null t1 makes t1.Value throw; the catch turns that into true only when t2 is null too,
		/// so a null pstring equals a null string; the other three operators follow the same
		/// pattern.
		/// </summary>
		public static bool operator ==(pstring t1, string t2)
		{
			try
			{
				return t1.Value == t2;
			}
			catch { }

			return null == t2;
		}

		public static bool operator ==(string t1, pstring t2)
		{
			try
			{
				return t2.Value == t1;
			}
			catch { }

			return null == t1;
		}

        public static bool operator !=(pstring t1, string t2)
        {
            try
            {
                return t1.Value != t2;
            }
            catch { }

            return !(null == t2);
		}

		public static bool operator !=(string t1, pstring t2)
		{
			try
			{
				return t2.Value != t1;
			}
			catch { }

			return !(null == t1);
		}


        /// <summary>
        /// A string argument is compared with Value through object.Equals, so new
        /// pstring("a").Equals("a") is true; GetHashCode hashes Value to stay consistent with this.
        /// </summary>
        public override bool Equals(object obj)
        {
			if (obj is pstring)
				return (string.Equals(Value, ((pstring)obj).Value));
			else
				return (object.Equals(Value, obj));
        }

        public override int GetHashCode()
        {
			return Value == null ? 0 : Value.GetHashCode();
        }

        #region ISerializable Members
        [System.Security.Permissions.SecurityPermission(
			System.Security.Permissions.SecurityAction.LinkDemand,
			Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Stores only Value under the name "Value", which the serialization constructor reads
			// back.
			info.AddValue("Value", this.Value);
		}
		#endregion
	}

	/// <summary>
	/// This converter is the return type of TypeConverter property in pstring. 
	/// It converts the use of pstring to string
	/// </summary>
	public class pstringConverter : ExpandableObjectConverter
    {

        public override bool GetCreateInstanceSupported(
		  ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns a new empty pstring; propertyValues are not used.
		/// </summary>
		public override object CreateInstance(
		  ITypeDescriptorContext context,
		  System.Collections.IDictionary propertyValues)
		{
			return new pstring("");
		}

        public override bool GetPropertiesSupported(
		  ITypeDescriptorContext context)
        {
            return false;  // Force a text box w/ ellipse rather than the Using expandable objects
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Non-string input yields an empty pstring; text is trimmed, so "  12 " becomes "12".
		/// </summary>
		public override object ConvertFrom( ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value)
		{
			pstring pst = (pstring)"";
			string s = value as string;
			if (s != null)
			{
				pst = (pstring)s.Trim();
			}
			return pst;
		}
		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(
			  System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context,destinationType);
		}
		/// <summary>
		/// For InstanceDescriptor it points at the pstring(string) constructor with the current
		/// Value, so designer code can rebuild the object.
		/// </summary>
		public override object ConvertTo( ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			object ret = null;
			pstring pl = (pstring)value;
			if (destinationType == typeof(
			  System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				ConstructorInfo ci =
					typeof(pstring).GetConstructor( new Type[] {typeof(string)});
				ret = new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci,
				  new object[] {pl.Value} );
			}
			else if (destinationType == typeof(pstring))
			{
				ret = pl.Value;
			}
			else if (destinationType == typeof(string))
			{
				ret = pl.Value;
			}
			else 
			{
				ret = base.ConvertTo(context,culture,value,destinationType);
			}
			return ret;
		}
	}
}
