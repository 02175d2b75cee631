/*
 * Device status record. Twenty single-byte fields are followed by 3 gain bytes and 12 LED
 * intensity bytes. The byte constructor and Serialize use the same order. Two-byte values are
 * stored as separate high and low bytes and recombined by the properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ColorReaderSDK
{
	// Size in bytes: 28
	internal struct DT_MSG_CP_STATUS
	{
		private const int DT_MSGDF_CP_NUM_SENSORS = 3;
		private const int DT_MSGDF_CP_NUM_LEDS = 12;

		/// <summary>
		/// Wraps one byte as a sequence so Serialize can chain it with Concat.
		/// </summary>
		private static IEnumerable<byte> ToArray(Byte b)
		{
			yield return b;
		}

		public byte[] Serialize()
		{
			return ToArray(status_ok)
				.Concat(ToArray(reset_cause))
				.Concat(ToArray(num_readings))
				.Concat(ToArray(bat_state))
				.Concat(ToArray(bat_volts_ms))
				.Concat(ToArray(bat_volts_ls))
				.Concat(ToArray(bat_critical))
				.Concat(ToArray(calibrated))
				.Concat(ToArray(err_flags_ms))
				.Concat(ToArray(err_flags_ls))
				.Concat(ToArray(pin_ms))
				.Concat(ToArray(pin_mid))
				.Concat(ToArray(pin_ls))
				.Concat(ToArray(sensorconfig))
				.Concat(ToArray(reserved1))
				.Concat(ToArray(reserved2))
				.Concat(ToArray(integ_time_ms))
				.Concat(ToArray(integ_time_ls))
				.Concat(ToArray(led_state_ms))
				.Concat(ToArray(led_state_ls))
				.Concat(gain_id)
				.Concat(led_intensities)
				.ToArray();
		}

		/// <summary>
		/// The argument is ignored. It gives zeroed fields and allocated arrays, since a default
		/// struct has null arrays and Concat in Serialize would throw ArgumentNullException.
		/// </summary>
		public DT_MSG_CP_STATUS(int  a)
		{
			status_ok = 0;
			reset_cause = 0;
			num_readings = 0;
			bat_state = 0;
			bat_volts_ms = 0;
			bat_volts_ls = 0;
			bat_critical = 0;
			calibrated = 0;
			err_flags_ms = 0;
			err_flags_ls = 0;
			pin_ms = 0;
			pin_mid = 0;
			pin_ls = 0;
			sensorconfig = 0;
			reserved1 = 0;
			reserved2 = 0;
			integ_time_ms = 0;
			integ_time_ls = 0;
			led_state_ms = 0;
			led_state_ls = 0;
			gain_id = new byte[DT_MSGDF_CP_NUM_SENSORS];
			led_intensities = new byte[DT_MSGDF_CP_NUM_LEDS];
		}
		public Boolean IsCalibrated
		{
			get { return calibrated == 1; }
		}
		public ushort IntegrationTime
		{
			// High byte shifted left 8 and OR'd with the low byte. For example, 0x01 and 0x2C give
			// 0x012C = 300.
			get { return (ushort)((integ_time_ms << 8) | integ_time_ls); }
		}
		public UInt16[] LEDIntensities
		{
			// Each byte is widened, so values stay 0–255.
			get { return (from x in led_intensities select (ushort)x).ToArray(); }
		}
		public ushort[] Gains
		{
			get { return (from x in gain_id select (ushort)x).ToArray(); }
		}
		public ushort BatteryVoltage
		{
			// Same recombination as IntegrationTime. For example, 0x0C and 0x80 give 3200.
			get { return (ushort)((bat_volts_ms << 8) | bat_volts_ls); }
		}
		public Byte SensorConfig
		{
			get { return sensorconfig; }
		}
		#region Private_members
		Byte status_ok;
		Byte reset_cause;
		Byte num_readings;
		Byte bat_state;
		Byte bat_volts_ms, bat_volts_ls;
		Byte bat_critical;
		Byte calibrated;
		Byte err_flags_ms, err_flags_ls;
		Byte pin_ms, pin_mid, pin_ls;
		Byte sensorconfig;
		Byte reserved1, reserved2;
		Byte integ_time_ms, integ_time_ls;
		Byte led_state_ms, led_state_ls;
		Byte[] gain_id;
		Byte[] led_intensities;
		#endregion

		#region Deserializable_methods
		/// <summary>
		/// Reads 20 bytes one by one, then copies 3 gains and 12 intensities, so input needs
		/// startIndex + 35 bytes. A short buffer throws from the indexer or from Array.Copy.
		/// </summary>
		public DT_MSG_CP_STATUS(byte[] input, int startIndex)
		{
			int index = startIndex;
			status_ok = input[index++];
			reset_cause = input[index++];
			num_readings = input[index++];
			bat_state = input[index++];
			bat_volts_ms = input[index++];
			bat_volts_ls = input[index++];
			bat_critical = input[index++];
			calibrated = input[index++];
			err_flags_ms = input[index++];
			err_flags_ls = input[index++];
			pin_ms = input[index++];
			pin_mid = input[index++];
			pin_ls = input[index++];
			sensorconfig = input[index++];
			reserved1 = input[index++];
			reserved2 = input[index++];
			integ_time_ms = input[index++];
			integ_time_ls = input[index++];
			led_state_ms = input[index++];
			led_state_ls = input[index++];
			gain_id = new byte[DT_MSGDF_CP_NUM_SENSORS];
			Array.Copy(input, index, gain_id, 0, DT_MSGDF_CP_NUM_SENSORS);
			// Advances past the 3 gain bytes, matching DT_MSGDF_CP_NUM_SENSORS.
			index += 3;
			led_intensities = new byte[DT_MSGDF_CP_NUM_LEDS];
			Array.Copy(input, index, led_intensities, 0, DT_MSGDF_CP_NUM_LEDS);
		}
		#endregion
	}
}
