/*
 * Adapts the serial port base to IComunicacaoNaoFiscal, with line settings fixed at construction
 * and applied on Open; failed opens, writes, reads and closes become MiniImpressoraException.
 * GetStatus, GetStatusGaveta and AutenticarDocumento share one pattern. Each checks that the port
 * is open, switches flow control to NONE and applies it with SetDCB, writes 0x05 and reads exactly
 * one byte, then restores the constructor's handshake in a finally block. The drawer read wraps
 * this in sensor on and off commands. Authentication repeats the query until bit ON_LINE is set or
 * the timeout in seconds passes.
 */
using System;
using System.Threading;
using Pririro.Comunicacao;

namespace Pririro.MiniImpressoras
{
    internal class PortaNaoFiscalSerial: PortaSerial, IComunicacaoNaoFiscal 	 	
	{		
        /// <summary>
        /// Kept for Open; handShake is also the value the query methods restore afterwards, since
        /// nothing in this class changes it after construction.
        /// </summary>
        private BaudRate baudRate;
        private Parity parity;
        private DataBits dataBits;
        private StopBits stopBits;    
        private Handshake handShake;
		
		private byte[] SENSOR_GAVETA_ON	 = {0x1B, 0x62, 0x01 };
        private byte[] SENSOR_GAVETA_OFF = { 0x1B, 0x62, 0x00 };
        private byte[] AUTENTICACAO_ON	 = {0x1B, 0x7E, 0x01 };
        private byte[] AUTENTICACAO_OFF  = { 0x1B, 0x7E, 0x00 };
        /// <summary>
        /// Bit 0x10, the same bit LerStatus reads for I9, I9C and CHB, where a cleared bit means
        /// OffLine.
        /// </summary>
        private byte ON_LINE = 0x10;
		private string nomePorta = null;

        public PortaNaoFiscalSerial(BaudRate baudRate, Parity parity, DataBits dataBits, StopBits stopBits, Handshake handShake) {
            this.baudRate = baudRate;
            this.parity = parity;
            this.dataBits = dataBits;
            this.stopBits = stopBits;
            this.handShake = handShake;
        }

        public void Open(string nomePorta) {
            this.nomePorta = nomePorta;
            ErroPorta erro = base.Open(nomePorta, baudRate, parity, dataBits, stopBits, handShake);
            if(erro != ErroPorta.OK) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                    PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                    "Erro na abertura da porta de comunicação");
            }
        }

        public byte GetStatus() {
            if(!IsOpen) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                    PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                    "A porta de comunicação não foi aberta");
            }
		
			Handshake handShakeOriginal = this.handShake;
            // Flow control is off during the query. If applying it fails, the stored setting is
            // put back before throwing.
            SetFlowControl(Handshake.NONE);
            if(!SetDCB()) {
                SetFlowControl(handShakeOriginal);
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                                                  PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                                                  "Erro de configuração do HandShake");
            }
			byte statusByte = 0;
			try {
				WriteByte(0x05);
				statusByte = ReadByte();
			} finally {
				// Runs even when the write or read throws. A SetDCB failure here throws and
				// replaces any exception already in flight.
				SetFlowControl(handShakeOriginal);
				if(!SetDCB())
					throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                                                      PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                                                      "Erro de configuração do HandShake");
			}
            return statusByte;
        }

        public byte GetStatusGaveta() {
            if(!IsOpen) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                    PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                    "A porta de comunicação não foi aberta");
            }
		    
			Handshake handShakeOriginal = this.handShake;
            SetFlowControl(Handshake.NONE);
            if(!SetDCB()) {
                SetFlowControl(handShakeOriginal);
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                                                  PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                                                  "Erro de configuração do HandShake");
            }
			byte statusByte = 0;
			try {
				// The sensor is enabled and given 50 ms before the status query, and the finally
				// block below switches it off even when the read fails.
				Write(SENSOR_GAVETA_ON);
				Thread.Sleep(50);
				WriteByte(0x05);
				statusByte = ReadByte();
			} finally {
				// The sensor is switched off even when the status read fails.
				try {
					Write(SENSOR_GAVETA_OFF);
					Thread.Sleep(50);
				} finally {
					SetFlowControl(handShakeOriginal);
					if(!SetDCB())
						throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
						                                  PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
						                                  "Erro de configuração do HandShake");
				}
			}
            return statusByte;
        }

        public void AutenticarDocumento(byte[] buffer, int timeout) {
			if(!IsOpen) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                                                  PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                                                  "A porta de comunicação não foi aberta");
            }
            Handshake handShakeOriginal = this.handShake;
            SetFlowControl(Handshake.NONE);
            if(!SetDCB()) {
                SetFlowControl(handShakeOriginal);
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                                                  PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                                                  "Erro de configuração do HandShake");
            }
            bool autenticado = false;
            try {
                Write(AUTENTICACAO_ON);
                System.Threading.Thread.Sleep(15);
                // UTC, so a clock set back during the wait cannot make the elapsed time negative.
                DateTime inicio = DateTime.UtcNow;
                TimeSpan spanTimeOut;
                byte status;
                do {
                    WriteByte(0x05);
                    status = ReadByte();
                    // Any status with bit 0x10 set counts as a detected document; 0x30 matches and
                    // 0x20 does not. Queries run back to back with no delay.
                    if((status & ON_LINE) != 0) {
                        autenticado = true;
                        break;
                    }
                    spanTimeOut = DateTime.UtcNow - inicio;
                } while (spanTimeOut.TotalSeconds <= timeout);
                if(autenticado) {
                    Write(buffer);
                }
            } finally {
                // Authentication mode is switched off whether or not the document was detected, and
                // when a read or write fails, before the handshake is restored.
                try {
                    Write(AUTENTICACAO_OFF);
                    System.Threading.Thread.Sleep(15);
                } finally {
                    SetFlowControl(handShakeOriginal);
                    if(!SetDCB()) {
                        throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                                                          PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                                                          "Erro de configuração do HandShake");
                    }
                }
            }
            // Checked after the cleanup, so the mode is already off and the handshake restored
            // when this throws.
            if(!autenticado) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_AUTENTICAR_CHEQUE,
                                                  PririroException.CodigoErro.ERRO_AUTENTICAR_CHEQUE,
                                                  "Documento não inserido para autenticação");
            }
        }

        public void Write(byte[] buffer) {
            if(!base.Write(buffer)) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                    PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                    "Erro de escrita na porta de comunicação");
            }
        }

        public void WriteByte(byte buffer) {
            byte[] val = new byte[1];
            val[0] = buffer;
            if(!base.Write(val)) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                    PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                    "Erro de escrita na porta de comunicação");
            }
        }

        public new void Purge() {
            base.Purge();
        }

        /// <summary>
        /// Throws unless the base read succeeds with exactly one byte, so an empty read never
        /// returns a default 0.
        /// </summary>
        public byte ReadByte() {
            byte buffer;
            Int32 bufferCount = 0;
            Boolean bResult = Read(out buffer, out bufferCount);
            if(!bResult || (bufferCount != 1)) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                    PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                    "Erro de leitura na porta de comunicação");
            }

            return buffer;
        }

        public new void Close() {
            if(!base.Close()) {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_DA_API_DE_COMUNICACAO,
                    PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO,
                    "Erro ao fechar a porta de comunicação");
            }
        }

    }
}
