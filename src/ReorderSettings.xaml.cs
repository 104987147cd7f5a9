/*
 * Reads a two-level ordering of settings groups and their entries from the registry, shows it as
 * one flat reorderable list, and writes the dragged order back. The constructor reads group GUIDs
 * and their DWORD positions from a fixed SecureItems key, and then reads each group's own
 * SecureItems key for its entries. It names every row from the default value of its key under
 * Settings and sorts the rows by position. Saving walks the list in display order, renumbering
 * groups and entries from 1 and rebuilding each group's SecureItems key before refilling it.
 */
using Microsoft.Phone.Controls;
using ReorderListBox;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevProgram;


namespace CustomPFD_RegistryEditor
{
    public partial class ReorderSettings : PhoneApplicationPage
    {

        #region Settings_Options

        /// <summary>
        /// Every group and entry read by the constructor, replaced by a copy sorted by position
        /// before binding.
        /// </summary>
        public List<SettingOption> setop = new List<SettingOption>();
        /// <summary>
        /// GUIDs of every entry found under some group; findunlisted relies on it to skip those.
        /// </summary>
        public List<string> listedguids = new List<string>();
        public ObservableCollection<SettingOption> setopc;
        /// <summary>
        /// Filled by findunlisted with brace-named Settings subkeys not listed under any group,
        /// each at position 0.
        /// </summary>
        public ObservableCollection<SettingOption> setopcX;
        
        #endregion
        
