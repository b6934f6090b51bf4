/*
 * Gives the CODE93 settings to the CodigoBarras base: a command byte, three maximum lengths, a
 * false NullTerminated flag and a check that accepts any character from code 1 to 127 in the
 * inherited m_codigo.
 */
using System;
using System.Text.RegularExpressions;

namespace Pririro.CodigosDeBarras
{
	/// <summary>
	/// Serviço CDB_CODE93.
	/// </summary>
    public sealed class CODE93 : CodigoBarras
    {
        #region Declarações
        // Tamanho máximo para cada
        private const int TAMANHO_MAXIMO_FINA = 15;
        private const int TAMANHO_MAXIMO_MEDIA = 9;
        private const int TAMANHO_MAXIMO_GROSSA = 6;
        // Byte comando
        private const int BYTE_COMANDO = 72;
        #endregion
        #region Implementações
        protected override byte ByteComando
        {
            get
            {
                // BYTE_COMANDO is an int constant; C# converts it to byte implicitly only because
                // 72 fits in a byte, so a value above 255 would not compile.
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
        #endregion

        /// <summary>
        /// Construtor da classe.
        /// </summary>
        public CODE93()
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
        /// 
        protected override bool ValidarCodigo()
        {
            #region Faz validação de qualquer caractere ASCII de 1 a 127
            // As in CODE128, the C# escapes put codes 1 and 127 into the pattern, so any character
            // outside that range, such as NUL, matches.
            Regex regex = new Regex("[^\x01-\x7F]");
            // Negating IsMatch returns true exactly when no character falls outside the range,
            // which includes the empty string.
            return !regex.IsMatch(m_codigo);
            #endregion
        }
        #endregion
    }
}
