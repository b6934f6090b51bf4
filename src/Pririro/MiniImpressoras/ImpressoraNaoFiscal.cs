/*
 * Drives a non-fiscal mini printer through a serial, parallel or USB port object chosen from the
 * port name. It offers text, prepared-message, graphic-character and bitmap printing, status and
 * drawer reads, drawer opening, paper cutting and document authentication. The model sets the
 * default character table, limits which tables may be chosen, and rejects bitmap, cut or
 * authentication on models that lack them. Each public operation opens the port, talks to it and
 * closes it in a finally block, so no connection stays open between calls. Status and drawer bytes
 * are read first and decoded afterwards, by port type and model.
 */
using System;
using System.Drawing;
using System.Text;
using Pririro.Texto;
using Pririro.Comunicacao;

namespace Pririro.MiniImpressoras
{
    public class ImpressoraNaoFiscal
    {
        /// <summary>
        /// Table used both to encode text and to pick the table-select command sent before it; it
        /// is reset to the model default whenever Modelo changes.
        /// </summary>
        private TabelaCaracteres tabelaCaracteres;

        // Variáveis de ambiente
        private byte[] TABELA_ABICOMP		 = { 0x1B, 0x74, 0x01 };
        private byte[] TABELA_CODEPAGE_850	 = { 0x1B, 0x74, 0x02 };
        private byte[] TABELA_CODEPAGE_437	 = { 0x1B, 0x74, 0x03 };
        private byte[] TABELA_CODEPAGE_860	 = { 0x1B, 0x74, 0x04 };
        private byte[] TABELA_CODEPAGE_858	 = { 0x1B, 0x74, 0x05 };
        private byte[] ABERTURA_GAVETA	 = {0x1B, 0x76, 0x96};
        private byte[] CORTE_PAPEL_PARCIAL = {0x1B, 0x6D};
        private byte[] CORTE_PAPEL_TOTAL   = { 0x1B, 0x77 };
        private byte[] MODO_GRAFICO_9_PINOS = { 0x1B, 0x5E, 0x12, 0x00};
        private byte[] AVANCO_LINHA_OFF		 = {0x1B, 0x33, 0x00, 0x1B, 0x66, 0x31, 0x00};
        private byte[] IMPRESSAO_NORMAL_ON = { 0x1B, 0x4E, 0x02 };
        
        /// <summary>
        /// Values compared by LerStatus and LerStatusGaveta: the PARALELA_ values are matched as
        /// whole bytes, while the SERIAL_ and TH_SERIAL_ values are single bits tested with a mask.
        /// SERIAL_SEM_PAPEL and SERIAL_GAVETA_ON share the value 32 but are read by different
        /// methods.
        /// </summary>
        private byte 
            PARALELA_GAVETA_ON = 144,//0x90,
            PARALELA_POUCO_PAPEL_OFF_LINE = 32,//0x20,
            PARALELA_DESLIGADA = 0,
            PARALELA_OFF_LINE = 79,
            PARALELA_SEM_PAPEL = 40,//0x28
            PARALELA_HEADUP = 128,//0x80;
            SERIAL_OFF_LINE = 16,//0x10;
            SERIAL_SEM_PAPEL = 32,//0x20;
            SERIAL_GAVETA_ON = 32,//0x20;
            TH_SERIAL_OFF_LINE = 1,//0x01;
            TH_SERIAL_SEM_PAPEL = 2,//0x02;
            TH_SERIAL_HEADUP = 8,//0x08;
            TH_SERIAL_GAVETA_ON = 4;//0x04;        

        /// <summary>
        /// Rebuilt by CriarPorta whenever the name changes; it is opened and closed inside every
        /// public operation rather than kept open.
        /// </summary>
        private IComunicacaoNaoFiscal porta = null;
		private string nomePorta = "COM1";
        private ModeloImpressoraNaoFiscal modelo = ModeloImpressoraNaoFiscal.I9;


