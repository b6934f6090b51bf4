using System;
using System.Text;
using Pririro.Texto;

namespace Pririro.CodigosDeBarras
{
	/// <summary>
	/// Base dos códigos de barras: valida o código e o prepara como comando GS k da impressora
	/// não fiscal, precedido da largura das barras (GS w).
	/// </summary>
    public abstract class CodigoBarras : IMensagemImpressoraNaoFiscal
    {
        #region Estruturas
        /// <summary>
        /// Largura das barras; quanto mais grossas, menos caracteres cabem na linha.
        /// </summary>
        public enum LarguraBarra
        {
            Fina,
            Media,
            Grossa
        }
        #endregion

        #region Declarações
        protected string m_codigo = "";
        private LarguraBarra largura = LarguraBarra.Media;
        #endregion

        #region Propriedades
        public string Codigo
        {
            get
            {
                return m_codigo;
            }
            set
            {
                m_codigo = value;
            }
        }
        public LarguraBarra Largura
        {
            get
            {
                return largura;
            }
            set
            {
                largura = value;
            }
        }
        #endregion

        #region Implementações
        /// <summary>
        /// Byte do comando GS k que seleciona o tipo do código.
        /// </summary>
        protected abstract byte ByteComando
        {
            get;
        }
        protected virtual int TamanhoMaximoFina
        {
            get
            {
                return 0;
            }
        }
        protected virtual int TamanhoMaximoMedia
        {
            get
            {
                return 0;
            }
        }
        protected virtual int TamanhoMaximoGrossa
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Tamanho máximo do código para a largura escolhida.
        /// </summary>
        protected virtual int TamanhoComando
        {
            get
            {
                switch (largura)
                {
                    case LarguraBarra.Fina:
                        return TamanhoMaximoFina;
                    case LarguraBarra.Grossa:
                        return TamanhoMaximoGrossa;
                    default:
                        return TamanhoMaximoMedia;
                }
            }
        }
        /// <summary>
        /// true: o código vai seguido de 00; false: o código vai precedido do seu tamanho.
        /// </summary>
        protected virtual bool NullTerminated
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Métodos Abstratos
        protected abstract bool ValidarCodigo();

        protected virtual bool ValidarTamanhoCodigo()
        {
            return m_codigo.Length <= TamanhoComando;
        }
        #endregion

        #region IMensagemImpressoraNaoFiscal Members
        public byte[] Preparar(ModeloImpressoraNaoFiscal modeloImpressora)
        {
            if (!ValidarCodigo() || !ValidarTamanhoCodigo())
            {
                throw new ArgumentException("Código inválido para o código de barras");
            }
            byte[] codigo = Encoding.ASCII.GetBytes(m_codigo);
            int inicio = NullTerminated ? 6 : 7;
            byte[] buffer = new byte[inicio + codigo.Length + (NullTerminated ? 1 : 0)];
            buffer[0] = 0x1D;
            buffer[1] = 0x77;
            buffer[2] = (byte)(2 + (int)largura);
            buffer[3] = 0x1D;
            buffer[4] = 0x6B;
            buffer[5] = ByteComando;
            if (!NullTerminated)
            {
                buffer[6] = (byte)codigo.Length;
            }
            codigo.CopyTo(buffer, inicio);
            return buffer;
        }
        #endregion
    }
}
