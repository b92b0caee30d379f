namespace CaldaRen
{
	public static class Enum<T>
	{
		public static string Description(T value)
		{
			System.ComponentModel.DescriptionAttribute[] attributes;
			// value.ToString() must match a declared member name, so combined flags or undefined
			// values find no field.
			attributes = (System.ComponentModel.DescriptionAttribute[])typeof(T).GetField(value.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
			
			// Without a Description attribute the member name itself is returned.
			if (attributes.Length > 0)
			{
				return attributes[0].Description;
			} else {
				return value.ToString();
			}
		}
	}
}
