/*
 * Looks up IPv4 addresses as strings: for this machine from its network interfaces, and for
 * another host through DNS. Both return an empty string when nothing is found or the lookup
 * throws.
 */
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Weldevik.Diagnostics;

namespace Weldevik.Net;

public static class NetworkEnvironment
{
	public static string GetLocalIpAddress()
	{
		try
		{
			foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
			{
				// Only Ethernet or Wi-Fi interfaces that have a default gateway qualify, and the
				// first IPv4 unicast address of the first such interface, in the system's listing
				// order, is returned.
				if (networkInterface.GetIPProperties().GatewayAddresses.FirstOrDefault() != null)
				{
					if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
					{
						foreach (UnicastIPAddressInformation address in networkInterface.GetIPProperties().UnicastAddresses)
						{
							if (address.Address.AddressFamily == AddressFamily.InterNetwork)
							{
								return address.Address.ToString();
							}
						}
					}
				}
			}
		}
		catch (Exception)
		{ }

		return string.Empty;
	}

	public static string GetRemoteIpAddress(string computerName)
	{
		Checks.CheckArgNotNullOrEmpty(computerName, nameof(computerName));

		try
		{
			var ipHostEntry = Dns.GetHostAddresses(computerName).Where(x => x.AddressFamily == AddressFamily.InterNetwork).ToList();
			return ipHostEntry.FirstOrDefault()?.ToString() ?? string.Empty;
		}
		catch (Exception)
		{ }

		return string.Empty;
	}
}
