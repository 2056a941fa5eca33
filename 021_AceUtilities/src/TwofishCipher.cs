using System;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace Ace.Utilities {
  /// <summary>
  /// Exposes Twofish as a raw single-block cipher, like <see cref="AesCipher"/>: each call
  /// transforms exactly one 16-byte block in place. The block transform is BouncyCastle's.
  /// </summary>
  public sealed class TwofishCipher : IBlockCipher {
    private readonly byte[] key;
    private readonly TwofishEngine encryptor = new TwofishEngine();
    private readonly TwofishEngine decryptor = new TwofishEngine();
    public TwofishCipher(byte[] key) {
      if (key == null) {
        throw new ArgumentNullException("key");
      }
      this.key = (byte[])key.Clone();
      // Keys of 8 to 32 bytes are accepted; the engine rejects other lengths.
      encryptor.Init(true, new KeyParameter(this.key));
      decryptor.Init(false, new KeyParameter(this.key));
    }
    public byte[] GetKey() {
      return (byte[])key.Clone();
    }
    int IBlockCipher.BlockSize {
      get { return encryptor.GetBlockSize(); }
    }
    void IBlockCipher.EncryptBlock(byte[] buffer) {
      encryptor.ProcessBlock(buffer, 0, buffer, 0);
    }
    void IBlockCipher.DecryptBlock(byte[] buffer) {
      decryptor.ProcessBlock(buffer, 0, buffer, 0);
    }
  }
}
