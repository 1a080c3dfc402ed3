using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class FileSaver
{
	public static bool Save<T>(string fileName, T serializableObject, out string cloudSaveData)
	{
		bool result = false;
		cloudSaveData = null;

		//ファイルに保存
		BinaryFormatter formatter = new BinaryFormatter();
		FileStream tempStream = new FileStream(fileName, FileMode.Create);
		try
		{
			formatter.Serialize(tempStream, serializableObject);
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

		FileStream stream = new FileStream(fileName, FileMode.Open);
		T result = default(T);
		try
		{
			BinaryFormatter formatter = new BinaryFormatter();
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
