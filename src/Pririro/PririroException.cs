using System;

namespace Pririro
{
	/// <summary>
	/// Exceção base da biblioteca: guarda a origem e o código do erro junto da mensagem.
	/// </summary>
	public class PririroException : Exception
	{
		/// <summary>
		/// Parte da biblioteca onde o erro ocorreu.
		/// </summary>
		public enum OrigemException
		{
			EXCECAO_PROPRIEDADE_MINI_IMPRESSORA_NAO_FISCAL,
			EXCECAO_MINI_IMPRESSORA_NAO_FISCAL,
			EXCECAO_DA_API_DE_COMUNICACAO,
			EXCECAO_AUTENTICAR_CHEQUE
		}

		/// <summary>
		/// Código do erro ocorrido.
		/// </summary>
		public enum CodigoErro
		{
			ERRO_VALOR_INVALIDO,
			ERRO_FUNCAO_NAO_SUPORTADA,
			ERRO_ABERTURA_PORTA_COMUNICACAO,
			ERRO_AUTENTICAR_CHEQUE
		}

		protected OrigemException m_origem;
		protected CodigoErro m_codigo;

		public PririroException(string mensagem) : base(mensagem)
		{
		}

		/// <summary>
		/// Origem do erro.
		/// </summary>
		public OrigemException Origem
		{
			get
			{
				return m_origem;
			}
		}

		/// <summary>
		/// Código do erro.
		/// </summary>
		public CodigoErro Codigo
		{
			get
			{
				return m_codigo;
			}
		}
	}
}
