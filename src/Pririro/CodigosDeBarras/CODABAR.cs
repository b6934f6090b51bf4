/*
 * Describes the CODABAR symbology to the shared CodigoBarras base through overrides: a command
 * byte, three maximum lengths and a character check. ValidarCodigo reads the inherited m_codigo,
 * so that field must hold the code before validation runs.
 */
using System;
using System.Text.RegularExpressions;

namespace Pririro.CodigosDeBarras
{
	/// <summary>
	/// Serviço CDB_CODABAR.
	/// </summary>
    public sealed class CODABAR : CodigoBarras
    {
        #region Declarações
        // Tamanho máximo para cada
        private const int TAMANHO_MAXIMO_FINA = 20;
        private const int TAMANHO_MAXIMO_MEDIA = 12;
        private const int TAMANHO_MAXIMO_GROSSA = 8;
        // Byte comando
        private const byte BYTE_COMANDO = 6;
        #endregion
        #region Implementações
        /// <summary>
        /// Returns BYTE_COMANDO unchanged; every symbology class in this namespace overrides this
        /// property with its own constant.
        /// </summary>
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
        public CODABAR()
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
            // The class is negated, so a match means some character lies outside digits, A to D in
            // either case, and $ + - . / :. For example, "A123B" passes while "E12" fails on E.
            Regex regexParaValidarListaCaracteresEspeciais = new Regex("[^0-9a-dA-D$+\\-./:]");
            if (regexParaValidarListaCaracteresEspeciais.IsMatch(m_codigo))
            {
                return false;
            }
            #endregion
            // An empty code has nothing to match and passes here.
            return true;
        }
        #endregion
    }
}
