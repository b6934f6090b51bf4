/*
 * Tests for image and graphic-character printing and for the dithering filters. Each print test
 * builds the exact bytes it expects and compares them with what ImpressoraSimulada collected for
 * "COM1" after one Imprimir call. The dithering test only calls GetBitmapDithered and never
 * touches a port.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Pririro.MiniImpressoras;
using Xunit;

namespace Pririro.Tests
{
	public class BitmapTests
	{
		/// <summary>
		/// Makes an opaque image in one shade of gray: 255 is white and 0 is black.
		/// </summary>
		private static Bitmap Preenchida(int largura, int altura, int cinza)
		{
			Bitmap b = new Bitmap(largura, altura);
			for (int y = 0; y < altura; y++)
				for (int x = 0; x < largura; x++)
					b.SetPixel(x, y, Color.FromArgb(cinza, cinza, cinza));
			return b;
		}

		[Theory]
		[InlineData(QualidadeImpressao.Normal)]
		[InlineData(QualidadeImpressao.Alta)]
		public void ImprimeBitmapEmFaixasDe24Pontos(QualidadeImpressao qualidade)
		{
			// Coluna 0 preta, o resto branco; 32 linhas dão duas faixas, a segunda com uma fatia de 8 pontos.
			Bitmap imagem = Preenchida(3, 32, 255);
			for (int y = 0; y < 32; y++)
				imagem.SetPixel(0, y, Color.Black);
			ImpressaoBitmap impressao = new ImpressaoBitmap(imagem, BitmapDithering.FloydSteinberg);
			impressao.QualidadeImpressao = qualidade;
			List<byte> esperado = new List<byte>(new byte[] { 0x1B, 0x33, 0x00, 0x1B, 0x66, 0x31, 0x00 });
			// Alta wraps the bands in one quality command before and one after. Normal adds
			// neither, so its stream starts straight with the first band.
			if (qualidade != QualidadeImpressao.Normal)
				esperado.AddRange(new byte[] { 0x1B, 0x4E, 0x03 });
			for (int faixa = 0; faixa < 2; faixa++)
			{
				esperado.AddRange(new byte[] { 0x1B, 0x2A, 0x21, 0x40, 0x02 });
				// Each band carries 2496 bytes, and only column 0 is black. In band 0 that column
				// covers rows 0 to 23, so its three bytes are 0xFF. In band 1 it covers rows 24 to
				// 31, so only its top byte is 0xFF. Every other byte stays zero.
				byte[] dados = new byte[2496];
				dados[0] = 0xFF;
				if (faixa == 0)
					dados[1] = dados[2] = 0xFF;
				esperado.AddRange(dados);
				esperado.AddRange(new byte[] { 0x1B, 0x4A, 0x30 });
			}
			if (qualidade != QualidadeImpressao.Normal)
				esperado.AddRange(new byte[] { 0x1B, 0x4E, 0x02 });

			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				sim.Status("COM1", 1);
				new ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal.MPS4200TH, "COM1").Imprimir(impressao);
				Assert.Equal(esperado.ToArray(), sim.Impresso("COM1"));
			}
		}

		[Theory]
		[InlineData(ModeloImpressoraNaoFiscal.I9)]
		[InlineData(ModeloImpressoraNaoFiscal.I9C)]
		[InlineData(ModeloImpressoraNaoFiscal.CHB)]
		public void RecusaBitmapNosModelosSemImpressaoGrafica(ModeloImpressoraNaoFiscal modelo)
		{
			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				sim.Status("COM1", 1);
				ImpressoraNaoFiscal impressora = new ImpressoraNaoFiscal(modelo, "COM1");
				Assert.Throws<MiniImpressoraException>(delegate {
					impressora.Imprimir(new ImpressaoBitmap(Preenchida(8, 8, 0), BitmapDithering.Bayer)); });
				// Because of the exception, nothing may reach the port.
				Assert.Empty(sim.Impresso("COM1"));
			}
		}

		/// <summary>
		/// Turns the dithered image into a string of '#' for black and '.' for white. It fails if
		/// any pixel is neither colour.
		/// </summary>
		private static string Desenho(Bitmap imagem, BitmapDithering dithering)
		{
			Bitmap b = new ImpressaoBitmap(imagem, dithering).GetBitmapDithered();
			char[] pontos = new char[b.Width * b.Height];
			for (int y = 0; y < b.Height; y++)
				for (int x = 0; x < b.Width; x++)
				{
					int cor = b.GetPixel(x, y).ToArgb();
					Assert.True(cor == Color.Black.ToArgb() || cor == Color.White.ToArgb(), dithering + ": pixel nem preto nem branco");
					pontos[y * b.Width + x] = cor == Color.Black.ToArgb() ? '#' : '.';
				}
			return new string(pontos);
		}

		[Fact]
		public void DitheringsDaoPretoEBrancoDiferentesEntreSi()
		{
			Bitmap rampa = new Bitmap(64, 8);
			for (int y = 0; y < 8; y++)
				for (int x = 0; x < 64; x++)
					rampa.SetPixel(x, y, Color.FromArgb(x * 4, x * 4, x * 4));
			List<string> rampas = new List<string>();
			foreach (BitmapDithering dithering in Enum.GetValues(typeof(BitmapDithering)))
			{
				Assert.DoesNotContain('#', Desenho(Preenchida(16, 16, 255), dithering));
				string cinza = Desenho(Preenchida(32, 32, 128), dithering);
				int pretos = cinza.Length - cinza.Replace("#", "").Length;
				// The bounds are 409 to 614 black pixels out of 1024. With Bayer, gray 128 falls
				// below the thresholds 8 to 248 only where the matrix value is 8 or more. That is
				// 8 cells of 16, so 512 are black.
				Assert.InRange(pretos, 1024 * 4 / 10, 1024 * 6 / 10);
				string desenho = Desenho(rampa, dithering);
				// Each filter must draw the 0 to 252 ramp differently from every filter tested
				// before it.
				Assert.DoesNotContain(desenho, rampas);
				rampas.Add(desenho);
			}
		}

		[Fact]
		public void ImprimeCaracterGraficoNoModo9Pinos()
		{
			bool[,] pontos = new bool[9, 18];
			pontos[0, 0] = pontos[8, 0] = pontos[1, 3] = pontos[7, 17] = true;
			byte[] esperado = new byte[4 + 36];
			esperado[0] = 0x1B; esperado[1] = 0x5E; esperado[2] = 0x12;
			// Point (0,0) sets the top bit of column 0's first byte. Point (8,0) sets the top bit
			// of its second byte. Point (1,3) gives 0x80>>1 at byte 6. Point (7,17) gives 0x80>>7
			// at byte 34.
			esperado[4] = 0x80; esperado[5] = 0x80;
			esperado[4 + 6] = 0x40;
			esperado[4 + 34] = 0x01;

			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				sim.Status("COM1", 1);
				new ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal.MPS4200TH, "COM1").Imprimir(new CaracterGrafico(pontos));
				Assert.Equal(esperado, sim.Impresso("COM1"));
			}
		}
	}
}
