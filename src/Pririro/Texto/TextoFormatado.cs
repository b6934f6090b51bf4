/*
 * Turns a piece of text and its print settings into the bytes sent to a printer. Each Preparar
 * overload first sets the column count for the given printer model, from the character size and
 * halved for expanded print. FormatarTexto then joins three parts: the command bytes chosen by
 * size and format flags; the text wrapped and aligned to that column count by AlinharTexto and
 * FormatarLinha, then encoded with the chosen character table; and the closing command bytes. The
 * column count is instance state that the model call writes and the alignment reads, so the model
 * call must come first.
 */
using System;
using System.Text;
using System.Collections;

namespace Pririro.Texto
{
	/// <summary>
	/// The three Preparar overloads, one per printer-model enum, differ only in how they pick the
	/// column count.
	/// </summary>
	public class TextoFormatado : IMensagem, IMensagemImpressoraNaoFiscal, IMensagemImpressoraCheque
	{
		#region Estruturas
		/// <summary>
		/// TamanhoCaracter indica o tamanho do caracter da impressora
		/// </summary>
		public enum TamanhoCaracter : byte
		{
			/// <summary>
			/// Size also picks the column count, e.g. on MP20MI 48 for Normal, 60 for Condensado
			/// and 40 for Elite.
			/// </summary>
			Normal = 0,
			Condensado = 1,
			Elite = 2
		}
		/// <summary>
		/// Formato do caracter da impressora
		/// </summary>
		[FlagsAttribute]
		public enum FormatoCaracter : byte
		{
			/// <summary>
			/// Flags combine by bitwise OR, e.g. Negrito | Sublinhado is 6; each set flag adds its
			/// own start and end commands, and Expandido also halves the column count.
			/// </summary>
			Normal = 0,
			Italico = 1 << 0,
			Sublinhado = 1 << 1,
			Negrito = 1 << 2,
			Expandido = 1 << 3			
		}

		/// <summary>
		/// TipoAlinhamento do Texto na tela.
		/// </summary>
		public enum TipoAlinhamento
		{
			/// <summary>
			/// SemAlinhamento significa que cada linha de texto será alinhada
			/// conforme o caracter '\n' for achado na mensagem
			/// </summary>
			SemAlinhamento,

			/// <summary>
			/// Direita significa que cada linha de texto será alinhada à direita.
			/// </summary>
			Direita,
			/// <summary>
			/// Esquerda significa que cada linha de texto será alinhada à Esquerda.
			/// </summary>			
			Esquerda,
			/// <summary>
			/// Centralizado significa que cada linha de texto será alinhada no centro.
			/// </summary>
			Centralizado
		}
		#endregion //Estruturas

		#region Atributos
		private string texto = "";
		private TamanhoCaracter tamanho = TamanhoCaracter.Normal;
		private FormatoCaracter formato = FormatoCaracter.Normal;
		private TipoAlinhamento alinhamento = TipoAlinhamento.SemAlinhamento;
		/// <summary>
		/// Line width in characters used by the wrapping and padding code; CalculaNumeroColunas
		/// sets it in each Preparar call before formatting.
		/// </summary>
		private int numeroColunas = 48;
		/// <summary>
		/// ABICOMP is converted by Util.Conversoes; any other value goes through a code page, 850
		/// by default.
		/// </summary>
		private TabelaCaracteres tabelaCaracteres = TabelaCaracteres.CODEPAGE_850;
		#endregion //Atributos

		#region Construtores

		/// <summary>
		/// Construtor Padrão
		/// </summary>
		public TextoFormatado()
		{
		}

		public TextoFormatado(string texto)
		{
			this.texto = texto;			 
		}

		public TextoFormatado(string texto, TamanhoCaracter tamanho)
		{
			this.texto = texto;
			this.tamanho = tamanho;
		}

