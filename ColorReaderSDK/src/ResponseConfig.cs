/*
 * Receives the configuration reply: byte 0 is the message ID and the payload from offset 1 is
 * parsed by DT_MSG_CP_CFG_GENERIC. Every IConfiguration member forwards to that parsed payload, so
 * Process must succeed before any of them is read. Until then _data is null and the getters throw
 * NullReferenceException.
 */
using System;

namespace ColorReaderSDK
{
	// Sizess in bytes: 82
	internal class ResponseConfig: IDeviceResponse, IConfiguration
	{
		#region Constants
		private const Byte DT_MSGID_CP_CFG = 0xC5;
		#endregion

		#region Constructor
		internal ResponseConfig(eDeviceType deviceType)
		{
			_deviceType = deviceType;
			msgid = DT_MSGID_CP_CFG;
			// 2 + 80 = 82 bytes. This covers the ID byte plus the 81-byte payload.
			_size = sizeof(UInt16) + 80;
		}
		#endregion

		#region Private_members
		Byte msgid;
		DT_MSG_CP_CFG_GENERIC _data;
		UInt16 _size;
		eDeviceType _deviceType;
		#endregion

		#region Deserializable_methods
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
			// Shorter buffers are rejected and _data is left untouched. Longer ones are accepted,
			// and the extra bytes end up in the payload's raw copy.
			if (input.Length < _size)
				return false;
			// Overwrites the expected 0xC5 with whatever byte 0 holds, without comparing it.
			msgid = input[0];
			_data = new DT_MSG_CP_CFG_GENERIC(input, 1);
			return true;
		}
		#endregion

		#region IConfiguration_implementation
		public byte[] Data
		{
			get { return _data.Serialize(); }
		}
		public string SerialNumber
		{
			get { return _data.SerialNumber; }
		}
		public bool LABCommandSupported
		{
			get { return _data.LABCommandSupported; }
		}
		public bool OATFirmwareUpdateSupported
		{
			get { return _data.OATFirmwareUpdateSupported; }
		}
		public bool ExtendedCoefficientsAvialable
		{
			get { return _data.ExtendedCoefficientsAvialable; }
		}
		public bool DANNCoefficientsAvailable
		{
			get { return _data.DANNCoefficientsAvailable; }
		}
		public bool XYZCommandSupported
		{
			get { return _data.XYZCommandSupported; }
		}
		public bool ColorProfilesSupported
		{
			get { return _data.ColorProfilesSupported; }
		}
		public bool GenericCalCoefficientsAvailable
		{
			get { return _data.GenericCalCoefficientsAvailable; }
		}

		public string ModelName
		{
			get { return _data.ModelName; }
		}

		public bool MeasureButtonEnabled
		{
			get { return _data.MeasureButtonEnabled; }
		}

		public UInt32 TimeoutInMilliSeconds
		{
			get { return _data.TimeoutInMilliSeconds; }
		}

		public bool SettingsConfigSupported
		{
			get { return _data.SettingsConfigSupported; }
		}

		public GAINS Gain
		{
			get { return _data.Gain; }
		}

		public UInt16 Integration
		{
			get { return _data.Integration; }
		}

		public bool EnableLowBatteryHandler
		{
			get { return _data.EnableLowBatteryHandler; }
		}

		public UInt16 StatusLEDDutyCycle
		{
			get { return _data.StatusLEDDutyCycle; }
		}
		public UInt16 LowBatteryShutoffADC
		{
			get { return _data.LowBatteryShutoffADC; }
		}
		#endregion
	}
}