        /// <summary>
        /// Unlike the name-only constructor, this one skips the NomePorta check, so an empty name
        /// is accepted and yields a USB port.
        /// </summary>
        public ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal modelo, string nomePorta) :base() {
            this.nomePorta = nomePorta;
            this.modelo = modelo;
            this.tabelaCaracteres = SelecionarTabelaCaracteres(modelo);
            this.porta = CriarPorta();
        }

        /// <summary>
        /// The name is fixed at COM1, so the port object is serial.
        /// </summary>
        public ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal modelo)
            : base() {
            this.nomePorta = "COM1";
            this.modelo = modelo;
            this.tabelaCaracteres = SelecionarTabelaCaracteres(modelo);
            this.porta = CriarPorta();
        }

        /// <summary>
        /// Goes through the property setters, so a null or empty name throws
        /// MiniImpressoraException, and model I9 brings the ABICOMP table with it.
        /// </summary>
        public ImpressoraNaoFiscal(string nomePorta)
            : base() {
            this.NomePorta = nomePorta;
            this.Modelo = ModeloImpressoraNaoFiscal.I9;
            this.porta = CriarPorta();           
        }

        /// <summary>
        /// Defaults to COM1, which gives a serial port, and model I9 with the ABICOMP table.
        /// </summary>
        public ImpressoraNaoFiscal() : base() {
            this.nomePorta = "COM1";
            this.modelo = ModeloImpressoraNaoFiscal.I9;
            this.tabelaCaracteres = SelecionarTabelaCaracteres(modelo);
            this.porta = CriarPorta();
        }

        /// <summary>
        /// Setting a name builds a new port object, so the port class follows the name; changing
        /// COM2 to LPT1, for example, switches to the parallel port.
        /// </summary>
        public string NomePorta {
            set {
                if((value == null) || (value.Length == 0)) {
                    throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_PROPRIEDADE_MINI_IMPRESSORA_NAO_FISCAL,
                        PririroException.CodigoErro.ERRO_VALOR_INVALIDO,
                        "Valor inválido para a propriedade NomePorta");
                }
                this.nomePorta = value;
                this.porta = CriarPorta();
            }
            get {
                return this.nomePorta;
            }
        }

        /// <summary>
        /// Setting the model resets the table to that model's default and discards any table chosen
        /// before, so set Modelo first and TabelaCaracteres after it. The port is not rebuilt.
        /// </summary>
        public ModeloImpressoraNaoFiscal Modelo {
            set {
                this.modelo = value;
                this.tabelaCaracteres = SelecionarTabelaCaracteres(value);
            }
            get {
                return this.modelo;
            }
        }

        /// <summary>
        /// Accepts only a table listed for the current model in ValidarTabelaCaracteres and throws
        /// ArgumentException otherwise; CODEPAGE_437, for example, is refused for I9 but accepted
        /// for I10.
        /// </summary>
        public TabelaCaracteres TabelaCaracteres {
            set {
                if(ValidarTabelaCaracteres(value)) {
                    this.tabelaCaracteres = value;
                } else {
                    throw new ArgumentException("Tabela de caracteres inválida para o modelo da impressora");
                }
            }
            get {
                return this.tabelaCaracteres;
            }
        }

        #region Métodos Privados
        /// <summary>
        /// Called at the start of every operation inside its try block, so FecharPorta still runs
        /// when opening fails.
        /// </summary>
        private void AbrirPorta() {
            // LPT names are opened through the device path with the Pririro prefix; others get a
            // trailing colon, e.g. COM1 becomes COM1:.
            if(nomePorta.IndexOf("LPT") >= 0)
                porta.Open("\\\\.\\Pririro" + nomePorta);
            else
                porta.Open(nomePorta + ":");
        }

        private void FecharPorta() {
            porta.Close();
        }

        /// <summary>
        /// Tests for COM before LPT, as a substring anywhere in the name. Any other name, including
        /// an empty one, gets a USB port. The serial port is fixed at 9600 baud, no parity, eight
        /// data bits, one stop bit and DTR/DSR handshake.
        /// </summary>
        private IComunicacaoNaoFiscal CriarPorta() {
            if(nomePorta.IndexOf("COM") >= 0) {
                return new PortaNaoFiscalSerial(BaudRate.BR_9600, Parity.NONE, DataBits.EIGHT, StopBits.ONE, Handshake.DTR_DSR);
            } else if(nomePorta.IndexOf("LPT") >= 0) {
                return new PortaNaoFiscalParalela();
            } else {
                return new PortaNaoFiscalUSB();
            }
        }

        /// <summary>
        /// Encodes text with the code page that matches tabelaCaracteres. ABICOMP bypasses Encoding
        /// and uses Conversoes.StringToArrayABICOMP instead. Characters a code page cannot hold go
        /// through the Encoding's default replacement fallback.
        /// </summary>
        private byte[] ConverterAcentuacao(String texto) {
            //Tabela internacional
            System.Text.Encoding formatoTexto = System.Text.Encoding.GetEncoding(850);
            switch(tabelaCaracteres) {
                case TabelaCaracteres.CODEPAGE_437:
                    formatoTexto = System.Text.Encoding.GetEncoding(437);
                    break;
                case TabelaCaracteres.CODEPAGE_858:
                    formatoTexto = System.Text.Encoding.GetEncoding(858);                
                    break;
                case TabelaCaracteres.CODEPAGE_860:
                    formatoTexto = System.Text.Encoding.GetEncoding(860);                
                    break;
                // Reached by CODEPAGE_850 and ABICOMP; for ABICOMP the chosen encoding is never
                // used.
                default:
                    formatoTexto = System.Text.Encoding.GetEncoding(850);
                    break;                
            }
            byte[] buffer = null;
            if(tabelaCaracteres == TabelaCaracteres.ABICOMP) {
                buffer = Pririro.Util.Conversoes.StringToArrayABICOMP(texto);
            } else {
                buffer = formatoTexto.GetBytes(texto);
            }
            return buffer;
        }
        #endregion

        /// <summary>
        /// Lists the tables each model supports. A model not named in the switch gets false for
        /// every table, so it can only keep the default that SelecionarTabelaCaracteres assigns.
        /// </summary>
        private bool ValidarTabelaCaracteres(TabelaCaracteres tabela) {            
            bool resultado = false;            
            switch(modelo) {
                case ModeloImpressoraNaoFiscal.I9:
                case ModeloImpressoraNaoFiscal.I9C:
                    switch(tabela) {
                        case TabelaCaracteres.ABICOMP:
                            resultado = true;
                            break;
                    }
                    break;
                case ModeloImpressoraNaoFiscal.I10:                                            
                case ModeloImpressoraNaoFiscal.MPS4200TH:
                    switch(tabela) {
                        case TabelaCaracteres.ABICOMP:
                        case TabelaCaracteres.CODEPAGE_437:
                        case TabelaCaracteres.CODEPAGE_850:
                            resultado = true;
                            break;
                    }
                    break;
                case ModeloImpressoraNaoFiscal.CHB:
                    switch(tabela) {
                        case TabelaCaracteres.CODEPAGE_850:
                            resultado = true;
                            break;
                    }
                    break;                    
                case ModeloImpressoraNaoFiscal.MPT2:                    
                    switch(tabela) {                        
                        case TabelaCaracteres.CODEPAGE_437:
                        case TabelaCaracteres.CODEPAGE_850:
                        case TabelaCaracteres.CODEPAGE_858:
                        case TabelaCaracteres.CODEPAGE_860:
                            resultado = true;
                            break;
                    }
                    break;
            }
            return resultado;        
        }

        //----------------------------------------------------------------------------
        // Essa função é muito importante pois ela define um valor padrão para cada
        // modelo.
        //----------------------------------------------------------------------------
        private TabelaCaracteres SelecionarTabelaCaracteres(ModeloImpressoraNaoFiscal modelo) {
            // I9 and I9C default to ABICOMP and every other model to CODEPAGE_850, which
            // ValidarTabelaCaracteres accepts for I10, MPS4200TH, CHB and MPT2.
            TabelaCaracteres tabelaCaracteresPadrao = TabelaCaracteres.CODEPAGE_850;
            switch(modelo) {
                case ModeloImpressoraNaoFiscal.I9:
                case ModeloImpressoraNaoFiscal.I9C:
                    tabelaCaracteresPadrao = TabelaCaracteres.ABICOMP;
                    break;
                default:
                    tabelaCaracteresPadrao = TabelaCaracteres.CODEPAGE_850;
                    break;
            }
            return tabelaCaracteresPadrao;
        }

        /// <summary>
        /// Sends the select command for the current table. It must follow the port opening and come
        /// before any text, so the printer reads the bytes from ConverterAcentuacao with the same
        /// table. Any table value not listed falls back to the code page 850 command.
        /// </summary>
        private void ConfigurarTabelaCaracteres() {
            switch(tabelaCaracteres) {
                case TabelaCaracteres.ABICOMP:
                    porta.Write(TABELA_ABICOMP);
                    break;
                case TabelaCaracteres.CODEPAGE_437:
                    porta.Write(TABELA_CODEPAGE_437);
                    break;
                case TabelaCaracteres.CODEPAGE_850:
                    porta.Write(TABELA_CODEPAGE_850);
                    break;
                case TabelaCaracteres.CODEPAGE_858:
                    porta.Write(TABELA_CODEPAGE_858);
                    break;
                case TabelaCaracteres.CODEPAGE_860:
                    porta.Write(TABELA_CODEPAGE_860);
                    break;
                default:
                    porta.Write(TABELA_CODEPAGE_850);
                    break;
            }

        }

        #region Método de impressão
        /// <summary>
        /// Text is converted before the port is opened, so an encoding failure throws without
        /// touching the port. The table command precedes the text on every call.
        /// </summary>
        public void Imprimir(string texto) {
            byte[] buffer = ConverterAcentuacao(texto);            
			try {
				AbrirPorta();
                ConfigurarTabelaCaracteres();
				porta.Write(buffer);
			} finally {
				FecharPorta();
			}
        }

        /// <summary>
        /// A null message is ignored without opening the port. The message builds its own bytes for
        /// the current model and skips ConverterAcentuacao, though the table command is still sent
        /// first.
        /// </summary>
        public void Imprimir(IMensagemImpressoraNaoFiscal dados) {
            if(dados == null) {
                return;
            }            
			try {				
                byte[] buffer = dados.Preparar(modelo);
                AbrirPorta();
                ConfigurarTabelaCaracteres();
                porta.Write(buffer);
			} finally {				
				FecharPorta();
			}
        }

        /// <summary>
        /// Switches to MODO_GRAFICO_9_PINOS and then sends the character's command; no character
        /// table command is sent.
        /// </summary>
        public void Imprimir(CaracterGrafico caracter) {
			try {
				AbrirPorta();
                porta.Write(MODO_GRAFICO_9_PINOS);
                porta.Write(caracter.GetComando());
			} finally {
				FecharPorta();
			}
        }

		/// <summary>
		/// Prints the bitmap from GetBitmapDithered in areas 24 rows high and passes 576 columns
		/// wide. For each pass n and area i it packs 576 columns of 3 bytes, one byte per 8
		/// vertical pixels, and sends the graphics header, the data and a feed command. Example: a
		/// 600×50 image gives numeroAreas (50+23)/24 = 3 and numeroPassadas 2, because 600 = 576 +
		/// 24; the second pass reads from column 576 and pads the rest with zeros.
		/// </summary>
		public void Imprimir(ImpressaoBitmap bitmap) {			
		    // Rejected for I9, I9C and CHB before the port is opened.
		    if(modelo == ModeloImpressoraNaoFiscal.I9 || modelo == ModeloImpressoraNaoFiscal.I9C || modelo == ModeloImpressoraNaoFiscal.CHB) {
		        throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_MINI_IMPRESSORA_NAO_FISCAL,
                    PririroException.CodigoErro.ERRO_FUNCAO_NAO_SUPORTADA,
                    "Esse modelo de impressora não possui impressão de bitmap");
		    }
		    try {		    
                Bitmap b = bitmap.GetBitmapDithered();                
				AbrirPorta();
				porta.Write(AVANCO_LINHA_OFF);
				// numeroFaixas = 576 / 24 = 24 strips of 24 columns, which together cover the 576
				// columns of one area.
				int larguraArea = 576,
				    numeroAreas = (b.Height + 23) / 24,
				    larguraFaixa= larguraArea,
				    alturaFaixa = 24,
				    numeroFaixas = larguraFaixa / alturaFaixa;
				// Rounded up: a width of 1152 gives 2 passes and a width of 1153 gives 3.
				int numeroPassadas = b.Width / larguraFaixa;
                if (b.Width % larguraFaixa > 0)
                {
                    numeroPassadas++;
                }
				// The column count 24 × 24 = 576 is sent in little-endian order, 0x40 then 0x02.
				byte[] bufferComandoModoGrafico = {0x1B, 0x2A, 0x21, (byte)(alturaFaixa*numeroFaixas & 0x000000FF), (byte)(alturaFaixa*numeroFaixas >>0x08 )};
                // A quality other than Normal is sent as its enum value and is undone by
                // IMPRESSAO_NORMAL_ON after the image.
                if(bitmap.QualidadeImpressao != QualidadeImpressao.Normal) {
                    byte[] comando = {0x1B, 0x4E, (byte) bitmap.QualidadeImpressao};
                    porta.Write(comando);
                }
				int pos = 0;					
				byte[] bitmapAux = new byte[2496]; 
				int y;
				int x;
				int m;
				for(int n = 0; n < numeroPassadas; n++){
						for(int i = 0; i < numeroAreas; i++){
								// Each area refills the buffer from its start.
								pos =0;			
								for(m = 0; m < numeroFaixas; m++){
									for(x = m*alturaFaixa; x < (m+1)*alturaFaixa; x++){
										for(int j = 0; j < 3; j++){
											// Three bytes cover the 24 rows of area i: j = 0, 1
											// and 2 start at rows 24i, 24i+8 and 24i+16.
											y = i*alturaFaixa+j*8;
											// Columns beyond the image width give zero bytes, and
											// so do groups whose last row y + 7 lies past the
											// height.
											if((x + larguraArea*n >= b.Width) || ((y + 7) >= b.Height)) {
												bitmapAux[pos++] = 0x00;
											} else {													
												// Row y goes to bit 7 and row y+7 to bit 0. Any
												// pixel whose ARGB differs from pure white sets its
												// bit.
												bitmapAux[pos++] = (byte)(
												        ((b.GetPixel(x + larguraArea*n, y + 0)).ToArgb() == Color.White.ToArgb() ? 0 : 1)<<7 |
												        ((b.GetPixel(x + larguraArea*n, y + 1)).ToArgb() == Color.White.ToArgb() ? 0 : 1)<<6 |
												        ((b.GetPixel(x + larguraArea*n, y + 2)).ToArgb() == Color.White.ToArgb() ? 0 : 1)<<5 |
												        ((b.GetPixel(x + larguraArea*n, y + 3)).ToArgb() == Color.White.ToArgb() ? 0 : 1)<<4 |
												        ((b.GetPixel(x + larguraArea*n, y + 4)).ToArgb() == Color.White.ToArgb() ? 0 : 1)<<3 |
												        ((b.GetPixel(x + larguraArea*n, y + 5)).ToArgb() == Color.White.ToArgb() ? 0 : 1)<<2 |
												        ((b.GetPixel(x + larguraArea*n, y + 6)).ToArgb() == Color.White.ToArgb() ? 0 : 1)<<1 |
												        ((b.GetPixel(x + larguraArea*n, y + 7)).ToArgb() == Color.White.ToArgb() ? 0 : 1));												
											}											
										}
									}
								}
                                // Written once per area, and every area of pass 0 is sent before
                                // pass 1 starts, so a wide image goes out as successive column
                                // slices.
                                porta.Write(bufferComandoModoGrafico);
								porta.Write(bitmapAux);				
								porta.Write(new byte[]{0x1B, 0x4A, 0x30});						
						}						
				}			    
                if(bitmap.QualidadeImpressao != QualidadeImpressao.Normal) {       
                    porta.Write(IMPRESSAO_NORMAL_ON);
                }				
			} finally {
				FecharPorta();
			}
		}
        #endregion

        #region Métodos de Status
        /// <summary>
        /// Reads one status byte with the port open and decodes it after closing. Parallel values
        /// are compared as whole bytes. A serial or USB byte is tested bit by bit, active-low for
        /// I9, I9C and CHB and active-high for the other models.
        /// </summary>
        public StatusMiniImpressora LerStatus() {
            byte status;
			try {
				AbrirPorta();
				status = porta.GetStatus();
			} finally {
				FecharPorta();
			}
            StatusMiniImpressora resultado = new StatusMiniImpressora();

            if(porta.GetType() == typeof(PortaNaoFiscalParalela)) {
                // Only exact values count: 40 gives SemPapel and OffLine, 128 gives HeadUp, and
                // 144 or any unlisted value gives no flag.
                if(status == PARALELA_POUCO_PAPEL_OFF_LINE || status == PARALELA_DESLIGADA || status == PARALELA_OFF_LINE)
                    resultado.AdicionaStatus(StatusMiniImpressora.InfoStatus.OffLine);
                if(status == PARALELA_SEM_PAPEL) {
                    resultado.AdicionaStatus(StatusMiniImpressora.InfoStatus.SemPapel);
                    resultado.AdicionaStatus(StatusMiniImpressora.InfoStatus.OffLine);
                }
                if(status == PARALELA_HEADUP)
                    resultado.AdicionaStatus(StatusMiniImpressora.InfoStatus.HeadUp);
            } else {
                switch(modelo) {
                    case ModeloImpressoraNaoFiscal.I9:
                    case ModeloImpressoraNaoFiscal.I9C:
                    case ModeloImpressoraNaoFiscal.CHB:
                        // A cleared bit signals the condition: 0x30 gives no flag, 0x10 gives
                        // SemPapel, and 0x00 gives both OffLine and SemPapel.
                        if((status & SERIAL_OFF_LINE) == 0)
                            resultado.AdicionaStatus(StatusMiniImpressora.InfoStatus.OffLine);
                        if((status & SERIAL_SEM_PAPEL) == 0)
                            resultado.AdicionaStatus(StatusMiniImpressora.InfoStatus.SemPapel);
                        break;
                    default:
                        // A set bit signals the condition: 0x03 gives OffLine and SemPapel, and
                        // 0x08 gives HeadUp.
                        if((status & TH_SERIAL_OFF_LINE) != 0)
                            resultado.AdicionaStatus(StatusMiniImpressora.InfoStatus.OffLine);
                        if((status & TH_SERIAL_SEM_PAPEL) != 0)
                            resultado.AdicionaStatus(StatusMiniImpressora.InfoStatus.SemPapel);
                        if((status & TH_SERIAL_HEADUP) != 0)
                            resultado.AdicionaStatus(StatusMiniImpressora.InfoStatus.HeadUp);                        
                        break;
                }
            }
            return resultado;
        }

        /// <summary>
        /// Returns 0 or 1 after decoding the raw drawer value. The meaning is inverted between the
        /// I9, I9C and CHB group and the other models: a parallel value of 144, or a set serial
        /// bit, gives 0 for that group and 1 for the rest.
        /// </summary>
        public byte LerStatusGaveta() {
            byte statusGaveta;
			try {
				AbrirPorta();
				statusGaveta = porta.GetStatusGaveta();
			} finally {
				FecharPorta();
			}
            switch(modelo) {
                case ModeloImpressoraNaoFiscal.I9:
                case ModeloImpressoraNaoFiscal.I9C:
                case ModeloImpressoraNaoFiscal.CHB:
                    // The parallel port reports only 144 or 79 here.
                    if(porta.GetType() == typeof(PortaNaoFiscalParalela)) {
                        if(statusGaveta == PARALELA_GAVETA_ON)
                            statusGaveta = 0;
                        else
                            statusGaveta = 1;
                    } else {
                        if((statusGaveta & SERIAL_GAVETA_ON) != 0)
                            statusGaveta = 0;
                        else
                            statusGaveta = 1;
                    }
                    break;
                default:
                    if(porta.GetType() == typeof(PortaNaoFiscalParalela)) {
                        if(statusGaveta == PARALELA_GAVETA_ON)
                            statusGaveta = 1;
                        else
                            statusGaveta = 0;
                    } else {
                        if((statusGaveta & TH_SERIAL_GAVETA_ON) != 0)
                            statusGaveta = 1;
                        else
                            statusGaveta = 0;
                    }
                    break;
            }
            return statusGaveta;
        }
        #endregion

        #region Métodos dos dispositivos da impressora
        /// <summary>
        /// Writes ABERTURA_GAVETA with no model check.
        /// </summary>
        public void AbrirGaveta() {
			try {
				AbrirPorta();
				porta.Write(ABERTURA_GAVETA);
			} finally {				
				FecharPorta();
			}
        }

        /// <summary>
        /// Rejected for I9, I9C, I10 and CHB before the port opens; every other model may cut.
        /// </summary>
        public void CortarPapel(bool corteParcial) {
            if(modelo == ModeloImpressoraNaoFiscal.I9 ||
                    modelo == ModeloImpressoraNaoFiscal.I9C ||
                    modelo == ModeloImpressoraNaoFiscal.I10 ||
                    modelo == ModeloImpressoraNaoFiscal.CHB) {
		        throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_MINI_IMPRESSORA_NAO_FISCAL,
                    PririroException.CodigoErro.ERRO_FUNCAO_NAO_SUPORTADA,
                    "Esse modelo de impressora não possui corte de papel");
            }
			try {
				AbrirPorta();
				if(corteParcial) {
					porta.Write(CORTE_PAPEL_PARCIAL);
				} else {
					porta.Write(CORTE_PAPEL_TOTAL);
				}
			} finally {				
				FecharPorta();
			}
        }

        /// <summary>
        /// Only I9 and I9C authenticate, and a negative timeout throws. The port implementations
        /// count the timeout in elapsed seconds in a do-while loop, so zero still polls once. The
        /// port opens before the text is converted, so a conversion error still closes it.
        /// </summary>
        public void AutenticarDocumento(String texto, int timeout) {            
            if(modelo == ModeloImpressoraNaoFiscal.I9 || modelo == ModeloImpressoraNaoFiscal.I9C ) {
                if(timeout < 0) {
                    throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_MINI_IMPRESSORA_NAO_FISCAL,
                        PririroException.CodigoErro.ERRO_FUNCAO_NAO_SUPORTADA,
                        "Esse modelo de impressora não pussui autenticação");
                } else {
                    try {
                        AbrirPorta();
                        byte[] buffer = ConverterAcentuacao(texto);
                        porta.AutenticarDocumento(buffer, timeout);
                    } finally {
                        FecharPorta();
                    }
                }
            } else {
                throw new MiniImpressoraException(PririroException.OrigemException.EXCECAO_MINI_IMPRESSORA_NAO_FISCAL,
                    PririroException.CodigoErro.ERRO_FUNCAO_NAO_SUPORTADA,
                    "Esse modelo de impressora não pussui autenticação");
            }
        }

        #endregion
    }
}
