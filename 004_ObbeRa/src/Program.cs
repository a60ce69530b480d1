/*
 * Applies a staged update described by a four-line update.ini beside the executable, giving the
 * temp folder, target folder, program to launch and startup mode. It pauses, stops a running
 * "Renbetor_Update" process, and copies the temp folder's files into the target folder. It then
 * starts the program and deletes the ini, unless an exception occurs first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace ObbeRa
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                string iniFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update.ini");

                if (File.Exists(iniFilePath))
                {
                    string[] lines = File.ReadAllLines(iniFilePath);

                    // Any other line count skips the update, but the ini is still deleted below,
                    // so a malformed file is discarded rather than retried.
                    if (lines.Length == 4)
                    {
                        string tempFolder = lines[0];
                        string targetFolder = lines[1];
                        string exeToLaunch = lines[2];
                        string startupMode = lines[3];

                        Thread.Sleep(1000);

                        Process[] processesByName = Process.GetProcessesByName("Renbetor_Update");
                        // Only the first process found is closed and killed; other instances with
                        // that name keep running.
                        if (processesByName.Length > 0)
                        {
                            processesByName[0].CloseMainWindow();
                            try
                            {
                                processesByName[0].Kill();
                            }
                            catch (InvalidOperationException)
                            {
                                //关闭请求后进程已退出，不用再结束
                            }
                        }

                        Thread.Sleep(1000);

                        if (Directory.Exists(tempFolder))
                        {
                            DirectoryInfo tempDirInfo = new DirectoryInfo(tempFolder);
                            // GetFiles returns only top-level files, so subfolders in the temp
                            // folder are not copied.
                            FileInfo[] tempFiles = tempDirInfo.GetFiles();

                            foreach (FileInfo fileInfo in tempFiles)
                            {
                                if (fileInfo.Name == "ObbeRa.exe")
                                {
                                    continue;
                                }

                                string destFile = Path.Combine(targetFolder, fileInfo.Name);
                                // Existing files are overwritten. A missing target folder makes
                                // Copy throw, which skips the launch and leaves the ini in place.
                                File.Copy(fileInfo.FullName, destFile, true);
                            }
                        }

                        // The comparison is case-sensitive, and any value other than exactly
                        // "show" starts the program hidden.
                        if (startupMode == "show")
                        {
                            Process.Start(exeToLaunch);
                        }
                        else
                        {
                            ProcessStartInfo psi = new ProcessStartInfo
                            {
                                FileName = exeToLaunch,
                                WindowStyle = ProcessWindowStyle.Hidden,
                                CreateNoWindow = true
                            };
                            Process.Start(psi);
                        }
                    }

                    File.Delete(iniFilePath);
                }
            }
            catch (Exception ex)
            {
                // The relative path "log" resolves against the current working directory, not the
                // executable's folder used for the ini.
                File.AppendAllText("log", ex.ToString());
            }
        }
    }
}
