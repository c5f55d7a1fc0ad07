/*
 * Plain data holders for socket traffic. StateObject bundles a socket with a 4096-byte buffer, a
 * 10,000,000-byte second buffer with a position counter, and a StringBuilder. DataSend pairs a
 * header with JSON text, and SocketClient has only an empty constructor.
 */
using System.ServiceModel;
using System.Text;

using System.Net.Sockets;
using System.Windows.Forms;

namespace ELRITRA
{
    public class StateObject
    {
        public Socket workSocket = null;
        public const int BufferSize1 = 4096;
        public const int BufferSize2 = 10000000;

        public int bufferpos = 0;

        public byte[] buffer = new byte[BufferSize1];
        /// <summary>
        /// Allocated with every StateObject, so each instance takes about 10 MB.
        /// </summary>
        public byte[] buffer2 = new byte[BufferSize2];
        public StringBuilder sb = new StringBuilder();
    }

    public class DataSend
    {
        public DataSend(string hdr, string str)
        {
            header = hdr;
            jsondata = str;
        }

        public string jsondata;
        public string header = "";

    }

    public class SocketClient
    {
        public SocketClient()
        {
        }
    }
}
