// Stand-in for UnityEngine.WWWForm: form fields encoded as application/x-www-form-urlencoded, or multipart/form-data once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		sealed class Field
		{
			internal string Name;
			internal byte[] Data;
			internal string FileName;
			internal string MimeType;
		}

		readonly List<Field> m_Fields = new List<Field>();
		readonly string m_Boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
		bool m_Multipart;

		public WWWForm() { }

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new Field { Name = fieldName, Data = Encoding.UTF8.GetBytes(value ?? ""), MimeType = "text/plain; charset=\"utf-8\"" });
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			m_Multipart = true;
			m_Fields.Add(new Field { Name = fieldName, Data = contents, FileName = fileName ?? fieldName + ".dat", MimeType = mimeType ?? "application/octet-stream" });
		}

		public Dictionary<string, string> headers
		{
			get
			{
				var result = new Dictionary<string, string>();
				result["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
				return result;
			}
		}

		public byte[] data
		{
			get
			{
				var stream = new MemoryStream();
				if (!m_Multipart)
				{
					var text = new StringBuilder();
					foreach (var f in m_Fields)
					{
						if (text.Length > 0) text.Append('&');
						text.Append(Uri.EscapeDataString(f.Name)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(f.Data)));
					}
					return Encoding.UTF8.GetBytes(text.ToString());
				}
				foreach (var f in m_Fields)
				{
					var head = new StringBuilder();
					head.Append("--").Append(m_Boundary).Append("\r\n");
					head.Append("Content-Disposition: form-data; name=\"").Append(f.Name).Append('"');
					if (f.FileName != null) head.Append("; filename=\"").Append(f.FileName).Append('"');
					head.Append("\r\nContent-Type: ").Append(f.MimeType).Append("\r\n\r\n");
					Write(stream, head.ToString());
					stream.Write(f.Data, 0, f.Data.Length);
					Write(stream, "\r\n");
				}
				Write(stream, "--" + m_Boundary + "--\r\n");
				return stream.ToArray();
			}
		}

		static void Write(Stream stream, string s)
		{
			var b = Encoding.UTF8.GetBytes(s);
			stream.Write(b, 0, b.Length);
		}
	}
}
