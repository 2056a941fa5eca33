/*
 * Holds one encryptor and one decryptor made from the same algorithm and key. It transforms whole
 * blocks in place on a copy of the input, so the caller's buffer is never changed. Trailing bytes
 * shorter than a block pass through unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

namespace Ace.HomeAutomation
{
	internal sealed class Cipher
	{
		private readonly ICryptoTransform encryptor;
		private readonly ICryptoTransform decryptor;

		internal Cipher(SymmetricAlgorithm algorithm)
		{
			encryptor = algorithm.CreateEncryptor();
			decryptor = algorithm.CreateDecryptor();
		}

		internal byte[] Encrypt(byte[] inputBuffer)
		{
			var result = (byte[])inputBuffer.Clone();
			// Example: with 8-byte blocks, a 13-byte buffer gives count 8, so bytes 8 to 12 stay
			// as they were.
			var count = result.Length - result.Length % encryptor.InputBlockSize;
			if (count > 0)
				encryptor.TransformBlock(result, 0, count, result, 0);
			return result;
		}

		internal byte[] Decrypt(byte[] buffer, int offset, int count)
		{
			// Only count bytes starting at offset are copied out and decrypted, so the rest of the
			// source buffer is ignored and left unchanged.
			var result = new byte[count];
			Buffer.BlockCopy(buffer, offset, result, 0, count);
			count -= count % decryptor.InputBlockSize;
			if (count > 0)
				decryptor.TransformBlock(result, 0, count, result, 0);
			return result;
		}
	}
}
