using System.IO.Ports;

namespace VFD_Setup
{
    // One request line and one reply line at a time to the display module on a serial port.
    public class PortProber
    {
        private SerialPort port;

        public void Open(string portName, int baudRate)
        {
            port = new SerialPort(portName, baudRate);
            port.NewLine = "\n";
            port.ReadTimeout = 1000;
            port.WriteTimeout = 1000;
            port.Open();
        }

        public string Request(string line)
        {
            port.WriteLine(line);
            return port.ReadLine();
        }

        // The module answers "?" with a line that starts with "VFD".
        public bool Probe()
        {
            return Request("?").StartsWith("VFD");
        }

        public void Close()
        {
            if (port != null)
                port.Close();
        }
    }
}
