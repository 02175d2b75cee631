/*
 * Parses the configuration payload: nine flag bytes, 2 reserved bytes, a 10-byte serial, a 32-byte
 * settings block and 28 reserved bytes. Some capability properties require capabilities_supported
 * == 1, and others require settings_config_available == 0xFF. The settings getters return fixed
 * defaults when that block is flagged absent. Serialize returns the raw bytes kept from
 * construction rather than rebuilding them from fields.
 */
using System;
using System.Linq;
using System.Text;

namespace ColorReaderSDK
{
	// Size in bytes: 81
	internal class DT_MSG_CP_CFG_GENERIC: IConfiguration
	{
		private const int RESERVED1_SIZE = 2;
		private const int RESERVED2_SIZE = 28;
		/// <summary>
		/// 9 + 2 + 10 + 32 + 28 = 81.
		/// </summary>
		public const int SizeOfMe = 81;

		public bool LABCommandSupported
		{
			// Each flag must equal exactly 1. Any other nonzero value reads as false.
			get { return capabilities_supported == 1 && LAB_command_supported == 1; }
		}
		public bool OATFirmwareUpdateSupported
		{
			get { return capabilities_supported == 1 && OTA_firmware_update_supported == 1; }
		}
		public bool ExtendedCoefficientsAvialable
		{
			// This one is gated on the settings flag, not on capabilities_supported, as are the
			// DANN and XYZ properties.
			get { return settings_config_available == 0xFF && extended_coefficients_avialable == 1; }
		}
		public bool DANNCoefficientsAvailable
		{
			get { return settings_config_available == 0xFF && DANN_coefficients_available == 1; }
		}
		public bool XYZCommandSupported
		{
			get { return settings_config_available == 0xFF && XYZ_command_supported == 1; }
		}
		public bool ColorProfilesSupported
		{
			get { return capabilities_supported == 1 && profiles_supported == 1; }
		}

		public bool GenericCalCoefficientsAvailable
		{
			get { return capabilities_supported == 1 && generic_calcoeff_available == 1; }
		}
		public string SerialNumber
		{
			get
			{
				// Zero bytes are dropped wherever they occur, not only at the end. Non-ASCII bytes
				// decode as '?'.
				return new string(Encoding.ASCII.GetChars((from x in serial_num where x != 0 select x).ToArray()));
			}
		}
		public String ModelName
		{
			get
			{
				if (SettingsConfigSupported == false)
					return "";
				else
					return settings_config.Model;
			}
		}
		public bool MeasureButtonEnabled
		{
			get
			{
				if (SettingsConfigSupported == false)
					return false;
				else
					return settings_config.EnableMeasureButton == 1;
			}
		}
		public UInt32 TimeoutInMilliSeconds
		{
			get
			{
				// With no settings block, fixed defaults apply: 30000 ms here, 16x gain,
				// integration 200, LED duty 0x800 and shutoff ADC 0.
				if (SettingsConfigSupported == false)
					return 30000;
				else
					return settings_config.TimeoutInMilliSeconds;
			}
		}
		public GAINS Gain
		{
			get
			{
				if (SettingsConfigSupported == false)
					return GAINS.CP_MSGDF_DT_GAIN_16X;
				else
					return (GAINS)settings_config.Gain;
			}
		}
		public UInt16 Integration
		{
			get
			{
				if (SettingsConfigSupported == false)
					return 200;
				else
					return settings_config.Integration;
			}
		}
		public bool EnableLowBatteryHandler
		{
			get
			{
				if (SettingsConfigSupported == false)
					return false;
				else
					return settings_config.EnableLowBatteryHandler == 1;
			}
		}
		public UInt16 StatusLEDDutyCycle
		{
			get
			{
				if (SettingsConfigSupported == false)
					return 0x800;
				else
					return settings_config.StatusLEDDutyCycle;
			}
		}
		public UInt16 LowBatteryShutoffADC
		{
			get
			{
				if (SettingsConfigSupported == false)
					return 0;
				else
					return settings_config.LowBatteryShutoffADC;
			}
		}

		public bool SettingsConfigSupported
		{
			get
			{
				return settings_config_available == 0xFF;
			}
		}
		#region Private_members
		Byte capabilities_supported;
		Byte LAB_command_supported;
		Byte OTA_firmware_update_supported;
		Byte settings_config_available;
		Byte extended_coefficients_avialable;
		Byte DANN_coefficients_available;
		Byte XYZ_command_supported;
		Byte profiles_supported;
		Byte generic_calcoeff_available;
		private Byte[] reserved1 = new Byte[RESERVED1_SIZE];
		private Byte[] serial_num = new byte[10];

		/// <summary>
		/// Allocated up front so the constructor can fill it through DeSerialize.
		/// </summary>
		SETTINGS_CONFIG settings_config = new SETTINGS_CONFIG();
		private Byte[] reserved2 = new byte[RESERVED2_SIZE];

		#endregion
		#region Serializable_methods
		public byte[] Serialize()
		{
			return _data;
		}
		byte[] _data;
		#endregion

		#region Deserializable_methods
		internal DT_MSG_CP_CFG_GENERIC(byte[] input, int startIndex)
		{
			// Keeps every byte after startIndex, including any beyond the 81 parsed below.
			_data = input.Skip(startIndex).ToArray();
			
			// Each step takes its field from the front of the remaining bytes and hands on the
			// rest, so the field order here is the wire order. First() throws if the input runs
			// out within the flags. Take silently yields a shorter array. The DeSerialize result
			// is not checked, so on a size or checksum mismatch the settings fields keep their
			// prior values.
			input.Skip(startIndex)
				.Absorb(bs => { capabilities_supported = bs.First(); return bs.Skip(1); })
				.Absorb(bs => { LAB_command_supported = bs.First(); return bs.Skip(1); })
				.Absorb(bs => { OTA_firmware_update_supported = bs.First(); return bs.Skip(1); })
				.Absorb(bs => { settings_config_available = bs.First(); return bs.Skip(1); })
				.Absorb(bs => { extended_coefficients_avialable = bs.First(); return bs.Skip(1); })
				.Absorb(bs => { DANN_coefficients_available = bs.First(); return bs.Skip(1); })
				.Absorb(bs => { XYZ_command_supported = bs.First(); return bs.Skip(1); })
				.Absorb(bs => { profiles_supported = bs.First(); return bs.Skip(1); })
				.Absorb(bs => { generic_calcoeff_available = bs.First(); return bs.Skip(1); })
				.Absorb(bs => { reserved1 = bs.Take(RESERVED1_SIZE).ToArray(); return bs.Skip(RESERVED1_SIZE); })
				.Absorb(bs => { serial_num = bs.Take(10).ToArray(); return bs.Skip(10); })
				.Absorb(bs => { settings_config.DeSerialize(bs.Take(32).ToArray()); return bs.Skip(32); })
				.Absorb(bs => { reserved2 = bs.Take(RESERVED2_SIZE).ToArray(); return bs.Skip(RESERVED2_SIZE); });
		}
		#endregion
	}
}
