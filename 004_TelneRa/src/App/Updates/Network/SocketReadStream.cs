/*
 * A forward-only, read-only Stream over a Socket. Reads go straight to Receive and are capped by a
 * byte budget when a length is given. Length, Position, Seek, SetLength and Write all throw
 * NotSupportedException, and closing the stream closes the socket.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace App.Updates.Network
{
	/// <summary>
	/// Read-only stream over a connected socket; with a length it ends after that many bytes,
	/// otherwise when the other side closes.
	/// </summary>
	internal class SocketReadStream : Stream
	{
		private readonly Socket socket;

		private long remaining;

		public SocketReadStream(Socket socket) : this(socket, -1)
		{
		}

		public SocketReadStream(Socket socket, int length)
		{
			this.socket = socket;
			// A negative length means no limit, because long.MaxValue is never used up. For
			// example, -1 reads until the peer closes, while 100 stops after 100 bytes.
			this.remaining = length < 0 ? long.MaxValue : length;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (remaining <= 0)
			{
				return 0;
			}
			// Min keeps a read within the budget. For example, asking for 4096 with 100 left
			// receives at most 100, and once remaining reaches 0 every later Read returns 0.
			int n = socket.Receive(buffer, offset, (int)Math.Min(count, remaining), SocketFlags.None);
			remaining -= n;
			return n;
		}

		public override void Close()
		{
			socket.Close();
			base.Close();
		}

		public override bool CanRead { get { return true; } }

		public override bool CanSeek { get { return false; } }

		public override bool CanWrite { get { return false; } }

		public override long Length { get { throw new NotSupportedException(); } }

		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

		public override void Flush()
		{
		}

		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }

		public override void SetLength(long value) { throw new NotSupportedException(); }

		public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
	}
}
