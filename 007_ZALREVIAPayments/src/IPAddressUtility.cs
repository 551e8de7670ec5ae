/*
 * Finds the machine's first non-loopback IPv4 address by resolving its host name, and Main prints
 * it. Failures and a missing address come back as message text, not exceptions, so the result may
 * not parse as an address.
 */
using System;
using System.Linq;
using System.Net;

namespace ZALREVIA.Payments
{
    public class IPAddressUtility
    {
        public static string GetLocalIPAddress()
        {
            string localIP = string.Empty;
            try
            {
                // With several candidates, the order in which Dns returns them decides which one
                // wins.
                IPAddress ipAddress = Dns.GetHostAddresses(Dns.GetHostName())
                    .FirstOrDefault(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && !IPAddress.IsLoopback(ip));

                if (ipAddress != null)
                {
                    localIP = ipAddress.ToString();
                }
                else
                {
                    localIP = "No local IPv4 address found.";
                }
            }
            catch (Exception ex)
            {
                localIP = "Error: " + ex.Message;
            }
            return localIP;
        }


        public static void Main()
        {
            string ipAddress = GetLocalIPAddress();
            Console.WriteLine("Local IP Address: " + ipAddress);
        }
    }
}
