/*
 * Wraps a block cipher in cipher block chaining: each plaintext block is XORed with the previous
 * ciphertext block, or with the IV for the first block, before it is encrypted, and decryption
 * reverses these steps. CheckArguments validates every call first, and the IV field is the
 * chaining state that Encrypt carries forward from one call to the next.
 */
using System;
using Ace.Utilities;

namespace Ace.Ats
{
	/// <summary>
	/// Represents cipher in CBC mode.
	/// </summary>
	internal class CbcCipher : ICipher
	{
		private readonly IBlockCipher cipher;
		private readonly byte[] IV;

		internal CbcCipher(IBlockCipher cipher, byte[] iv)
		{
			this.cipher = cipher;

			// Only one block of the supplied IV is copied, so iv must hold at least BlockSize
			// bytes, and later changes to the caller's array do not reach this private copy.
			IV = new byte[cipher.BlockSize];
			Buffer.BlockCopy(iv, 0, IV, 0, cipher.BlockSize);
		}

		int ICipher.Encrypt(int count, byte[] inputBuffer, int inputOffset, byte[] outputBuffer
			, int outputOffset)
		{
			int blockSize = cipher.BlockSize;
			
			// Checking parameters.
			CheckArguments(blockSize, count, inputBuffer, inputOffset, outputBuffer, outputOffset);

			var previousValue = new byte[blockSize];
			Buffer.BlockCopy(IV, 0, previousValue, 0, blockSize);

			// Encrypting.
			int index = 0;
			while (index < count)
			{
				for (int i = 0; i < blockSize; ++i)
				{
					// previousValue holds the last ciphertext block, so XORing the plaintext into
					// it and encrypting in place yields the next ciphertext block, which is also
					// the chaining value for the block after it.
					previousValue[i] ^= inputBuffer[inputOffset + index + i];
				}
				cipher.EncryptBlock(previousValue);
				Buffer.BlockCopy(previousValue, 0, outputBuffer, outputOffset + index, blockSize);
				index += blockSize;
			}

			// Preparing new IV.
			Buffer.BlockCopy(previousValue, 0, IV, 0, blockSize);

			return count;
		}

		int ICipher.Decrypt(int count, byte[] inputBuffer, int inputOffset, byte[] outputBuffer
			, int outputOffset)
		{
			int blockSize = cipher.BlockSize;

			// Checking parameters.
			CheckArguments(blockSize, count, inputBuffer, inputOffset, outputBuffer, outputOffset);

			var previousValue = new byte[blockSize];
			Buffer.BlockCopy(IV, 0, previousValue, 0, blockSize);

			// Decrypting.
			var block = new byte[blockSize];
			int index = 0;
			while (index < count)
			{
				Buffer.BlockCopy(inputBuffer, inputOffset + index, block, 0, blockSize);
				cipher.DecryptBlock(block);
				for (int i = 0; i < blockSize; ++i)
				{
					block[i] ^= previousValue[i];
				}
				// The chaining value is read from the input before the output is written, so
				// decryption still works when the input and output ranges are the same buffer.
				Buffer.BlockCopy(inputBuffer, inputOffset + index, previousValue, 0, blockSize);
				Buffer.BlockCopy(block, 0, outputBuffer, outputOffset + index, blockSize);
				index += blockSize;
			}

			return count;
		}

		private static void CheckArguments(int blockSize, int count, byte[] inputBuffer, int inputOffset
			, byte[] outputBuffer, int outputOffset)
		{
			if (count <= 0 || count % blockSize != 0)
			{
				throw new ArgumentException("Invalid length of data.", "count");
			}

			if (inputBuffer == null)
			{
				throw new ArgumentNullException("inputBuffer");
			}

			if (outputBuffer == null)
			{
				throw new ArgumentNullException("outputBuffer");
			}

			if (inputOffset < 0 || inputOffset > inputBuffer.Length - count)
			{
				throw new ArgumentOutOfRangeException("inputOffset");
			}

			if (outputOffset < 0 || outputOffset > outputBuffer.Length - count)
			{
				throw new ArgumentOutOfRangeException("outputOffset");
			}
		}
	}
}
