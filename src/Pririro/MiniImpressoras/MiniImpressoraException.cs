/*
 * Printer exception created only inside this assembly, storing its origin and error code in
 * inherited fields.
 */
namespace Pririro.MiniImpressoras
{
	/// <summary>
	/// Exceções das mini-impressoras
	/// </summary>
	public class MiniImpressoraException : PririroException
	{
		internal MiniImpressoraException(OrigemException origem, CodigoErro codigo, string mensagem):base(mensagem) {
			this.m_origem = origem;
			this.m_codigo = codigo;
		}
	}
}
