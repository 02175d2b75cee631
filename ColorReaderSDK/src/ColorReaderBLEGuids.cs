using System;
using System.Linq;
using Windows.Devices.Bluetooth;

namespace ColorReaderSDK
{
    class ColorReaderBLEGuids
    {
        // BLE reader
        internal static Guid SERVICE_GUID = new Guid("{DA2B84F1-6279-48DE-BDC0-AFBEA0226079}");//4  - UUID of the BTLE service
        internal static Guid BRSP_INFO_UUID = new Guid("{99564A02-DC01-4D3C-B04E-3BB1EF0571B2}");
        internal static Guid BRSP_MODE_UUID = new Guid("{A87988B9-694C-479C-900E-95DFA6C00A24}");
        internal static Guid BRSP_RX_UUID = new Guid("{BF03260C-7205-4C25-AF43-93B1C299D159}");//7  - UUID of the Characteristic for tx ( for use when writing to device)
        internal static Guid BRSP_TX_UUID = new Guid("{18CDA784-4BD3-4370-85BB-BFED91EC86AF}");//10 - UUID of the Characteristic for handling notifications recieved from device.
        internal static Guid BRSP_CTS_UUID = new Guid("{0A1934F5-24B8-4F13-9842-37BB167C6AFF}");
        internal static Guid BRSP_RTS_UUID = new Guid("{FDD6B4D3-046D-4330-BDEC-1FD0C90CB43B}");
    }
}
