namespace Pririro.Texto
{
	/// <summary>
	/// Mensagem que se prepara para ser enviada a uma impressora fiscal.
	/// </summary>
	public interface IMensagem
	{
		/// <summary>
		/// Retorna os bytes da mensagem para o modelo informado.
		/// </summary>
		byte[] Preparar(ModeloImpressora modeloImpressora);
	}
}
