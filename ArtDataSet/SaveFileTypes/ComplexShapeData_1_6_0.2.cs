/*
 * Holds the serializable form of a complex shape, and SimpleText is the only kind accepted: any
 * other IComplexShape makes the constructor throw ArgumentException. ToEntity rebuilds the
 * SimpleText, or throws SerializationException when no text record is present.
 */
using ArtDataSet.SaveFileTypes;
using ArtDataSet.SaveFileTypes.Legacy;
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ArtDataSet.SaveFileTypes
{
	[Serializable]
	internal sealed class ComplexShapeData_1_6_0
	{
		private SimpleTextData_1_6_0 simpleTextData;

		public ComplexShapeData_1_6_0(IComplexShape complexShape, ArrayList entityLinks)
		{
			SimpleText simpleText = complexShape as SimpleText;
			if (simpleText == null)
			{
				throw new ArgumentException("The data passed in is not of a format recognized by this constructor.", "complexShape");
			}
			this.simpleTextData = new SimpleTextData_1_6_0(simpleText, entityLinks);
		}

		/// <summary>
		/// simpleTextData is null only when the stream did not supply it.
		/// </summary>
		internal Entity ToEntity()
		{
			if (this.simpleTextData != null)
			{
				return this.simpleTextData.ToSimpleText();
			}
			else
			{
				throw new SerializationException("No known IComplexShape data available to deserialize.");
			}
		}
	}
}
