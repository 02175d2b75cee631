/*
 * Eight float channel readings from violet to red, 32 bytes in total. The byte constructor splits
 * the input into 4-byte groups and converts each with BitConverter, then passes the floats to the
 * array constructor. Serialize writes the channels back in the same order. Descriptor and RawData
 * yield names and values in matching order, so the two can be paired position by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ColorReaderSDK
{
	public class WolverineChannelRaw
	{
		public float Violet_Ch;
		public float DkBlue_Ch;
		public float LtBlue_Ch;
		public float LtGreen_Ch;
		public float DkGreen_Ch;
		public float Yellow_Ch;
		public float Orange_Ch;
		public float Red_Ch;
		public const int SizeOfMe = 32;
		public IEnumerable<String> Descriptor
		{
			get
			{
				yield return "Violet";
				yield return "DkBlue";
				yield return "LtBlue";
				yield return "LtGreen";
				yield return "DkGreen";
				yield return "Yellow";
				yield return "Orange";
				yield return "Red";
			}
		}
		public IEnumerable<float> RawData
		{
			get
			{
				yield return Violet_Ch;
				yield return DkBlue_Ch;
				yield return LtBlue_Ch;
				yield return LtGreen_Ch;
				yield return DkGreen_Ch;
				yield return Yellow_Ch;
				yield return Orange_Ch;
				yield return Red_Ch;
			}
		}
		public WolverineChannelRaw(byte[] input)
		: this(input.Batch(4).Select(x=> BitConverter.ToSingle(x.ToArray(),0)).ToArray())
		{
		}
		public WolverineChannelRaw(float[] values)
		{
			// With fewer than 8 values every channel stays 0. Values past the eighth are ignored.
			if (values.Length >= 8)
			{
				Red_Ch = values[7];
				Orange_Ch = values[6];
				Yellow_Ch = values[5];
				DkGreen_Ch = values[4];
				LtGreen_Ch = values[3];
				LtBlue_Ch = values[2];
				DkBlue_Ch = values[1];
				Violet_Ch = values[0];
			}
		}
		public byte[] Serialize()
		{
			return BitConverter.GetBytes(Violet_Ch)
					.Concat(BitConverter.GetBytes(DkBlue_Ch))
					.Concat(BitConverter.GetBytes(LtBlue_Ch))
					.Concat(BitConverter.GetBytes(LtGreen_Ch))
					.Concat(BitConverter.GetBytes(DkGreen_Ch))
					.Concat(BitConverter.GetBytes(Yellow_Ch))
					.Concat(BitConverter.GetBytes(Orange_Ch))
					.Concat(BitConverter.GetBytes(Red_Ch))
					.ToArray();
		}
	}
}
