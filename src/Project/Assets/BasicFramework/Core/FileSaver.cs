/*
 * Writes objects with BinaryFormatter and reads them back through a binder limited to types
 * reachable from the requested type. It also turns a saved file into Base64 text and back: Save
 * returns that text after writing, and Restore writes it back as the file bytes that Load later
 * reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class FileSaver
{
	/// <summary>
	/// 読み込む型とその中身の型（フィールド、要素、List/Dictionary）だけを復元するバインダー
	/// </summary>
	public class SaveDataBinder : SerializationBinder
	{
		static readonly string[] collections = {
			"System.Collections.Generic.List`1", "System.Collections.Generic.Dictionary`2", "System.Collections.Generic.KeyValuePair`2",
			"System.Collections.Generic.GenericEqualityComparer`1", "System.Collections.Generic.ObjectEqualityComparer`1", "System.Collections.Generic.EnumEqualityComparer`1",
		};
		HashSet<Type> expected = new HashSet<Type>();

		public SaveDataBinder(Type type)
		{
			AddExpected(type);
		}

		void AddExpected(Type type)
		{
			// The set check stops recursion on types already seen, so self-referencing types
			// terminate. For every type, the element and generic argument types are added. Types
			// from this assembly also add their base type and every instance field type.
			if (type == null || !expected.Add(type)) return;
			if (type.HasElementType) AddExpected(type.GetElementType());
			foreach (Type arg in type.GetGenericArguments()) AddExpected(arg);
			if (type.Assembly != typeof(FileSaver).Assembly) return;
			AddExpected(type.BaseType);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) AddExpected(field.FieldType);
		}

		bool IsExpected(Type type)
		{
			if (type == null) return false;
			if (type.IsArray) return IsExpected(type.GetElementType());
			if (expected.Contains(type)) return true;
			// Beyond exact matches, only List, Dictionary, KeyValuePair and the listed comparers
			// pass, and only when every type argument passes. For example, Dictionary<int, Foo>
			// passes only if int and Foo were both collected.
			return type.IsGenericType && collections.Contains(type.GetGenericTypeDefinition().FullName) && type.GetGenericArguments().All(IsExpected);
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName);
			// A type name that fails to resolve gives null and is rejected too; Load catches this
			// exception and returns default.
			if (!IsExpected(type)) throw new SerializationException("Unexpected type: " + typeName);
			return type;
		}
	}

	public static bool Save<T>(string fileName, T serializableObject, out string cloudSaveData)
	{
		bool result = false;
		cloudSaveData = null;

		//ファイルに保存
		BinaryFormatter formatter = new BinaryFormatter();
		// Serializing to memory first means the file is written only when serialization succeeds.
		MemoryStream tempStream = new MemoryStream();
		try
		{
			formatter.Serialize(tempStream, serializableObject);
			File.WriteAllBytes(fileName, tempStream.ToArray());
			result = true;
		}
		catch (SerializationException)
		{
			result = false;
		}
		finally
		{
			tempStream.Close();
		}

		// 成功したらバックアップ用の文字列を作成
		if( result )
		{
			cloudSaveData = Backup(fileName);
		}

		return result;
	}

	public static T Load<T>(string fileName)
	{
		if (!File.Exists(fileName))
		{
			return default(T);
		}

		// A missing file and a SerializationException both yield default(T).
		FileStream stream = new FileStream(fileName, FileMode.Open);
		T result = default(T);
		try
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new SaveDataBinder(typeof(T));
			result = (T)formatter.Deserialize(stream);
		}
		catch (SerializationException)
		{
		}
		finally
		{
			stream.Close();
		}

		return result;
	}

	public static bool Restore(string fileName, string data)
	{
		byte[] bytes = Convert.FromBase64String(data);

		using (FileStream fs = new FileStream(fileName, FileMode.Create))
		{
			fs.Write(bytes, 0, bytes.Length);
		}

		return true;
	}

	public static string Backup(string fileName)
	{
		if (!File.Exists(fileName))
		{
			return null;
		}

		string data = null;

		using (FileStream fs = new FileStream(fileName, FileMode.Open))
		{
			byte[] bytes = new byte[fs.Length];
			fs.Read(bytes, 0, bytes.Length);
			data = Convert.ToBase64String(bytes);
		}

		return data;
	}
}
