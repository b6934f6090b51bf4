using System;
using System.IO;

namespace Pririro.Tests
{
	/// <summary>
	/// Pasta da impressora simulada de stubs/: PRIRIRO_PORTAS aponta para ela enquanto o teste roda.
	/// As portas se chamam COM1, PririroLPT1 e USB.
	/// </summary>
	internal sealed class ImpressoraSimulada : IDisposable
	{
		private string pasta;

		public ImpressoraSimulada()
		{
			pasta = Path.Combine(Path.GetTempPath(), "pririro-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(pasta);
			Environment.SetEnvironmentVariable("PRIRIRO_PORTAS", pasta);
		}

		/// <summary>
		/// Liga a porta com o status informado; a porta sem arquivo de status não abre.
		/// </summary>
		public void Status(string porta, int status)
		{
			File.WriteAllText(Path.Combine(pasta, porta + ".status"), status.ToString());
		}

		/// <summary>
		/// Desliga a impressora: a porta deixa de abrir e de responder ao ENQ.
		/// </summary>
		public void Desligar(string porta)
		{
			File.Delete(Path.Combine(pasta, porta + ".status"));
		}

		/// <summary>
		/// Bytes recebidos pela porta até agora.
		/// </summary>
		public byte[] Impresso(string porta)
		{
			string arquivo = Path.Combine(pasta, porta + ".prn");
			return File.Exists(arquivo) ? File.ReadAllBytes(arquivo) : new byte[0];
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("PRIRIRO_PORTAS", null);
			Directory.Delete(pasta, true);
		}
	}
}
