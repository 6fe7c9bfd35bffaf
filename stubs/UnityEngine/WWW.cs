// Stand-in for the Unity engine's WWW: reads local files (file paths and file:// URLs); there is no network.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		readonly byte[] m_Bytes = new byte[0];
		readonly string m_Error;

		/// <summary>
		/// The file is read here, so error and bytes are final on return. Unity's WWW fills them in
		/// only once the download is done.
		/// </summary>
		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
			if (!url.Contains("://")) m_Error = "<url> malformed";
			else if (path.Contains("://")) m_Error = "Cannot resolve destination host";
			else if (!File.Exists(path)) m_Error = "Cannot open file: " + path;
			else m_Bytes = File.ReadAllBytes(path);
		}

		public string error { get { return m_Error; } }
		public byte[] bytes { get { return m_Bytes; } }

		public static string EscapeURL(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
