/*
 * Wraps the framework's Rijndael implementation as a single-block cipher. The key's length sets
 * the key size. ECB mode with no padding makes each call transform exactly one block on its own.
 * The encrypt and decrypt transforms are created once and reused for every block.
 */
using System;
using System.Security.Cryptography;

namespace Ace.Utilities {
  public sealed class AesCipher : IBlockCipher, IDisposable {
    private readonly RijndaelManaged aes; 
    private readonly ICryptoTransform encryptor; 
    private readonly ICryptoTransform decryptor; 
    public AesCipher(byte[] key) {
      aes = new RijndaelManaged();
      // The key size in bits follows the key's length, so a 16-byte key gives 128 bits; the
      // framework rejects lengths it does not support.
      aes.KeySize = key.Length * 8;
      aes.Key = key;
      aes.Padding = PaddingMode.None;
      aes.Mode = CipherMode.ECB;

      encryptor = aes.CreateEncryptor();
      decryptor = aes.CreateDecryptor(); 
    }
    ~AesCipher() { 
      Dispose(false); 
    }
    int IBlockCipher.BlockSize {
      get { return aes.BlockSize / 8; }
    }
    void IBlockCipher.EncryptBlock(byte[] buffer) {
      // Works in place: input and output are the same buffer at offset 0, and only the first
      // block-size bytes are transformed.
      encryptor.TransformBlock(buffer, 0, aes.BlockSize / 8, buffer, 0);
    }
    void IBlockCipher.DecryptBlock(byte[] buffer) {
      decryptor.TransformBlock(buffer, 0, aes.BlockSize / 8, buffer, 0); 
    } 
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    private void Dispose(bool explicitDisposed) {
      if (explicitDisposed) {
        aes.Dispose();
      }
    }
  }
}
