/*
 * Gives the ITF settings to the CodigoBarras base: a command byte, maximum lengths of 30, 20 and
 * 14 through TamanhoMaximoFina, TamanhoMaximoMedia and TamanhoMaximoGrossa, and a digits-only
 * check on the inherited m_codigo.
 */
using System;
using System.Text.RegularExpressions;

namespace Pririro.CodigosDeBarras
{
	/// <summary>
	/// Serviço CDB_ITF.
	/// </summary>
    public sealed class ITF : CodigoBarras
    {
        #region Declarações
        // Tamanho máximo para cada
        private const int TAMANHO_MAXIMO_FINA = 30;
        private const int TAMANHO_MAXIMO_MEDIA = 20;
        private const int TAMANHO_MAXIMO_GROSSA = 14;
        // Byte comando
        private const byte BYTE_COMANDO = 5;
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
        /// The three limits shrink in the order Fina, Media, Grossa, as in the other classes that
        /// have these properties.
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
        public ITF()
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
            // Any character other than 0 to 9 is a match, so "0123456789" passes and "12 34" fails
            // on the space; this check does not look at length.
            Regex regex = new Regex("[^0-9]");
            if (regex.IsMatch(m_codigo))
            {
                return false;
            }
            // An empty code passes this check.
            return true;
        }
        #endregion
    }
}
