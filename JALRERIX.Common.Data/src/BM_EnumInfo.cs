/*
 * Extension method that returns an enum value's DescriptionAttribute text, or its name when it has
 * none.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace JALRERIX.Common.Data
{
  public static  class BM_EnumInfo
  {
    public static string Description(this Enum enumValue)
    {
      // Get the Description value
      Type type = enumValue.GetType();
      // The value must name exactly one defined member; a combined or undefined value has no
      // matching field, and the lookup fails.
      FieldInfo fInfo = type.GetField(enumValue.ToString());
      object[] attrib = fInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
      if (attrib.Length > 0)
        return ((DescriptionAttribute)attrib[0]).Description;


      // if no DescriptionAttribute exists return string representation of enum value
      return enumValue.ToString();
    }

  }
}
