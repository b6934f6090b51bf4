namespace Pririro.Texto
{
	/// <summary>
	/// Mensagem que se prepara para ser enviada a uma impressora não fiscal.
	/// </summary>
	public interface IMensagemImpressoraNaoFiscal
	{
		/// <summary>
		/// Retorna os bytes da mensagem para o modelo informado.
		/// </summary>
		byte[] Preparar(ModeloImpressoraNaoFiscal modeloImpressora);
	}
}
