namespace Ace.Utilities
{
	/// <summary>
	/// This interface has to be implemented by block cipher (private key) algorithm.
	/// </summary>
	public interface IBlockCipher
	{
		/// <summary>
		/// The block size in bytes.
		/// </summary>
		int BlockSize { get; }

		/// <summary>
		/// This method encrypts one block using the private key set up in the constructor or
		/// the <see cref="ICipher.Encrypt"/> method.
		/// </summary>
		/// <param name="buffer"> The buffer containing the data to be encrypted. It has to contain at least
		/// <see cref="BlockSize"/> bytes. </param>
		void EncryptBlock( byte[] buffer );

		/// <summary>
		/// This method decrypts one block using the private key set up in the constructor or
		/// the <see cref="ICipher.Decrypt"/> method.
		/// </summary>
		/// <param name="buffer"> The buffer containing the data to be decrypted. It has to contain at least
		/// <see cref="BlockSize"/> bytes. </param>
		void DecryptBlock( byte[] buffer );
	}
}
