namespace CaldaRen.CustomTypeConverters
{
  #region using
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Reflection;
  #endregion using
  
  /// <summary>
  /// Extension of the EnumTypeConverter which uses the Description attribute
  /// on the enumerated type to get the text to display rather than the raw value.
  /// This code does not check for duplicate description attributes, so if two Enum
  /// values have the same description, you will get spurious errors.
  /// </summary>
  public class DescriptionAttributeEnumConverter<T>
    : DescriptiveEnumConverter<T>
  {
    /// <summary>
    /// Returns a dictionary mapping the values of the enumerated type to the
    /// descriptions read from the attributes on the fields of the enum
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public override Dictionary<T, string> GetCustomisedDescriptionCollection(ITypeDescriptorContext context)
    {
      T enumValue;
      // A new dictionary is built on each call, in the order Enum.GetValues returns. Only the
      // first Description attribute of a field is used, and inherited attributes are not searched.
      var dic = new Dictionary<T, string>();                                  //Dic that will match an instance of an enumerated type with it's description
      foreach (T enumValue_loopVariable in Enum.GetValues(typeof(T)))
      {
        enumValue = enumValue_loopVariable;
        if (dic.ContainsKey(enumValue)) continue;
        // The field is looked up by the value's name. A value with no field of its own gets null
        // here and falls back to its ToString text.
        FieldInfo fieldInfo = EnumType.GetField(enumValue.ToString());        //Get the field information

        if (!(fieldInfo == null))
        {
          //Get the description attribute from it's collection
          DescriptionAttribute[] descriptionAttribs = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute),false)
            as DescriptionAttribute[];

          //If there is at least 1 description, then use it to display..
          if ((descriptionAttribs != null) && (descriptionAttribs.Length > 0) )
          {
            // ..add it to the dictionary against the actual value.
            dic.Add(enumValue, descriptionAttribs[0].Description);
            continue;
          }
        }
        //Otherwise use the enum itself
        dic.Add(enumValue, enumValue.ToString());
      }
      return dic;
    }
  }
}
