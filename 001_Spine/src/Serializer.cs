/*
 * Wraps BinaryFormatter to write objects to a stream, a file or a byte buffer and read them back.
 * Writers report success as a bool or a byte count. Readers return null when the file is missing
 * or deserialization fails. Only SerializationException is caught and logged; other exceptions,
 * such as I/O errors, reach the caller.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class Serializer
{
	public static bool Serialize_binary (object obj, Stream stream)
	{
		BinaryFormatter b = new BinaryFormatter ();
		bool result = false;
		try
		{
			b.Serialize (stream, obj);
			result = true;
		}
		catch (SerializationException ex)
		{
			result = false;
			// A type not marked serializable makes BinaryFormatter raise SerializationException,
			// which ends up here.
			Log.Error ("error happened when serialize object {1} : {0}", ex.Message, obj);
		}
		return result;
	}

	public static object Deserialize_binary (Stream stream)
	{
		BinaryFormatter b = new BinaryFormatter ();
		// Nothing is caught here; the callers below catch SerializationException.
		object obj = b.Deserialize (stream);
		return obj;
	}

	public static bool SerializeToFile (object obj, string path, bool replace)
	{
		// With replace false, an existing file is left untouched and false is returned.
		if (!replace && File.Exists (path))
		{
            return false;
        }
		bool result = false;
		try
        {
			// Serialized in memory first, so a failure leaves an existing file as it was.
			using (MemoryStream ms = new MemoryStream())
			{
				result = Serialize_binary(obj, ms);
				if (result)
				{
					File.WriteAllBytes(path, ms.ToArray());
				}
			}
		}
		catch (SerializationException ex)
		{
			result = false;
			Log.Error ("error happened when creating file {1} : {0}", ex.Message, path);
		}
		return result;
	}

	public static object DeserializeFromFile (string path)
	{
		try
		{
			if (File.Exists(path))
			{
				using (FileStream fs = new FileStream(path, FileMode.Open))
				{
					return Deserialize_binary (fs);
				}
			}
		}
		catch (SerializationException ex)
		{
			Log.Error ("error happened when openning file {1} : {0}", ex.Message, path);
		}
		return null;
	}

	public static long SerializeToMemory (object obj, byte[] buffer)
	{
		long size = 0;
		try
		{
			// The stream is fixed at the buffer's size, so an object too large for it throws
			// NotSupportedException, which this catch does not handle.
			using (MemoryStream ms = new MemoryStream (buffer, true))
			{
				if (ms != null)
				{
					if (Serialize_binary (obj, ms))
						size = ms.Position;
				}
			}
		}
		catch (SerializationException ex)
		{
			size = 0;
			Log.Error ("error happened when writing to memory : {0}", ex.Message);
		}
		return size;
	}

	public static object DeserializeFromMemory(byte[] buffer, int length)
	{
		try
        {
			/// MemoryStream(buffer, index(left), count(length), writable, publiclyVisiable)
			using (MemoryStream ms = new MemoryStream(buffer, 0, length, false))
			{
				return Deserialize_binary(ms);
			}
		}
		catch (SerializationException ex)
		{
			Log.Error ("error happened when reading memory : {0}", ex.Message);
		}
		return null;
	}

    // optional and simplify way
    public static object DeserializeFromMemory(byte[] buffer)
    {
        // Treats the whole buffer as payload.
        return DeserializeFromMemory(buffer, buffer.Length);
    }
}
