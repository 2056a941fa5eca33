/*
 * A counter-mode stream cipher over any block cipher. The counter starts as the nonce in a
 * block-sized buffer, each keystream block is the encryption of the counter, and the data is XORed
 * with it, so Encrypt and Decrypt are the same operation. The counter is instance state that
 * advances across calls. A partial final block discards the rest of its keystream block, so
 * consecutive calls form one continuous keystream only when every count is a whole number of
 * blocks.
 */
using System;

namespace Ace.Utilities {
  public sealed class CtrCipher : ICipher {
    private readonly IBlockCipher cipher;
    private readonly byte[] IV; 
    public CtrCipher(IBlockCipher cipher, byte[] nonce) {
      if (cipher == null) {
        throw new ArgumentNullException("cipher");
      }
      if (nonce == null) {
        throw new ArgumentNullException("nonce");
      }
      if (cipher.BlockSize < 0) { 
        throw new ArgumentException("Invalid BlockSize in the cipher.", "cipher"); 
      }
      this.cipher = cipher; 
      int blockSize = cipher.BlockSize;
      IV = new byte[blockSize];
      // A nonce shorter than a block leaves trailing zeros; a longer one is cut to the block size.
      Buffer.BlockCopy(nonce, 0, IV, 0, Math.Min(blockSize, nonce.Length));
    }
    int ICipher.Encrypt(int count, byte[] inputBuffer, int inputOffset, byte[] outputBuffer, int outputOffset) {
      return EncryptDecrypt(count, inputBuffer, inputOffset, outputBuffer, outputOffset); 
    }
    int ICipher.Decrypt(int count, byte[] inputBuffer, int inputOffset, byte[] outputBuffer, int outputOffset) {
      return EncryptDecrypt(count, inputBuffer, inputOffset, outputBuffer, outputOffset);
    }
    private int EncryptDecrypt(int count, byte[] inputBuffer, int inputOffset, byte[] outputBuffer, int outputOffset) {
      int blockSize = cipher.BlockSize;

      CheckArguments(blockSize, count, inputBuffer, inputOffset, outputBuffer, outputOffset);

      byte[] block = new byte[blockSize]; 

      // i advances by whole blocks. Only bytesInBlock bytes of the last, possibly partial, block are
      // written.
      for (int i = 0; i < count; ) {  
        // The counter is copied because EncryptBlock works in place and would otherwise overwrite
        // it.
        Buffer.BlockCopy(IV, 0, block, 0, blockSize);
        cipher.EncryptBlock(block);
      
        // With count 20 and block size 16, the first pass writes 16 bytes and the second writes 4;
        // then i becomes 32 and the loop ends.
        int bytesInBlock = Math.Min(count - i, blockSize); 
        for (int j = 0; j < bytesInBlock; j++) {
          block[j] ^= inputBuffer[inputOffset + i + j];
        } 
        Buffer.BlockCopy(block, 0, outputBuffer, outputOffset + i, bytesInBlock);

        CalculateNextCounter();

        i += blockSize;
      }    
      return count; 
    }
    private static void CheckArguments(int blockSize, int count, byte[] inputBuffer, int inputOffset, byte[] outputBuffer, int outputOffset) {
      if (inputBuffer == null) {
        throw new ArgumentNullException("inputBuffer");
      }
      if (outputBuffer == null) {
        throw new ArgumentNullException("outputBuffer");
      }
      // Checked as a subtraction so that offset + count is never computed and cannot overflow.
      if (inputOffset < 0 || inputOffset > inputBuffer.Length - count) {
        throw new ArgumentOutOfRangeException("inputOffset");
      }
      if (outputOffset < 0 || outputOffset > outputBuffer.Length - count) {
        throw new ArgumentOutOfRangeException("outputOffset");
      }
    }
    private void CalculateNextCounter() {
      // A big-endian increment: the last byte rises first, and a carry moves left only when a byte
      // wraps to zero. All 0xFF bytes wrap to all zeros.
      for (int i = IV.Length - 1; i >= 0; i--) {
        IV[i]++;
        if (IV[i] != 0) {
          break;
        }
      }
    }
  }
}
