using System;
using System.Text;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

namespace System.Runtime.Serialization
{
	/// <summary>
	/// Reads back a graph in the layout of ObjectWriter: values tagged with a TypeCode, depth first.
	/// Types are resolved in the given module, else with Type.GetType.
	/// </summary>
	internal class ObjectReader
	{
		private BinaryReader reader;
		private Module modulo;

		public ObjectReader(BinaryReader reader, Module modulo)
		{
			this.reader = reader;
			this.modulo = modulo;
		}

		public object ReadObjectGraph()
		{
			TypeCode codigo = (TypeCode)reader.ReadInt32();
			switch (codigo)
			{
				case TypeCode.DBNull:
					// The DBNull code is the null marker.
					return null;

				case TypeCode.Boolean:
					return reader.ReadBoolean();

				case TypeCode.Byte:
					return reader.ReadByte();

				case TypeCode.Char:
					return reader.ReadChar();

				case TypeCode.DateTime:
					return new DateTime(reader.ReadInt64());

				case TypeCode.Decimal:
					// Stored as its current-culture string inside a String record.
					return Decimal.Parse((String)ReadObjectGraph());

				case TypeCode.Double:
					return reader.ReadDouble();

				case TypeCode.Int16:
					return reader.ReadInt16();

				case TypeCode.Int32:
					return reader.ReadInt32();

				case TypeCode.Int64:
					return reader.ReadInt64();

				case TypeCode.SByte:
					return reader.ReadSByte();

				case TypeCode.Single:
					return reader.ReadSingle();

				case TypeCode.UInt16:
					return reader.ReadUInt16();

				case TypeCode.UInt32:
					return reader.ReadUInt32();

				case TypeCode.UInt64:
					return reader.ReadUInt64();

				case TypeCode.String:
					// An Int32 byte count followed by UTF-16 bytes.
					return Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadInt32()));

				case TypeCode.Object:
					return ReadObject();

				default:
					throw new System.NotSupportedException("Unsupported type code: " + codigo);
			}
		}

		/// <summary>
		/// Reads what follows the Object code: the full type name as a String record, then an
		/// Int32 for an enum, the length and items of an array, the GetObjectData entries for an
		/// ISerializable type, or the fields.
		/// </summary>
		private object ReadObject()
		{
			String nome = (String)ReadObjectGraph();
			Type type = modulo.GetType(nome);
			if (type == null)
				type = Type.GetType(nome);

			if (type.IsEnum)
				return Enum.ToObject(type, reader.ReadInt32());

			if (type.IsArray)
				return ReadCollection(type);

			object graph = FormatterServices.GetUninitializedObject(type);
			if (typeof(ISerializable).IsAssignableFrom(type))
			{
				// The entries were written as a Hashtable: a count, then each key and value graph.
				SerializationInfo si = new SerializationInfo(type, new FormatterConverter());
				Int32 count = reader.ReadInt32();
				for (Int32 i = 0; i < count; i++)
				{
					String chave = (String)ReadObjectGraph();
					si.AddValue(chave, ReadObjectGraph());
				}
				ConstructorInfo ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] {typeof(SerializationInfo), typeof(StreamingContext)}, null);
				ctor.Invoke(graph, new object[] {si, new StreamingContext()});
				// A Hashtable, for one, only keeps the SerializationInfo until this call.
				if (graph is IDeserializationCallback)
					((IDeserializationCallback)graph).OnDeserialization(null);
			}
			else
			{
				FieldInfo[] fi = ObjectWriter.CamposDoTipo(type);
				for (int i = 0; i < fi.Length; i++)
				{
					// A NonSerialized field holds a null marker; the field is left empty.
					if (fi[i].IsNotSerialized)
						ReadObjectGraph();
					else if (typeof(ICollection).IsAssignableFrom(fi[i].FieldType))
						fi[i].SetValue(graph, ReadCollection(fi[i].FieldType));
					else
						fi[i].SetValue(graph, ReadObjectGraph());
				}
			}
			return graph;
		}

		/// <summary>
		/// Reads a collection field, written as a count plus its items with no type-name header,
		/// or an array after its header; a dictionary item is its DictionaryEntry's key and value
		/// graphs. The count -1 is a null field.
		/// </summary>
		private object ReadCollection(Type type)
		{
			Int32 count = reader.ReadInt32();
			if (count < 0)
				return null;
			if (type.IsArray)
			{
				Array arr = Array.CreateInstance(type.GetElementType(), count);
				for (Int32 i = 0; i < count; i++)
					arr.SetValue(ReadObjectGraph(), i);
				return arr;
			}

			object colecao = Activator.CreateInstance(type);
			for (Int32 i = 0; i < count; i++)
			{
				if (colecao is IDictionary)
					((IDictionary)colecao).Add(ReadObjectGraph(), ReadObjectGraph());
				else
					((IList)colecao).Add(ReadObjectGraph());
			}
			return colecao;
		}
	}
}
