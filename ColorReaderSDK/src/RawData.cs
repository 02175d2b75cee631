using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ColorReaderSDK
{
    class DT_MSG_CP_SENSOR_COMPLETERAW : IFullRawData // Complete Raw data has 20 16-bit integers
    {
        private const int COMPLETE_RAW_DATA_LENGH = 20;
        
        private ushort[] rawData;
        private static IEnumerable<byte> ToArray(byte b)
        {
            yield return b;
        }

        public byte[] Serialize()
        {
            return rawData.Select(x => BitConverter.GetBytes(x)).Aggregate((x, y) => x.Concat(y).ToArray());
        }

        public DT_MSG_CP_SENSOR_COMPLETERAW(int a)
        {
            rawData = new ushort[COMPLETE_RAW_DATA_LENGH];
        }

        public DT_MSG_CP_SENSOR_COMPLETERAW(byte[] input, int startIndex)
        {
            rawData = input.Skip(startIndex).Take(40).Batch(2).Select(x => x.ToArray()).Select(x => BitConverter.ToUInt16(x, 0)).ToArray();
        }

        public DT_MSG_CP_SENSOR_COMPLETERAW(ushort[] data)
        {
            rawData = data;
        }
        /// <summary>
        /// Gets the raw data values.
        /// </summary>
        public ushort[] RawData
        {
            get
            {
                return rawData;
            }
        }
        /// <summary>
        /// Gets the values for sample first integration.
        /// </summary>
        public SampleChannelFirstIntegration sampleFirstIntegration
        {
            get
            {
                return new SampleChannelFirstIntegration(rawData);
            }
        }
        /// <summary>
        /// Gets the values for sample second integration.
        /// </summary>
        public SampleChannelSecondIntegration sampleSecondIntegration
        {
            get
            {
                return new SampleChannelSecondIntegration(rawData.Skip(5).ToArray());
            }
        }
        /// <summary>
        /// Gets the values for reference first integration.
        /// </summary>
        public ReferenceFourChannel referenceFirstIntegration
        {
            get
            {
                return new ReferenceFourChannel(rawData.Skip(10).ToArray());
            }
        }
        /// <summary>
        /// Gets the values for reference second integration.
        /// </summary>
        public ReferenceFourChannel referenceSecondIntegration
        {
            get
            {
                return new ReferenceFourChannel(rawData.Skip(15).ToArray());
            }
        }
    }

    class SampleChannelFirstIntegration
    {
        /// <summary>
        /// Gets the green channel value for sample first itegration.
        /// </summary>
        public UInt16 Green { get; private set; }
        /// <summary>
        /// Gets the yellow channel value for sample first itegration.
        /// </summary>
        public UInt16 Yellow { get; private set; }
        /// <summary>
        /// Gets the orange channel value for sample first itegration.
        /// </summary>
        public UInt16 Orange { get; private set; }
        /// <summary>
        /// Gets the red channel value for sample first itegration.
        /// </summary>
        public UInt16 Red { get; private set; }
        /// <summary>
        /// Gets the temperature value for sample first itegration.
        /// </summary>
        public float Temperature { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="SampleChannelFirstIntegration"/> with the specified array.
        /// The array must hold at least five elements.
        /// </summary>
        /// <param name="input">The input array.</param>
        public SampleChannelFirstIntegration(UInt16[] input)
        {
            Green = input[0];
            Yellow = input[1];
            Orange = input[2];
            Red = input[3];
            Temperature = TemperatureConversion.FromCaran(input[4]);
        }
    }

    class SampleChannelSecondIntegration
    {
        /// <summary>
        /// Gets the green channel value for sample second itegration.
        /// </summary>
        public UInt16 Green { get; private set; }
        /// <summary>
        /// Gets the yellow channel value for sample second itegration.
        /// </summary>
        public UInt16 Yellow { get; private set; }
        /// <summary>
        /// Gets the violet channel value for sample second itegration.
        /// </summary>
        public UInt16 Violet { get; private set; }
        /// <summary>
        /// Gets the blue channel value for sample second itegration.
        /// </summary>
        public UInt16 Blue { get; private set; }
        /// <summary>
        /// Gets the temperature value for sample second itegration.
        /// </summary>
        public float Temperature { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="SampleChannelSecondIntegration"/> with the specified array.
        /// The array must hold at least five elements.
        /// </summary>
        /// <param name="input">The input array.</param>
        public SampleChannelSecondIntegration(UInt16[] input)
        {
            Green = input[0];
            Yellow = input[1];
            Violet = input[2];
            Blue = input[3];
            Temperature = TemperatureConversion.FromCaran(input[4]);
        }
    }

    class ReferenceFourChannel
    {
        /// <summary>
        /// Gets the green channel value for reference itegration.
        /// </summary>
        public UInt16 Green { get; private set; }
        /// <summary>
        /// Gets the red channel value for reference itegration.
        /// </summary>
        public UInt16 Red { get; private set; }
        /// <summary>
        /// Gets the blue channel value for reference itegration.
        /// </summary>
        public UInt16 Blue { get; private set; }
        /// <summary>
        /// Gets the clear channel value for reference itegration.
        /// </summary>
        public UInt16 Clear { get; private set; }
        /// <summary>
        /// Gets the temperature value for reference itegration.
        /// </summary>
        public float Temperature { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="ReferenceFourChannel"/> with the specified array.
        /// The array must hold at least five elements.
        /// </summary>
        /// <param name="input">The input array.</param>
        public ReferenceFourChannel(UInt16[] input)
        {
            Green = input[0];
            Red = input[1];
            Blue = input[2];
            Clear = input[3];
            Temperature = TemperatureConversion.FromCaran(input[4]);
        }
    }
}
