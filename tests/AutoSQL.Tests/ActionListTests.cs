/*
 * Checks that an ActionList comes back unchanged after Save and Load. The list is serialized to
 * text before saving, and the loaded list must serialize to the same text, while neither password
 * may appear in the saved file. A second test checks that Load moves uid and pwd out of the
 * connection string into the user and password fields.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Actions;
using Xunit;
using Action = Actions.Action;

namespace AutoSQL.Tests
{
    public class ActionListTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own new folder and
        /// file path.
        /// </summary>
        private readonly string file = Path.Combine(TestEnv.NewDir(), "list.xml");

        /// <summary>
        /// Comparing whole serialized documents covers every setting at once, without an assertion
        /// for each property.
        /// </summary>
        private static string Xml(ActionList list)
        {
            var sw = new StringWriter();
            new XmlSerializer(typeof(ActionList)).Serialize(sw, list);
            return sw.ToString();
        }

        [Fact]
        public void SaveThenLoadGivesEverySettingBackWithPasswordsHiddenInFile()
        {
            var action = new Action { Name = "a", DSN = "Driver=SQLite3", DSNUser = "dbuser", DSNPassword = "db-secret", Query = "SELECT 1", OutputTypeHTML = true, OutputAppend = true, EmailEnabled = true, EmailSubject = "s", ExcelCell = "C3", RemoveTime = true };
            var list = new ActionList { Actions = new List<Action> { action, new Action(action) }, SMTPServer = "mail", SMTPPassword = "smtp-secret", CSVDelimiter = "| (Pipe)", LogPath = "/tmp/x.log", LogEmailEnabled = true, QueryTimeOut = 42 };
            // This is taken before Save, so the later comparison also shows that Save leaves the
            // in-memory list as it was.
            string expected = Xml(list);

            list.Save(file);

            string text = File.ReadAllText(file);
            Assert.DoesNotContain("db-secret", text);
            Assert.DoesNotContain("smtp-secret", text);
            Assert.Equal("db-secret", list.Actions[0].DSNPassword);
            var loaded = ActionList.Load(file);
            Assert.Equal(expected, Xml(loaded));
            // The copy made with new Action(action) is named "a (Copy)", and that name comes back
            // from the file.
            Assert.Equal("a (Copy)", loaded.Actions[1].Name);

            // Saving into a folder that does not exist throws. The next two asserts check that the
            // passwords in memory are still plain after the failed write.
            Assert.Throws<DirectoryNotFoundException>(() => list.Save(Path.Combine(file + ".missing", "list.xml")));
            Assert.Equal("smtp-secret", list.SMTPPassword);
            Assert.Equal("db-secret", list.Actions[0].DSNPassword);
        }

        [Fact]
        public void LoadMovesUidAndPwdOutOfConnectionStringWhenFieldsAreEmpty()
        {
            // DSNUser and DSNPassword are left empty, which is the case where Load moves the uid
            // and pwd pairs out of DSN.
            new ActionList { Actions = new List<Action> { new Action { DSN = "Driver=SQLite3;uid=me;pwd=pw" } } }.Save(file);

            var action = ActionList.Load(file).Actions.Single();

            Assert.Equal("me", action.DSNUser);
            Assert.Equal("pw", action.DSNPassword);
            Assert.DoesNotContain("uid", action.DSN);
            Assert.DoesNotContain("pwd", action.DSN);
        }
    }
}
