using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;

namespace CSVTools
{
	/// <summary>
	/// Writes a result table as a CSV file, an HTML file or an HTML table for a mail.
	/// </summary>
	public class CSVHelper
	{
		/// <summary>
		/// An HTML table opened by the given tags, with the header row when asked and at most
		/// maxRows data rows; rows is set to the data rows written.
		/// </summary>
		public static string GenerateHTML(DataTable dt, bool header, ref int rows, int maxRows, string tableTag, string trHeaderTag, string tdHeaderTag, string trDataTag, string tdDataTag)
		{
			StringBuilder sb = new StringBuilder(tableTag);
			if (header)
			{
				sb.Append(trHeaderTag);
				foreach (DataColumn col in dt.Columns)
				{
					sb.Append(tdHeaderTag).Append(WebUtility.HtmlEncode(col.ColumnName)).Append("</td>");
				}
				sb.Append("</tr>");
			}
			rows = 0;
			foreach (DataRow row in dt.Rows)
			{
				if (rows >= maxRows)
				{
					break;
				}
				sb.Append(trDataTag);
				foreach (object value in row.ItemArray)
				{
					sb.Append(tdDataTag).Append(WebUtility.HtmlEncode(value.ToString())).Append("</td>");
				}
				sb.Append("</tr>");
				rows++;
			}
			return sb.Append("</table>").ToString();
		}

		/// <summary>
		/// Writes every row; in append mode a file that already holds rows gets no second header.
		/// Returns the rows written.
		/// </summary>
		public static int WriteToCSV(DataTable dt, bool header, string path, string textQualifier, string delimiter, string newline, Encoding encoding, bool append, Action<string> log)
		{
			log("Start writing CSV file: " + path);
			FileInfo fi = new FileInfo(path);
			if (append && fi.Exists && fi.Length > 0)
			{
				header = false;
			}
			Func<object, string> quote = (value) => textQualifier + (textQualifier.Length > 0 ? value.ToString().Replace(textQualifier, textQualifier + textQualifier) : value.ToString()) + textQualifier;
			int rows = 0;
			using (StreamWriter sw = new StreamWriter(path, append, encoding))
			{
				sw.NewLine = newline;
				if (header)
				{
					string[] names = new string[dt.Columns.Count];
					for (int i = 0; i < names.Length; i++)
					{
						names[i] = quote(dt.Columns[i].ColumnName);
					}
					sw.WriteLine(String.Join(delimiter, names));
				}
				foreach (DataRow row in dt.Rows)
				{
					sw.WriteLine(String.Join(delimiter, Array.ConvertAll(row.ItemArray, (value) => quote(value))));
					rows++;
				}
			}
			log("Done writing CSV file, number of lines: " + rows);
			return rows;
		}

		/// <summary>
		/// Writes every row as an HTML table whose tags carry the given CSS as style attributes.
		/// Returns the rows written.
		/// </summary>
		public static int WriteToHTML(DataTable dt, bool header, string cssTable, string cssTRHeader, string cssTDHeader, string cssTRData, string cssTDData, string path, Encoding encoding, Action<string> log)
		{
			log("Start writing HTML file: " + path);
			Func<string, string, string> tag = (name, css) => "<" + name + " style=\"" + WebUtility.HtmlEncode(css) + "\">";
			int rows = 0;
			string table = GenerateHTML(dt, header, ref rows, dt.Rows.Count, tag("table", cssTable), tag("tr", cssTRHeader), tag("td", cssTDHeader), tag("tr", cssTRData), tag("td", cssTDData));
			File.WriteAllText(path, "<html><head><meta charset=\"" + encoding.WebName + "\"></head><body>" + table + "</body></html>", encoding);
			log("Done writing HTML file, number of lines: " + rows);
			return rows;
		}
	}
}
