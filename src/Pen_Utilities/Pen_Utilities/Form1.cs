/*
 * Lists the removable drives (DriveType 2) with read/write access (Access 3) that WMI reports on
 * the host named in settings. Creation and deletion watchers keep the list current, and the Clean
 * button empties each checked drive. The watchers raise their events on WMI threads, so the
 * handlers change the list through BeginInvoke on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Management;

namespace Pen_Utilities
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            try {

                ManagementScope MS=new ManagementScope(@"\\" + Properties.Settings.Default.Hostname + @"\root\cimv2");
                MS.Connect();

                ObjectQuery OQ = new WqlObjectQuery("SELECT * FROM Win32_LogicalDisk");
                ManagementObjectSearcher MOS = new ManagementObjectSearcher(MS, OQ);
                foreach (ManagementBaseObject disk in MOS.Get())
                    if (disk["DriveType"].ToString() == "2" && disk["Access"]?.ToString() == "3")
                        PenList.Items.Add(disk["Caption"]);

                // WITHIN 1 makes WMI poll for new logical disks every second.
                ManagementEventWatcher w = new ManagementEventWatcher(
                    new EventQuery("SELECT * FROM __InstanceCreationEvent WITHIN 1 WHERE TargetInstance isa \"Win32_LogicalDisk\""));
                w.EventArrived += new EventArrivedEventHandler(DiskAdded_EventArrived);
                w.Start();

                ManagementEventWatcher w2 = new ManagementEventWatcher(
                    new EventQuery("SELECT * FROM __InstanceDeletionEvent WITHIN 1 WHERE TargetInstance isa \"Win32_LogicalDisk\""));
                w2.EventArrived += new EventArrivedEventHandler(DiskRemoved_EventArrived);
                w2.Start();

            }
            catch (Exception ex)
		    {
			    // Any failure while connecting or querying leaves the list empty and stops the
			    // watchers from being set up.
			    MessageBox.Show("Exception: " + ex.TargetSite + "@" + ex.Source + ": " + ex.Message + ":\n\n" + ex.StackTrace);
		    }
        }

        void DiskAdded_EventArrived(object sender, EventArrivedEventArgs e)
        {
            ManagementBaseObject disk = (ManagementBaseObject)e.NewEvent["TargetInstance"];

            // A new disk goes through the same filter as the startup scan, so only removable
            // read/write drives appear.
            if(disk["DriveType"].ToString()=="2" && disk["Access"]?.ToString()=="3")
                BeginInvoke(new Action(() => PenList.Items.Add(disk["Caption"])));
        
        }

        void DiskRemoved_EventArrived(object sender, EventArrivedEventArgs e)
        {
            // Items are matched by Caption, so a removed drive that was never listed is simply not
            // found.
            BeginInvoke(new Action(() => PenList.Items.Remove(((ManagementBaseObject)e.NewEvent["TargetInstance"])["Caption"])));
        }

        /// <summary>
        /// Deletes files first and then recurses into subfolders, so each folder is empty before it
        /// is removed.
        /// </summary>
        private void delete_folder(string name)
        {
            string[] files=Directory.GetFiles(name);
            foreach(string filename in files)
            {
                File.Delete(filename);
            }
            string[] dirs=Directory.GetDirectories(name);
            foreach(string dir in dirs)
            {
                delete_folder(dir);
            }
            // The drive root itself (a listed caption) and any folder that prefixes the running
            // executable's path are kept.
            if(!PenList.Items.Contains(name) && !Application.ExecutablePath.StartsWith(name))
                Directory.Delete(name);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The checked items are copied first, because removing items inside the loop would
            // otherwise change the collection being enumerated.
            foreach(string name in PenList.CheckedItems.Cast<string>().ToList())
            {
                try
                {
                    delete_folder(name);
                    // A drive is unlisted only if its deletion finishes; after an exception it
                    // stays listed and the next drive is still processed.
                    PenList.Items.Remove(name);
                }
                catch(Exception ex)
                {
                    MessageBox.Show("Exception: " + ex.Source + ": " + ex.Message + ":\n\n" + ex.StackTrace);
                }
            }
        }
    }
}
