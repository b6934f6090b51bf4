namespace Pririro.Texto
{
	/// <summary>
	/// Mensagem que se prepara para ser enviada a uma impressora de cheque.
	/// </summary>
	public interface IMensagemImpressoraCheque
	{
		/// <summary>
		/// Retorna os bytes da mensagem para o modelo informado.
		/// </summary>
		byte[] Preparar(ModeloImpressoraCheque modeloImpressora);
	}
}
