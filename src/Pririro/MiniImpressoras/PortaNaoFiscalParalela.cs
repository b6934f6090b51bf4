/*
 * Adapts the parallel port base to IComunicacaoNaoFiscal and turns every failed open, write, close
 * or device call into MiniImpressoraException. Status reads require an open port and return the
 * base status cast to a byte. Drawer status comes from a DeviceIoControl buffer mapped to 144 or
 * 79, the values LerStatusGaveta compares. Authentication switches the mode on, then polls the
 * status until it equals ON_LINE or the timeout in seconds passes. It writes the text if a
 * document was found, issues a second device call, and throws if nothing was found.
 */
using System;
using Pririro.Comunicacao;

namespace Pririro.MiniImpressoras
{
    internal class PortaNaoFiscalParalela: PortaParalela, IComunicacaoNaoFiscal 	 	
	{
	    private byte[] AUTENTICACAO_ON = { 0x1B, 0x7E, 0x01 };
	    private byte[] AUTENTICACAO_OFF = { 0x1B, 0x7E, 0x00 };

        /// <summary>
        /// Same value as PARALELA_GAVETA_ON in ImpressoraNaoFiscal, so returning it satisfies that
        /// drawer test; 79 fails it.
        /// </summary>
        private byte SENSOR_GAVETA_ON = 144;//0x90;
        private byte SENSOR_GAVETA_OFF = 79;
        private byte ON_LINE = 144;//0x90;
      
	    public PortaNaoFiscalParalela()
		{
		}

        public new Boolean IsOpen {
            get {
                return base.IsOpen;
            }            
        }

        public void Open(string porta) {
            ErroPorta erro = base.Open(porta);
            if(erro != ErroPorta.OK) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                    PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO, 
                    "Erro na abertura da porta de comunicação");
            }
        }

        public byte ReadByte() {
            return 0x00;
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

        public byte GetStatus() {
            if(!IsOpen) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                    PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                    "A porta de comunicação não foi aberta");
            }

            int resultado = base.ReadStatus();
            return (byte)resultado;
        }

        public byte GetStatusGaveta() {
            if(!IsOpen) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                    PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                    "A porta de comunicação não foi aberta");
            }

            byte[] buffer = new byte[4];
            Int32 bufferCount = 0;
            
            // The first two bytes form a little-endian value: buffer[0] = 0 and buffer[1] = 4 give
            // 4 × 256 + 0 = 1024, the only value reported as SENSOR_GAVETA_ON.
            if(!DeviceIoControl(1450000, buffer, buffer.Length, ref bufferCount)) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                    PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                    "Erro de leitura do status");
            }
            int resultado = buffer[1] * 256 + buffer[0];
            if(resultado != 1024) {
                return SENSOR_GAVETA_OFF;
            }
            return SENSOR_GAVETA_ON;
        }

        public void AutenticarDocumento(byte[] buffer, int timeout) {
			if(!IsOpen) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                    PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                    "A porta de comunicação não foi aberta");
            }

			Write(AUTENTICACAO_ON);
			System.Threading.Thread.Sleep(100);
			// UTC, so a clock set back during the wait cannot make the elapsed time negative.
			DateTime inicio = DateTime.UtcNow;
			TimeSpan spanTimeOut;
			bool autenticado = false;
			byte status;
			do {
				// The online test compares the whole status with 0x90, as LerStatus compares the
				// parallel values, so head-up (0x80) is not a document.
				status = (byte)base.ReadStatus();
				if(status == ON_LINE) {
					autenticado = true;
					break;
				}
				spanTimeOut = DateTime.UtcNow - inicio;
			} while (spanTimeOut.TotalSeconds <= timeout);
			if(autenticado) {
				Write(buffer);
			}
			byte[] bufferTemp = new byte[4];
            Int32 bufferCount = 0;

			// Runs whether or not a document was found. A failure here throws before the
			// not-inserted check and takes precedence over it.
			if(!DeviceIoControl(1450012, bufferTemp, 0, ref bufferCount)) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                    PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                    "Não foi possível desligar o modo de autenticação");
            }
			
			if(!autenticado) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_AUTENTICAR_CHEQUE,
                    PririroException.CodigoErro.ERRO_AUTENTICAR_CHEQUE,
                    "Documento não inserido para autenticação");
            }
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
