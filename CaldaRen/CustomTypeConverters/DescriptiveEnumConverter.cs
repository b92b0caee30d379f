namespace CaldaRen.CustomTypeConverters
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing.Design;
  using System.Globalization;
  /// <summary>
  /// Provides a generic, type safe TypeConverter to provide more descriptive information
  /// for an enumerated type in a PropertyGrid than is possible with the built in
  /// EnumConverter
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public abstract class DescriptiveEnumConverter<T> : EnumConverter
  {
    ///<summary>Returns a Dictionary with he values of the enum as keys and the desired description as values</summary>
    public abstract Dictionary<T,string> GetCustomisedDescriptionCollection(ITypeDescriptorContext context);
    
    private Dictionary<T,string> enumValueCache = new Dictionary<T, string>();
    private Dictionary<string,T> valueEnumCache = new Dictionary<string, T>();
    
    public DescriptiveEnumConverter() : base(typeof(T))
    {
    }
    
    /// <summary>
    /// Offers exactly the keys of the derived class's dictionary, in its enumeration order.
    /// </summary>
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      //Get the customised dictionary - for this type
      Dictionary<T,string> dic = GetCustomisedDescriptionCollection(context);
      //Loop through it and pop all the values into a standardValuesCollection list
      var enums = new List<T>();
      foreach (T val in dic.Keys)
      {
        enums.Add(val);
      }
      return new StandardValuesCollection(enums);
    }
    
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      var str = value as string;
      if (str != null)
      {
        Dictionary<T,string> dic = GetCustomisedDescriptionCollection(context);                //get the dictionary of values
        if (!(dic == null))
        {
          // The match is exact and case-sensitive. When two values share a description, the first
          // in dictionary order wins. Strings that match no description fall through to
          // EnumConverter, which parses enum names.
          foreach (KeyValuePair<T,string> kvp in dic)
          {
            //Loop through the dictionary until the value matches
            if (kvp.Value == str)
            {
              //Return the corresponding key that matches
              return kvp.Key;
            }
          }
        }
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      try
      {
        // A value of another type throws InvalidCastException here. It is caught below so that the
        // base EnumConverter formats the value instead.
        var enumValue = (T)value;
        if (enumValue != null)
        {
          Dictionary<T,string> dic = GetCustomisedDescriptionCollection(context);
          if ((dic != null))
          {
            if (dic.ContainsKey(enumValue))
            {
              return dic[enumValue];
            }
          }
        }
      }
      catch (InvalidCastException)
      {
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
    
    //Just here for clarity - just canceling the bit that says use string methods with 
    //'string' type - in this case, don't!
    public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
    {
        // Strings are accepted so that ConvertFrom can map a description picked in the grid back
        // to its value.
        if (typeof(string).IsAssignableFrom(sourceType))
        {
            return true;
        }
        return base.CanConvertFrom(context, sourceType);
    }
    //Just here for clarity - just canceling the bit that says use string methods with 
    //'string' type - in this case, don't!
    public  override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType)
    {
        if (destinationType == typeof(string))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }
    //Just here for clarity - just want to enforce the standard values
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      // Exclusive means the grid offers only the drop-down list, not free text.
      return true;
    }
    //Just here for clarity - just want to enforce the standard values
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }
  }
}
