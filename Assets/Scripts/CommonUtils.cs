using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public static class CommonUtils {

	/// <summary>
	/// AES key of the save file, derived from fixed text so every install reads the same files.
	/// </summary>
	static readonly byte[] key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("SevenSaveData_poozASDLKX1373"));

	public static Skill getSkillById (int id) {
		return new SkillManager().skill_list.Find(s => s.id == id);
	}

	/// <summary>
	/// Base64 of a fresh random IV followed by the AES-CBC cipher text.
	/// </summary>
	public static string Encrypt (string text) {
		using (Aes aes = Aes.Create()) {
			aes.Key = key;
			byte[] plain = Encoding.UTF8.GetBytes(text);
			byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
			byte[] data = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(data, 0);
			cipher.CopyTo(data, aes.IV.Length);
			return Convert.ToBase64String(data);
		}
	}

	public static string Decrypt (string text) {
		byte[] data = Convert.FromBase64String(text);
		using (Aes aes = Aes.Create()) {
			aes.Key = key;
			byte[] iv = new byte[16];
			Array.Copy(data, iv, 16);
			aes.IV = iv;
			return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16));
		}
	}

	/// <summary>
	/// Tints the sprite by item grade: 2 blue, 3 yellow, 4 cyan, 5 magenta, anything else white.
	/// </summary>
	public static void assignColorByRarity (UISprite sprite, int rarity) {
		switch (rarity) {
		case 2:
			sprite.color = Color.blue;
			break;
		case 3:
			sprite.color = Color.yellow;
			break;
		case 4:
			sprite.color = Color.cyan;
			break;
		case 5:
			sprite.color = Color.magenta;
			break;
		default:
			sprite.color = Color.white;
			break;
		}
	}
}
