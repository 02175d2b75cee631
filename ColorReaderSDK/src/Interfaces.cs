/*
 * Declares the types that cross the boundary to native code or to SDK callers. These include
 * stdcall callback delegates, device status and type enums, and internal gain, measurement and
 * illuminant codes. They also include fixed-layout structs for enumerated devices, device details
 * and measurement results. The MarshalAs attributes take their buffer sizes from Defines, so the
 * struct layouts stay tied to those constants.
 */
using System.Runtime.InteropServices;

namespace ColorReaderSDK
{
    /// <summary>
    /// StdCall lets these delegates be marshalled as native function pointers. The delegate
    /// instance must stay referenced for as long as native code may call it, or the garbage
    /// collector can reclaim it.
    /// </summary>
    [ UnmanagedFunctionPointer( CallingConvention.StdCall ) ]
    public delegate void MeasureButtonPressed( );

    [ UnmanagedFunctionPointer( CallingConvention.StdCall ) ]
    public delegate void ConnectionStatusChanged( [ In ] eDeviceConnectionStatus status );

    /// <summary>
    /// The count is marshalled as a 4-byte int, and isEnumerating as a single byte instead of the
    /// default 4-byte Win32 BOOL.
    /// </summary>
    [ UnmanagedFunctionPointer( CallingConvention.StdCall ) ]
    public delegate void EnumerationChanged( [ In ]
        [ MarshalAs( UnmanagedType.I4 ) ] int numberOfDevices,
        [ MarshalAs( UnmanagedType.U1 ) ] bool isEnumerating );

    public enum eDeviceConnectionStatus {
        Disconnected = 0,
        Connected = 1,
        NotAvailable = 2
    }

    public enum eDeviceType {
        Unknown = 0,
        ColorReader = 1,
        ColorReaderPRO = 2,
        Wolverine = 3,
        BIC = 4
    }

    internal enum GAINS : int {
        CP_MSGDF_DT_GAIN_1X = 0,
        CP_MSGDF_DT_GAIN_4X = 1,
        CP_MSGDF_DT_GAIN_16X = 2,
        CP_MSGDF_DT_GAIN_64X = 3
    }

    internal enum RawMeasureType : int {
        RAWMSR = 0,
        PROFILE_INDEX0 = 100,
        PROFILE_INDEX1 = 101,
        PROFILE_INDEX2 = 102,
        PROFILE_INDEX3 = 103,
        PROFILE_INDEX4 = 104,
        PROFILE_INDEX5 = 105,
        PROFILE_INDEX6 = 106,
        PROFILE_INDEX7 = 107,
        FIELD_WT_CAL_READ = 252,
        FIELD_REF_CAL = 253,
        FACTORY_WT_CAL = 254,
        FIELD_WT_CAL = 255
    }

    /// <summary>
    /// Sequential layout with inline arrays places 32 name bytes before 128 ID bytes, 160 bytes in
    /// all.
    /// </summary>
    [ StructLayout( LayoutKind.Sequential, CharSet = CharSet.Ansi )]
    public struct EnumeratedDevice {
        [ MarshalAs( UnmanagedType.ByValArray, SizeConst = Defines.ENUMERATED_DEVICE_NAME_LENGTH ) ]
        public byte[ ] DeviceName;

        [ MarshalAs( UnmanagedType.ByValArray, SizeConst = Defines.ENUMERATED_DEVICE_ID_LENGTH ) ]
        public byte[ ] DeviceId;
    }

    /// <summary>
    /// Laid out as 32 serial bytes followed by 32 firmware bytes.
    /// </summary>
    [ StructLayout( LayoutKind.Sequential, CharSet = CharSet.Ansi) ]
    public struct DeviceCharacteristics {
        [ MarshalAs( UnmanagedType.ByValArray, SizeConst = Defines.DEVICE_SERIAL_LENGTH ) ]
        public byte[ ] SerialNumber;

        [ MarshalAs( UnmanagedType.ByValArray, SizeConst = Defines.DEVICE_FW_LENGTH ) ]
        public byte[ ] FirmwareVersion;
    }

    internal interface IChannel {
        uint G { get; }
        uint R { get; }
        uint B { get; }
        uint C { get; }
    }

    public enum eIlluminantObserver : int {
        D65_10Deg = 0,
        D50_2Deg = 1
    }

    /// <summary>
    /// Numbering starts at 3, above the public eIlluminantObserver values 0 and 1, so values from
    /// both enums stay distinct when converted to int.
    /// </summary>
    internal enum eIlluminantObserverInternal : int {
        D50_10Deg = 3,
        D65_2Deg = 4,
        F2_10Deg = 5,
        A_10Deg = 6,
        C_10Deg = 7,
        D55_10Deg = 8,
        D75_10Deg = 9,
        F7_10Deg = 10,
        F11_10Deg = 11,
        Horizon_10Deg = 12,
        U3000_10Deg = 13,
        F2_2Deg = 14,
        A_2Deg = 15,
        C_2Deg = 16,
        D55_2Deg = 17,
        D75_2Deg = 18,
        F7_2Deg = 19,
        F11_2Deg = 20,
        Horizon_2Deg = 21,
        U3000_2Deg = 22
    }

    public struct ColorimetricData {
        public float L;
        public float a;
        public float b;
        public float X;
        public float Y;
        public float Z;
        public eIlluminantObserver output;
    }
    /// <summary>
    /// Spectral is marshalled as a fixed inline block of 80 floats.
    /// </summary>
    public struct SpectralData {
        [ MarshalAs( UnmanagedType.ByValArray, SizeConst = Defines.MAX_SPECTRAL_DATA_LENGTH ) ]
        public float[ ] Spectral;
        public int SpectralBandStart;
        public int SpectralBandWidth;
        public int SpectralBands;
    }

    internal struct CommandResponseResult {
        public bool Succeeded;
        public IDeviceResponse MessageReceiver;
    }
}
