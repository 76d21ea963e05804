/*
 * Defines one configurable report job: it runs an ODBC query, copies the rows into a DataTable,
 * writes them to an Excel, CSV or HTML file and can mail the result. Execute drives the whole
 * path, calling CheckConsistency first, then reading the data, writing the chosen output and
 * finally building the mail, whose subject and body pass through ParseMacros. Shared settings such
 * as the SMTP server, query timeout and CSV format come from the ActionList passed in, which also
 * sends the mail. ParsedOutputPath is recomputed on each read, so Execute reads it once and reuses
 * that path for both writing and attaching.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Table;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using CSVTools;
using Ionic.Zip;

namespace Actions
{
	public class Action
	{
		#region constructor / copy constructor

		/// <summary>
		/// Defaults describe an Excel action that overwrites its file, prints a header, zips
		/// attachments from 3 MB and drops attachments from 5 MB; the output setters run in order,
		/// so after CSV false, Excel true and HTML false only Excel stays selected.
		/// </summary>
		public Action()
		{
			Name = "Action 1";
			DSN = "";
			DSNUser = "";
			DSNPassword = "";
			Query = "";
			OutputTypeCSV = false;
			OutputTypeExcel = true;
			OutputTypeHTML = false;
			OutputAppend = false;
			OutputPath = "";
			OutputPrintHeader = true;
			EmailEnabled = false;
			EmailConditionalSendEnabled = false;
			EmailSendNumberRows = 0;
			EmailFrom = "";
			EmailTo = "";
			EmailBcc = "";
			EmailSubject = "";
			EmailMessage = "";
			EmailAttachOutput = true;
			EmailZIP = true;
			EmailZIPSize = 3;
			EmailMaxSize = 5;
			ExcelTemplate = "";
			ExcelCell = "A1";
			ExcelWorksheet = "";
			CSSTable = "border-collapse: collapse; font-family: Helvetica, sans-serif; font-size: 12px;";
			CSSTRHeader = "";
			CSSTDHeader =  "border: 1px solid black; font-weight: bold; padding: 5px;";
			CSSTRData = "";
			CSSTDData = "border: 1px solid black; padding: 5px;";
			AutoAdjustColumnWidth = true;
			MakeDateColumns = true;
			RemoveTime = false;
			DontCreateEmptyFile = false;
		}

		/// <summary>
		/// Copies every setting and appends " (Copy)" to the name; OutputOverwrite is not assigned
		/// directly but follows from the OutputAppend setter.
		/// </summary>
		public Action(Action a)
		{
			Name = a.Name + " (Copy)";
			DSN = a.DSN;
			DSNUser = a.DSNUser;
			DSNPassword = a.DSNPassword;
			Query = a.Query;
			OutputTypeCSV = a.OutputTypeCSV;
			OutputTypeExcel = a.OutputTypeExcel;
			OutputTypeHTML = a.OutputTypeHTML;
			OutputAppend = a.OutputAppend;
			OutputPath = a.OutputPath;
			OutputPrintHeader = a.OutputPrintHeader;
			EmailEnabled = a.EmailEnabled;
			EmailConditionalSendEnabled = a.EmailConditionalSendEnabled;
			EmailSendNumberRows = a.EmailSendNumberRows;
			EmailFrom = a.EmailFrom;
			EmailTo = a.EmailTo;
			EmailBcc = a.EmailBcc;
			EmailSubject = a.EmailSubject;
			EmailMessage = a.EmailMessage;
			EmailAttachOutput = a.EmailAttachOutput;
			EmailZIP = a.EmailZIP;
			EmailZIPSize = a.EmailZIPSize;
			EmailMaxSize = a.EmailMaxSize;
			ExcelTemplate = a.ExcelTemplate;
			ExcelCell = a.ExcelCell;
			ExcelWorksheet = a.ExcelWorksheet;
			CSSTable = a.CSSTable;
			CSSTRHeader = a.CSSTRHeader;
			CSSTDHeader = a.CSSTDHeader;
			CSSTRData = a.CSSTRData;
			CSSTDData = a.CSSTDData;
			AutoAdjustColumnWidth = a.AutoAdjustColumnWidth;
			MakeDateColumns = a.MakeDateColumns;
			RemoveTime = a.RemoveTime;
			DontCreateEmptyFile = a.DontCreateEmptyFile;
		}

		#endregion

		public string Name { get; set; }

		public string DSN { get; set; }
		public string DSNUser { get; set; }
		public string DSNPassword { get; set; }

		public string Query { get; set; }

		/// <summary>
		/// Flags read by Execute: column width and date formatting for Excel, date-only text for
		/// DateTime columns, and skipping output when no rows return.
		/// </summary>
		public bool AutoAdjustColumnWidth { get; set; }
		public bool MakeDateColumns { get; set; }
		public bool RemoveTime { get; set; }
		public bool DontCreateEmptyFile { get; set; }

		#region output
		bool outputTypeCSV;
		/// <summary>
		/// Setting any of the three output types to true clears the other two, while setting one to
		/// false leaves the rest untouched, so zero or one type is selected at a time.
		/// </summary>
		public bool OutputTypeCSV
		{
			get
			{
				return outputTypeCSV;
			}
			set
			{
				outputTypeCSV = value;
				if (value)
				{
					outputTypeExcel = false;
					outputTypeHTML = false;
				}
			}
		}

		bool outputTypeExcel;
		public bool OutputTypeExcel
		{
			get
			{
				return outputTypeExcel;
			}
			set
			{
				outputTypeExcel = value;
				if (value)
				{
					outputTypeCSV = false;
					outputTypeHTML = false;
				}
			}
		}

		bool outputTypeHTML;
		public bool OutputTypeHTML
		{
			get
			{
				return outputTypeHTML;
			}
			set
			{
				outputTypeHTML = value;
				if (value)
				{
					outputTypeExcel = false;
					outputTypeCSV = false;
				}
			}
		}

		bool outputAppend;
		/// <summary>
		/// OutputAppend and OutputOverwrite are kept as opposites: each setter writes its own field
		/// and the negation into the other.
		/// </summary>
		public bool OutputAppend
		{
			get
			{
				return outputAppend;
			}
			set
			{
				outputAppend = value;
				outputOverwrite = !value;
			}
		}

		bool outputOverwrite;
		public bool OutputOverwrite
		{
			get
			{
				return outputOverwrite;
			}
			set
			{
				outputOverwrite = value;
				outputAppend = !value;
			}
		}

		public string OutputPath { get; set; }
		/// <summary>
		/// Replaces each {macro} in str whose name is in allowed_macros and leaves the others as
		/// literal text; a null list allows all seven. rows fills {rows}, date_format and
		/// time_format shape {date} and {time}, and dt feeds {result}. Each match is substituted
		/// with string.Replace, so identical macros are all replaced at the first match and later
		/// matches find nothing left.
		/// </summary>
		public string ParseMacros(string str, int rows, string date_format, string time_format, List<string> allowed_macros = null, DataTable dt = null)
		{
			string output = str;

			if ( allowed_macros == null )
			{
				allowed_macros = new List<string> { "date", "time", "query", "action", "rows", "output path", "result" };
			}

			// Group 2 holds the sign or colon and group 3 the number. Matching ignores case, and
			// the switch below compares the name in lowercase, so "{Date}" works as "{date}".
			Regex r = new Regex(@"\{(date|time|query|action|rows|output path|result)(\-|\+|\:)*(\d+)*\}", RegexOptions.IgnoreCase);
			MatchCollection mc = r.Matches(str);

			if (mc.Count > 0)
			{
				foreach (Match m in mc)
				{
					switch (m.Groups[1].ToString().ToLowerInvariant())
					{
						case "result":
							if (allowed_macros.Contains("result"))
							{
								// {result} defaults to 10 and {result:5} passes 5 to
								// CSVHelper.GenerateHTML; a number too large for Int16, such as
								// 99999, throws inside the try and leaves 10.
								int n = 10;
								if (m.Groups[2].ToString() == ":")
								{
									try { n = Convert.ToInt16(m.Groups[3].ToString()); } catch { }
								}

								int rowsShown = 0;
								// rowsShown only satisfies the helper's ref parameter and is not
								// read afterwards.
								string html = CSVHelper.GenerateHTML(dt, true, ref rowsShown, n, "<table style=\"border-collapse: collapse;\">", "<tr style=\"font-weight: bold;\">", "<td style=\"border: 1px solid black; padding-left: 3px; padding-right: 3px;\">", "<tr>", "<td style=\"border: 1px solid black; padding-left: 3px; padding-right: 3px;\">");
								output = output.Replace(m.Groups[0].ToString(), html);
							}
							break;

						case "query":
							if ( allowed_macros.Contains("query") )
							{
								output = output.Replace(m.Groups[0].ToString(), Query);
							}
							break;

						case "action":
							if (allowed_macros.Contains("action"))
							{
								output = output.Replace(m.Groups[0].ToString(), Name);
							}
							break;

						case "output path":
							if (allowed_macros.Contains("output path"))
							{
								output = output.Replace(m.Groups[0].ToString(), ParsedOutputPath);
							}
							break;

						case "rows":
							if (allowed_macros.Contains("rows"))
							{
								output = output.Replace(m.Groups[0].ToString(), rows.ToString());
							}
							break;

						case "time":
							if (allowed_macros.Contains("time"))
							{
								output = output.Replace(m.Groups[0].ToString(), DateTime.Now.ToString(time_format));
							}
							break;

						case "date":
							if (allowed_macros.Contains("date"))
							{
								DateTime dtDate = DateTime.Today;
								// Any sign shifts today by whole days and a colon counts as plus:
								// {date-1} becomes yesterday and {date+7} a week ahead; with a
								// sign but no digits, as in {date+}, conversion fails, off stays 0
								// and today is used.
								if (m.Groups[2].ToString() != "")
								{
									double off = 0;
									try { off = Convert.ToDouble(m.Groups[3].ToString()); } catch { }
									if (m.Groups[2].ToString() == "-")
									{
										off = off * -1;
									}
									dtDate = dtDate.AddDays(off);
								}
								output = output.Replace(m.Groups[0].ToString(), dtDate.ToString(date_format));
							}
							break;
					}
				}
			}

			return output;
		}
		public string ParsedOutputPath
		{
			get
			{
				// Only {date} and {time} are expanded, in yyyyMMdd and HHmmss form, so
				// report_{date}.xlsx gets an eight-digit date; the value is computed again on
				// every read.
				return ParseMacros(OutputPath, 0, "yyyyMMdd", "HHmmss", new List<string> { "time", "date" });
			}
		}
		public bool OutputPrintHeader { get; set; }
		#endregion

		#region email
		public bool EmailEnabled { get; set; }
		public bool EmailConditionalSendEnabled { get; set; }
		/// <summary>
		/// Row threshold, used only when EmailConditionalSendEnabled is set.
		/// </summary>
		public int EmailSendNumberRows { get; set; }
		public string EmailFrom { get; set; }
		public string EmailTo { get; set; }
		public string EmailBcc { get; set; }
		public string EmailSubject { get; set; }
		public string EmailMessage { get; set; }
		public bool EmailAttachOutput { get; set; }
		public bool EmailZIP { get; set; }
		/// <summary>
		/// EmailZIPSize and EmailMaxSize are in whole megabytes.
		/// </summary>
		public int EmailZIPSize { get; set; }
		public int EmailMaxSize { get; set; }
		#endregion

		#region Excel
		/// <summary>
		/// Template workbook, target sheet name and start cell for Excel output; Execute treats
		/// empty values as "no template", "default sheet" and A1.
		/// </summary>
		public string ExcelTemplate { get; set; }
		public string ExcelWorksheet { get; set; }
		public string ExcelCell { get; set; }
		#endregion

		#region HTML
		/// <summary>
		/// Inline CSS passed to CSVHelper.WriteToHTML for the table, the header row and cells, and
		/// the data rows and cells.
		/// </summary>
		public string CSSTable { get; set; }
		public string CSSTRHeader { get; set; }
		public string CSSTDHeader { get; set; }
		public string CSSTRData { get; set; }
		public string CSSTDData { get; set; }
		#endregion

		#region Method to send test email
		/// <summary >
		/// Sends a mail to test SMTP connection
		/// </ summary >
		public void TestSMTPConnection(ActionList parentactionlist)
		{
			//create dummy result
			DataTable dt = new DataTable();
			// A one-row dummy table gives the {result} macro something to render, and {rows} shows
			// 50 in the test mail.
			dt.Columns.Add("Column A");
			dt.Columns.Add("Column B");
			DataRow dr = dt.NewRow();
			dr["Column A"] = "Value A1";
			dr["Column B"] = "Value B1";
			dt.Rows.Add(dr);

			// The subject list leaves out result, so a {result} in the subject stays as literal
			// text.
			string s = ParseMacros(EmailSubject, 50, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, "HH:mm:ss", new List<string> { "date", "time", "query", "action", "rows", "output path" }, null);
			string m = ParseMacros(EmailMessage, 50, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, "HH:mm:ss", new List<string> { "date", "time", "query", "action", "rows", "output path", "result" }, dt);

			try
			{
				parentactionlist.SendMail(EmailFrom, EmailTo, EmailBcc, s, m, null);
			}
			catch
			{
				throw;
			}
		}
		#endregion

		#region method to do nothing
		/// <summary >
		/// Default log target that discards the text
		/// </ summary >
		public void DoNothing(string text)
		{
		}
		#endregion

		#region method to get ODBC connection string
		public string GetODBCConnectionString()
		{
			OdbcConnectionStringBuilder csb;

			try
			{
				// DSN is parsed as an ODBC connection string; a malformed one is turned into a
				// general Exception with a readable message.
				csb = new OdbcConnectionStringBuilder(DSN);
			}
			catch
			{
				throw new Exception("ODBC connection string not formatted correctly.");
			}

			// Credentials are added only when non-empty, so blank fields leave the parsed
			// connection string as it is.
			if( (DSNUser != null) && (DSNUser.Length > 0) )
			{
				csb.Add("uid", DSNUser);
			}

			if ((DSNPassword != null) && (DSNPassword.Length > 0))
			{
				csb.Add("pwd", DSNPassword);
			}

			return csb.ConnectionString;
		}
		#endregion

		/// <summary>
		/// Checks run in order and the first failure throws; a property that is null rather than
		/// empty passes its check. The two SMTP checks read the parent list, so they depend on its
		/// settings.
		/// </summary>
		public void CheckConsistency(ActionList parentActionList)
		{
			if ( (DSN != null) && (DSN.Length == 0) )
			{
				throw new Exception("No connection definied. Please specify one in 'Connection' tab.");
			}

			if ( (Query != null) && (Query.Length == 0) )
			{
				throw new Exception("No query definied. Please specify one in 'Query' tab.");
			}

			if ( (OutputPath != null) && (OutputPath.Length == 0) )
			{
				throw new Exception("No output path definied. Please specify one in 'Output' tab.");
			}

			if ( (EmailEnabled) && (parentActionList.SMTPServer != null) && (parentActionList.SMTPServer.Length == 0) )
			{
				throw new Exception("You want to send the results by mail, but haven't specified a SMTP server. Please specify one in 'General settings'.");
			}

			if ((parentActionList.LogEmailEnabled) && (parentActionList.SMTPServer != null) && (parentActionList.SMTPServer.Length == 0))
			{
				throw new Exception("You want to receive a mail when errors occur, but haven't specified a SMTP server. Please specify one in 'General settings'.");
			}
		}

		/// <summary>
		/// Returns the row count, taken from the query read or, for CSV and HTML, from the value
		/// the CSVHelper writer returns. Exceptions from the checks, the database, file writing and
		/// mailing reach the caller; WriteToLog defaults to DoNothing so logging calls need no null
		/// checks.
		/// </summary>
		public int Execute(ActionList parentActionList, Action<string> WriteToLog = null)
		{
			if ( WriteToLog == null )
			{
				WriteToLog = (text) => DoNothing(text);
			}

			try
			{
				CheckConsistency(parentActionList);
			}
			catch (Exception e)
			{
				throw e;
			}

			#region get data from database
			//prepare query object
			OdbcConnection cn = new OdbcConnection(GetODBCConnectionString());
			OdbcCommand cmd = new OdbcCommand();
			cmd.CommandText = Query;
			// QueryTimeOut comes from the parent list and is shared by all its actions.
			cmd.CommandTimeout = parentActionList.QueryTimeOut;
			cmd.CommandType = System.Data.CommandType.Text;
			cmd.Connection = cn;
			//open database connection
			try
			{
				cn.Open();
			}
			catch
			{
				throw;
			}
			WriteToLog("Connection opened successfully");
			//execute query on database
			OdbcDataReader rdr;
			try
			{
				// If the query fails the connection is closed here, because the finally below only
				// guards the reading that follows.
				rdr = cmd.ExecuteReader();
			}
			catch
			{
				cn.Close();
				cn.Dispose();
				throw;
			}
			#endregion

			//start writing output file
			string FullOutputFilePath = ParsedOutputPath;

			int rows_count = 0;

			DataTable SourceDataTable = new DataTable();

			try
			{
				//start to build dynamic result columns
				WriteToLog("Start building result table.");
				for (int fCount = 0; fCount < rdr.FieldCount; fCount++)
				{

					string columnName = rdr.GetName(fCount);
					// Duplicate column names get a numeric suffix, counting from 1 for each
					// column: three columns named ID become ID, ID_1 and ID_2.
					string uniqueColumnName = rdr.GetName(fCount);
					int i = 1;
					while (SourceDataTable.Columns.Contains(uniqueColumnName))
					{
						uniqueColumnName = columnName + "_" + i++;
					}
					DataColumn myDataColumn = new DataColumn(uniqueColumnName);
					myDataColumn.DataType = rdr.GetFieldType(fCount);
					// With RemoveTime, DateTime columns are declared as strings so they can hold
					// the short date text written below.
					if ((RemoveTime) && (myDataColumn.DataType == Type.GetType("System.DateTime")))
					{
						myDataColumn.DataType = Type.GetType("System.String");
					}
					SourceDataTable.Columns.Add(myDataColumn);
				}

				//add result rows to  dynamic result
				while (rdr.Read())
				{
					DataRow newRow = SourceDataTable.NewRow();
					for (int fCount = 0; fCount < rdr.FieldCount; fCount++)
					{
						// Values are stored by position, which matches the column order built
						// above; a null database value has empty ToString text and stays an empty
						// string.
						if ((RemoveTime) && (rdr.GetFieldType(fCount) == Type.GetType("System.DateTime")))
						{
							newRow[fCount] = "";
							if (rdr[fCount].ToString() != "")
							{
								DateTime dt = DateTime.Parse(rdr[fCount].ToString());
								newRow[fCount] = dt.ToShortDateString();
							}
						}
						else
						{
							newRow[fCount] = rdr[fCount];
						}
					}
					SourceDataTable.Rows.Add(newRow);
					rows_count++;
				}
			}
			finally
			{
				// All database objects are released whether or not reading succeeded; the table
				// already holds every row read.
				cmd.Dispose();
				cn.Close();
				cn.Dispose();
				rdr.Close();
				rdr.Dispose();
			}

			// With zero rows and no appending, nothing is written, and an existing file at the
			// path is deleted so it does not show older results.
			if( (DontCreateEmptyFile) && (rows_count == 0) && (!OutputAppend) )
			{
				WriteToLog("DontCreateEmptyFile is enabled and we have zero results.");
				FileInfo fi = new FileInfo(FullOutputFilePath);
				if( (fi.Exists) && (OutputOverwrite) )
				{
					WriteToLog("File already exists, delete it.");
					fi.Delete();
				}
			}
			else
			{
				#region writing Excel output file
				if (OutputTypeExcel)
				{
					WriteToLog("Start creating Excel file: " + FullOutputFilePath);
					//create ExcelPackage class for target
					ExcelPackage ep;
					FileInfo fi = new FileInfo(FullOutputFilePath);
					// Deleting first makes the package start empty or from the template instead of
					// opening the old workbook.
					if (fi.Exists && OutputOverwrite)
					{
						WriteToLog("File already exists, deleted it.");
						fi.Delete();
					}
					try
					{
						// A template is used only for a new file; when appending to an existing
						// workbook, that workbook is opened instead so its data is kept.
						if ((ExcelTemplate != "") && ((!OutputAppend) || (!fi.Exists)))
						{
							WriteToLog("Using Excel template file: " + ExcelTemplate);
							FileInfo fit = new FileInfo(ExcelTemplate);
							if( ! fit.Exists)
							{
								WriteToLog("Error: Template file does not exist: " + ExcelTemplate);
								throw new IOException("Template file " + ExcelTemplate + " not found.");
							}
							ep = new ExcelPackage(fi, fit);
						}
						else
						{
							ep = new ExcelPackage(fi);
						}
					}
					catch
					{
						throw;
					}
					using (ep)
					{
						ExcelWorksheet ws = null;
						if (ExcelWorksheet != "")
						{
							bool WorksheetFound = false;
							// Names are compared case-insensitively and the loop does not stop, so
							// the last matching sheet wins; a missing name is created.
							foreach (ExcelWorksheet ws2 in ep.Workbook.Worksheets)
							{
								if (ws2.Name.ToUpper() == ExcelWorksheet.ToUpper())
								{
									ws = ws2;
									WorksheetFound = true;
								}
							}
							if (!WorksheetFound)
							{
								ws = ep.Workbook.Worksheets.Add(ExcelWorksheet);
							}
						}
						else
						{
							// Without a sheet name, the first sheet is used, or a sheet named
							// after the action when the workbook has none.
							if( ep.Workbook.Worksheets.Count > 0)
							{
								ws = ep.Workbook.Worksheets.First();
							}
							else
							{
								ws = ep.Workbook.Worksheets.Add(Name);
							}
						}
					
						string Cell = "A1";
						if (ExcelCell != "")
						{
							Cell = ExcelCell;
						}
						ExcelRangeBase ran = ws.Cells[Cell];

						if (OutputAppend)
						{
							// Appending walks down from the start cell to the first empty cell in
							// that column: with data in A1 to A11 the load starts at A12.
							while (ran.Value != null)
							{
								ran = ran.Offset(1, 0);
							}
						}

						bool includeHeader = OutputPrintHeader;
						// A header is written only when the start cell was empty, so appended
						// blocks do not repeat the header.
						if (Cell != ran.Address.ToString())
						{
							includeHeader = false;
						}
						ran.LoadFromDataTable(SourceDataTable, includeHeader);

						if ((MakeDateColumns) || (AutoAdjustColumnWidth))
						{
							for (int i = 0; i < SourceDataTable.Columns.Count; i++)
							{
								if ((SourceDataTable.Columns[i].DataType == typeof(DateTime)) && (MakeDateColumns))
								{
									// Column numbers are found by offsetting from the load
									// position: starting at C5, the third table column (i = 2) is
									// sheet column E.
									ws.Column(ran.Offset(0, i).Start.Column).Style.Numberformat.Format = "mm-dd-yy";
								}

								if (AutoAdjustColumnWidth)
								{
									ws.Column(ran.Offset(0, i).Start.Column).AutoFit();
								}
							}
						}
						ep.Save();
					}
					WriteToLog("Done writing to Excel file, number of lines: " + rows_count);
				}
				#endregion

				if (OutputTypeCSV)
				{
					#region writing CSV output file

					// Charset, delimiter, newline and qualifier are matched against the exact
					// display strings stored in the parent list; anything unrecognised falls back
					// to ASCII, tab, CRLF and no qualifier.
					Encoding encoding = Encoding.ASCII;
					if (parentActionList.CSVCharset == "UTF-8")
					{
						encoding = Encoding.UTF8;
					}
					if (parentActionList.CSVCharset == "Unicode")
					{
						encoding = Encoding.Unicode;
					}
					string CSVdelimiter = "\t";
					if (parentActionList.CSVDelimiter == "; (Semi colon)")
					{
						CSVdelimiter = ";";
					}
					if (parentActionList.CSVDelimiter == ", (Comma)")
					{
						CSVdelimiter = ",";
					}
					if (parentActionList.CSVDelimiter == "| (Pipe)")
					{
						CSVdelimiter = "|";
					}
					string CSVnewline = "\r\n";
					if (parentActionList.CSVNewline == "Lf (\\n)")
					{
						CSVnewline = "\n";
					}
					string CSVtextQualifier = "";
					if (parentActionList.CSVTextQualifier == "\"")
					{
						CSVtextQualifier = "\"";
					}
					if (parentActionList.CSVTextQualifier == "'")
					{
						CSVtextQualifier = "'";
					}
					// rows_count is replaced by the count the writer returns.
					rows_count = CSVHelper.WriteToCSV(SourceDataTable, OutputPrintHeader, FullOutputFilePath, CSVtextQualifier, CSVdelimiter, CSVnewline, encoding, OutputAppend, WriteToLog);
					#endregion
				}

				if (OutputTypeHTML)
				{
					#region writing HTML output file

					// The HTML file reuses the CSV charset setting.
					Encoding encoding = Encoding.ASCII;
					if (parentActionList.CSVCharset == "UTF-8")
					{
						encoding = Encoding.UTF8;
					}
					if (parentActionList.CSVCharset == "Unicode")
					{
						encoding = Encoding.Unicode;
					}
					rows_count = CSVHelper.WriteToHTML(SourceDataTable, OutputPrintHeader, CSSTable, CSSTRHeader, CSSTDHeader, CSSTRData, CSSTDData, FullOutputFilePath, encoding, WriteToLog);

					#endregion
				}

			}

			#region Send email
			if (EmailEnabled)
			{
				// Conditional sending needs strictly more rows than the threshold: with
				// EmailSendNumberRows 0, a mail goes out only if at least one row came back.
				if ( ! EmailConditionalSendEnabled || (rows_count > EmailSendNumberRows) )
				{
					WriteToLog("Prepare email");
					string EmailSubjectParsed = ParseMacros(EmailSubject, rows_count, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, "HH:mm:ss", new List<string>{ "date", "time", "query", "action", "rows", "output path" });
					// Passing null allows every macro in the body, including {result} built from
					// the full result table.
					string EmailMessageParsed = ParseMacros(EmailMessage, rows_count, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, "HH:mm:ss", null, SourceDataTable);


					string attachment = null;
					if (EmailAttachOutput)
					{
						// No file is attached when DontCreateEmptyFile is set and there were no
						// rows, since without appending that case writes no file.
						if (!DontCreateEmptyFile || (rows_count > 0))
						{
							attachment = FullOutputFilePath;

							if (EmailZIP)
							{
								try
								{
									FileStream f = new FileStream(FullOutputFilePath, FileMode.Open, FileAccess.Read);
									try
									{
										// Sizes are whole megabytes by integer division: a 2.9 MB
										// file counts as 2 and is not zipped under the default
										// threshold of 3.
										if ((f.Length / 1048576) >= EmailZIPSize)
										{
											WriteToLog("Zipping output file (size of original file: " + (f.Length / 1048576).ToString() + " MB)");

											using (ZipFile zip = new ZipFile())
											{
												zip.AddFile(FullOutputFilePath);
												// The archive is written beside the output with a
												// .zip extension and becomes the attachment in place
												// of the original.
												zip.Save(Path.ChangeExtension(FullOutputFilePath, ".zip"));
											}

											attachment = Path.ChangeExtension(FullOutputFilePath, ".zip");
										}
									}
									finally
									{
										f.Close(); f.Dispose();
									}
								}
								catch
								{
									throw;
								}
							}

							try
							{
								FileStream f = new FileStream(attachment, FileMode.Open, FileAccess.Read);

								// The size cap applies to whichever file will be attached, zipped
								// or not; at or above EmailMaxSize MB the attachment is dropped
								// and a warning is put in front of the message.
								if ((f.Length / 1048576) >= EmailMaxSize)
								{
									attachment = null;
									EmailMessageParsed = "Warning: Results not attached because of maximum size settings.\r\n\r\n" + EmailMessageParsed;
								}
								f.Close(); f.Dispose();
							}
							catch
							{
								throw;
							}
						}
					}

				try
					{
						// attachment is null here when nothing is to be attached.
						parentActionList.SendMail(EmailFrom, EmailTo, EmailBcc, EmailSubjectParsed, EmailMessageParsed, attachment);
					}
					catch
					{
						throw;
					}

					WriteToLog("Successfully sent email");
				}
			}
			#endregion

			return rows_count;
		}
	}
}
