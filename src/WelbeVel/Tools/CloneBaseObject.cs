/*
 * Gives subclasses a deep copy by serializing the instance into memory with BinaryFormatter and
 * deserializing it back. Every subclass, and each object it references, must carry [Serializable],
 * because that attribute is not inherited.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace WelbeVel.Tools
{
    [Serializable]
    public abstract class CloneBaseObject : ICloneable
    {
        public object Clone()
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
                formatter.Serialize(stream, this);
                stream.Seek(0, SeekOrigin.Begin);
                return formatter.Deserialize(stream);
            }
        }
    }
}
