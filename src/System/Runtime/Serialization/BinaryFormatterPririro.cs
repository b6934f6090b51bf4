/*
 * An IFormatter whose Serialize gives the graph to ObjectWriter through a BinaryWriter on the
 * stream. Deserialize gives the stream to ObjectReader along with the first module of the calling
 * assembly.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Reflection;
using System.IO;
using System.Runtime.Serialization;

namespace System.Runtime.Serialization
{
	public class BinaryFormatterPririro: System.Runtime.Serialization.IFormatter
	{
		/// <summary>
		/// Passed to ObjectWriter; when true, Object-typed values lacking [Serializable] are
		/// written as null.
		/// </summary>
		private bool useSerializableAttribute = true;
		public BinaryFormatterPririro()
		{
		}
		public BinaryFormatterPririro(bool useSerializableAttribute)
		{
			this.useSerializableAttribute = useSerializableAttribute;
		}

		public object Deserialize(Stream serializationStream)
		{
			System.Reflection.Module[] arrModules = Assembly.GetCallingAssembly().GetModules();
			BinaryReader reader = new BinaryReader(serializationStream);
			ObjectReader or = new ObjectReader(reader, arrModules[0]);
		
			return or.ReadObjectGraph();
		}
		
		public void Serialize(Stream serializationStream, Object graph)
		{
			BinaryWriter writer = new BinaryWriter(serializationStream);
			ObjectWriter ow = new ObjectWriter(writer, useSerializableAttribute);
			ow.WriteObjectGraph(graph);
		}

		/// <summary>
		/// Binder, Context and SurrogateSelector store nothing: the setters discard the value, and
		/// the getters return null or a new default context.
		/// </summary>
		public SerializationBinder Binder
		{
			get	{ return null; }
			set {}
		}

		public bool UseSerializableAttribute
		{
			get
			{
				return useSerializableAttribute;
			}
			set
			{
				useSerializableAttribute = value;
			}
		}
		public StreamingContext Context
		{
			get	{ return new StreamingContext(); }
			set {}
		}

		public ISurrogateSelector SurrogateSelector
		{
			get	{ return null; }
			set {}
		}
	   
	}
}
