/*
 * Converts objects to and from byte arrays with BinaryFormatter, so a value can be kept as raw
 * bytes and rebuilt later. A null input in either direction gives null, and reading back gives
 * null on any deserialization failure instead of throwing.
 */
using System.IO;

using System.Runtime.Serialization.Formatters.Binary;

namespace WelbeVel.Serialize
{
    public static class SerializeHelper
    {
        /// <summary>
        /// Null input gives null rather than an empty array; a non-serializable object makes
        /// Serialize throw, and that exception is not caught here.
        /// </summary>
        public static byte[] ObjectToByteArray(object obj)
        {
            if (obj == null)
                return null;
            var formatter = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                formatter.Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Any failure, including a cast to the wrong T, is swallowed and gives null, so callers
        /// cannot tell bad bytes from a null payload.
        /// </summary>
        public static T ByteArrayToObject<T>(byte[] arrBytes)
            where T : class
        {
            try
            {
                return (T)ByteArrayToObject(arrBytes);
            }
            catch 
            {
                return null;
            }
        }

        public static object ByteArrayToObject(byte[] arrBytes)
        {
            if (arrBytes == null)
            {
                return null;
            }

            MemoryStream memStream = null;
            try
            {
                memStream = new MemoryStream(arrBytes);
                BinaryFormatter binForm = new BinaryFormatter();
                return binForm.Deserialize(memStream);                
            }
            catch {
                return null;
            }
            finally
            {
                if (memStream != null)
                {
                    memStream.Close();
                }
            }
        }
    }
}
