using System;
using Pririro;
using Pririro.CodigosDeBarras;
using Pririro.MiniImpressoras;
using Pririro.Texto;

namespace Pririro.Exemplo
{
	/// <summary>
	/// Exemplo de uso: imprime um texto e um código de barras na porta informada, corta o papel e
	/// mostra o status da impressora.
	/// </summary>
	class Programa
	{
		static int Main(string[] args)
		{
			string porta = args.Length > 0 ? args[0] : "COM1";
			try
			{
				ImpressoraNaoFiscal impressora = new ImpressoraNaoFiscal(ModeloImpressoraNaoFiscal.MPS4200TH, porta);
				impressora.Imprimir(new TextoFormatado("Cupom de teste\r\n", TextoFormatado.TamanhoCaracter.Normal,
					TextoFormatado.FormatoCaracter.Negrito, TextoFormatado.TipoAlinhamento.Centralizado));
				EAN13 codigo = new EAN13();
				codigo.Codigo = "789123456789";
				impressora.Imprimir(codigo);
				impressora.CortarPapel(false);

				StatusMiniImpressora status = impressora.LerStatus();
				Console.WriteLine("OffLine: {0}, SemPapel: {1}, HeadUp: {2}", status.OffLine, status.SemPapel, status.HeadUp);
				return 0;
			}
			catch (MiniImpressoraException e)
			{
				Console.WriteLine("Erro: " + e.Message);
				return 1;
			}
		}
	}
}
