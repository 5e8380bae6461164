/*
 * Collects the physical address of each network interface that is not a loopback one. It skips
 * interfaces whose address string is empty and gives an empty array when none remain.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;

/// <summary>
/// The machine's MAC addresses, uppercase hex without separators.
/// </summary>
public class MacFinder
{
    public static string[] GetMacAddress()
    {
        List<string> macs = new List<string>();
        foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
        {
            string mac = nic.GetPhysicalAddress().ToString();
            if (mac != "" && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                macs.Add(mac);
        }
        return macs.ToArray();
    }
}
