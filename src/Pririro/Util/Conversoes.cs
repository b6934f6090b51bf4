namespace Pririro.Util
{
	/// <summary>
	/// Conversões de texto para as tabelas de caracteres das impressoras.
	/// </summary>
	internal sealed class Conversoes
	{
		/// <summary>
		/// Caracteres da tabela ABICOMP de 0xA0 a 0xDF, na ordem dos códigos; de 0x00 a 0x7F a
		/// tabela é ASCII.
		/// </summary>
		private const string TABELA_ABICOMP =
			"\u00A0ÀÁÂÃÄÇÈÉÊËÌÍÎÏÑ" +
			"ÒÓÔÕÖŒÙÚÛÜŸ¨£¦§°" +
			"¡àáâãäçèéêëìíîïñ" +
			"òóôõöœùúûüÿßªº¿±";

		private Conversoes()
		{
		}

		/// <summary>
		/// Converte o texto para a tabela ABICOMP. Um caractere fora da tabela vira '?', como nos
		/// codificadores do .NET; por exemplo "ação" dá 61 C6 C4 6F.
		/// </summary>
		internal static byte[] StringToArrayABICOMP(string texto)
		{
			byte[] buffer = new byte[texto.Length];
			for (int i = 0; i < texto.Length; i++)
			{
				char caracter = texto[i];
				if (caracter < 0x80)
				{
					buffer[i] = (byte)caracter;
					continue;
				}
				int posicao = TABELA_ABICOMP.IndexOf(caracter);
				buffer[i] = posicao >= 0 ? (byte)(0xA0 + posicao) : (byte)'?';
			}
			return buffer;
		}
	}
}