		public TextoFormatado(string texto, TamanhoCaracter tamanho, FormatoCaracter formato)
		{
			this.texto = texto;
			this.tamanho = tamanho;
			this.formato = formato;
		}

		public TextoFormatado(string texto, TamanhoCaracter tamanho, FormatoCaracter formato, TipoAlinhamento alinha)
		{
			this.texto = texto;
			this.tamanho = tamanho;
			this.formato = formato;
			this.alinhamento = alinha;
		}
		#endregion //Construtores

		#region Propriedades
		/// <summary>
		/// If set to null, Preparar returns null instead of bytes, before any alignment runs.
		/// </summary>
		public string Texto
		{
			get
			{
				return texto;
			}
			set
			{
				texto = value;
			}
		}
		public TamanhoCaracter Tamanho
		{
			get
			{
				return tamanho;
			}
			set
			{
				tamanho = value;
			}
		}
		public FormatoCaracter Formato
		{
			get
			{
				return formato;
			}
			set
			{
				formato = value;
			}
		}
		public TipoAlinhamento Alinhamento
		{
			get
			{
				return alinhamento;
			}
			set
			{
				alinhamento = value;
			}
		}
		public TabelaCaracteres TabelaCaracteres
		{
			get
			{
				return tabelaCaracteres;
			}
			set
			{
				tabelaCaracteres = value;
			}
		}
		#endregion //Propriedades

