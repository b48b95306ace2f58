using System;
using System.Text;

/// <summary>
/// Reversible encodings of the save files (bytes: XOR with a fixed key) and of t_PetItem.Opens
/// (strings: Base64 of the XORed UTF-8). Each Decypt is the inverse of its Encypt.
/// </summary>
public static class GlobalDataHelper
{
	static readonly byte[] s_key = Encoding.UTF8.GetBytes("glt.TalkingPet#2014");

	public static byte[] Encypt(byte[] data)
	{
		return Xor(data);
	}

	public static byte[] Decypt(byte[] data)
	{
		return Xor(data);
	}

	public static string EncyptString(string text)
	{
		return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text)));
	}

	public static string DecyptString(string text)
	{
		// Text that is not Base64 throws FormatException, so a damaged row reads as unreadable.
		return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(text)));
	}

	static byte[] Xor(byte[] data)
	{
		byte[] res = new byte[data.Length];
		for (int i = 0; i < data.Length; i++)
		{
			res[i] = (byte)(data[i] ^ s_key[i % s_key.Length]);
		}
		return res;
	}
}
