/*
 * Calls the batch program's Main on a saved action list, then checks its exit code, output files,
 * log file and error mail. One test pairs a failing action with a working one. The other fills the
 * log up to its size limit beforehand to check rotation. The error mail is read from the aiosmtpd
 * server that TestEnv starts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Actions;
using Xunit;
using Action = Actions.Action;

namespace AutoSQL.Tests
{
    public class BatchTests
    {
        private readonly string dir = TestEnv.NewDir();

        [Fact]
        public void RunnerRunsEveryActionLogsAndMailsErrors()
        {
            string dsn = TestEnv.NewDatabase(dir, 2);
            var broken = new Action { Name = "broken", DSN = dsn, Query = "SELECT nothing FROM missing", OutputPath = Path.Combine(dir, "broken.xlsx") };
            var good = new Action { Name = "good", DSN = dsn, Query = "SELECT id FROM t", OutputPath = Path.Combine(dir, "good.csv"), OutputTypeCSV = true };
            var list = TestEnv.NewList(broken, good);
            list.LogPath = Path.Combine(dir, "batch.log");
            list.LogEmailEnabled = true;
            list.LogEmailFrom = "autosql@localhost";
            list.LogEmailTo = "batch-errors@localhost";
            list.Save(Path.Combine(dir, "list.xml"));

            // Main returns nonzero because one action failed. The good action listed after the
            // broken one still runs and writes its file.
            Assert.NotEqual(0, autosql_batch.Program.Main(new[] { Path.Combine(dir, "list.xml") }));

            Assert.True(File.Exists(good.OutputPath));
            string log = File.ReadAllText(list.LogPath);
            Assert.Contains("Error in action broken: ", log);
            Assert.Contains("Finished action: good, number of rows: 2", log);
            // With LogEmailEnabled set, the error text is also mailed to LogEmailTo.
            Assert.Contains("Error in action broken: ", TestEnv.Smtp.Value.Mails("batch-errors@localhost").Single());
        }

        [Fact]
        public void RunnerRotatesLogPastMaxSize()
        {
            var list = TestEnv.NewList(new Action { DSN = TestEnv.NewDatabase(dir, 1), Query = "SELECT id FROM t", OutputPath = Path.Combine(dir, "out.xlsx") });
            list.LogPath = Path.Combine(dir, "batch.log");
            // A 1048576-byte log counts as reaching a LogMaxSize of 1, so it rotates before this
            // run writes.
            list.LogMaxSize = 1;
            list.LogMaxRotate = 2;
            list.Save(Path.Combine(dir, "list.xml"));
            File.WriteAllText(list.LogPath, new string('x', 1048576));
            File.WriteAllText(list.LogPath + ".1", "older");
            File.WriteAllText(list.LogPath + ".2", "oldest");

            Assert.Equal(0, autosql_batch.Program.Main(new[] { Path.Combine(dir, "list.xml") }));

            // Rotation moves the full log to .1 and the old .1 to .2. The old .2 is dropped rather
            // than kept as .3, since LogMaxRotate is 2. A fresh log then holds this run.
            Assert.Equal(1048576, new FileInfo(list.LogPath + ".1").Length);
            Assert.Equal("older", File.ReadAllText(list.LogPath + ".2"));
            Assert.False(File.Exists(list.LogPath + ".3"));
            Assert.Contains("Finished action: Action 1, number of rows: 1", File.ReadAllText(list.LogPath));
        }
    }
}
