using System;
using System.Text.RegularExpressions;

namespace Pririro.CodigosDeBarras
{
	/// <summary>
	/// Serviço CDB_EAN13.
	/// </summary>
    public sealed class EAN13 : CodigoBarras
    {
        #region Declarações
        // Tamanho máximo = 12
        private const int TAMANHO_FIXO = 12;
        // Byte comando
        private const byte BYTE_COMANDO = 2;
        #endregion
        #region Implementações
        /// <summary>
        /// Printer command byte that selects EAN13. EAN13 has a fixed length, so it has no limits
        /// per bar width.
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
        public EAN13()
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
            // Only digits 0–9 are allowed. An empty string passes this check but fails the length
            // check.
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
            // Exactly 12 digits are required. For example, "123456789012" passes, while 11 or 13
            // digits fail.
            return m_codigo.Length == TAMANHO_FIXO;
        }
        #endregion
    }
}
