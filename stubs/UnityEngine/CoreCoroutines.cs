// Stand-in for UnityEngine's yield instructions: WaitForSeconds, AsyncOperation, WWW and the coroutine handle.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal bool yieldedAtEnd, done;
        internal double until;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// In Unity this class, WaitUntil and WaitWhile derive from CustomYieldInstruction and can be
    /// stepped as enumerators; here they only hold data for the coroutine loop to read.
    /// </summary>
    public sealed class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public sealed class WaitWhile
    {
        internal Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        byte[] bytes;
        volatile bool done;

        internal static int pending;

        public WWW(string url)
        {
            Interlocked.Increment(ref pending);
            Task.Run(async () =>
            {
                try { bytes = await client.GetByteArrayAsync(url); }
                catch (Exception) { bytes = new byte[0]; }
                done = true;
                Interlocked.Decrement(ref pending);
            });
        }

        public bool isDone => done;
        public string text => done ? System.Text.Encoding.UTF8.GetString(bytes) : "";

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2, TextureFormat.RGB24, false);
                LoadImageIntoTexture(t);
                return t;
            }
        }

        /// <summary>
        /// Unity decodes PNG or JPG data into the texture's pixels; this stub only resizes the
        /// texture to the width and height found in a PNG header and ignores any other data.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (done && bytes.Length > 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
                tex.Resize(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)));
        }
    }
}
