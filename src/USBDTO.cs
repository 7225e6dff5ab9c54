namespace MiniSensApplication
{
    /// <summary>
    /// A USB device found by the HID scan: its name and "VID,PID".
    /// </summary>
    public class USBDTO
    {
        public string name;
        public string usbvidandpid;
    }
}
