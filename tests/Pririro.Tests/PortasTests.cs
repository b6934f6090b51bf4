/*
 * Runs ImpressoraNaoFiscal against the simulated printer and checks either the bytes a port
 * received or the error code it threw. Each test creates an ImpressoraSimulada, which points
 * PRIRIRO_PORTAS at a new temporary folder. Ports start with no status file, so the test must call
 * Status for a port before the printer uses it. The test then calls the printer and reads the
 * port's captured output. Disposing the simulator clears the variable and deletes the folder, so
 * no test sees another test's ports.
 */
using System;
using System.Threading;
using Pririro.MiniImpressoras;
using Xunit;
using InfoStatus = Pririro.MiniImpressoras.StatusMiniImpressora.InfoStatus;

namespace Pririro.Tests
{
	/// <summary>
	/// ImpressoraNaoFiscal sobre as portas COM, LPT e USB da impressora simulada de stubs/.
	/// </summary>
	public class PortasTests
	{
		/// <summary>
		/// A porta da impressora simulada para o NomePorta: LPT1 abre como \\.\PririroLPT1.
		/// </summary>
		private static string Porta(string nomePorta)
		{
			// Only LPT names change: "LPT1" becomes "PririroLPT1", while "COM1" and "USB" stay as
			// they are, so each test writes and reads the same simulator files the printer opens.
			return nomePorta.StartsWith("LPT") ? "Pririro" + nomePorta : nomePorta;
		}

		[Theory]
		[InlineData("COM1")]
		[InlineData("LPT1")]
		[InlineData("USB")]
		public void ImprimeOTextoNaTabelaDoModelo(string nomePorta)
		{
			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				sim.Status(Porta(nomePorta), 0);
				new ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal.MP20TH, nomePorta).Imprimir("Ação");

