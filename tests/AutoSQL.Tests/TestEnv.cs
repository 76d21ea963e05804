/*
 * Helpers shared by all tests. They make new temp folders, a SQLite table reached through ODBC,
 * ready-made actions and lists, and reflection access to private form members. They also start one
 * aiosmtpd process for the whole run. Lists from NewList point at that server, so the first list
 * made starts it. The assembly attribute runs tests one after another, so no two tests use the one
 * server and mailbox at once.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Actions;
using Xunit;
using Action = Actions.Action;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoSQL.Tests
{
    /// <summary>
    /// A temporary folder with a SQLite database (through unixODBC's SQLite3 driver), and the
    /// SMTP stand-in (Debian's aiosmtpd), started once for all tests.
    /// </summary>
    public static class TestEnv
    {
        public static string NewDir()
        {
            // A GUID in "N" form gives a unique name without dashes, so folders never collide
            // across tests or runs.
            string dir = Path.Combine(Path.GetTempPath(), "autosql-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A table t(id, name, created, amount) with the given number of rows.
        /// </summary>
        public static string NewDatabase(string dir, int rows)
        {
            string dsn = "Driver=SQLite3;Database=" + Path.Combine(dir, "test.db");
            using (var cn = new OdbcConnection(dsn))
            {
                cn.Open();
                // There is no IF NOT EXISTS, so each folder can take only one call to this method.
                new OdbcCommand("CREATE TABLE t (id integer, name varchar(20), created timestamp, amount double)", cn).ExecuteNonQuery();
                for (int i = 1; i <= rows; i++)
                {
                    var cmd = new OdbcCommand("INSERT INTO t VALUES (?, ?, ?, ?)", cn);
                    cmd.Parameters.AddWithValue("id", i);
                    cmd.Parameters.AddWithValue("name", "name " + i);
                    // The day is the digit i appended to a fixed prefix, at 13:45. This gives a
                    // valid timestamp only for up to 9 rows.
                    cmd.Parameters.AddWithValue("created", "2024-01-0" + i + " 13:45:00");
                    // amount is i + 0.5, e.g. 2.5 for row 2.
                    cmd.Parameters.AddWithValue("amount", i + 0.5);
                    cmd.ExecuteNonQuery();
                }
            }
            return dsn;
        }

        public static Action NewAction(string dsn, string outputPath)
        {
            // ORDER BY id fixes the row order for tests that check cells by position.
            return new Action { DSN = dsn, Query = "SELECT id, name, created, amount FROM t ORDER BY id", OutputPath = outputPath };
        }

        public static ActionList NewList(params Action[] actions)
        {
            // Reading Smtp.Value here starts the server on the first call.
            return new ActionList { Actions = actions.ToList(), SMTPServer = "localhost", SMTPServerPort = Smtp.Value.Port };
        }

        /// <summary>
        /// Calls a form's private method, such as a click handler.
        /// </summary>
        public static object Call(object form, string method, params object[] args)
        {
            // GetMethod returns null for a wrong name, so a misspelt method fails here with a
            // NullReferenceException.
            return form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        public static T Field<T>(object form, string field)
        {
            return (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Lazy creates the server once, on first use, and shares it across all tests.
        /// </summary>
        public static readonly Lazy<SmtpStandIn> Smtp = new Lazy<SmtpStandIn>(() => new SmtpStandIn());

        public class SmtpStandIn
        {
            public readonly int Port;
            // Holds the shell's input open while the tests run.
            private readonly Process server;
            /// <summary>
            /// aiosmtpd's Mailbox handler stores each received mail as a file in a maildir under
            /// this folder.
            /// </summary>
            private readonly string maildir = Path.Combine(NewDir(), "maildir");

            public SmtpStandIn()
            {
                // Binding port 0 lets the OS choose a free port. The listener then stops so the
                // server can bind that port.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                // The server stops when the test process ends and so closes the shell's input.
                string command = "/usr/bin/python3 -m aiosmtpd -n -l localhost:" + Port + " -c aiosmtpd.handlers.Mailbox " + maildir;
                // The shell runs the server in the background, then blocks reading its redirected
                // standard input. When read returns, kill $! stops that background process.
                server = Process.Start(new ProcessStartInfo("/bin/sh", "-c \"" + command + " & read line; kill $!\"") { UseShellExecute = false, RedirectStandardInput = true });
                // Polls up to 100 times, 100 ms apart (about 10 seconds), until a TCP connection
                // succeeds.
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        new TcpClient("localhost", Port).Close();
                        return;
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(100);
                    }
                }
                throw new Exception("The SMTP stand-in did not start.");
            }

            /// <summary>
            /// The mails received whose text holds the token, each followed by its decoded
            /// base64 parts.
            /// </summary>
            public List<string> Mails(string token)
            {
                // The new subfolder may not exist before the first mail arrives, so a missing
                // folder gives an empty list.
                string dir = Path.Combine(maildir, "new");
                return (Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0]).Select(File.ReadAllText).Where(m => m.Contains(token))
                    .Select(m => m + String.Concat(Regex.Matches(m, @"\n\r?\n([A-Za-z0-9+/=\r\n]+?)(?=\r?\n(?:\r?\n|--)|\s*$)").Cast<Match>()
                        .Select(b => Encoding.UTF8.GetString(Convert.FromBase64String(b.Groups[1].Value))))).ToList();
            }
        }
    }
}
