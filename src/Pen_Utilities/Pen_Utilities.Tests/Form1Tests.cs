using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Pen_Utilities.Tests
{
    public class Form1Tests
    {
        private static readonly string Mtab = Path.GetTempFileName();
        private static readonly List<string> Mounts = new List<string>();

        static Form1Tests()
        {
            Environment.SetEnvironmentVariable("LIBMOUNT_MTAB", Mtab);
        }

        private static string NewPen()
        {
            return "/media/pen-utilities-test-" + Guid.NewGuid().ToString("N");
        }

        private static void WriteMtab()
        {
            File.WriteAllLines(Mtab + ".new", Mounts);
            File.Replace(Mtab + ".new", Mtab, null);
        }

        private static CheckedListBox ShowForm()
        {
            var form = new Form1();
            form.Show();
            return (CheckedListBox)form.Controls.Find("PenList", true)[0];
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return condition();
        }

        [Fact]
        public void PenPluggedInIsListedAndLeavesWhenPulledOut()
        {
            CheckedListBox penList = ShowForm();
            string pen = NewPen(), readOnly = NewPen(), fixedDisk = "/mnt/pen-utilities-test-" + Guid.NewGuid().ToString("N");
            Mounts.Add("/dev/sdx2 " + readOnly + " vfat ro,relatime 0 0");
            Mounts.Add("/dev/sdx3 " + fixedDisk + " ext4 rw,relatime 0 0");
            Mounts.Add("/dev/sdx1 " + pen + " vfat rw,relatime 0 0");
            WriteMtab();

            Assert.True(WaitFor(() => penList.Items.Contains(pen)));
            Assert.False(penList.Items.Contains(readOnly));
            Assert.False(penList.Items.Contains(fixedDisk));

            Mounts.RemoveAt(Mounts.Count - 1);
            WriteMtab();
            Assert.True(WaitFor(() => !penList.Items.Contains(pen)));
        }
    }
}
