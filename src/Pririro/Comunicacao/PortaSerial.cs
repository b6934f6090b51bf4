using System;

namespace Pririro.Comunicacao
{
    /// <summary>
    /// Porta serial sobre as chamadas de ComAPI; as falhas voltam no valor de retorno.
    /// </summary>
    internal class PortaSerial : PortaArquivo
    {
        private const Int32 PURGE_TUDO = 0x000F;
        private const Int32 MODO_BINARIO = 0x0001;
        /// <summary>
        /// fOutxDsrFlow e os dois bits de fDtrControl, os bits do Bitfield que Handshake escreve.
        /// </summary>
        private const Int32 BITS_HANDSHAKE = 0x0038;
        /// <summary>
        /// Tempo máximo, em milissegundos, que uma leitura espera pelo byte pedido.
        /// </summary>
        private const Int32 TIMEOUT_LEITURA = 500;

        /// <summary>
        /// Configuração da porta lida em Open; SetFlowControl a altera e SetDCB a aplica.
        /// </summary>
        private ComAPI.DCB dcb = new ComAPI.DCB();

        public ErroPorta Open(string nome, BaudRate baudRate, Parity parity, DataBits dataBits, StopBits stopBits, Handshake handShake) {
            if(!AbrirArquivo(nome))
                return ErroPorta.ERRO_ABERTURA;
            dcb.DCBLength = 28;
            ComAPI.COMMTIMEOUTS timeouts = new ComAPI.COMMTIMEOUTS();
            timeouts.readTotalTimeoutConstant = TIMEOUT_LEITURA;
            if(ComAPI.GetCommState(handle, ref dcb)) {
                dcb.BaudRate = (Int32)baudRate;
                dcb.ByteSize = (Byte)dataBits;
                dcb.Parity = (Byte)parity;
                dcb.StopBits = (Byte)stopBits;
                dcb.Bitfield = MODO_BINARIO;
                SetFlowControl(handShake);
                if(SetDCB() && ComAPI.SetCommTimeouts(handle, ref timeouts))
                    return ErroPorta.OK;
            }
            Close();
            return ErroPorta.ERRO_CONFIGURACAO;
        }

        /// <summary>
        /// Lê um byte; lidos fica 0 quando o tempo de leitura se esgota sem resposta.
        /// </summary>
        public bool Read(out byte dado, out Int32 lidos) {
            byte[] buffer = new byte[1];
            bool resultado = ComAPI.ReadFile(handle, buffer, 1, out lidos, IntPtr.Zero);
            dado = buffer[0];
            return resultado;
        }

        public void Purge() {
            ComAPI.PurgeComm(handle, PURGE_TUDO);
        }

        /// <summary>
        /// Troca só os bits de handshake do DCB guardado; a porta muda quando SetDCB o aplica.
        /// </summary>
        public void SetFlowControl(Handshake handShake) {
            dcb.Bitfield = (dcb.Bitfield & ~BITS_HANDSHAKE) | (Int32)handShake;
        }

        public bool SetDCB() {
            return ComAPI.SetCommState(handle, ref dcb);
        }
    }
}
