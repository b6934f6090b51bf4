using System;
using System.Text.RegularExpressions;

namespace Pririro.CodigosDeBarras
{
	/// <summary>
	/// Serviço CDB_ISBN.
	/// </summary>
    public sealed class ISBN : CodigoBarras
    {
        #region Declarações
        // Tamanho máximo para cada
        private const int TAMANHO_FIXO = 10;
        // Byte comando
        private const byte BYTE_COMANDO = 21;
        #endregion
        #region Implementações
        /// <summary>
        /// The command size is fixed at 10, in place of the limits per bar width.
        /// </summary>
        protected override int TamanhoComando
        {
            get
            {
                return TAMANHO_FIXO;
            }
        }
        /// <summary>
        /// Printer command byte that selects ISBN.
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
        public ISBN()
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
            // Any character outside the listed set rejects the code. An empty string passes.
            Regex regex = new Regex("[^0-9 \\-X]");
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
            // O tamanho não é verificado.
            return true;
        }
        #endregion
    }
}
