using System;
using System.Text.RegularExpressions;

namespace Pririro.CodigosDeBarras
{
	/// <summary>
	/// Serviço CDB_EAN8.
	/// </summary>
    public sealed class EAN8 : CodigoBarras
    {
        #region Declarações
        // Tamanho máximo = 7
        private const int TAMANHO_FIXO = 7;
        // Byte comando
        private const byte BYTE_COMANDO = 3;
        #endregion
        #region Implementações
        /// <summary>
        /// Printer command byte that selects EAN8. EAN8 has a fixed length, so it has no limits per
        /// bar width.
        /// </summary>
        protected override byte ByteComando
        {
            get
            {
                return BYTE_COMANDO;
            }
        }
        #endregion

        /// <summary>
        /// Construtor da classe.
        /// </summary>
        public EAN8()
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
            // Only digits 0–9 are allowed. An empty string passes here but fails the length check.
            Regex regex = new Regex("[^0-9]");
            if (regex.IsMatch(m_codigo))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Valida o código a ser impresso.
        /// </summary>
        /// <returns>
        /// true - código válido
        /// false - código inválido
        /// </returns>
        protected override bool ValidarTamanhoCodigo()
        {
            // Exactly 7 digits are required. For example, "1234567" passes and "12345678" fails.
            return m_codigo.Length == TAMANHO_FIXO;
        }
        #endregion
    }
}
