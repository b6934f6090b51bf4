/*
 * Checks the bytes that TextoFormatado and Mensagens produce for each printer model. The cases
 * cover padding from the model's column count for each alignment and character size, word wrapping
 * at the line width, conversion to the chosen character table, and the command bytes around sized
 * or expanded text.
 */
using System;
using System.Text;
using Pririro.Texto;
using Xunit;

namespace Pririro.Tests
{
	public class TextoTests
	{
		/// <summary>
		/// An int part becomes one char and a string is taken as it is; code page 28591 maps each
		/// char from 0 to 255 to one byte of the same value.
		/// </summary>
		private static byte[] Bytes(params object[] partes)
		{
			StringBuilder texto = new StringBuilder();
			foreach (object parte in partes)
				texto.Append(parte is int ? ((char)(int)parte).ToString() : (string)parte);
			return Encoding.GetEncoding(28591).GetBytes(texto.ToString());
		}

		[Fact]
		public void NaoFiscalCentralizadoCondensadoUsaAsColunasDoModelo()
		{
			TextoFormatado texto = new TextoFormatado("abcd", TextoFormatado.TamanhoCaracter.Condensado,
				TextoFormatado.FormatoCaracter.Normal, TextoFormatado.TipoAlinhamento.Centralizado);

			// Centering puts 28 spaces before "abcd" and none after it.
			Assert.Equal(Bytes(0x0F, new string(' ', 28), "abcd", 0x1B, 0x40), texto.Preparar(ModeloImpressoraNaoFiscal.MP20MI));
		}

		[Fact]
		public void FiscalECheque_ColunasPorModeloETamanho()
		{
			TextoFormatado texto = new TextoFormatado("abc", TextoFormatado.TamanhoCaracter.Condensado,
				TextoFormatado.FormatoCaracter.Normal, TextoFormatado.TipoAlinhamento.Direita);

			// Right alignment pads out to the last column, so 37 + 3 gives 40 condensed columns on
			// MP40FI, 61 + 3 gives 64 on MP2000FI, and 117 + 3 gives 120 on DP20.
			Assert.Equal(Bytes(0x0F, new string(' ', 37), "abc", 0x1B, 0x40), texto.Preparar(ModeloImpressora.MP40FI));
			Assert.Equal(Bytes(0x0F, new string(' ', 61), "abc", 0x1B, 0x40), texto.Preparar(ModeloImpressora.MP2000FI));
			Assert.Equal(Bytes(0x0F, new string(' ', 117), "abc", 0x1B, 0x40), texto.Preparar(ModeloImpressoraCheque.DP20));

			texto.Formato = TextoFormatado.FormatoCaracter.Expandido;
			// Expanded halves the width: 57 + 3 = 60, half of DP20's 120, and the expanded bytes
			// come after the first byte and again after the closing 0x1B, 0x40.
			Assert.Equal(Bytes(0x0F, 0x1B, 0x57, 1, new string(' ', 57), "abc", 0x1B, 0x40, 0x1B, 0x57, 0),
				texto.Preparar(ModeloImpressoraCheque.DP20));
		}

		[Fact]
		public void QuebraAsPalavrasNoFimDaLinha()
		{
			string primeira = new string('a', 30), segunda = new string('b', 15);
			TextoFormatado texto = new TextoFormatado(primeira + "  " + segunda, TextoFormatado.TamanhoCaracter.Normal,
				TextoFormatado.FormatoCaracter.Normal, TextoFormatado.TipoAlinhamento.Esquerda);

			// Both spaces at the break are dropped, and the first line ends in \r\n.
			Assert.Equal(Bytes(primeira, "\r\n", segunda), texto.Preparar(ModeloImpressora.MP40FI));
		}

		[Fact]
		public void QuebraContaOEspacoEntreAsPalavras()
		{
			string a = new string('a', 24), b = new string('b', 24);
			TextoFormatado texto = new TextoFormatado(a + " " + b + " c", TextoFormatado.TamanhoCaracter.Normal,
				TextoFormatado.FormatoCaracter.Normal, TextoFormatado.TipoAlinhamento.Esquerda);

			// 24 + 1 + 24 = 49 does not fit, so the b's move down, and the second line keeps the
			// b's plus " c".
			Assert.Equal(Bytes(a, "\r\n", b, " c"), texto.Preparar(ModeloImpressoraNaoFiscal.MP20TH));

			texto.Texto = a.Substring(1) + " " + b;
			// With one a fewer, 23 + 1 + 24 = 48 fits on one line, so the space between words
			// counts toward the width.
			Assert.Equal(Bytes(a.Substring(1), " ", b), texto.Preparar(ModeloImpressoraNaoFiscal.MP20TH));
		}

		[Theory]
		[InlineData(TabelaCaracteres.ABICOMP, new byte[] { 0x61, 0xC6, 0xC4, 0x6F, 0x20, 0xDF, 0x3F })]
		[InlineData(TabelaCaracteres.CODEPAGE_850, new byte[] { 0x61, 0x87, 0xC6, 0x6F, 0x20, 0xF1, 0x3F })]
		public void ConverteParaATabelaEscolhida(TabelaCaracteres tabela, byte[] esperado)
		{
			TextoFormatado texto = new TextoFormatado("ação ±€");
			texto.TabelaCaracteres = tabela;

			// Both tables give one byte per character and differ only at ç, ã and ±, while €
			// becomes 0x3F in both.
			Assert.Equal(esperado, texto.Preparar(ModeloImpressoraNaoFiscal.MP20TH));
		}

		[Fact]
		public void MensagensPreparaTodasNaOrdem()
		{
			Mensagens mensagens = new Mensagens();
			mensagens.Adicionar(new TextoFormatado("um"));
			mensagens.Adicionar(new TextoFormatado("dois", TextoFormatado.TamanhoCaracter.Elite));

			// The one-argument constructor adds no bytes around "um", while Elite puts its own
			// bytes before and after "dois".
			Assert.Equal(Bytes("um", 0x1B, 0x50, "dois", 0x1B, 0x40), mensagens.PreparaMsgs(ModeloImpressora.MP50FI));
			Assert.Equal("[1]: TextoFormatado=\"um\", TamanhoCaracter=Normal, Formato=Normal, Alinhamento=SemAlinhamento " +
				"| [2]: TextoFormatado=\"dois\", TamanhoCaracter=Elite, Formato=Normal, Alinhamento=SemAlinhamento ",
				mensagens.ToString());
		}
	}
}
