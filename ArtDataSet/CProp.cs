/*
 * Pairs a name with a value of any type; protobuf-net serializes only the two tagged private
 * fields, not the public properties.
 */
#region using directives

using System;

using ProtoBuf;

#endregion

namespace ArtDataSet
{
	[Serializable, ProtoContract(UseProtoMembersOnly = true)]
	public class CProp
	{
		public CProp()
		{
			_name = String.Empty;
			_value = null;
		}

		public CProp(string name, object value)
		{
			_name = name;
			_value = value;
		}


		public string Name { get { return _name; }set { _name = value; } }
		public object Value { get { return _value; } set { _value = value; } }
		
		

		[ProtoMember(1)]
		private string _name;
		
		/// <summary>
		/// DynamicType stores the value's runtime type, so this object-typed field can be restored.
		/// </summary>
		[ProtoMember(2, DynamicType = true)]
		private object _value;
	}
}
