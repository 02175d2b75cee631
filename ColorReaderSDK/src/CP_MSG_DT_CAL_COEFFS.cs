/*
 * Holds 31 single-precision calibration coefficients and converts them to and from bytes and
 * double arrays. Serialize writes each float with BitConverter, 4 bytes each in the machine's byte
 * order, for 124 bytes in all. The byte-array constructor reads the same layout back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ColorReaderSDK
{
	// Size in bytes: 124
	internal struct CP_MSG_DT_CAL_COEFFS
	{
		/// <summary>
		/// Number of floats in the matrix. Every loop here runs to this count, so buffers are 31 ×
		/// 4 = 124 bytes.
		/// </summary>
		private const int CP_NUM_CAL_TILES = 31;

		private static IEnumerable<byte> ToArray(Byte b)
		{
			yield return b;
		}

		#region Serializable_methods
		public byte[] Serialize()
		{
			List<Byte> ret = new List<byte>();

			for (int i = 0; i < CP_NUM_CAL_TILES; i++)
			{
				ret.AddRange(BitConverter.GetBytes(calibration_matrix[i]));
			}

			return ret.ToArray();
		}

		/// <summary>
		/// The argument is ignored. It exists to allocate a zeroed array, since a
		/// default-constructed struct has a null calibration_matrix and Serialize or Coefficients
		/// would then throw.
		/// </summary>
		public CP_MSG_DT_CAL_COEFFS(int a)
		{
			calibration_matrix = new float[CP_NUM_CAL_TILES];
		}

		/// <summary>
		/// coeff needs at least 31 entries or indexing throws. Extra entries are ignored, and each
		/// double is narrowed to float, so precision is lost.
		/// </summary>
		public CP_MSG_DT_CAL_COEFFS(double[] coeff)
		{
			calibration_matrix = new float[CP_NUM_CAL_TILES];

			for (int i = 0; i < CP_NUM_CAL_TILES; i++)
			{
				calibration_matrix[i] = (float)coeff[i];
			}
		}
		#endregion

		#region Deserializable_methods
		/// <summary>
		/// input must hold 124 bytes from startIndex, or BitConverter.ToSingle throws.
		/// </summary>
		public CP_MSG_DT_CAL_COEFFS(byte[] input, int startIndex)
		{
			calibration_matrix = new float[CP_NUM_CAL_TILES];

			for (int i = 0; i < CP_NUM_CAL_TILES; i++)
			{
				calibration_matrix[i] = BitConverter.ToSingle(input, startIndex);
				startIndex += 4;
			}
		}
		
		#endregion

		public double[] Coefficients()
		{
			double[] tiles = new double[CP_NUM_CAL_TILES];
			for (int i = 0; i < tiles.Length; i++)
			{
				tiles[i] = calibration_matrix[i];
			}
			return tiles;
		}
		#region Private_members
		float[] calibration_matrix;
		#endregion
	}
}
