/*
 * Holds the serializable settings of one numbered cell: G-code, angle, visibility, next cell,
 * material, and ten-slot arrays of offsets, sizes and park positions with their names. The
 * DefaultValue attributes let the XML serializer leave out values equal to their defaults.
 * setOffset and setSize store a value and then have MachController reapply the offsets of the
 * motors affected.
 */
using System;
using System.Collections.Generic;
using CaldaRen;
using System.Xml.Serialization;
using System.ComponentModel;

namespace CylaRen
{
	[Serializable]
	public class Cell
	{
		/// <summary>
		/// Used by serialization; the arrays stay null until the serializer or a caller assigns
		/// them.
		/// </summary>
		public Cell()
		{
		}

		/// <summary>
		/// Cell number with one offset, size and park place for each of the ten axes.
		/// </summary>
		public Cell(int number)
		{
			this.number = number;
			offset = new double[10];
			offsetName = new string[10];
			size = new double[10];
			sizeName = new string[10];
			park = new double[10];
			parkName = new string[10];
		}

		int number;
		public int Number { get { return number; } set { number = value; } }
		string gcode;
		[DefaultValue("")]
		public string Gcode { get { return gcode; } set { gcode = value; } }
		double degrees;
		[DefaultValue(0)]
		public double Degrees { get { return degrees; } set { degrees = value; } }
		bool alwaysVisible;
		[DefaultValue(false)]
		public bool AlwaysVisible { get { return alwaysVisible; } set { alwaysVisible = value; } }
		double[] offset;
		public double[] Offset { get { return offset; } set { offset = value; } }
		string[] offsetName;
		public string[] OffsetName { get { return offsetName; } set { offsetName = value; } }
		double[] size;
		public double[] Size { get { return size; } set { size = value; } }
		string[] sizeName;
		public string[] SizeName { get { return sizeName; } set { sizeName = value; } }
		double[] park;
		public double[] Park { get { return park; } set { park = value; } }
		string[] parkName;
		public string[] ParkName { get { return parkName; } set { parkName = value; } }

		/// <summary>
		/// Index picks the slot and also selects the motors, by offset number, whose offsets are
		/// reapplied.
		/// </summary>
		public void setOffset(int Index, double value)
		{
			offset[Index] = value;
			List<Motor> motors = MachController.I.getMotorsByOffsetNumber(Index);
			foreach (Motor motor in motors)
			{
				MachController.I.SetMotorOffset(motor);
			}
		}

		/// <summary>
		/// Motors are chosen by axis and not by Index, so Index only picks the storage slot.
		/// </summary>
		public void setSize(int Index, double value, AxisType axis)
		{
			size[Index] = value;
			List<Motor> motors = MachController.I.getMotorsByAxis(axis);
			foreach (Motor motor in motors)
			{
				MachController.I.SetMotorOffset(motor);
			}
		}

		int nextCell;
		[DefaultValue(0)]
		public int NextCell { get { return nextCell; } set { nextCell = value; } }
		string materialType;
		[DefaultValue("")]
		public string MaterialType { get { return materialType; } set { materialType = value; } }
	}

}
