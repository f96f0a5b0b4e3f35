// Stand-in for Mirror's NetworkWriter/NetworkReader and the Writer<T>/Reader<T> slots GeneratedNetworkCode fills.
using System;
using System.IO;

namespace Mirror
{
    public static class Writer<T>
    {
        public static Action<NetworkWriter, T> write;
    }

    public static class Reader<T>
    {
        public static Func<NetworkReader, T> read;
    }

    // A growable byte buffer.
    public class NetworkWriter
    {
        private byte[] _buffer = new byte[64];

        public int Position { get; set; }

        public void Reset() => Position = 0;
        public byte[] ToArray() => ToArraySegment().ToArray();
        public ArraySegment<byte> ToArraySegment() => new ArraySegment<byte>(_buffer, 0, Position);
        public void WriteBytes(byte[] bytes, int offset, int count) => new ReadOnlySpan<byte>(bytes, offset, count).CopyTo(Take(count));

        // Through Writer<T>.write; throws when no writer was registered for T.
        public void Write<T>(T value)
        {
            if (Writer<T>.write == null) throw new InvalidOperationException($"No writer for {typeof(T)}: Writer<T>.write is not set (GeneratedNetworkCode.InitReadWriters not run?)");
            Writer<T>.write(this, value);
        }

        // The next `count` bytes of the buffer (grown as needed); advances Position.
        internal Span<byte> Take(int count)
        {
            if (Position + count > _buffer.Length) Array.Resize(ref _buffer, Math.Max(_buffer.Length * 2, Position + count));
            Position += count;
            return new Span<byte>(_buffer, Position - count, count);
        }
    }

    public class NetworkReader
    {
        private readonly ArraySegment<byte> _buffer;

        public NetworkReader(byte[] bytes) : this(new ArraySegment<byte>(bytes)) { }
        public NetworkReader(ArraySegment<byte> segment) => _buffer = segment;

        public int Position { get; set; }
        public int Remaining => _buffer.Count - Position;

        // The next `count` bytes of the buffer itself (no copy); advances Position.
        public ArraySegment<byte> ReadBytesSegment(int count)
        {
            if (count < 0 || count > Remaining) throw new EndOfStreamException($"NetworkReader: cannot read {count} bytes, {Remaining} remaining");
            Position += count;
            return _buffer.Slice(Position - count, count);
        }

        // Through Reader<T>.read; throws when no reader was registered for T.
        public T Read<T>()
        {
            if (Reader<T>.read == null) throw new InvalidOperationException($"No reader for {typeof(T)}: Reader<T>.read is not set (GeneratedNetworkCode.InitReadWriters not run?)");
            return Reader<T>.read(this);
        }
    }
}
