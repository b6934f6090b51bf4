/*
 * Gives the MSI settings to the CodigoBarras base: a command byte, three maximum lengths and a
 * check that the inherited m_codigo holds only decimal digits. Its structure matches ITF and
 * differs only in the constant values.
 */
using System;
using System.Text.RegularExpressions;

namespace Pririro.CodigosDeBarras
{
	/// <summary>
	/// Serviço CDB_MSI.
	/// </summary>
    public sealed class MSI : CodigoBarras
    {
        #region Declarações
        // Tamanho máximo para cada
        private const int TAMANHO_MAXIMO_FINA = 16;
        private const int TAMANHO_MAXIMO_MEDIA = 10;
        private const int TAMANHO_MAXIMO_GROSSA = 7;
        // Byte comando
        private const byte BYTE_COMANDO = 22;
        #endregion
        #region Implementações
        protected override byte ByteComando
        {
            get
            {
                return BYTE_COMANDO;
            }
        }
        /// <summary>
        /// The limits 16, 10 and 7 are returned unchanged; nothing in this class compares them with
        /// the code length.
        /// </summary>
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
        public MSI()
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
            // A match is any non-digit, so "4711" passes and "47-11" fails on the hyphen.
            Regex regex = new Regex("[^0-9]");
            if (regex.IsMatch(m_codigo))
            {
                return false;
            }
            // Reached for an empty code too, since there is nothing for the pattern to find.
            return true;
        }
        #endregion
    }
}
