/*
 * Supplies the current time from an NTP server or from the device clock. NtpTime queries the
 * server once. After that it advances the cached value by real elapsed time since startup. Any
 * failure switches polling off and falls back to the local UTC clock. All values are seconds since
 * 1900-01-01, converted back to DateTime by SecondsToDateTime.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public static class GlobalDateTime {

	static int milisecondInASecond = 1000;

	static bool _canPollOnlineTime = false;
	/// <summary>
	/// -1 marks that no server reply has been cached yet.
	/// </summary>
	static double _onlineTime = -1;
	static float _lastCheckTime;

	public static DateTime GetOnlineDateTime () {
		return SecondsToDateTime(NtpTime());
	}

	public static DateTime GetOfflineDateTime(){
		return DateTime.UtcNow;
	}

	public static DateTime GetLocalDateTime(){
		return DateTime.Now;
	}

	static double NtpTime () {
		// While polling is off, every call returns the local UTC clock.
		if ( _canPollOnlineTime ) {
			if ( _onlineTime == -1 ) {
				Socket socket = null;
				try {
					byte[] ntpData = new byte[48];
					//LeapIndicator = 0 , Version number = 3, Mode = 3.
					ntpData[0] = 0x1B;
					IPAddress[] addresses = Dns.GetHostEntry("pool.ntp.org").AddressList;
					socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
					// Port 123 is the standard NTP port. Only the first resolved address is tried.
					socket.Connect(new IPEndPoint(addresses[0], 123));
					// With a 1 s receive timeout, an unanswered request throws into the catch
					// block instead of blocking.
					socket.ReceiveTimeout = 1000;
					socket.Send(ntpData);
					socket.Receive(ntpData);
					socket.Close();
					// Bytes 40–47 hold the server's transmit timestamp, read as big-endian: 32
					// bits of whole seconds since 1900, then 32 bits of binary fraction.
					ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
					ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];
					
					_lastCheckTime = Time.realtimeSinceStartup;
					// The fraction is scaled by 1000/2^32 to whole milliseconds, which drops
					// anything finer. For example, intPart 3900000000 and fractPart 2^31 give
					// (3900000000000 + 500) / 1000 = 3900000000.5 seconds.
					_onlineTime = (double)( intPart * 1000 + ( fractPart * 1000 ) / 0x100000000L ) / milisecondInASecond;
					return _onlineTime;
				} catch ( Exception exception ) {
					if ( socket != null )
						socket.Close();
					// A single failure disables polling for the rest of the run, so later calls
					// take the local branch without retrying.
					_canPollOnlineTime = false;
					Debug.Log("Could not get NTP time");
					Debug.Log(exception);
					return LocalTimeUtc();
				}
			}
			else {
				// Advances the cached server time by real seconds since the last check, so no
				// further network call is made.
				_onlineTime += Time.realtimeSinceStartup - _lastCheckTime;
				_lastCheckTime = Time.realtimeSinceStartup;
				return _onlineTime;
			}
		}
		return LocalTimeUtc();
	}

	/// <summary>
	/// Uses the same 1900 epoch as the NTP path, so either source feeds SecondsToDateTime.
	/// </summary>
	static double LocalTimeUtc () {
		return DateTime.UtcNow.Subtract(new DateTime(1900,1,1,0,0,0,DateTimeKind.Utc)).TotalSeconds;
	}

	static DateTime SecondsToDateTime ( double seconds ) {
		return new DateTime(1900, 1, 1, 0, 0, 0).AddSeconds(seconds);
	}
}
