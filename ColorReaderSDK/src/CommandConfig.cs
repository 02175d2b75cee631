/*
 * Builds the fixed two-byte request 0x80, 0x04 that asks the device for its configuration, with a
 * checksum equal to the sum of the two bytes.
 */
using System;

namespace ColorReaderSDK
{
	// Size in bytes: 2
	internal class CommandConfig : IDeviceCommand
	{
		#region Constants
		private const Byte CP_MSGID_DT_DATA_REQ = 0x80;
		private const Byte CP_MSGDF_DT_DATREQ_CFG = 0x04;
		#endregion

		#region Private_members
		Byte msgid;
		Byte datatype_id;
		UInt16 _checksum;
		byte[] _data;

		internal CommandConfig()
		{
			msgid = CP_MSGID_DT_DATA_REQ;
			datatype_id = CP_MSGDF_DT_DATREQ_CFG;

			// 0x80 + 0x04 = 0x84, which fits easily in the ushort.
			_checksum = (ushort)(msgid + datatype_id);
			_data = new byte[] { msgid, datatype_id };
		}
		#endregion

		#region Serializable_methods
		public UInt16 Checksum
		{
			get { return _checksum; }
		}
		public byte[] Data
		{
			get { return _data; }
		}
		#endregion
	}
}
