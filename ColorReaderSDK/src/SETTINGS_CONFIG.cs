/*
 * A 32-byte settings block: model (8), LED duty (2), serial (10), integration (2), gain (1),
 * measure button (1), timeout (4), low-battery flag (1), shutoff ADC (2) and a checksum byte. The
 * checksum is the low 8 bits of the sum of the preceding bytes. Every setter recomputes it, and
 * Serialize rebuilds the block from the current fields. DeSerialize accepts input only when the
 * size and checksum match.
 */
using System;
using System.Linq;
using System.Text;

namespace ColorReaderSDK
{
	// Size in bytes: 32
	internal class SETTINGS_CONFIG
	{
		public String Model
		{
			get
			{
				// Zero bytes are removed wherever they occur. Non-ASCII bytes decode as '?'.
				return new string(Encoding.ASCII.GetChars((from x in model where x != 0 select x).ToArray()));
			}
			set
			{
				// Characters outside ASCII are encoded as '?'.
				model = Encoding.ASCII.GetBytes(value)
						.MakeSizeAppendFiller(8, 0)
						.ToArray();
				UpdateChecksum();
			}
		}
		public String Serial
		{
			get
			{
				return new string(Encoding.ASCII.GetChars((from x in serial where x != 0 select x).ToArray()));
			}
			set
			{
				serial = Encoding.ASCII.GetBytes(value)
						.MakeSizeAppendFiller(10, 0)
						.ToArray();
				UpdateChecksum();
			}
		}

		public UInt16 Integration
		{
			get { return integration; }
			set
			{
				integration = value;
				UpdateChecksum();
			}
		}
		public Byte Gain
		{
			get { return gain; }
			set
			{
				gain = value;
				UpdateChecksum();
			}
		}
		public Byte EnableMeasureButton
		{
			get { return enable_measure_button; }
			set
			{
				enable_measure_button = value;
				UpdateChecksum();
			}
		}
		public UInt32 TimeoutInMilliSeconds
		{
			get { return timeout_msec; }
			set
			{
				timeout_msec = value;
				UpdateChecksum();
			}
		}
		public Byte EnableLowBatteryHandler
		{
			get { return enable_lowbattery_handler; }
			set
			{
				enable_lowbattery_handler = value;
				UpdateChecksum();
			}
		}
		public UInt16 StatusLEDDutyCycle
		{
			get { return status_led_dutycycle; }
			set
			{
				status_led_dutycycle = value;
				UpdateChecksum();
			}
		}
		public UInt16 LowBatteryShutoffADC
		{
			get { return battery_shutoff_adc; }
			set
			{
				battery_shutoff_adc = value;
				UpdateChecksum();
			}
		}
		#region Private_members
		private Byte[] model = new byte[8];
		private UInt16 status_led_dutycycle;
		private Byte[] serial = new byte[10];
		private UInt16 integration;
		private Byte gain;
		private Byte enable_measure_button;
		private UInt32 timeout_msec;
		private Byte enable_lowbattery_handler;
		private UInt16 battery_shutoff_adc;
		private Byte checksum;
		#endregion

		#region Constructor
		/// <summary>
		/// Copies each setting from another configuration through the setters, so the checksum is
		/// recomputed after each one and ends up covering all of them. Booleans become 1 or 0.
		/// </summary>
		internal SETTINGS_CONFIG(IConfiguration configuration)
		{
			Model = configuration.ModelName;
			StatusLEDDutyCycle = configuration.StatusLEDDutyCycle;
			Serial = configuration.SerialNumber;
			Integration = configuration.Integration;
			Gain = (Byte)configuration.Gain;
			EnableMeasureButton = (Byte)(configuration.MeasureButtonEnabled ? 1 : 0);
			EnableLowBatteryHandler = (Byte)(configuration.EnableLowBatteryHandler ? 1 : 0);
			TimeoutInMilliSeconds = configuration.TimeoutInMilliSeconds;
			LowBatteryShutoffADC = configuration.LowBatteryShutoffADC;
		}
		internal SETTINGS_CONFIG()
		{
			// Gives the checksum field a value consistent with the freshly zeroed fields.
			UpdateChecksum();
		}
		#endregion

		#region Serializable_methods
		internal const int SizeOfMe = 32;
		public bool DeSerialize(byte[] input)
		{
			// Anything other than exactly 32 bytes returns false and leaves every field unchanged.
			if (input.Length == SizeOfMe)
			{
				int index = 0;
				// Parse the input
				if ((byte)input.Take(input.Length - 1).Select(x=>(int)x).Sum() == input.Last())
				{
					model = input.Skip(index).Take(8).ToArray();
					index += 8;
					// Multi-byte values are read with BitConverter in the machine's byte order.
					status_led_dutycycle = BitConverter.ToUInt16(input, index);
					index += 2;
					serial = input.Skip(index).Take(10).ToArray();
					index += 10;
					integration = BitConverter.ToUInt16(input, index);
					index += 2;
					gain = input[index];
					++index;
					enable_measure_button = input[index];
					++index;
					timeout_msec = BitConverter.ToUInt32(input, index);
					index += 4;
					enable_lowbattery_handler = input[index];
					++index;
					battery_shutoff_adc = BitConverter.ToUInt16(input, index);
					index += 2;
					// index is 31 here, the final byte.
					checksum = input[index];
					// We're done
					return true;
				}
				else
					return false;
			}
			else
				return false;
		}

		private byte[] UpdateChecksum()
		{
			var bytes = model
						.Concat((status_led_dutycycle).ToEnumerable())
						.Concat(serial)
						.Concat(integration.ToEnumerable())
						.Concat(gain.ToEnumerable())
						.Concat(enable_measure_button.ToEnumerable())
						.Concat(timeout_msec.ToEnumerable())
						.Concat(enable_lowbattery_handler.ToEnumerable())
						.Concat(battery_shutoff_adc.ToEnumerable());
			// The cast keeps only the low 8 bits of the sum.
			checksum = (byte)(bytes.Select(x => (int)x).Sum());
			return bytes.Concat(checksum.ToEnumerable()).ToArray();
		}
		public byte[] Serialize()
		{
			// Recomputes the checksum from the current fields instead of reusing a stored or
			// deserialized one.
			return UpdateChecksum();
		}
		#endregion
	}
}
