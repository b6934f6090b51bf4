/*
 * Tests how bar codes reach the printer. Each test builds a CodigoBarras subclass by reflection
 * and sets its width. It then either prints the code through ImpressoraNaoFiscal into an
 * ImpressoraSimulada port and compares the exact bytes the port received, or calls Preparar
 * directly and checks the result's length or the ArgumentException.
 */
using System;
using Pririro.CodigosDeBarras;
using Pririro.MiniImpressoras;
using Xunit;

namespace Pririro.Tests
{
	public class CodigosDeBarrasTests
	{
		/// <summary>
		/// Activator needs a public parameterless constructor on each type passed in, and Codigo is
		/// set only after construction.
		/// </summary>
		private static CodigoBarras Criar(Type tipo, string codigo)
		{
			CodigoBarras barras = (CodigoBarras)Activator.CreateInstance(tipo);
			barras.Codigo = codigo;
			return barras;
		}

		[Fact]
		public void ImprimeCodigoTerminadoEmNulo()
		{
			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				// A port with no status file does not open, so the status has to be written before
				// the printer is created.
				sim.Status("COM1", 1);
				CodigoBarras barras = Criar(typeof(CODE39), "AB-1");
				barras.Largura = CodigoBarras.LarguraBarra.Fina;
				new ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal.MPS4200TH, "COM1").Imprimir(barras);

				// The four characters of the code end with a 0 byte, and the byte after 0x1D, 0x77
				// is 2 for Fina.
				Assert.Equal(new byte[] { 0x1B, 0x74, 0x02, 0x1D, 0x77, 2, 0x1D, 0x6B, 4, 0x41, 0x42, 0x2D, 0x31, 0 }, sim.Impresso("COM1"));
			}
		}

		[Fact]
		public void ImprimeCodigoPrecedidoDoTamanho()
		{
			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				sim.Status("COM1", 1);
				CodigoBarras barras = Criar(typeof(CODE128), "Ab1");
				barras.Largura = CodigoBarras.LarguraBarra.Grossa;
				new ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal.MPS4200TH, "COM1").Imprimir(barras);

				// Here a count byte of 3, the length of "Ab1", comes before the characters with no
				// terminator after them, and the width byte is 4 for Grossa.
				Assert.Equal(new byte[] { 0x1B, 0x74, 0x02, 0x1D, 0x77, 4, 0x1D, 0x6B, 73, 3, 0x41, 0x62, 0x31 }, sim.Impresso("COM1"));
			}
		}

		[Theory]
		[InlineData(typeof(EAN13), "12345678901")]
		[InlineData(typeof(EAN8), "123456A")]
		public void CodigoInvalidoNaoEnviaNada(Type tipo, string codigo)
		{
			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				sim.Status("COM1", 1);
				ImpressoraNaoFiscal impressora = new ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal.MPS4200TH, "COM1");

				Assert.Throws<ArgumentException>(delegate { impressora.Imprimir(Criar(tipo, codigo)); });
				// Nothing reaches the port, not even the leading bytes seen in the other tests, so
				// validation runs before any output.
				Assert.Empty(sim.Impresso("COM1"));
			}
		}

		[Fact]
		public void TamanhoMaximoDependeDaLargura()
		{
			CodigoBarras barras = Criar(typeof(ITF), "123456789012345");
			barras.Largura = CodigoBarras.LarguraBarra.Fina;
			// With Fina, MP20TH accepts all 15 digits, and Grossa then rejects the same 15.
			Assert.Equal(22, barras.Preparar(ModeloImpressoraNaoFiscal.MP20TH).Length);

			barras.Largura = CodigoBarras.LarguraBarra.Grossa;
			Assert.Throws<ArgumentException>(delegate { barras.Preparar(ModeloImpressoraNaoFiscal.MP20TH); });
		}

		[Theory]
		[InlineData(typeof(CODABAR), "12-34", true)]
		[InlineData(typeof(CODABAR), "12,34", false)]
		[InlineData(typeof(CODE39), "AB-1", true)]
		[InlineData(typeof(CODE39), "AB,1", false)]
		[InlineData(typeof(ISBN), "85-359-X", true)]
		[InlineData(typeof(ISBN), "ABC", false)]
		[InlineData(typeof(ISBN), "#1", false)]
		public void HifenNaoFormaIntervalo(Type tipo, string codigo, bool valido)
		{
			CodigoBarras barras = Criar(tipo, codigo);
			barras.Largura = CodigoBarras.LarguraBarra.Fina;

			// The valid cases pass simply because Preparar does not throw.
			if (valido)
				barras.Preparar(ModeloImpressoraNaoFiscal.MP20TH);
			else
				Assert.Throws<ArgumentException>(delegate { barras.Preparar(ModeloImpressoraNaoFiscal.MP20TH); });
		}
	}
}
