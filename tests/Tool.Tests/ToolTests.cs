/*
 * Runs the built PrisaDex_Tool.exe and ObbeRa.exe under mono as real processes and checks what
 * they leave in files, logs and the mono certificate stores. Each test copies a program's build
 * output, found through assembly metadata, into its own temp folder from NewFolder, and Dispose
 * deletes those folders. Run puts the folder named by the "stubs" metadata first on PATH and sets
 * NET_LOG to net.log in the working folder, so programs found there can leave records the tests
 * read. A process still running after 60 seconds is killed and fails the test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Xunit;

namespace Tool.Tests
{
    /// <summary>
    /// 运行构建好的 PrisaDex_Tool.exe 与 ObbeRa.exe（mono），每次都在自己的临时文件夹里
    /// </summary>
    [SupportedOSPlatform("linux")]
    public class ToolTests : IDisposable
    {
        /// <summary>
        /// mono 的 LocalMachine 证书存储位置（Root 存储在其 Trust 文件夹）
        /// </summary>
        private const string MonoMachineStores = "/usr/share/.mono/certs";

        private readonly List<string> folders = new List<string>();

        public void Dispose()
        {
            foreach (string folder in folders)
            {
                Directory.Delete(folder, true);
            }
        }

        private string NewFolder()
        {
            // CreateTempSubdirectory gives a unique folder prefixed "tool-"; recording it in
            // folders is what lets Dispose remove it.
            string folder = Directory.CreateTempSubdirectory("tool-").FullName;
            folders.Add(folder);
            return folder;
        }

        private static string Built(string key)
        {
            // Reads a path the build stored as assembly metadata; First throws if no attribute has
            // that key.
            return typeof(ToolTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == key).Value;
        }

        /// <summary>
        /// 把程序的构建输出复制到新的临时文件夹
        /// </summary>
        private string CopyOf(string program)
        {
            string folder = NewFolder();
            // Copies the files of the built program's folder, flat: subfolders are not copied.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(Built(program))))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            return folder;
        }

        private static void Script(string path, string text)
        {
            File.WriteAllText(path, "#!/bin/sh\n" + text + "\n");
            // Without the execute bit the script could not be started as a program.
            File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        }

        private static int Run(string folder, string file, params string[] args)
        {
            // UseShellExecute must be false to set Environment, and ArgumentList passes each
            // argument as is, so the JSON needs no shell quoting.
            var info = new ProcessStartInfo(file) { WorkingDirectory = folder, UseShellExecute = false };
            foreach (string arg in args)
            {
                info.ArgumentList.Add(arg);
            }
            // The stand-ins come first.
            info.Environment["PATH"] = Built("stubs") + ":" + Environment.GetEnvironmentVariable("PATH");
            info.Environment["NET_LOG"] = Path.Combine(folder, "net.log");
            using (Process process = Process.Start(info))
            {
                if (!process.WaitForExit(60000))
                {
                    // Kill(true) also ends child processes so nothing outlives the test.
                    process.Kill(true);
                    Assert.Fail(file + " did not end");
                }
                return process.ExitCode;
            }
        }

        private static int Tool(string folder, params string[] args)
        {
            // Runs mono with PrisaDex_Tool.exe as its first argument, followed by the test's
            // arguments.
            return Run(folder, "mono", args.Prepend("PrisaDex_Tool.exe").ToArray());
        }

        private static string[] StoreFiles(X509Certificate2 cert)
        {
            // Finds stored copies of the certificate by comparing each file's bytes with its raw
            // data in the My and Trust folders; missing folders are skipped.
            return new[] { "My", "Trust" }.Select(s => Path.Combine(MonoMachineStores, s)).Where(Directory.Exists)
                .SelectMany(Directory.GetFiles).Where(f => File.ReadAllBytes(f).SequenceEqual(cert.RawData)).ToArray();
        }

        [Fact]
        public void CertificateIsStoredAndBoundOnce()
        {
            string folder = CopyOf("PrisaDex_Tool");
            using RSA key = RSA.Create(2048);
            var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using X509Certificate2 cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(30));
            Directory.CreateDirectory(Path.Combine(folder, "Cert"));
            // The pfx is named after certip with dots turned to dashes and protected by the
            // certPwd given in the JSON.
            File.WriteAllBytes(Path.Combine(folder, "Cert", "127-0-0-1.pfx"), cert.Export(X509ContentType.Pfx, "pfx-pwd"));
            string json = "{\"ip\":\"127.0.0.1:8443\",\"IsRunCert\":true,\"certip\":\"127.0.0.1\",\"certPwd\":\"pfx-pwd\"}";
            string netsh = Path.Combine(folder, "netsh.log");
            try
            {
                Assert.Equal(0, Tool(folder, json));
                // Exactly one copy in each of My and Trust; Order sorts the folder names so the
                // file listing order does not matter.
                Assert.Equal(new[] { "My", "Trust" }, StoreFiles(cert).Select(f => Path.GetFileName(Path.GetDirectoryName(f))).Order());
                string[] calls = File.ReadAllLines(netsh);
                // The last recorded netsh call must bind the certificate thumbprint to the ip and
                // port from the JSON.
                Assert.StartsWith("http add sslcert ipport=127.0.0.1:8443 certhash=" + cert.Thumbprint + " appid={", calls.Last());

                // Already in the Root store and not expired: left alone.
                Assert.Equal(0, Tool(folder, json));
                // An unchanged netsh.log shows the second run made no further binding call.
                Assert.Equal(calls, File.ReadAllLines(netsh));
            }
            finally
            {
                // The stores are machine-wide, so the copies are removed even when an assertion
                // fails.
                foreach (string file in StoreFiles(cert))
                {
                    File.Delete(file);
                }
            }
        }

        [Fact]
        public void MySqlIsInitializedOnceWithPasswordKeptOutOfLog()
        {
            string folder = CopyOf("PrisaDex_Tool");
            // A random password means that a match in the log can only come from this run.
            string pwd = "Tmp#" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string bin = Directory.CreateDirectory(Path.Combine(folder, "mysql", "bin")).FullName;
            string data = Directory.CreateDirectory(Path.Combine(folder, "mysql", "data")).FullName;
            // mysqld stand-in, run from mysql/bin: each call is noted in the data folder; initializing tells the temporary password on stderr.
            Script(Path.Combine(bin, "mysqld"), "echo \"$*\" >> ../data/init.log\n[ \"$1\" = --initialize ] || exit 0\n"
                + "echo '2024-01-01T00:00:00.000000Z 6 [Note] [MY-010454] [Server] A temporary password is generated for root@localhost: " + pwd + "' >&2");
            // Folder where the tool leaves pwd.txt, over.txt and the start.txt marker.
            string temp = Path.Combine(folder, "temp");

            Assert.Equal(0, Tool(folder, "{\"IsAddMySql\":true}"));
            // Initialization runs once and before install.
            Assert.Equal(new[] { "--initialize --console", "--install" }, File.ReadAllLines(Path.Combine(data, "init.log")));
            // The password taken from the stderr line is saved to pwd.txt, while the log keeps
            // that line with the password masked as six asterisks.
            Assert.Equal(pwd, File.ReadAllText(Path.Combine(temp, "pwd.txt")));
            string log = File.ReadAllText(Path.Combine(folder, "log.dll"));
            Assert.Contains("A temporary password is generated for root@localhost: ******", log);
            Assert.DoesNotContain(pwd, log);
            // After a completed run over.txt exists, start.txt is gone and net.log shows the start
            // request.
            Assert.True(File.Exists(Path.Combine(temp, "over.txt")));
            Assert.False(File.Exists(Path.Combine(temp, "start.txt")));
            Assert.Contains("start mysql", File.ReadAllLines(Path.Combine(folder, "net.log")));

            // start.txt marks an install as running: nothing is done, and that install's lock is left to it.
            File.Delete(Path.Combine(temp, "pwd.txt"));
            File.Delete(Path.Combine(temp, "over.txt"));
            File.Delete(Path.Combine(data, "init.log"));
            File.WriteAllText(Path.Combine(temp, "start.txt"), "");
            Assert.Equal(0, Tool(folder, "{\"IsAddMySql\":true}"));
            Assert.False(File.Exists(Path.Combine(temp, "pwd.txt")));
            Assert.True(File.Exists(Path.Combine(temp, "start.txt")));
            Assert.False(File.Exists(Path.Combine(temp, "over.txt")));
        }

        [Fact]
        public void BadOrMissingArgumentIsLoggedWithPasswordMasked()
        {
            string folder = CopyOf("PrisaDex_Tool");
            // Cut-off JSON must still exit 0 and log the argument with the certPwd value masked.
            Assert.Equal(0, Tool(folder, "{\"certPwd\":\"s3cret\",\"IsRunCert\":"));
            // No argument at all must log an IndexOutOfRangeException and still exit 0.
            Assert.Equal(0, Tool(folder));
            string log = File.ReadAllText(Path.Combine(folder, "log.dll"));
            Assert.Contains("{\"certPwd\":\"******\",\"IsRunCert\":", log);
            Assert.DoesNotContain("s3cret", log);
            Assert.Contains("IndexOutOfRangeException", log);
        }

        [Fact]
        public void UpdateStopsOldProcessCopiesFilesAndStartsProgram()
        {
            // ObbeRa reads update.ini from its working folder, here with four lines: update
            // source, target, program to start and a fourth value.
            string app = CopyOf("ObbeRa");
            string root = NewFolder();
            string update = Directory.CreateDirectory(Path.Combine(root, "update")).FullName;
            string target = Directory.CreateDirectory(Path.Combine(root, "target")).FullName;
            File.WriteAllText(Path.Combine(update, "a.txt"), "new");
            File.WriteAllText(Path.Combine(update, "ObbeRa.exe"), "new");
            File.WriteAllText(Path.Combine(target, "a.txt"), "old");
            string marker = Path.Combine(root, "started");
            string program = Path.Combine(root, "program.sh");
            Script(program, "touch '" + marker + "'");
            string ini = Path.Combine(app, "update.ini");
            // A copy of sleep named Renbetor_Update gives a running process with that name for the
            // updater to stop.
            File.Copy("/bin/sleep", Path.Combine(root, "Renbetor_Update"));
            // A shell that waits for it reaps it at once, so once it ends on the close request it is gone before the kill.
            using Process old = Process.Start("/bin/sh", new[] { "-c", "\"$0\" 60 & wait", Path.Combine(root, "Renbetor_Update") });
            try
            {
                File.WriteAllLines(ini, new[] { update, target, program, "show" });
                Assert.Equal(0, Run(app, "mono", "ObbeRa.exe"));
                // The old process must end within five seconds of the updater's run.
                Assert.True(old.WaitForExit(5000));
                Assert.Equal("new", File.ReadAllText(Path.Combine(target, "a.txt")));
                // The updater's own exe is not copied into the target.
                Assert.False(File.Exists(Path.Combine(target, "ObbeRa.exe")));
                // The program is started without waiting for it, so the marker is polled for up to
                // five seconds.
                Assert.True(SpinWait.SpinUntil(() => File.Exists(marker), 5000));
                Assert.False(File.Exists(ini));

                // Any other number of lines: the file is only deleted.
                File.WriteAllText(Path.Combine(update, "a.txt"), "newer");
                File.WriteAllLines(ini, new[] { update, target, program });
                Assert.Equal(0, Run(app, "mono", "ObbeRa.exe"));
                // With three lines nothing is copied, so a.txt keeps "new" rather than "newer".
                Assert.Equal("new", File.ReadAllText(Path.Combine(target, "a.txt")));
                Assert.False(File.Exists(ini));
            }
            finally
            {
                // Ends the shell and its child if the updater did not stop them.
                if (!old.HasExited)
                {
                    old.Kill(true);
                }
            }
        }
    }
}
