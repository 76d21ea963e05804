/*
 * Sends an action's results through the local aiosmtpd server and checks what arrives. The checks
 * cover the subject and message with macros expanded, the result table in the body, and the
 * attachment, which size settings can zip or leave off. Conditional sending and the test-mail
 * helpers are covered too. All tests share one mailbox, so each mail is found by a token placed in
 * its subject.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using Actions;
using Xunit;
using Action = Actions.Action;

namespace AutoSQL.Tests
{
    public class MailTests
    {
        /// <summary>
        /// Builds a CSV action that mails its result. The subject starts with the caller's token,
        /// so Mails(token) picks out only this test's mail.
        /// </summary>
        private Action NewMailAction(string subject, int rows)
        {
            string dir = TestEnv.NewDir();
            var action = TestEnv.NewAction(TestEnv.NewDatabase(dir, rows), Path.Combine(dir, "out.csv"));
            action.OutputTypeCSV = true;
            action.EmailEnabled = true;
            action.EmailFrom = "autosql@localhost";
            action.EmailTo = "someone@localhost";
            action.EmailSubject = subject + " {rows} rows on {date}";
            action.EmailMessage = "Result:\n{result}";
            return action;
        }

        [Fact]
        public void ExecuteMailsParsedSubjectMessageAndOutput()
        {
            var action = NewMailAction("mail-result", 2);

            action.Execute(TestEnv.NewList(action));

            string mail = TestEnv.Smtp.Value.Mails("mail-result").Single();
            // {date} expands with the current culture's short date pattern.
            Assert.Contains("Subject: mail-result 2 rows on " + DateTime.Today.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern), mail);
            // The newline in the message becomes <br/>, and {result} becomes an HTML table.
            Assert.Contains("Result:<br/><table", mail);
            Assert.Contains("<td style=\"border: 1px solid black; padding-left: 3px; padding-right: 3px;\">name 2</td>", mail);
            Assert.Contains("filename=out.csv", mail);
            // With no delimiter set on the list, the attached CSV separates fields with a tab. It
            // becomes searchable once Mails decodes the base64 parts.
            Assert.Contains("\"2\"\t\"name 2\"", mail);
        }

        [Fact]
        public void ExecuteZipsFromZipSizeAndLeavesOffFromMaxSize()
        {
            var zipped = NewMailAction("mail-zip", 1);
            // With EmailZIPSize at 0, even a one-row file reaches the limit, so the attachment is
            // sent as out.zip.
            zipped.EmailZIPSize = 0;
            zipped.Execute(TestEnv.NewList(zipped));
            Assert.Contains("filename=out.zip", TestEnv.Smtp.Value.Mails("mail-zip").Single());

            var tooLarge = NewMailAction("mail-max", 1);
            // With EmailMaxSize at 0, the attachment is left off. The mail is still sent, with a
            // warning in its text.
            tooLarge.EmailMaxSize = 0;
            tooLarge.Execute(TestEnv.NewList(tooLarge));
            string mail = TestEnv.Smtp.Value.Mails("mail-max").Single();
            Assert.DoesNotContain("filename=", mail);
            Assert.Contains("Warning: Results not attached because of maximum size settings.", mail);
        }

        [Fact]
        public void ConditionalSendWithTooFewRowsSendsNoMail()
        {
            var action = NewMailAction("mail-conditional", 2);
            action.EmailConditionalSendEnabled = true;
            // The threshold is 2 and the query returns exactly 2 rows, so no mail goes out, while
            // Execute still returns the row count.
            action.EmailSendNumberRows = 2;

            Assert.Equal(2, action.Execute(TestEnv.NewList(action)));
            Assert.Empty(TestEnv.Smtp.Value.Mails("mail-conditional"));
        }

        [Fact]
        public void TestMailAndActionHelpersSend()
        {
            var action = NewMailAction("mail-test", 0);
            // The test mail uses sample data: the subject reports 50 rows and the body holds a
            // sample table, although this database has no rows.
            action.TestSMTPConnection(TestEnv.NewList(action));
            string mail = TestEnv.Smtp.Value.Mails("mail-test").Single();
            Assert.Contains("mail-test 50 rows", mail);
            Assert.Contains(">Value B1</td>", mail);

            // Newlines in the body text are sent as <br/>.
            ActionHelpers.SendMail(new SmtpClient("localhost", TestEnv.Smtp.Value.Port), "a@localhost", "b@localhost", "", "mail-helpers", "line 1\nline 2");
            Assert.Contains("line 1<br/>line 2", TestEnv.Smtp.Value.Mails("mail-helpers").Single());
        }
    }
}
