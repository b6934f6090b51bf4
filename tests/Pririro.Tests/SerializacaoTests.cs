/*
 * Checks that BinaryFormatterPririro brings object graphs back intact. Each test builds an object,
 * writes and reads it in one MemoryStream through IdaEVolta, then compares the fields. The cases
 * cover every primitive field type, strings, dates, decimals, enums, nested objects, arrays and
 * non-generic collections. They also cover ISerializable types with protected or private
 * constructors, private base-class fields, and a class without [Serializable] under both settings
 * of the formatter's useSerializableAttribute flag.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using Xunit;

namespace Pririro.Tests
{
	public class SerializacaoTests
	{
		/// <summary>
		/// Pago is 7 rather than 1, so the round trip is checked with a value that differs from its
		/// declaration position.
		/// </summary>
		public enum Situacao { Aberto, Pago = 7 }

		[Serializable]
		public class Item
		{
			public string Nome;
		}

		[Serializable]
		public class Pedido
		{
			public int Numero;
			public bool Pago;
			public byte Lote;
			public char Letra;
			public short Curto;
			public long Longo;
			public float Taxa;
			public double Peso;
			public ushort Caixa;
			public ulong Serie;
			public string Cliente;
			public DateTime Data;
			public decimal Valor;
			public Situacao Situacao;
			public DayOfWeek Dia;
			public Item Item;
			public int[] Quantidades;
			public ArrayList Lista;
			public Hashtable Tabela;
			/// <summary>
			/// It is set before writing, yet it must come back null.
			/// </summary>
			[NonSerialized] public string Cache;
		}

		[Serializable]
		public class Moeda : ISerializable
		{
			public string Sigla;
			public int Casas;

			public Moeda()
			{
			}

			/// <summary>
			/// The deserializer reaches this protected constructor, and its keys must match the
			/// ones GetObjectData writes.
			/// </summary>
			protected Moeda(SerializationInfo info, StreamingContext context)
			{
				Sigla = info.GetString("sigla");
				Casas = info.GetInt32("casas");
			}

			public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				info.AddValue("sigla", Sigla);
				info.AddValue("casas", Casas);
			}
		}

		[Serializable]
		public class Cambio : ISerializable
		{
			public string Sigla;

			public Cambio()
			{
			}

			/// <summary>
			/// The constructor is private, so deserialization has to find a non-public constructor.
			/// </summary>
			private Cambio(SerializationInfo info, StreamingContext context)
			{
				Sigla = info.GetString("sigla");
			}

			void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
			{
				info.AddValue("sigla", Sigla);
			}
		}

		[Serializable]
		public class Base
		{
			/// <summary>
			/// The field is private to Base, so a round trip of Derivada shows that base-class
			/// fields are written too.
			/// </summary>
			private int codigo;

			public int Codigo
			{
				get { return codigo; }
				set { codigo = value; }
			}
		}

		[Serializable]
		public class Derivada : Base
		{
			public string Nome;
		}

		[Serializable]
		public class Conteudo
		{
			public ArrayList Lista;
			/// <summary>
			/// It is declared as object, so the formatter has to keep the runtime type, here int[],
			/// to rebuild it.
			/// </summary>
			public object Valor;
			public int N;
		}

		/// <summary>
		/// There is no [Serializable] here: with the attribute check on it comes back null, and
		/// with the check off it goes field by field.
		/// </summary>
		public class Avulso
		{
			public int Codigo;
			public string Nome;
		}

		private static object IdaEVolta(object graph, bool useSerializableAttribute)
		{
			// The same formatter instance writes and reads, so both steps use the same
			// useSerializableAttribute setting.
			BinaryFormatterPririro formatter = new BinaryFormatterPririro(useSerializableAttribute);
			MemoryStream ms = new MemoryStream();
			formatter.Serialize(ms, graph);
			// Rewinding lets Deserialize start at the first byte written.
			ms.Position = 0;
			object lido = formatter.Deserialize(ms);
			// Reading must stop exactly where the writer stopped.
			Assert.Equal(ms.Length, ms.Position);
			return lido;
		}

		[Fact]
		public void SerializableVoltaCampoACampo()
		{
			Pedido p = new Pedido();
			p.Numero = -42;
			p.Pago = true;
			// The values sit at edges: 200 is above the sbyte range, 65535 and ulong.MaxValue are
			// unsigned maximums, long.MinValue is the signed minimum, and ç, é, Ñ and ú are
			// non-ASCII.
			p.Lote = 200;
			p.Letra = 'ç';
			p.Curto = -3;
			p.Longo = long.MinValue;
			p.Taxa = 1.5f;
			p.Peso = 2.25;
			p.Caixa = 65535;
			p.Serie = ulong.MaxValue;
			p.Cliente = "Zé Ñandú";
			// A leap day with milliseconds, compared whole against the original.
			p.Data = new DateTime(2020, 2, 29, 13, 45, 10, 123);
			p.Valor = -1234.56m;
			p.Situacao = Situacao.Pago;
			p.Dia = DayOfWeek.Friday;
			p.Item = new Item();
			p.Item.Nome = "caneta";
			p.Quantidades = new int[] { 3, 0, 9 };
			p.Lista = new ArrayList();
			p.Lista.Add("a");
			// A null entry and a boxed int must keep their positions in the list.
			p.Lista.Add(null);
			p.Lista.Add(5);
			p.Tabela = new Hashtable();
			p.Tabela.Add("chave", 1.25m);
			p.Cache = "temporario";

			// The decimal goes as a current-culture string, so a decimal comma must read back.
			CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
			Pedido r;
			try
			{
				r = (Pedido)IdaEVolta(p, true);
			}
			finally
			{
				// Restoring the culture in finally keeps a failing round trip from leaving pt-BR
				// on the test thread.
				Thread.CurrentThread.CurrentCulture = cultura;
			}

			Assert.Equal(-42, r.Numero);
			Assert.True(r.Pago);
			Assert.Equal((byte)200, r.Lote);
			Assert.Equal('ç', r.Letra);
			Assert.Equal((short)-3, r.Curto);
			Assert.Equal(long.MinValue, r.Longo);
			Assert.Equal(1.5f, r.Taxa);
			Assert.Equal(2.25, r.Peso);
			Assert.Equal((ushort)65535, r.Caixa);
			Assert.Equal(ulong.MaxValue, r.Serie);
			Assert.Equal("Zé Ñandú", r.Cliente);
			Assert.Equal(p.Data, r.Data);
			Assert.Equal(-1234.56m, r.Valor);
			Assert.Equal(Situacao.Pago, r.Situacao);
			Assert.Equal(DayOfWeek.Friday, r.Dia);
			Assert.Equal("caneta", r.Item.Nome);
			Assert.Equal(new int[] { 3, 0, 9 }, r.Quantidades);
			Assert.Equal(new object[] { "a", null, 5 }, r.Lista.ToArray());
			Assert.Equal(1.25m, r.Tabela["chave"]);
			Assert.Null(r.Cache);
		}

		[Fact]
		public void ISerializableVoltaPeloConstrutor()
		{
			Moeda m = new Moeda();
			m.Sigla = "BRL";
			m.Casas = 2;

			Moeda r = (Moeda)IdaEVolta(m, true);

			Assert.Equal("BRL", r.Sigla);
			Assert.Equal(2, r.Casas);

			// An explicit GetObjectData is called through the interface.
			Cambio c = new Cambio();
			c.Sigla = "USD";
			Assert.Equal("USD", ((Cambio)IdaEVolta(c, true)).Sigla);
		}

		[Fact]
		public void CamposPrivadosDaBaseVoltam()
		{
			Derivada d = new Derivada();
			d.Codigo = 9;
			d.Nome = "derivada";

			Derivada r = (Derivada)IdaEVolta(d, true);

			Assert.Equal(9, r.Codigo);
			Assert.Equal("derivada", r.Nome);
		}

		[Fact]
		public void ColecaoNulaEArrayEmCampoObjectVoltam()
		{
			Conteudo c = new Conteudo();
			c.Valor = new int[] { 1, 2, 3 };
			c.N = 7;

			Conteudo r = (Conteudo)IdaEVolta(c, true);

			// Lista was never set, so null must survive rather than come back as an empty list.
			Assert.Null(r.Lista);
			Assert.Equal(new int[] { 1, 2, 3 }, r.Valor);
			Assert.Equal(7, r.N);
		}

		[Fact]
		public void HashtableNoTopoVoltaComAsEntradas()
		{
			Hashtable tabela = new Hashtable();
			tabela["a"] = 1;

			Hashtable r = (Hashtable)IdaEVolta(tabela, true);

			Assert.Equal(1, r.Count);
			Assert.Equal(1, r["a"]);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SemSerializableVoltaNuloOuCampoACampo(bool useSerializableAttribute)
		{
			Avulso a = new Avulso();
			a.Codigo = 7;
			a.Nome = "avulso";

			Avulso r = (Avulso)IdaEVolta(a, useSerializableAttribute);

			if (useSerializableAttribute)
			{
				Assert.Null(r);
			}
			else
			{
				Assert.Equal(7, r.Codigo);
				Assert.Equal("avulso", r.Nome);
			}
		}
	}
}
