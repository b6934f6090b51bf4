using System;
using System.Collections;
using System.Text;
using System.Globalization;

namespace Pririro.Texto
{
	/// <summary>
	/// FIFO collection of messages; the output order always matches the order in which they were
	/// added.
	/// </summary>
	public class Mensagens : IEnumerable
	{
		protected Queue queue = new Queue(3);

		/// <summary>
		/// Construtor da Classe
		/// </summary>
		public Mensagens()
		{
		}

		/// <summary>
		/// Número de elementos na coleção de mensagens
		/// </summary>
		public virtual int Count
		{
			get
			{
				return queue.Count;
			}
		}

		/// <summary>
		/// Preparação das mensagens para envio a impressora
		/// </summary>
		public byte[] PreparaMsgs(ModeloImpressora modelo)
		{
			// Two passes. The first prepares each message and sums the lengths, the second copies
			// into one buffer of exactly that size. An empty queue yields an empty array.
			byte[][] arqMsgs = new byte[queue.Count][];
			int i = 0, tamanho = 0;

			foreach(IMensagem msg in queue)
			{
				// Each call prepares every message again; TextoFormatado recomputes its column
				// count from the model on each call.
				arqMsgs[i] = msg.Preparar(modelo);
				tamanho += arqMsgs[i].Length;
				i++;
			}

			byte[] arqFinal = new byte[tamanho];
			int ini = 0;			
			for(int j=0; j<arqMsgs.Length;j++)
			{
				arqMsgs[j].CopyTo(arqFinal, ini);
				ini += arqMsgs[j].Length;
			}
			return arqFinal;
		}

		#region IEnumerable Members
		/// <summary>
		/// Retorna o IEnumerator da coleção Mensagens.
		/// </summary>
		/// <returns>IEnumerator da coleção Mensagens</returns>
		public IEnumerator GetEnumerator()
		{
			return queue.GetEnumerator();
		}
		#endregion

		/// <summary>
		/// Adiciona Mensagens a coleção Mensagens
		/// </summary>
		/// <param name="mensagem">Mensagem a ser adicionada</param>
		public virtual void Adicionar(IMensagem mensagem)
		{
			queue.Enqueue(mensagem);
		}

		/// <summary>
		/// Retorna uma string contendo todas as mensagens existentes para 
		/// facilitar log de erros etc no uso do framework.
		/// </summary>
		/// <returns>Retorna string contendo as mensagens existentes</returns>
		public override string ToString()
		{
			StringBuilder strReturn = new StringBuilder(500);
			int count = 0;
			foreach(IMensagem msg in this)
			{
				if (count != 0)
				{					
					strReturn.Append("| ");
				}
				// Two messages "a" and "b" give "[1]: a | [2]: b ".
				strReturn.AppendFormat(CultureInfo.CurrentCulture, "[{0}]: {1} ", ++count, msg.ToString());
			}
			return strReturn.ToString();
		}

	}
}
