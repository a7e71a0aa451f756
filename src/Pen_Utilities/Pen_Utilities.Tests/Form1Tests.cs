/*
 * Drives Form1 against a fake mount table: a temp file whose path goes into LIBMOUNT_MTAB, which
 * the System.Management stub reads in place of /proc/self/mounts. Each test appends lines to the
 * shared static Mounts list, rewrites the file, then opens the form and inspects its PenList
 * control. Hot-plug tests poll with WaitFor so the stub's watcher thread and the form's message
 * loop can catch up. Mounts is never cleared, so lines from earlier tests stay in the table for
 * later ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Pen_Utilities.Tests
{
    public class Form1Tests
    {
        /// <summary>
        /// Created empty once per run; every mount line of every test accumulates in this one file.
        /// </summary>
        private static readonly string Mtab = Path.GetTempFileName();
        private static readonly List<string> Mounts = new List<string>();

        static Form1Tests()
        {
            // Runs before any Form1 exists, so every searcher and watcher the form creates reads
            // this file; the setting is process-wide.
            Environment.SetEnvironmentVariable("LIBMOUNT_MTAB", Mtab);
        }

        private static string NewPen()
        {
            // The /media/ prefix is what the stub reports as removable (DriveType 2). The dashless
            // GUID keeps the path free of spaces, which would break the stub's field split.
            return "/media/pen-utilities-test-" + Guid.NewGuid().ToString("N");
        }

        private static void Mount(string mountPoint, string options)
        {
            // Fields are device, mount point, type, options, dump and pass; the stub reads the
            // second and looks for "ro" in the fourth, so Mount(p, "ro") gives options
            // "ro,relatime" and read-only access.
            Mounts.Add("/dev/sdx " + mountPoint + " vfat " + options + ",relatime 0 0");
            WriteMtab();
        }

        private static void WriteMtab()
        {
            // Writing a side file and swapping it in with File.Replace keeps the polling thread
            // from reading a half-written table.
            File.WriteAllLines(Mtab + ".new", Mounts);
            File.Replace(Mtab + ".new", Mtab, null);
        }

        private static CheckedListBox ShowForm()
        {
            var form = new Form1();
            form.Show();
            // Searches nested controls too; indexing [0] throws if no control has that name.
            return (CheckedListBox)form.Controls.Find("PenList", true)[0];
        }

        private static bool WaitFor(Func<bool> condition)
        {
            // Up to 100 tries of 50 ms, about 5 seconds; DoEvents pumps messages so work posted to
            // the UI thread runs meanwhile.
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return condition();
        }

        [Fact]
        public void UnreachableHostnameIsShownAtStart()
        {
            // A host other than this machine makes the stub's Connect throw; the test expects a
            // modal box to appear while ShowForm runs.
            Properties.Settings.Default["Hostname"] = "otherhost";
            bool shown = false;
            // This timer ticks through any nested message loop, such as a modal box's, and closes
            // each modal form it finds so ShowForm can return.
            var timer = new System.Windows.Forms.Timer { Enabled = true };
            timer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    shown = true;
                    box.Close();
                }
            };

            ShowForm();

            timer.Stop();
            // Reload drops the unsaved Hostname change so later tests use the saved value.
            Properties.Settings.Default.Reload();
            Assert.True(shown);
        }

        [Fact]
        public void PenPluggedInIsListedAndLeavesWhenPulledOut()
        {
            CheckedListBox penList = ShowForm();
            // Only pen should be listed: readOnly is mounted "ro", and fixedDisk lies outside
            // /media/, so the stub reports it as a fixed disk.
            string pen = NewPen(), readOnly = NewPen(), fixedDisk = NewPen().Replace("/media/", "/mnt/");
            Mount(readOnly, "ro");
            Mount(fixedDisk, "rw");
            Mount(pen, "rw");

            Assert.True(WaitFor(() => penList.Items.Contains(pen)));
            Assert.False(penList.Items.Contains(readOnly));
            Assert.False(penList.Items.Contains(fixedDisk));

            // The last line in Mounts is pen's, added just above; removing it simulates pulling
            // the pen out.
            Mounts.RemoveAt(Mounts.Count - 1);
            WriteMtab();
            Assert.True(WaitFor(() => !penList.Items.Contains(pen)));
        }

        [Fact]
        public void PensMountedBeforeStartAreListed()
        {
            string pen = NewPen(), readOnly = NewPen(), fixedDisk = NewPen().Replace("/media/", "/mnt/");
            Mount(readOnly, "ro");
            Mount(fixedDisk, "rw");
            Mount(pen, "rw");

            CheckedListBox penList = ShowForm();

            Assert.True(penList.Items.Contains(pen));
            Assert.False(penList.Items.Contains(readOnly));
            Assert.False(penList.Items.Contains(fixedDisk));
        }

        [Fact]
        public void CleanErasesOnlyTheCheckedPen()
        {
            string cleaned = NewPen(), kept = NewPen();
            try
            {
                foreach (string pen in new[] { cleaned, kept })
                {
                    Directory.CreateDirectory(Path.Combine(pen, "folder"));
                    File.WriteAllText(Path.Combine(pen, "file.txt"), "data");
                    File.WriteAllText(Path.Combine(pen, "folder", "file.txt"), "data");
                    Mount(pen, "rw");
                }
                CheckedListBox penList = ShowForm();
                // IndexOf gives -1 if the pen is not listed, and SetItemChecked then throws.
                penList.SetItemChecked(penList.Items.IndexOf(cleaned), true);

                ((Button)penList.FindForm().Controls.Find("button1", true)[0]).PerformClick();

                Assert.Empty(Directory.GetFileSystemEntries(cleaned));
                Assert.False(penList.Items.Contains(cleaned));
                Assert.True(File.Exists(Path.Combine(kept, "file.txt")));
                Assert.True(File.Exists(Path.Combine(kept, "folder", "file.txt")));
                Assert.True(penList.Items.Contains(kept));
            }
            finally
            {
                // Deletes the real directories; their mount lines stay in Mounts and the table.
                foreach (string pen in new[] { cleaned, kept })
                    if (Directory.Exists(pen))
                        Directory.Delete(pen, true);
            }
        }
    }
}
