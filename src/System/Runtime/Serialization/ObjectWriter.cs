/*
 * Writes an object graph to a BinaryWriter as tagged values. Most values start with a TypeCode
 * written as an int. Primitives and strings follow with their data, and null with nothing. Other
 * objects follow with their type's full name and then their contents: array elements, the entries
 * from GetObjectData, or the fields of the type and its bases. WriteObjectGraph is the entry point
 * and recurses through the other methods.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

namespace System.Runtime.Serialization
{
	internal class ObjectWriter
	{
		private BinaryWriter writer;
		private bool useSerializableAttribute;

		public ObjectWriter(BinaryWriter writer, bool useSerializableAttribute)
		{
			this.writer = writer;
			this.useSerializableAttribute = useSerializableAttribute;
		}

		/// <summary>
		/// Writes the value, or the object's header, as a side effect, and returns true when
		/// nothing more is to be written. An Object-typed value outside System.Collections that
		/// lacks [Serializable], with the check on, becomes the null marker and its contents are
		/// skipped.
		/// </summary>
		private bool IsPrimitive(Object graph)
		{		
			Type type = graph.GetType();
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Object:
					if (type.IsEnum == false)
					{
						if ((type.Namespace != "System.Collections") && useSerializableAttribute)
						{        
							object[] att = type.GetCustomAttributes(typeof(SerializableAttribute), false);
							if (att.Length <= 0)
							{
								WritePrimitiveValue(null);
								return true;
							}
						}
							
						// A DictionaryEntry gets no header, so each Hashtable entry is written as
						// just its fields.
						if (type != typeof(System.Collections.DictionaryEntry))
							WritePrimitiveValue(graph);
						return false;
					}
					else
					{
						WritePrimitiveValue(graph);
						return true;
					}

				default:
					WritePrimitiveValue(graph);
					return true;
			}
		}
		
		private void WritePrimitiveValue(Object value)
		{
			if (value == null)
			{
				writer.Write((int)TypeCode.DBNull);
				return;
			}

			Type valueType = value.GetType();

			// An enum is written as the Object tag, then its full type name as a string value,
			// then its value as an Int32.
			if (valueType.IsEnum)
			{
				writer.Write((int)TypeCode.Object);
				WritePrimitiveValue(valueType.FullName);
				writer.Write(Convert.ToInt32(value));
				return;
			}

			writer.Write((int)Type.GetTypeCode(valueType));
			switch (Type.GetTypeCode(valueType))
			{
				case TypeCode.Boolean:
					writer.Write((Boolean)value);
					break;

				case TypeCode.Byte:
					writer.Write((Byte)value);
					break;

				case TypeCode.Char:
					writer.Write((Char)value);
					break;

				case TypeCode.DateTime:
					writer.Write(((DateTime)value).Ticks);
					break;

				// Written as a tagged string from ToString(), which uses the current culture.
				case TypeCode.Decimal:
					WritePrimitiveValue(((Decimal)value).ToString());
					break;

				case TypeCode.Double:
					writer.Write((Double)value);
					break;

				case TypeCode.Int16:
					writer.Write((Int16)value);
					break;

				case TypeCode.Int32:
					writer.Write((Int32)value);
					break;

				case TypeCode.Int64:
					writer.Write((Int64)value);
					break;

				case TypeCode.SByte:
					writer.Write((SByte)value);
					break;

				case TypeCode.Single:
					writer.Write((Single)value);
					break;

				case TypeCode.UInt16:
					writer.Write((UInt16)value);
					break;

				case TypeCode.UInt32:
					writer.Write((UInt32)value);
					break;

				case TypeCode.UInt64:
					writer.Write((UInt64)value);
					break;

				case TypeCode.String:
					{
						// UTF-16 byte count, then the bytes; "ab" is the String tag, 4, and four
						// bytes.
						byte[] arr = Encoding.Unicode.GetBytes((String)value);
						writer.Write(arr.Length);
						writer.Write(arr);
					}
					break;

				case TypeCode.DBNull:
					// DBNull.Value is the null marker alone, so it reads back as null.
					break;

				// Reached for non-enum objects from IsPrimitive; only the type name is written
				// here, and WriteObjectGraph writes the contents.
				case TypeCode.Object:
					WritePrimitiveValue(valueType.FullName);
					break;

				default:
					throw new System.NotSupportedException("Unsupported primitive type: " + value.GetType().FullName);
			}
		}

		private void WriteArray(Object o)
		{
			Int32 len = ((Array)o).Length;

			writer.Write(len);

			for (Int32 i = 0; i < len; i++)
				WriteObjectGraph((((Array)o).GetValue(i)));
		}

		private void WriteCollections(Object value)
		{
			// A null collection is the count -1, which no collection has.
			if (value == null)
			{
				writer.Write(-1);
				return;
			}
			Int32 count = ((ICollection)value).Count;
			writer.Write(count);
			foreach (Object o in (ICollection)value)
				WriteObjectGraph(o);
		}

		private void WriteSerializable(Object graph)
		{
			Type type = graph.GetType();
			// The entries from GetObjectData are written as a Hashtable, a count followed by the
			// entries. A repeated entry name makes Hashtable.Add throw.
			// Looked up on the interface, so an explicit implementation is called too.
			MethodInfo method = typeof(ISerializable).GetMethod("GetObjectData", new Type[] {typeof(System.Runtime.Serialization.SerializationInfo), typeof(System.Runtime.Serialization.StreamingContext)});
			IFormatterConverter converter = new FormatterConverter(); 
			SerializationInfo si = new SerializationInfo(type, converter);
			StreamingContext sc = new StreamingContext();

			object [] parametros = new object [] {si, sc};
			method.Invoke(graph, parametros);

			// Entries come out in Hashtable enumeration order, which need not match the order
			// GetObjectData added them.
			Hashtable ht = new Hashtable();
			SerializationInfoEnumerator enumer = si.GetEnumerator();
			while (enumer.MoveNext())
			{
				SerializationEntry en = enumer.Current;
				ht.Add(en.Name,en.Value);
			}
			WriteCollections(ht);
		}

		/// <summary>
		/// The instance fields of the type and then of each base type, the private fields of the
		/// base types included, which GetFields on the type alone leaves out.
		/// </summary>
		internal static FieldInfo[] CamposDoTipo(Type type)
		{
			ArrayList campos = new ArrayList();
			// DeclaredOnly makes each level list only its own fields, so none is listed twice; the
			// derived type's fields come before its bases'.
			for (Type t = type; t != null; t = t.BaseType)
				campos.AddRange(t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
			return (FieldInfo[])campos.ToArray(typeof(FieldInfo));
		}

		public void WriteObjectGraph(Object graph)
		{
			if (graph == null)
			{
				WritePrimitiveValue(null);
				return;
			}

			Type type = graph.GetType();
			if(IsPrimitive(graph))
			{
				return;
			}
			else
			{
				if (graph is Array)
				{
					WriteArray(graph);
				}
				else if (typeof(ISerializable).IsInstanceOfType(graph))
				{
					WriteSerializable(graph);
				}
				else
				{
					System.Reflection.FieldInfo[] fi = CamposDoTipo(type);
					for (int i = 0; i < fi.Length; i++) 
					{
						if (!fi[i].IsNotSerialized)
						{
							// Array implements ICollection, so an array-typed field also takes the
							// headerless path, and a null one becomes -1.
							object o = fi[i].GetValue(graph);
							// A field whose declared type is a collection is written as a count plus
							// its items, with no type-name header; any other field as an object.
							if (typeof(System.Collections.ICollection).IsAssignableFrom(fi[i].FieldType))
								WriteCollections(o);
							else
								WriteObjectGraph(o);
						}
						else
						{
							// A [NonSerialized] field still takes a slot as the null marker, so
							// every field keeps its position in the output.
							WritePrimitiveValue(null);
						}
					}
				}
			}
		}
	}
}
