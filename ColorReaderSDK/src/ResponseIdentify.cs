/*
 * Receives the identification reply: byte 0 is the message ID, then an 11-byte firmware version
 * and a 10-byte ID, 22 bytes in all. Process copies the two fields. Firmware stops at the first
 * zero byte, while ID keeps every character. DeviceType maps the ID text through MessageConstants.
 */
using System;
using System.Text;

namespace ColorReaderSDK
{
	// Size in bytes: 22
	internal class ResponseIdentify: IDeviceResponse, IIdentification
	{
		#region Constants
		private const Byte DT_MSGDF_CP_SIZ_FW_VERSION = 0x0B;
		private const Byte DT_MSGDF_CP_SIZ_ID = 0x0A;
		private const byte DT_MSGID_CP_ID = 0xC2;
		#endregion

		#region Private_members
		Byte msgid;
		private const ushort _size = sizeof(Byte) + DT_MSGDF_CP_SIZ_FW_VERSION + DT_MSGDF_CP_SIZ_ID;
		Byte[] _firmware = new Byte[DT_MSGDF_CP_SIZ_FW_VERSION];
		Byte[] _identification = new Byte[DT_MSGDF_CP_SIZ_ID];
		#endregion

		#region Deserializable_methods
		internal ResponseIdentify()
		{
			msgid = DT_MSGID_CP_ID;
		}
		public byte MessageID
		{
			get
			{
				return msgid;
			}
		}
		public ushort ResponseLength
		{
			get { return _size; }
		}

		public bool Process(byte[] input)
		{
			// A short input returns false and leaves the previous field contents in place.
			if (input.Length < _size)
				return false;

			Array.Copy(input, 1, _firmware, 0, DT_MSGDF_CP_SIZ_FW_VERSION);
			// Offset 12 = 1 ID byte + 11 firmware bytes.
			Array.Copy(input, 12, _identification, 0, DT_MSGDF_CP_SIZ_ID);
			return true;
		}
		#endregion

		#region IIdentification_implementation

		public string Firmware
		{
			get
			{
				var builder = String.Empty;
				foreach (var ch in Encoding.UTF8.GetChars(_firmware))
				{
					if (ch == 0)// End of firmware version
						break;
					builder += ch.ToString();
				}
				return builder;
			}
		}

		public string ID
		{
			get
			{
				var builder = String.Empty;
				// There is no zero check here, so padding NULs stay in the string and reach
				// ToDeviceType.
				foreach (var ch in Encoding.UTF8.GetChars(_identification))
				{
					builder += ch.ToString();
				}
				return builder;
			}
		}
		public byte[] Data
		{
			get
			{
				// Re-encodes the trimmed firmware text rather than returning the raw 11 bytes.
				return Encoding.ASCII.GetBytes(Firmware);
			}
		}

		public eDeviceType DeviceType
		{
			get { return MessageConstants.ToDeviceType(ID); }
		}
		#endregion
	}
}
