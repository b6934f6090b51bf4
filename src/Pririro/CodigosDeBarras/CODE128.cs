/*
 * Supplies the CODE128 settings to the CodigoBarras base: a command byte, three maximum lengths, a
 * false NullTerminated flag and a check that accepts any character from code 1 to 127. Only this
 * class and CODE93 in this document override NullTerminated.
 */
using System.Text.RegularExpressions;

namespace Pririro.CodigosDeBarras
{
	/// <summary>
	/// Serviço CDB_CODE128.
	/// </summary>
    public sealed class CODE128 : CodigoBarras
    {
        // Tamanho máximo para cada
        private const int TAMANHO_MAXIMO_FINA = 42;
        private const int TAMANHO_MAXIMO_MEDIA = 28;
        private const int TAMANHO_MAXIMO_GROSSA = 16;

        private const byte BYTE_COMANDO = 73;
        #region Implementações
        protected override byte ByteComando
        {
            get
            {
                return BYTE_COMANDO;
            }
        }
        protected override int TamanhoMaximoFina
        {
            get
            {
                return TAMANHO_MAXIMO_FINA;
            }
        }
        protected override int TamanhoMaximoMedia
        {
            get
            {
                return TAMANHO_MAXIMO_MEDIA;
            }
        }
        protected override int TamanhoMaximoGrossa
        {
            get
            {
                return TAMANHO_MAXIMO_GROSSA;
            }
        }
        protected override bool NullTerminated
        {
            get
            {
                return false;
            }
        }
        #endregion Implementações

        public CODE128()
        {
        }

        #region Implementação dos métodos Abstratos
        /// <summary>
        /// Valida o código a ser impresso.
        /// </summary>
        /// <returns>
        /// true - código válido
        /// false - código inválido
        /// </returns>
        protected override bool ValidarCodigo()
        {
            #region Faz validara todos os caracteres que podem ocorrer no código
            // The C# escapes put the characters with codes 1 and 127 into the pattern, so a match
            // is any character outside that range: "AB-12" passes, while a NUL or "é" (code 233)
            // fails.
            Regex regexParaValidarListaCaracteresEspeciais = new Regex("[^\x01-\x7F]"); // Caractere com ascii = 0 é inválido no CODE128
            // A null m_codigo would make IsMatch throw ArgumentNullException instead of returning
            // false; an empty one passes.
            if (regexParaValidarListaCaracteresEspeciais.IsMatch(m_codigo))
            {
                return false;
            }
            #endregion
            return true;
        }
        #endregion
    }
}
