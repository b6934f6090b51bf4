/*
 * Gives the PLESSEY settings to the CodigoBarras base: a command byte, three maximum lengths and a
 * two-step check on the inherited m_codigo. The code must be hexadecimal digits, and its letters
 * must not mix upper and lower case.
 */
using System;
using System.Text.RegularExpressions;

namespace Pririro.CodigosDeBarras
{
	/// <summary>
	/// Serviço PLESSEY.
	/// </summary>
    public sealed class PLESSEY : CodigoBarras
    {
        #region Declarações
        // Tamanho máximo para cada
        private const int TAMANHO_MAXIMO_FINA = 13;
        private const int TAMANHO_MAXIMO_MEDIA = 7;
        private const int TAMANHO_MAXIMO_GROSSA = 4;
        // Byte comando
        private const byte BYTE_COMANDO = 23;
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
        public PLESSEY()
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
            // Allows 0 to 9 and A to F in either case; "G" or a space is a match and fails.
            Regex regex1 = new Regex("[^0-9a-fA-F]");
            if (regex1.IsMatch(m_codigo))
            {
                return false;
            }

            // Rejects only when both cases appear: "1A2F" and "1a2f" pass, "1a2F" fails; an
            // all-digit code passes both steps.
            Regex regex2 = new Regex("[a-f]");
            Regex regex3 = new Regex("[A-F]");
            if (regex2.IsMatch(m_codigo) && regex3.IsMatch(m_codigo))
            {
                return false;
            }
            // Same two-step shape as CODE39, with the letter range narrowed to A to F and no
            // punctuation allowed.
            return true;
        }
        #endregion
    }
}
