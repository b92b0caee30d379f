/*
 * One filter condition: property name and descriptor, comparison value and operator, all internal.
 */
using System.ComponentModel;

namespace CaldaRen
{
  public struct SingleFilterInfo
  {
    internal string PropertyName;
    internal PropertyDescriptor Property;
    internal object Value;
    internal FilterOperator Operator;
  }
}
