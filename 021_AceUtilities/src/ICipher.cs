namespace Ace.Utilities
{
	/// <summary>
	/// This interface has to be implemented by cipher (private key) algorithm.
	/// </summary>
	public interface ICipher
	{
		/// <summary>
		/// Encrypts the data(buffer) from the InputBuffer and copies the result to the output buffer.
		/// </summary>
		/// <param name="count"> The amount of data (in bytes) to be encrypted. </param>
		/// <param name="inputBuffer"> The source of the data. </param>
		/// <param name="inputOffset"> The offset from the source buffer in bytes. </param>
		/// <param name="outputBuffer"> The buffer where the encrypted data shall be copied. </param>
		/// <param name="outputOffset"> The offset from the output buffer in bytes. </param>
		/// <returns> The encrypted buffer length. </returns>
		int Encrypt( int count, byte[] inputBuffer, int inputOffset, byte[] outputBuffer, int outputOffset );

		/// <summary>
		/// Decrypts the contents from the input buffer and writes the result in the output buffer.
		/// </summary>
		/// <param name="count"> The amount of data (in bytes) to be decrypted. </param>
		/// <param name="inputBuffer"> The encrypted data. </param>
		/// <param name="inputOffset"> The offset from the source buffer in bytes. </param>
		/// <param name="outputBuffer"> The buffer where the decrypted data shall be copied. </param>
		/// <param name="outputOffset"> The offset from the output buffer in bytes. </param>
		/// <returns> The decrypted buffer length. </returns>
		int Decrypt( int count, byte[] inputBuffer, int inputOffset, byte[] outputBuffer, int outputOffset );
	}
}
