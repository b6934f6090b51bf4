/*
 * Adapts the USB port base to IComunicacaoNaoFiscal and turns failed opens, reads, writes and
 * closes into MiniImpressoraException. Open ignores the name passed in and opens the base device,
 * so every name without COM or LPT reaches that same device. Status comes straight from the base
 * status, cut to one byte. The drawer status is that same read, taken while the drawer sensor
 * command is on, with 50 ms pauses around it.
 */
using System;
using Pririro.Comunicacao;

namespace Pririro.MiniImpressoras
{
    internal class PortaNaoFiscalUSB : PortaUSB, IComunicacaoNaoFiscal
    {

        private byte[] SENSOR_GAVETA_ON = { 0x1B, 0x62, 0x01 };
        private byte[] SENSOR_GAVETA_OFF = { 0x1B, 0x62, 0x00 };

        public void Open(string nomePorta) {
            if(!base.Open())
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                                                  PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                                                  "Erro na abertura da porta de comunicação");
        }

        public byte GetStatus() {
            if(!IsOpen)
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                                                  PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                                                  "A porta de comunicação não foi aberta");

            // The explicit cast keeps only the low 8 bits in an unchecked context, so 0x1FF
            // becomes 0xFF.
            int resultado = base.GetStatus();
            return (byte)resultado;
        }

        public byte GetStatusGaveta() {
            if(!IsOpen) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                                                  PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                                                  "A porta de comunicação não foi aberta");
            }

            // The byte returned is decoded by LerStatusGaveta with the serial masks, bit 0x20 for
            // I9, I9C and CHB and bit 0x04 for the others.
            this.Write(SENSOR_GAVETA_ON);
            System.Threading.Thread.Sleep(50);
            int resultado = base.GetStatus();
            this.Write(SENSOR_GAVETA_OFF);
            System.Threading.Thread.Sleep(50);
            return (byte)resultado;
        }

        public void AutenticarDocumento(byte[] buffer, int timeout) { }


        /// <summary>
        /// Same one-byte rule as the serial port: a failed read, or any count other than 1, throws.
        /// </summary>
        public byte ReadByte() {
            byte buffer;
            Int32 bufferCount = 0;
            bool resultado = base.Read(out buffer, out bufferCount);
            if(!resultado || (bufferCount != 1)) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                                                  PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                                                  "Erro de leitura na porta de comunicação");
            }
            return buffer;
        }

        public void Write(byte[] buffer) {
            bool resultado = base.Write(buffer);
            if(!resultado) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                                                  PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                                                  "Erro de escrita na porta de comunicação");
            }
        }
        
        public void WriteByte(byte buffer) {
            byte[] val = new byte[1];
            val[0] = buffer;
            bool resultado = base.Write(val);
            if(!resultado) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                                                  PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                                                  "Erro de escrita na porta de comunicação");
            }
        }


        public new void Purge() {
            base.Purge();
        }

        public void Close() {
            if(!base.Close()) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                                                  PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                                                  "Erro ao fechar a porta de comunicação");
            }
        }
    }
}