		#region Métodos Privados
		/// <summary>
		/// Only Direita and Centralizado pad, and only on the left. Esquerda returns the line with
		/// just the underline codes around it.
		/// </summary>
		private string FormatarLinha(string linha)
		{			
			string strSublinhado = "";
			string strSublinhadoF = "";
			// For aligned text, underline codes are wrapped around each line here. FormatarTexto
			// wraps the whole text only for SemAlinhamento.
			if ((this.formato & FormatoCaracter.Sublinhado) != 0)
			{
				//Coloca formato sublinhado
				strSublinhado = Convert.ToChar(0x1B).ToString() + Convert.ToChar(0x2D).ToString() + Convert.ToChar(0x01).ToString();
				//Retira formato sublinhado
				strSublinhadoF = Convert.ToChar(0x1B).ToString() + Convert.ToChar(0x2D).ToString() + Convert.ToChar(0x30);
			}

			if (this.alinhamento == TipoAlinhamento.Esquerda)
			{
				return strSublinhado + linha + strSublinhadoF;
			}

			// Line-break characters take no column. LastIndexOf only tests whether one is present,
			// so at most one '\n' and one '\r' are counted and added back to the pad width.
			int quebrasLinha = 0;
			if (linha.LastIndexOf('\n') >= 0)
			{
				quebrasLinha++;
			}
			if (linha.LastIndexOf('\r') >= 0)
			{
				quebrasLinha++;

			}
			
			// The width covers the columns, both 3-character underline sequences and the breaks;
			// with 48 columns and no underline, "abc" becomes 45 spaces and then "abc".
			if (this.alinhamento == TipoAlinhamento.Direita)
			{
				linha = strSublinhado + linha + strSublinhadoF;
				return linha.PadLeft(this.numeroColunas + strSublinhado.Length * 2 + quebrasLinha , ' ');
			}

			// With 48 columns and "abc": 3 + (48 - 3)/2 = 25, so 22 spaces. Underlined, the line
			// is 9 long and 9 + (48 - 9)/2 + 3 = 31, again 22 spaces.
			linha = strSublinhado + linha + strSublinhadoF;
			linha = linha.PadLeft(linha.Length + (this.numeroColunas - (linha.Length - quebrasLinha))/2 + strSublinhado.Length, ' ');

			return linha;
		}
		/// <summary>
		/// Word-wraps texto to numeroColunas and passes each finished line through FormatarLinha,
		/// joining the lines with "\r\n". The last line gets none.
		/// </summary>
		private string AlinharTexto()
		{
			if (this.alinhamento == TipoAlinhamento.SemAlinhamento)
				return this.texto;

			string strRetorno = "";
			string strLinha = "";
			// Repeated or leading spaces give empty strings that are skipped below, so runs of
			// spaces collapse to one.
			string[] palavras = this.texto.Split(' ');
			foreach(string palavra in palavras)
			{
				if (palavra != "")
				{
					int quebrasLinha = 0;
					if (palavra.LastIndexOf('\n') >= 0)
					{
						quebrasLinha++;
					}
					if (palavra.LastIndexOf('\r') >= 0)
					{
						quebrasLinha++;
					}
					// A word wider than a line is cut into chunks of exactly numeroColunas. For
					// example, 100 characters at 48 columns give two chunks of 48, each formatted
					// and appended as it is cut, and the last 4 characters start the current line.
					if ((palavra.Length - quebrasLinha) > this.numeroColunas)
					{
						//Formata linha atual antes de imprimir palavra maior que
						//o numero de colunas
						if (strLinha.Length != 0)
						{
							//Quebra de Linha seguida
							strRetorno += FormatarLinha(strLinha) + "\r\n";
							strLinha = "";
						}
						//Respeita a quantidade de colunas do papel
						//separando palavras em pedacos cada vez menores
						string str = palavra;
						while(str.Length > this.numeroColunas)
						{
							strLinha = str.Substring(0, this.numeroColunas);
							str = str.Substring(this.numeroColunas, str.Length - this.numeroColunas);
							strRetorno += FormatarLinha(strLinha);
							strLinha = "";
						}
						strLinha = str;
					}
					else
					{
						//Mantém o texto ajustado da esquerda para a direita
						if (strLinha.Length != 0 && strLinha.Length + 1 + (palavra.Length - quebrasLinha) > this.numeroColunas)
						{
							strRetorno += FormatarLinha(strLinha) + "\r\n";
							strLinha = "";
						}
						if (strLinha.Length == 0)
						{
							strLinha = palavra;
						}
						else
						{
							strLinha += " " + palavra;
						}
					}
				}
			}
			if(strLinha.Length != 0)
			{
				strRetorno += FormatarLinha(strLinha);
			}
			return strRetorno;
		}
		/// <summary>
		/// Any model not listed takes the default sizes (48, 36 Elite, 54 Condensado). The
		/// Expandido halving uses integer division, e.g. 54 / 2 = 27.
		/// </summary>
		private void CalculaNumeroColunas(ModeloImpressoraNaoFiscal modeloImpressora)
		{
			switch(modeloImpressora)
			{
				case ModeloImpressoraNaoFiscal.MP20MI:
					switch(this.tamanho)
					{
						case TamanhoCaracter.Normal:
							this.numeroColunas = 48;
							break;
						case TamanhoCaracter.Elite:
							this.numeroColunas = 40;
							break;
						case TamanhoCaracter.Condensado:
							this.numeroColunas = 60;
							break;
					}
					break;
				case ModeloImpressoraNaoFiscal.MP2000CI:
					switch(this.tamanho)
					{
						case TamanhoCaracter.Normal:
						case TamanhoCaracter.Condensado:
							this.numeroColunas = 48;
							break;
						case TamanhoCaracter.Elite:
							this.numeroColunas = 40;
							break;
					}
					break;
				case ModeloImpressoraNaoFiscal.MP20TH:
				case ModeloImpressoraNaoFiscal.MP2000TH:
				case ModeloImpressoraNaoFiscal.MP2100TH:
					switch(this.tamanho)
					{
						case TamanhoCaracter.Normal:
						case TamanhoCaracter.Elite:
							this.numeroColunas = 48;
							break;
						case TamanhoCaracter.Condensado:
							this.numeroColunas = 64;
							break;
					}
					break;
				default:
					switch(this.tamanho)
					{
						case TamanhoCaracter.Normal:
							this.numeroColunas = 48;
							break;
						case TamanhoCaracter.Elite:
							this.numeroColunas = 36;
							break;
						case TamanhoCaracter.Condensado:
							this.numeroColunas = 54;
							break;
					}
					break;
			}
			if ((this.formato & FormatoCaracter.Expandido) != 0)
			{
				this.numeroColunas /= 2;
			}
		}
		/// <summary>
		/// Only DP20 is mapped. For any other cheque model the switch sets nothing, and
		/// numeroColunas keeps its earlier value going into the halving.
		/// </summary>
		private void CalculaNumeroColunas(ModeloImpressoraCheque modeloImpressora)
		{
			switch(modeloImpressora)
			{
				case ModeloImpressoraCheque.DP20:
					switch(this.tamanho)
					{
						case TamanhoCaracter.Normal:
							this.numeroColunas = 96;
							break;
						case TamanhoCaracter.Elite:
							this.numeroColunas = 80;
							break;
						case TamanhoCaracter.Condensado:
							this.numeroColunas = 120;
							break;
					}
					break;			
			}
			if ((this.formato & FormatoCaracter.Expandido) != 0)
			{
				this.numeroColunas /= 2;
			}
		}
		/// <summary>
		/// MP40FI, MP50FI and MP6000FI get 40 columns whatever the size, or 20 with Expandido.
		/// </summary>
		private void CalculaNumeroColunas(ModeloImpressora modeloImpressora)
		{
			switch(modeloImpressora)
			{
				case ModeloImpressora.MP40FI:
				case ModeloImpressora.MP50FI:
				case ModeloImpressora.MP6000FI:
					this.numeroColunas = 40;
					break;
				case ModeloImpressora.MP2000FI:
				case ModeloImpressora.MP2100FI:
					switch(this.tamanho)
					{
						case TamanhoCaracter.Normal:
						case TamanhoCaracter.Elite:
							this.numeroColunas = 48;
							break;
						case TamanhoCaracter.Condensado:
							this.numeroColunas = 64;
							break;
					}
					break;
				default:
					switch(this.tamanho)
					{
						case TamanhoCaracter.Normal:
							this.numeroColunas = 48;
							break;
						case TamanhoCaracter.Elite:
							this.numeroColunas = 36;
							break;
						case TamanhoCaracter.Condensado:
							this.numeroColunas = 54;
							break;
					}
					break;
			}
			if ((this.formato & FormatoCaracter.Expandido) != 0)
			{
				this.numeroColunas /= 2;
			}
		}
		/// <summary>
		/// Start and finish commands are collected in two queues, so each command a flag opens has
		/// its closing counterpart at the end.
		/// </summary>
		private byte[] FormatarTexto()
		{
			if (this.texto == null)
				return null;


			Queue qStart = new Queue(8+this.texto.Length);
			Queue qFinish = new Queue(8+this.texto.Length);

			//Caracter Condensado
			switch (this.tamanho)
			{
				case TamanhoCaracter.Condensado:
					qStart.Enqueue((byte)0x0F);
					break;
				case TamanhoCaracter.Elite:
					qStart.Enqueue((byte)0x1B);
					qStart.Enqueue((byte)0x50);
					break;
			}
			//Nenhum comando é necessário para o caracter normal

			//Termina caracter Elite/Condensado
			if (this.tamanho != TamanhoCaracter.Normal)
			{
				qFinish.Enqueue((byte)0x1B);
				qFinish.Enqueue((byte)0x40);
			}

			if ((this.formato & FormatoCaracter.Negrito) != 0)
			{
				qStart.Enqueue((byte)0x1B);
				qStart.Enqueue((byte)0x45);
				qFinish.Enqueue((byte)0x1B);
				qFinish.Enqueue((byte)0x46);
			}

			if ((this.formato & FormatoCaracter.Italico) != 0)
			{
				qStart.Enqueue((byte)0x1B);
				qStart.Enqueue((byte)0x34);
				qFinish.Enqueue((byte)0x1B);
				qFinish.Enqueue((byte)0x35);
			}

			if (((this.formato & FormatoCaracter.Sublinhado) != 0) && (this.alinhamento == TipoAlinhamento.SemAlinhamento))
			{
				qStart.Enqueue((byte)0x1B);
				qStart.Enqueue((byte)0x2D);
				qStart.Enqueue((byte)0x01);
				qFinish.Enqueue((byte)0x1B);
				qFinish.Enqueue((byte)0x2D);
				qFinish.Enqueue((byte)0x00);
			}

			if ((this.formato & FormatoCaracter.Expandido) != 0)
			{
				qStart.Enqueue((byte)0x1B);
				qStart.Enqueue((byte)0x57);
				qStart.Enqueue((byte)0x01);
				qFinish.Enqueue((byte)0x1B);
				qFinish.Enqueue((byte)0x57);
				qFinish.Enqueue((byte)0x00);
			}

			// AlinharTexto reads numeroColunas, which Preparar has already set. The underline
			// codes that FormatarLinha inserts are characters of this string and are encoded with
			// it.
			string strTexto = AlinharTexto();

			//Converte o String para Array de Byte conforme a tabela de caracteres
			System.Text.Encoding textoEncoding;
			switch(tabelaCaracteres)
			{
				case TabelaCaracteres.CODEPAGE_437:
					textoEncoding = System.Text.Encoding.GetEncoding(437);//CodePage 437
					break;
				case TabelaCaracteres.CODEPAGE_858:
					textoEncoding = System.Text.Encoding.GetEncoding(858);//CodePage 858
					break;
				case TabelaCaracteres.CODEPAGE_860:
					textoEncoding = System.Text.Encoding.GetEncoding(860);//CodePage 860
					break;
				default:
					textoEncoding = System.Text.Encoding.GetEncoding(850);//CodePage 850
					break;
			}
			byte[] arrTexto=null;
			if(tabelaCaracteres == TabelaCaracteres.ABICOMP)
				arrTexto = Util.Conversoes.StringToArrayABICOMP(strTexto);
			else
				arrTexto = textoEncoding.GetBytes(strTexto);

			// With a single-byte code page, Negrito alone on "ab" gives 2 + 2 + 2 = 6 bytes.
			byte[] arrReturn = new byte[qStart.Count + arrTexto.Length +  qFinish.Count];

			qStart.CopyTo(arrReturn, 0);
			arrTexto.CopyTo(arrReturn, qStart.Count);
			qFinish.CopyTo(arrReturn, qStart.Count + arrTexto.Length);

			return arrReturn;

		}
		#endregion //Métodos Privados

		#region IMensagem Members
		public byte[] Preparar(ModeloImpressora modeloImpressora)
		{
			CalculaNumeroColunas(modeloImpressora);
			return FormatarTexto();
		}
		#endregion

		#region IMensagemImpressoraCheque Members
		public byte[] Preparar(ModeloImpressoraCheque modeloImpressora)
		{
			CalculaNumeroColunas(modeloImpressora);
			return FormatarTexto();
		}
		#endregion

		#region IMensagemImpressoraNaoFiscal Members
		public byte[] Preparar(ModeloImpressoraNaoFiscal modeloImpressora)
		{
			CalculaNumeroColunas(modeloImpressora);
			return FormatarTexto();
		}

		#endregion

		/// <summary>
		/// Mensagens.ToString uses this for logging; a combined format prints by flag names, e.g.
		/// "Italico, Negrito".
		/// </summary>
		public override string ToString()
		{
			string baseString = "TextoFormatado=\"{0}\", TamanhoCaracter={1}, Formato={2}, Alinhamento={3}";
			object[] parms = new object[4];
			parms[0] = this.texto;
			parms[1] = this.tamanho;
			parms[2] = this.formato;
			parms[3] = this.alinhamento;
			return string.Format(baseString, parms);
		}
	}

}
