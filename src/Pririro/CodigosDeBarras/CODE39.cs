/*
 * Gives the CODE39 settings to the CodigoBarras base: a command byte, three maximum lengths and a
 * two-step character check on the inherited m_codigo. The first step limits the character set and
 * the second forbids mixing letter cases.
 */
using System;
using System.Text.RegularExpressions;

namespace Pririro.CodigosDeBarras
{
	/// <summary>
	/// Serviço CDB_CODE39.
	/// </summary>
    public sealed class CODE39 : CodigoBarras
    {
        #region Declarações - CODE39
        // Tamanho máximo para cada
        private const int TAMANHO_MAXIMO_FINA = 15;
        private const int TAMANHO_MAXIMO_MEDIA = 9;
        private const int TAMANHO_MAXIMO_GROSSA = 6;
        // Byte comando
        private const byte BYTE_COMANDO = 4;
        #endregion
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
        #endregion

        /// <summary>
        /// Construtor da classe.
        /// </summary>
        public CODE39()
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
            // Allowed are digits, letters, space and $ % + - . /; any other character, such as "*"
            // or "#", is a match and fails.
            Regex regex1 = new Regex("[^0-9a-zA-Z $%+\\-./]");
            if (regex1.IsMatch(m_codigo))
            {
                return false;
            }

            // Both case patterns must match for rejection, so "abc-1" and "ABC 1" pass but "aBc"
            // fails; codes with no letters pass.
            Regex regex2 = new Regex("[a-z]");
            Regex regex3 = new Regex("[A-Z]");
            if (regex2.IsMatch(m_codigo) && regex3.IsMatch(m_codigo))
            {
                return false;
            }

            // Reached only when every character is in the set and the letters share one case.
            return true;
        }
        #endregion
    }
}
