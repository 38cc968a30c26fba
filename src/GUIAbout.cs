using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
[System.Serializable]
public class GUIAbout : UnityEngine.MonoBehaviour
{
	[System.NonSerialized]
	public static bool coincharged;
	[System.NonSerialized]
	public static bool unlocked;
	[System.NonSerialized]
	public static int koins;
	[System.NonSerialized]
	public static string expiration;
	// The licence server: the subscription check, the game-coin balance, charging a coin and the
	// key check.
	[System.NonSerialized]
	public static string thesaddress = "http://www.kubix-games.example/Kubix/subscription.php";
	[System.NonSerialized]
	public static string thepaddress = "http://www.kubix-games.example/Kubix/koins.php";
	[System.NonSerialized]
	public static string theppaddress = "http://www.kubix-games.example/Kubix/chargekoin.php";
	[System.NonSerialized]
	public static string themaddress = "http://www.kubix-games.example/Kubix/keycheck.php";
	/// <summary>
	/// The key code of that kind for that e-mail: the start of a SHA-256 hash of both, in four
	/// groups of four hex digits.
	/// </summary>
	public static string generatePassword(string email, string kind)
	{
		string hex = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(kind + ":" + email)), 0, 8);
		return string.Join("-", Enumerable.Range(0, 4).Select(i => hex.Substring(i * 4, 4)));
	}
	/// <summary>
	/// The hardware address of this machine's first network interface that has one, or null.
	/// </summary>
	public static string getMacAddress()
	{
		return NetworkInterface.GetAllNetworkInterfaces().Select(nic => nic.GetPhysicalAddress())
			.Where(address => address.GetAddressBytes().Any(b => b != 0)).Select(address => address.ToString()).FirstOrDefault();
	}
}
