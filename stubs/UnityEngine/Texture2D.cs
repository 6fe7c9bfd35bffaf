// Stand-in for the Unity engine's Texture2D: keeps its pixels (rows from the bottom, as Unity does), encodes
// them as a real PNG file and loads 8-bit RGB/RGBA non-interlaced PNG data back.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		static readonly byte[] pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] s_CrcTable;

		int m_Width;
		int m_Height;
		byte[] m_Pixels;

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new byte[width * height * 4];
		}

		public override int width { get { return m_Width; } }
		public override int height { get { return m_Height; } }

		public void SetPixels(Color[] colors)
		{
			// Only as many colours as both the array and the texture hold are copied, so a short
			// array leaves the remaining pixels unchanged, where Unity reports an error for an
			// array smaller than width times height.
			for (int i = 0; i < colors.Length && i < m_Width * m_Height; i++)
			{
				m_Pixels[i * 4] = ToByte(colors[i].r);
				m_Pixels[i * 4 + 1] = ToByte(colors[i].g);
				m_Pixels[i * 4 + 2] = ToByte(colors[i].b);
				m_Pixels[i * 4 + 3] = ToByte(colors[i].a);
			}
		}

		static byte ToByte(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255f); }

		// Pixels are kept as set; there is no GPU copy to upload to.
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				// each row from the top, with filter type 0
				byte[] row = new byte[1 + m_Width * 4];
				for (int y = m_Height - 1; y >= 0; y--)
				{
					Array.Copy(m_Pixels, y * m_Width * 4, row, 1, m_Width * 4);
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(pngSignature, 0, 8);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)m_Width);
			WriteBigEndian(header, 4, (uint)m_Height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		public bool LoadImage(byte[] data)
		{
			// Data that does not start with the PNG signature is rejected, JPG included, which
			// Unity's LoadImage also decodes; so are palette, greyscale, 16-bit and interlaced
			// PNGs below, which Unity loads as well.
			if (data == null || data.Length < 8) return false;
			for (int i = 0; i < 8; i++)
				if (data[i] != pngSignature[i]) return false;
			int w = 0, h = 0, channels = 0;
			MemoryStream idat = new MemoryStream();
			for (int pos = 8; pos + 8 <= data.Length; )
			{
				int length = (int)ReadBigEndian(data, pos);
				string type = Encoding.ASCII.GetString(data, pos + 4, 4);
				int body = pos + 8;
				if (body + length > data.Length) return false;
				if (type == "IHDR")
				{
					w = (int)ReadBigEndian(data, body);
					h = (int)ReadBigEndian(data, body + 4);
					byte bitDepth = data[body + 8], colorType = data[body + 9], interlace = data[body + 12];
					if (bitDepth != 8 || interlace != 0 || (colorType != 2 && colorType != 6)) return false;
					channels = colorType == 6 ? 4 : 3;
				}
				else if (type == "IDAT")
					idat.Write(data, body, length);
				else if (type == "IEND")
					break;
				pos = body + length + 4;
			}
			if (channels == 0) return false;
			MemoryStream inflated = new MemoryStream();
			idat.Position = 0;
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
				z.CopyTo(inflated);
			byte[] raw = inflated.ToArray();
			int stride = w * channels;
			if (raw.Length < h * (stride + 1)) return false;
			byte[] pixels = new byte[w * h * 4];
			byte[] previous = new byte[stride];
			byte[] current = new byte[stride];
			for (int r = 0; r < h; r++)
			{
				int start = r * (stride + 1);
				byte filter = raw[start];
				for (int i = 0; i < stride; i++)
				{
					int a = i >= channels ? current[i - channels] : 0;
					int b = previous[i];
					int c = i >= channels ? previous[i - channels] : 0;
					int x = raw[start + 1 + i];
					switch (filter)
					{
						case 1: x += a; break;
						case 2: x += b; break;
						case 3: x += (a + b) / 2; break;
						case 4: x += Paeth(a, b, c); break;
					}
					current[i] = (byte)x;
				}
				int y = h - 1 - r;
				for (int px = 0; px < w; px++)
				{
					int o = (y * w + px) * 4;
					pixels[o] = current[px * channels];
					pixels[o + 1] = current[px * channels + 1];
					pixels[o + 2] = current[px * channels + 2];
					pixels[o + 3] = channels == 4 ? current[px * channels + 3] : (byte)255;
				}
				byte[] swap = previous;
				previous = current;
				current = swap;
			}
			m_Width = w;
			m_Height = h;
			m_Pixels = pixels;
			return true;
		}

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c;
			int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}

		static void WriteChunk(Stream s, string type, byte[] body)
		{
			byte[] head = new byte[8];
			WriteBigEndian(head, 0, (uint)body.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(body, 0, body.Length);
			uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
			crc = Crc(crc, body, 0, body.Length) ^ 0xFFFFFFFFu;
			byte[] tail = new byte[4];
			WriteBigEndian(tail, 0, crc);
			s.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte[] data, int offset, int count)
		{
			if (s_CrcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				s_CrcTable = table;
			}
			for (int i = offset; i < offset + count; i++) crc = s_CrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}

		static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static uint ReadBigEndian(byte[] buffer, int offset)
		{
			return (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
		}
	}
}