				// After the 1B 74 02 prefix, "Ação" becomes 41 87 C6 6F. These codes for ç and ã
				// are the model's own; the ABICOMP table in Conversoes would give C6 and C4.
				Assert.Equal(new byte[] { 0x1B, 0x74, 0x02, 0x41, 0x87, 0xC6, 0x6F }, sim.Impresso(Porta(nomePorta)));
			}
		}

		/// <summary>
		/// For the other models the bits add up: 0x0B is 0x01, 0x02 and 0x08, so it gives OffLine,
		/// SemPapel and HeadUp together. On LPT, 0xA8 gives only OK although 128 alone gives
		/// HeadUp, because each value is matched whole.
		/// </summary>
		[Theory]
		// I9, I9C e CHB: 0x10 é on-line e 0x20 é papel presente.
		[InlineData(ModeloImpressoraNaoFiscal.I9, "COM1", 0x30, InfoStatus.OK)]
		[InlineData(ModeloImpressoraNaoFiscal.CHB, "COM1", 0x00, InfoStatus.OK | InfoStatus.OffLine | InfoStatus.SemPapel)]
		// Os outros modelos, com a polaridade oposta: 0x01 é off-line, 0x02 sem papel e 0x08 head-up.
		[InlineData(ModeloImpressoraNaoFiscal.MP20TH, "COM1", 0x00, InfoStatus.OK)]
		[InlineData(ModeloImpressoraNaoFiscal.MP20TH, "USB", 0x0B, InfoStatus.OK | InfoStatus.OffLine | InfoStatus.SemPapel | InfoStatus.HeadUp)]
		// Na paralela os valores são inteiros, comparados por igualdade.
		[InlineData(ModeloImpressoraNaoFiscal.I9, "LPT1", 144, InfoStatus.OK)]
		[InlineData(ModeloImpressoraNaoFiscal.I9, "LPT1", 79, InfoStatus.OK | InfoStatus.OffLine)]
		[InlineData(ModeloImpressoraNaoFiscal.MP20TH, "LPT1", 40, InfoStatus.OK | InfoStatus.OffLine | InfoStatus.SemPapel)]
		[InlineData(ModeloImpressoraNaoFiscal.MP20TH, "LPT1", 128, InfoStatus.OK | InfoStatus.HeadUp)]
		[InlineData(ModeloImpressoraNaoFiscal.MP20TH, "LPT1", 0xA8, InfoStatus.OK)]
		public void LerStatusDecodificaOStatusDaPorta(ModeloImpressoraNaoFiscal modelo, string nomePorta, int status, InfoStatus esperado)
		{
			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				sim.Status(Porta(nomePorta), status);

				// LerStatus does not return InfoStatus itself, so the cast is needed to compare
				// against the flag combination.
				Assert.Equal(esperado, (InfoStatus)new ImpressoraNaoFiscal(modelo, nomePorta).LerStatus());
			}
		}

		/// <summary>
		/// For example, an I9 on COM1 with 0x20 reads 0, and an MP20TH with 0x04 reads 1. The
		/// result is a byte, so the expected column is a byte too.
		/// </summary>
		[Theory]
		// I9, I9C e CHB dão o sensor da gaveta invertido.
		[InlineData(ModeloImpressoraNaoFiscal.I9, "COM1", 0x20, 0)]
		[InlineData(ModeloImpressoraNaoFiscal.I9C, "USB", 0x00, 1)]
		[InlineData(ModeloImpressoraNaoFiscal.MP20TH, "COM1", 0x04, 1)]
		[InlineData(ModeloImpressoraNaoFiscal.MP20TH, "USB", 0x00, 0)]
		// Na paralela só a palavra 1024 é o sensor ligado.
		[InlineData(ModeloImpressoraNaoFiscal.CHB, "LPT1", 1024, 0)]
		[InlineData(ModeloImpressoraNaoFiscal.CHB, "LPT1", 144, 1)]
		[InlineData(ModeloImpressoraNaoFiscal.MP20TH, "LPT1", 1024, 1)]
		public void LerStatusGaveta(ModeloImpressoraNaoFiscal modelo, string nomePorta, int status, byte esperado)
		{
			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				sim.Status(Porta(nomePorta), status);

				Assert.Equal(esperado, new ImpressoraNaoFiscal(modelo, nomePorta).LerStatusGaveta());
			}
		}

		[Fact]
		public void AbreAGavetaECortaOPapel()
		{
			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				sim.Status("COM1", 0);
				ImpressoraNaoFiscal impressora = new ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal.MP20TH, "COM1");
				impressora.AbrirGaveta();
				impressora.CortarPapel(true);
				impressora.CortarPapel(false);

				// Each call adds its bytes in call order: AbrirGaveta adds 1B 76 96,
				// CortarPapel(true) adds 1B 6D, and CortarPapel(false) adds 1B 77.
				Assert.Equal(new byte[] { 0x1B, 0x76, 0x96, 0x1B, 0x6D, 0x1B, 0x77 }, sim.Impresso("COM1"));
			}
		}

		[Theory]
		[InlineData(ModeloImpressoraNaoFiscal.I9)]
		[InlineData(ModeloImpressoraNaoFiscal.I9C)]
		[InlineData(ModeloImpressoraNaoFiscal.I10)]
		[InlineData(ModeloImpressoraNaoFiscal.CHB)]
		public void CortarPapelRecusadoSemGuilhotina(ModeloImpressoraNaoFiscal modelo)
		{
			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				sim.Status("COM1", 0);
				ImpressoraNaoFiscal impressora = new ImpressoraNaoFiscal(modelo, "COM1");

				// These models reject the cut before anything is sent, so the port's capture stays
				// empty.
				MiniImpressoraException e = Assert.Throws<MiniImpressoraException>(delegate { impressora.CortarPapel(true); });
				Assert.Equal(PririroException.CodigoErro.ERRO_FUNCAO_NAO_SUPORTADA, e.Codigo);
				Assert.Empty(sim.Impresso("COM1"));
			}
		}

		[Theory]
		// Serial: modo de autenticação, ENQ, o texto quando o status tem 0x10, fim do modo.
		[InlineData("COM1", 0x10, new byte[] { 0x1B, 0x7E, 0x01, 0x05, 0x4F, 0x4B, 0x1B, 0x7E, 0x00 })]
		// Paralela: o status 0x90 é o documento; o modo é desligado pelo driver.
		[InlineData("LPT1", 144, new byte[] { 0x1B, 0x7E, 0x01, 0x4F, 0x4B })]
		public void AutenticaQuandoHaDocumento(string nomePorta, int status, byte[] esperado)
		{
			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				sim.Status(Porta(nomePorta), status);
				// With a timeout of 0, authentication succeeds only because the status already
				// shows a document.
				new ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal.I9, nomePorta).AutenticarDocumento("OK", 0);

				Assert.Equal(esperado, sim.Impresso(Porta(nomePorta)));
			}
		}

		[Theory]
		[InlineData("COM1", 0x20)]
		// Head-up (0x80) não é documento na paralela.
		[InlineData("LPT1", 128)]
		public void AutenticarSemDocumentoFalhaNoTimeout(string nomePorta, int status)
		{
			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				sim.Status(Porta(nomePorta), status);
				ImpressoraNaoFiscal impressora = new ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal.I9, nomePorta);

				// The status has no document bit, so a timeout of 0 makes the call fail at once
				// with the authentication error.
				MiniImpressoraException e = Assert.Throws<MiniImpressoraException>(delegate { impressora.AutenticarDocumento("OK", 0); });
				Assert.Equal(PririroException.CodigoErro.ERRO_AUTENTICAR_CHEQUE, e.Codigo);
			}
		}

		[Fact]
		public void AutenticacaoInterrompidaDesligaOModo()
		{
			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				sim.Status("COM1", 0x20);
				// A impressora é desligada durante a espera pelo documento, e a leitura do status falha.
				Thread desliga = new Thread(delegate()
				{
					// The thread waits until the first byte, the command that turns the mode on,
					// reaches the port. Only then does it remove the status file, so the printer
					// is cut off during the wait and not before it starts.
					while (sim.Impresso("COM1").Length == 0)
						Thread.Sleep(5);
					sim.Desligar("COM1");
				});
				desliga.Start();
				ImpressoraNaoFiscal impressora = new ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal.I9, "COM1");

				// The 30 timeout keeps the printer polling long enough for the other thread to
				// switch it off.
				MiniImpressoraException e = Assert.Throws<MiniImpressoraException>(delegate { impressora.AutenticarDocumento("OK", 30); });
				// Joining first makes sure the status file is gone and the thread has finished
				// before the capture is read.
				desliga.Join();
				Assert.Equal(PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO, e.Codigo);
				// Even after the failed read, the output ends with the 1B 7E 00 mode-off command
				// from the serial sequence.
				Assert.EndsWith("1B-7E-00", BitConverter.ToString(sim.Impresso("COM1")));
			}
		}

		[Theory]
		[InlineData("COM1")]
		[InlineData("LPT1")]
		[InlineData("USB")]
		public void PortaAusenteNaoAbre(string nomePorta)
		{
			using (ImpressoraSimulada sim = new ImpressoraSimulada())
			{
				// No status file was written, so every port kind fails to open.
				ImpressoraNaoFiscal impressora = new ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal.MP20TH, nomePorta);

				MiniImpressoraException e = Assert.Throws<MiniImpressoraException>(delegate { impressora.Imprimir("x"); });
				Assert.Equal(PririroException.CodigoErro.ERRO_ABERTURA_PORTA_COMUNICACAO, e.Codigo);
			}
		}

		[Fact]
		public void NomePortaVazioRecusado()
		{
			// No simulator is needed here because the setter rejects the empty name before any
			// port is touched.
			ImpressoraNaoFiscal impressora = new ImpressoraNaoFiscal();

			MiniImpressoraException e = Assert.Throws<MiniImpressoraException>(delegate { impressora.NomePorta = ""; });
			Assert.Equal(PririroException.CodigoErro.ERRO_VALOR_INVALIDO, e.Codigo);
		}
	}
}