        public ReorderSettings()
        {
            InitializeComponent();

            #region HKLM_items

            // Reused as out targets across loop iterations, so each read overwrites the previous
            // row's values.
            uint groupposition = 0;
            string groupname = "";

            uint entryposition = 0;
            string entryname = "";

            DevProgram.ValueInfo[] groups;
            // Each value name under this key is a group GUID and its DWORD data is that group's
            // position; if groups comes back null, nothing is loaded and the page binds an empty
            // list.
            DevProgramReg.GetValues(RegistryHive.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Settings\{01608162-D728-4009-BDA4-3DB8585E577D}\SecureItems", out groups);
            if (groups != null)
            {
                for (int i = 0; i < groups.Length; i++)
                {
                    DevProgramReg.ReadDWORD(RegistryHive.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Settings\{01608162-D728-4009-BDA4-3DB8585E577D}\SecureItems", groups[i].Name, out groupposition);
                    // A group's display name is the default, empty-named value of the group's own
                    // key under Settings.
                    DevProgramReg.ReadString(RegistryHive.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Settings" + @"\" + groups[i].Name, "", out groupname);
                    setop.Add(new SettingOption { guid = groups[i].Name, name = groupname, position = groupposition, status = 0, type = "head" });

                    DevProgram.ValueInfo[] entries;
                    // A group's entries are values of that group's own SecureItems subkey, each
                    // named by the entry's GUID.
                    DevProgramReg.GetValues(RegistryHive.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Settings" + @"\" + groups[i].Name + @"\SecureItems", out entries);
                    if (entries != null)
                    {
                        for (int j = 0; j < entries.Length; j++)
                        {
                            DevProgramReg.ReadDWORD(RegistryHive.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Settings" + @"\" + groups[i].Name + @"\SecureItems", entries[j].Name, out entryposition);
                            DevProgramReg.ReadString(RegistryHive.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Settings" + @"\" + entries[j].Name, "", out entryname);
                            // Children sort just after their group: group at position 3 with its
                            // second child (j = 1) gives 3 + 0.0001 + 0.0001 = 3.0002. This
                            // assumes fewer than 10000 children per group, else a child would pass
                            // the next group's position.
                            setop.Add(new SettingOption { guid = entries[j].Name, name = entryname, position = groupposition + j * 0.0001 + 0.0001, status = 0, type = "item" });
                            listedguids.Add(entries[j].Name);
                        }
                    }
                }
            }

            //End HKLM
            #endregion

            setop = setop.OrderBy(x => x.position).ToList();

            // The list gets a new collection over the sorted rows, so groups and their entries
            // appear interleaved in position order.
            mainsettingpage.DataContext = new ObservableCollection<SettingOption>(setop);
        }

        public void findunlisted()
        {
            setopcX = new ObservableCollection<SettingOption>();
            string[] subkeys;
            DevProgramReg.GetSubKeyNames(RegistryHive.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Settings", out subkeys);
            foreach (string titem in subkeys)
            {
                // Keeps only brace-containing subkey names not already loaded as entries in the
                // constructor, so listedguids must be filled first.
                if (titem.Contains("{") && listedguids.IndexOf(titem) < 0)
                {
                   string guidName;

                   DevProgramReg.ReadString(RegistryHive.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Settings" + @"\" + titem, "", out guidName);

                   // Position 0 keeps these rows ahead of any group at position 1 or higher if
                   // they are sorted later.
                   setopcX.Add(new SettingOption() { guid = titem, name = guidName, position = 0, status = 0, type = "item" });
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var items = mainsettingpage.ItemsSource;
        }

        #region Programmes - TopMenu events

        /// <summary>
        /// Positions are rewritten as running counters. For example, the order group A, entry x,
        /// entry y, group B, entry z saves A=1 and B=2 in the root SecureItems key, and x=1, y=2,
        /// z=3. Entry numbers keep counting across groups instead of restarting per group.
        /// </summary>
        private void gotoSave(object sender, EventArgs e)
        {
            uint countHead = 1;
            uint countItem = 1;
            uint errorCount = 0;
            // status only holds the latest write's result; errorCount tallies every failed write
            // across the loop.
            bool status = true;
            string groupguid = "";
            // An entry above every group has no group to be saved under, so nothing is written.
            if (mainsettingpage.ItemsSource.Cast<SettingOption>().TakeWhile(item => item.type != "head").Any())
            {
                MessageBox.Show("An entry can't stay above every group, move it under one...");
                return;
            }
            foreach (SettingOption item in mainsettingpage.ItemsSource)
            {
                if(item.type == "head")
                {
                    groupguid = item.guid;
                    status = DevProgramReg.WriteDWORD(DevProgram.RegistryHive.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Settings\{01608162-D728-4009-BDA4-3DB8585E577D}\SecureItems", item.guid, countHead);
                    // A group row is always reached before the entries that follow it. Its
                    // SecureItems key is therefore cleared and recreated before those entries are
                    // written into it, which drops entries that were dragged away to another
                    // group.
                    DevProgramReg.DeleteKey(DevProgram.RegistryHive.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Settings" + @"\" + groupguid + @"\SecureItems", true);
                    DevProgramReg.CreateKey(DevProgram.RegistryHive.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Settings" + @"\" + groupguid + @"\SecureItems");
                    countHead++;
                }
                else
                {
                    // groupguid holds the guid of the last group seen, so an entry is written under
                    // whichever group precedes it in the dragged order.
                    status = DevProgramReg.WriteDWORD(DevProgram.RegistryHive.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Settings" + @"\" + groupguid + @"\SecureItems", item.guid, countItem);
                    countItem++;
                }

                if (status == false)
                {
                    errorCount++;
                }
            }

            if(errorCount != 0)
            {
                MessageBox.Show("Reorder is complete, but it seems that there was an error, check the settings menu.");
            }
            else
            {
                MessageBox.Show("Reorder completed with success :D");
            }
        }

        private void gotoAdd(object sender, EventArgs e)
        {
        }

        private void gotoAbout(object sender, EventArgs e)
        {
        }

        #endregion

        private void headerslist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }

    /// <summary>
    /// One row of the list: type "head" marks a group ranked in the root SecureItems key, and
    /// "item" marks an entry ranked within a group.
    /// </summary>
    public class SettingOption
    {
        public string guid { get; set; }
        public string name { get; set; }
        /// <summary>
        /// A double so entries can take fractional positions between their group and the next one.
        /// </summary>
        public double position { get; set; }
        public int status { get; set; }
        public string type { get; set; }
    }

}
