/*
 * Drives a registry browser and editor page: the list starts with the root hives, tapping a hive
 * or subkey lists its values and subkeys through DevProgramReg, and tapping a value loads it into
 * the editor pivot. latesthive and latestpath hold the current location, and listposition
 * remembers list indexes so the back key can climb one level and scroll back. modalità picks which
 * editor fields impostamod enables. Edits are saved by write_reg, which tries DevProgramReg first
 * and, when RPC_Init reported RPC support, falls back to the lumia object's rset. The remaining
 * handlers are context-menu actions (delete, edit, copy name) and navigation to other pages or
 * system tasks.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Windows;
using System.Collections.Generic;
using vcREG;
using System.Collections;
using Microsoft.Phone.Tasks;
using System.Windows.Media;
using DevProgram;
 
namespace CustomPFD_RegistryEditor
{
    public partial class InformationPage : PhoneApplicationPage
    {
        /// <summary>
        /// Result of RPC_Init: 0 shows PfD mode and 1 shows RPC mode. set_canwrite and the subkey
        /// branch of write_reg test for exactly 1, while the rset fallbacks in write_reg run for
        /// any nonzero value.
        /// </summary>
        public uint isrpc = 0;
        /// <summary>
        /// Native helper that supplies RPC_Init and the rset writer used as the fallback.
        /// </summary>
        lumia reg = new lumia();
        /// <summary>
        /// Editor mode read by impostamod: 0 all fields off, 1 add new, 2 edit a value's data, 3
        /// rename a subkey. It keeps its last value between edits, and write_reg reads it to choose
        /// between CreateKey and RenameKey.
        /// </summary>
        public int modalità;
        /// <summary>
        /// Index of the opened entry in each parent listing. val_select pushes one when entering a
        /// subkey; the back key or the first focus of the list pops one to scroll back to it.
        /// </summary>
        public Stack<int> listposition = new Stack<int>();
        /// <summary>
        /// Path below latesthive with backslash separators, e.g. "A\\B"; empty at a hive root and
        /// while the hive list is showing.
        /// </summary>
        public string latestpath = "";
        public RegistryHive latesthive;
        /// <summary>
        /// Entry last opened in the editor; write_reg uses its name as the old name when renaming a
        /// subkey.
        /// </summary>
        private RegTypes originalrt;
        /// <summary>
        /// Value type codes passed to rset; they follow the standard Windows registry type numbers.
        /// </summary>
        uint REG_SZ = 1;
        uint REG_BINARY = 3;
        uint REG_DWORD = 4;
        uint REG_MULTI_SZ = 7;
        uint REG_QWORD = 11;

        /// <summary>
        /// Hive numbers passed to rset. They are not RegistryHive values; hiveForRpc does the
        /// mapping.
        /// </summary>
        uint HKEY_CLASSES_ROOT = 0;
        uint HKEY_LOCAL_MACHINE = 1;
        uint HKEY_CURRENT_USER = 2;
        uint HKEY_CURRENT_CONFIG = 5;
        public InformationPage()
        {
            InitializeComponent();
            // With a threshold of 100, a picker holding fewer items keeps the inline expanding
            // list rather than the full-screen picker.
            reg_type.SetValue(ListPicker.ItemCountThresholdProperty, 100);
            // RPC_Init decides the write strategy for the whole page; a result other than 0 or 1
            // leaves the mode label unchanged.
            isrpc = reg.RPC_Init();
            if (isrpc == 0)
            {
                write_mode.Text = "PfD Mode (Limited)";
            }
            else if (isrpc == 1)
            {
                write_mode.Text = "RPC Mode";
            }
            // modalità is still 0 here, so the editor fields start disabled; regtree then fills
            // the list with the root hives.
            impostamod();
            regtree();
        }

        /// <summary>
        /// Translates a DevProgram hive into the numbering rset expects. HKU, HKCULS, HKDD and HKPD
        /// have no code and give 1000, which the callers in write_reg test for to skip the RPC
        /// fallback.
        /// </summary>
        public uint hiveForRpc(RegistryHive rh)
        {
            if(rh == RegistryHive.HKEY_LOCAL_MACHINE)
            {
                return HKEY_LOCAL_MACHINE;
            }
            else if(rh == RegistryHive.HKEY_CURRENT_USER)
            {
                return HKEY_CURRENT_USER;
            }
            else if(rh == RegistryHive.HKEY_CURRENT_CONFIG)
            {
                return HKEY_CURRENT_CONFIG;
            }
            else if(rh == RegistryHive.HKEY_CLASSES_ROOT)
            {
                return HKEY_CLASSES_ROOT;
            }
            else
            {
                return 1000;
            }
        }
        /// <summary>
        /// Resets the list to the eight root hives. Each entry has type "Main hive", which
        /// val_select uses to tell a hive tap from a subkey or value tap, and the back key uses to
        /// tell that the hive list is already showing.
        /// </summary>
        public void regtree()
        {
            List<RegTypes> regtype = new List<RegTypes>();
            regtype.Add(new RegTypes("HKLM","Main hive",RegistryHive.HKEY_LOCAL_MACHINE));
            regtype.Add(new RegTypes("HKCU", "Main hive", RegistryHive.HKEY_CURRENT_USER));
            regtype.Add(new RegTypes("HKU", "Main hive", RegistryHive.HKEY_USERS));
            regtype.Add(new RegTypes("HKCR", "Main hive", RegistryHive.HKEY_CLASSES_ROOT));
            regtype.Add(new RegTypes("HKCC", "Main hive", RegistryHive.HKEY_CURRENT_CONFIG));
            regtype.Add(new RegTypes("HKCULS", "Main hive", RegistryHive.HKEY_CURRENT_USER_LOCAL_SETTINGS));
            regtype.Add(new RegTypes("HKDD", "Main hive", RegistryHive.HKEY_DYN_DATA));
            regtype.Add(new RegTypes("HKPD", "Main hive", RegistryHive.HKEY_PERFORMANCE_DATA));
            listreg.ItemsSource = regtype;
        }

        /// <summary>
        /// Handles a tap in the list, dispatched on the entry's type string: a hive opens its root,
        /// a subkey opens one level deeper, and anything else is treated as a value and loaded into
        /// the editor.
        /// </summary>
        private void val_select(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            RegTypes select = listreg.SelectedItem as RegTypes;
            // The handler sets SelectedItem to null below, which raises SelectionChanged again;
            // this return ends that second call.
            if (select == null)
            {
                return;
            }
            latesthive = select.reghive;
            List<RegTypes> regs = new List<RegTypes>();
            // Opening a hive root resets the path and pushes no list position, so backing out of
            // the root returns to the hive list without popping.
            if (select.type == "Main hive")
            {
                latestpath = "";
                ValueInfo[] vi;
                DevProgram.DevProgramReg.GetValues(latesthive, latestpath, out vi);
                string[] subkey;
                DevProgram.DevProgramReg.GetSubKeyNames(latesthive, latestpath, out subkey);
                // Values are listed before subkeys. A value's type string is the name of its
                // DevProgram type, e.g. "String" or "Binary", and the branches below and
                // typeStringToInt compare against those names.
                if (vi != null)
                {
                    for (int i = 0; i < vi.Length; i++)
                    {
                        regs.Add(new RegTypes(vi[i].Name, vi[i].Type.ToString(), latesthive));
                    }
                }
                if (subkey != null)
                {
                    for (int i = 0; i < subkey.Length; i++)
                    {
                        regs.Add(new RegTypes(subkey[i], "Subkey", latesthive));
                    }
                }
                listreg.SelectedItem = null;
                listreg.ItemsSource = null;
                listreg.ItemsSource = regs;
                // UpdateLayout lets the new items be realized before ScrollTo is asked to reach
                // the first one.
                UpdateLayout();
                // ScrollTo is skipped for an empty key, where ItemsSource[0] does not exist.
                if (regs.Count > 0)
                {
                    listreg.ScrollTo(listreg.ItemsSource[0]);
                }

                regpath_now.Text = latesthive.ToString() + "\\" + latestpath;
            }
            else if (select.type == "Subkey")
            {
                // Only a non-empty path gets a separator, so a first-level key becomes "Name"
                // rather than "\\Name".
                if (latestpath != "")
                {
                    latestpath = latestpath + "\\" + select.name;
                }
                else
                {
                    latestpath = select.name;
                }
                // The tapped entry's index must be read before SelectedItem is cleared below,
                // where IndexOf would give -1.
                listposition.Push(listreg.ItemsSource.IndexOf(listreg.SelectedItem));
                ValueInfo[] vi;
                DevProgram.DevProgramReg.GetValues(latesthive, latestpath, out vi);
                string[] subkey;
                DevProgram.DevProgramReg.GetSubKeyNames(latesthive, latestpath, out subkey);
                if (vi != null)
                {
                    for (int i = 0; i < vi.Length; i++)
                    {
                        regs.Add(new RegTypes(vi[i].Name, vi[i].Type.ToString(), latesthive));
                    }
                }
                if (subkey != null)
                {
                    for (int i = 0; i < subkey.Length; i++)
                    {
                        regs.Add(new RegTypes(subkey[i], "Subkey", latesthive));
                    }
                }
                listreg.SelectedItem = null;
                listreg.ItemsSource = null;
                listreg.ItemsSource = regs;
                UpdateLayout();

                regpath_now.Text = latesthive.ToString() + "\\" + latestpath;

                // The write indicator is refreshed only on entering a subkey; at a hive root it
                // keeps its last state.
                set_canwrite(DevProgram.DevProgramReg.CanWrite(latesthive, latestpath));
            }
            else
            {
                // Any other type is a value: the editor switches to mode 2, where only the data
                // can change, and the entry is kept in originalrt.
                modalità = 2;
                impostamod();
                originalrt = select;
                bool readok = false;
                if (select.type == "Binary")
                {
                    byte[] bb;
                    readok = DevProgram.DevProgramReg.ReadBinary(latesthive, latestpath, select.name, out bb);
                    // Bytes are shown as uppercase hex pairs with the dashes removed, e.g. 0x0A
                    // 0xFF gives "0A-FF" and then "0AFF", the form write_reg parses back.
                    reg_value.Text = BitConverter.ToString(bb).Replace("-", "");
                }
                else if (select.type == "String" || select.type == "VariableString")
                {
                    // String and VariableString values are both read as plain text.
                    string strin;
                    readok = DevProgram.DevProgramReg.ReadString(latesthive, latestpath, select.name, out strin);
                    reg_value.Text = strin.ToString();
                }
                else if (select.type == "Integer")
                {
                    // DWORD and QWORD values are shown in decimal, matching the decimal parse in
                    // write_reg.
                    uint valori;
                    readok = DevProgram.DevProgramReg.ReadDWORD(latesthive, latestpath, select.name, out valori);
                    reg_value.Text = "" + valori;
                }
                else if (select.type == "Long")
                {
                    UInt64 valul;
                    readok = DevProgram.DevProgramReg.ReadQWORD(latesthive, latestpath, select.name, out valul);
                    reg_value.Text = "" + valul;
                }
                else if (select.type == "MultiString")
                {
                    string[] mstrin;
                    string joined = "";
                    readok = DevProgram.DevProgramReg.ReadMultiString(latesthive, latestpath, select.name, out mstrin);
                    // Every string is followed by a newline, the last one included, e.g. {"a","b"}
                    // becomes "a\nb\n"; write_reg trims that trailing newline before splitting.
                    foreach (string str in mstrin)
                    {
                        joined = joined + str + "\n";
                    }
                    reg_value.Text = joined;
                }
                // A type matched by none of the branches leaves readok false, so it ends in the
                // error box with the editor already in mode 2.
                if (readok)
                {
                    listreg.SelectedItem = null;
                    mainpivot.SelectedIndex = 2;
                    reg_path.Text = latestpath;
                    reg_key.Text = select.name;
                    // typeStringToInt gives 6 for VariableString and any other unlisted type, and
                    // write_reg answers any index above 5 with the unsupported-format message.
                    reg_type.SelectedIndex = typeStringToInt(select.type);
                }
                else
                {
                    MessageBox.Show("There was an error during key reading...");
                }
            }
        }
        /// <summary>
        /// Maps a type string to the reg_type picker index that write_reg branches on: 0 subkey, 1
        /// DWORD, 2 string, 3 QWORD, 4 binary, 5 multi-string, 6 anything else.
        /// </summary>
        public int typeStringToInt(string type)
        {
            int index = 0;
            if (type == "Subkey")
            {
                index = 0;
            }
            else if (type == "Integer")
            {
                index = 1;
            }
            else if (type == "String")
            {
                index = 2;
            }
            else if (type == "Long")
            {
                index = 3;
            }
            else if (type == "Binary")
            {
                index = 4;
            }
            else if (type == "MultiString")
            {
                index = 5;
            }
            else
            {
                index = 6;
            }
            return index;
        }
        /// <summary>
        /// Colours the write indicator. In RPC mode (isrpc exactly 1) the isok argument is ignored
        /// and the status shows as unknown; otherwise it shows green or red from isok.
        /// </summary>
        public void set_canwrite(bool isok)
        {
            if (isrpc == 1)
            {
                can_write.Text = "Unknown status";
                can_writebg.Background = new SolidColorBrush(Colors.Orange);
            }
            else
            {
                if (isok)
                {
                    can_write.Text = "You can write here!";
                    can_writebg.Background = new SolidColorBrush(Colors.Green);
                }
                else
                {
                    can_writebg.Background = new SolidColorBrush(Colors.Red);
                    can_write.Text = "You can't write here...";
                }
            }
        }
        /// <summary>
        /// Writes through DevProgram first. If that fails and isrpc is not 0, the write is retried
        /// through rset using the hive code from hiveForRpc.
        /// </summary>
        private void write_reg(object sender, RoutedEventArgs e)
        {
            // cbs holds the picker index as typeStringToInt defines it; the branches below read
            // reg_type.SelectedIndex, which has the same value.
            int cbs = reg_type.SelectedIndex;
            bool risultato = false;
            // A name is required only for subkeys; a value may be written with an empty name.
            if (reg_key.Text == "" && cbs == 0)
            {
                MessageBox.Show("Key cannot be empty...");
                return;
            }
            // Every format but a subkey needs data, so an empty string value is refused as well.
            if (reg_value.Text == "" && cbs != 0)
            {
                MessageBox.Show("Value cannot be empty (only for subkeys)...");
                return;
            }
            // A DWORD or QWORD must be a decimal number in its range and binary text hex pairs.
            try
            {
                if (cbs == 1) UInt32.Parse(reg_value.Text);
                if (cbs == 3) UInt64.Parse(reg_value.Text);
                if (cbs == 4) Convert.FromHexString(reg_value.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("That value isn't valid for that format...");
                return;
            }
            bool usedrpc = false;
            if (reg_type.SelectedIndex == 0)
            {
                // Subkey create and rename have no RPC path: in RPC mode nothing is attempted and
                // the access-denied message follows.
                if (isrpc != 1)
                {
                    // gotoAdd sets mode 1 only when latestpath is not empty, so the new key path
                    // gets no leading separator. Any other mode renames originalrt, whose full
                    // path is built the same way val_select builds paths.
                    if (modalità == 1)
                    {
                        risultato = DevProgram.DevProgramReg.CreateKey(latesthive, latestpath + "\\" + reg_key.Text);
                    }
                    else
                    {
                        risultato = DevProgram.DevProgramReg.RenameKey(latesthive, latestpath == "" ? originalrt.name : latestpath + "\\" + originalrt.name, reg_key.Text);
                    }
                }
                else
                {
                    risultato = false;
                }
            }
            else if (reg_type.SelectedIndex == 2)
            {
                risultato = DevProgram.DevProgramReg.WriteString(latesthive, latestpath, reg_key.Text, reg_value.Text);
                // usedrpc keeps the access-denied box from showing once the fallback has been
                // attempted; rset's own result is not checked.
                if (risultato == false && isrpc != 0)
                {
                    uint rpchive = hiveForRpc(latesthive);
                    if (rpchive != 1000)
                    {
                        reg.rset(rpchive, latestpath, reg_key.Text, REG_SZ, reg_value.Text, 0);
                        usedrpc = true;
                    }
                }
            }
            else if (reg_type.SelectedIndex == 1)
            {
                // Parse accepts decimal 0 to 4294967295; anything else was refused above.
                risultato = DevProgram.DevProgramReg.WriteDWORD(latesthive, latestpath, reg_key.Text, UInt32.Parse(reg_value.Text));
                if (risultato == false && isrpc != 0)
                {
                    // rset takes the number as fixed-width hex text: 8 digits for a DWORD, e.g.
                    // 255 becomes "000000FF".
                    uint latestval = UInt32.Parse(reg_value.Text);
                    string hexValue = latestval.ToString("X8");
                    uint rpchive = hiveForRpc(latesthive);
                    if (rpchive != 1000)
                    {
                        reg.rset(rpchive, latestpath, reg_key.Text, REG_DWORD, hexValue, 0);
                        usedrpc = true;
                    }
                }
            }
            else if (reg_type.SelectedIndex == 3)
            {
                risultato = DevProgram.DevProgramReg.WriteQWORD(latesthive, latestpath, reg_key.Text, UInt64.Parse(reg_value.Text));
                if (risultato == false && isrpc != 0)
                {
                    UInt64 latestval = UInt64.Parse(reg_value.Text);
                    // 16 digits for a QWORD, e.g. 4294967296 becomes "0000000100000000".
                    string hexValue = latestval.ToString("X16");
                    uint rpchive = hiveForRpc(latesthive);
                    if (rpchive != 1000)
                    {
                        reg.rset(rpchive, latestpath, reg_key.Text, REG_QWORD, hexValue, 0);
                        usedrpc = true;
                    }
                }
            }
            else if (reg_type.SelectedIndex == 4)
            {
                // The text is read as hex pairs, as val_select shows it, e.g. "0102" gives
                // {0x01, 0x02}. Invalid text was refused above.
                byte[] bb = Convert.FromHexString(reg_value.Text);
                risultato = DevProgram.DevProgramReg.WriteBinary(latesthive, latestpath, reg_key.Text, bb);
                if (risultato == false && isrpc != 0)
                {
                    uint rpchive = hiveForRpc(latesthive);
                    if (rpchive != 1000)
                    {
                        // rset receives the hex text itself plus the decoded byte count, e.g.
                        // "0AFF" with length 2.
                        reg.rset(rpchive, latestpath, reg_key.Text, REG_BINARY, reg_value.Text, (uint)bb.Length);
                        usedrpc = true;
                    }
                }
            }
            else if (reg_type.SelectedIndex == 5)
            {
                // Every trailing newline is trimmed so no empty last string is written, e.g.
                // "a\nb\n" gives {"a","b"}. The RPC fallback below passes the untrimmed text.
                string[] strin = reg_value.Text.TrimEnd('\n').Split('\n');
                risultato = DevProgram.DevProgramReg.WriteMultiString(latesthive, latestpath, reg_key.Text, strin);
                if (risultato == false && isrpc != 0)
                {
                    uint rpchive = hiveForRpc(latesthive);
                    if (rpchive != 1000)
                    {
                        reg.rset(rpchive, latestpath, reg_key.Text, REG_MULTI_SZ, reg_value.Text, 0);
                        usedrpc = true;
                    }
                }
            }
            else
            {
                // risultato stays false here and usedrpc is unset, so the access-denied box
                // follows this message.
                MessageBox.Show("That format isn't supported for editing / adding");
            }
            // The current key is relisted after every attempt, successful or not, so the list
            // shows what DevProgram reports at that point.
            List<RegTypes> regs = new List<RegTypes>();
            ValueInfo[] vi;
            DevProgram.DevProgramReg.GetValues(latesthive, latestpath, out vi);
            string[] subkey;
            DevProgram.DevProgramReg.GetSubKeyNames(latesthive, latestpath, out subkey);
            if (vi != null)
            {
                for (int i = 0; i < vi.Length; i++)
                {
                    regs.Add(new RegTypes(vi[i].Name, vi[i].Type.ToString(), latesthive));
                }
            }
            if (subkey != null)
            {
                for (int i = 0; i < subkey.Length; i++)
                {
                    regs.Add(new RegTypes(subkey[i], "Subkey", latesthive));
                }
            }
            listreg.SelectedItem = null;
            listreg.ItemsSource = null;
            listreg.ItemsSource = regs;
            // A failed DevProgram write is reported only when no RPC fallback ran; once rset has
            // been called, nothing is shown, whatever its outcome.
            if (risultato == false && usedrpc == false)
            {
                MessageBox.Show("Access denied while writing the key/value");
            }
        }

        /// <summary>
        /// On the browser pivot below a hive root, back climbs one level; at a hive root it returns
        /// to the hive list; on any other pivot it returns to the browser pivot. Only when the hive
        /// list is already showing does the back navigation go through.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (mainpivot.SelectedIndex == 1)
            {
                if (latestpath.Length > 0)
                {
                    // Cancelling keeps the page open. The path is cut at its last separator, e.g.
                    // "A\\B\\C" becomes "A\\B" and "A" becomes "".
                    e.Cancel = true;
                    //Load
                    int lastslash = latestpath.LastIndexOf("\\");
                    if (lastslash == -1)
                    {
                        latestpath = "";
                    }
                    else
                    {
                        latestpath = latestpath.Remove(lastslash);
                    }
                    List<RegTypes> regs = new List<RegTypes>();
                    ValueInfo[] vi;
                    DevProgram.DevProgramReg.GetValues(latesthive, latestpath, out vi);
                    string[] subkey;
                    DevProgram.DevProgramReg.GetSubKeyNames(latesthive, latestpath, out subkey);
                    if (vi != null)
                    {
                        for (int i = 0; i < vi.Length; i++)
                        {
                            regs.Add(new RegTypes(vi[i].Name, vi[i].Type.ToString(), latesthive));
                        }
                    }
                    if (subkey != null)
                    {
                        for (int i = 0; i < subkey.Length; i++)
                        {
                            regs.Add(new RegTypes(subkey[i], "Subkey", latesthive));
                        }
                    }
                    listreg.SelectedItem = null;
                    listreg.ItemsSource = null;
                    listreg.ItemsSource = regs;
                    UpdateLayout();
                    try
                    {
                        // The popped index is the position of the child just left, pushed when it
                        // was opened. The catch covers an empty stack or an index past the end of
                        // the reloaded list.
                        listreg.ScrollTo(listreg.ItemsSource[listposition.Pop()]);
                    }
                    catch(Exception)
                    {
                        //NOT LOADED
                    }

                    regpath_now.Text = latesthive.ToString() + "\\" + latestpath;

                    // Back at a hive root the write indicator is not refreshed, matching
                    // val_select.
                    if (latestpath.Length > 0)
                    {
                        set_canwrite(DevProgram.DevProgramReg.CanWrite(latesthive, latestpath));
                    }
                }
                else
                {
                    // Placeholder only: the first listed entry replaces it, or the fail flag
                    // records that the list is empty.
                    RegTypes selreg = new RegTypes("HKLM", "Main hive", RegistryHive.HKEY_LOCAL_MACHINE);
                    bool fail = false;
                    try
                    {
                        selreg = listreg.ItemsSource[0] as RegTypes;
                    }
                    catch(Exception)
                    {
                        fail = true;
                    }
                    // The hive list is recognized by a "Main hive" first entry, in which case the
                    // back press leaves the page. A hive root showing values or subkeys, or one
                    // with an empty listing, is replaced by the hive list instead.
                    if (fail || selreg.type != "Main hive")
                    {
                        e.Cancel = true;
                        regtree();
                    }
                    regpath_now.Text = "";
                }
            }
            else if (mainpivot.SelectedIndex != 1)
            {
                // On the other pivots back returns to the browser pivot instead of leaving the
                // page.
                e.Cancel = true;
                mainpivot.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Scrolls once to the last saved list position, consuming that stack entry, then detaches
        /// itself so later focus changes pop nothing. The layout updates come first so the items
        /// exist to scroll to; an empty stack or bad index is ignored.
        /// </summary>
        private void listreg_GotFocus(object sender, RoutedEventArgs e)
        {
            UpdateLayout();
            listreg.UpdateLayout();
            try
            {
                listreg.ScrollTo(listreg.ItemsSource[listposition.Pop()]);
            }
            catch (Exception)
            {
            }
            listreg.UpdateLayout();
            listreg.GotFocus -= listreg_GotFocus;
        }
        #region menuitem
        private void gotoAbout(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }
        /// <summary>
        /// Opens the editor in add mode; refused at a hive root and in the hive list, where
        /// latestpath is empty.
        /// </summary>
        private void gotoAdd(object sender, EventArgs e)
        {
            if (latestpath == "")
            {
                MessageBox.Show("You can't add a value here... ");
                return;
            }
            modalità = 1;
            impostamod();
        }
        /// <summary>
        /// Applies modalità to the editor controls. Modes 1 to 3 also switch to the editor pivot
        /// (index 2), while mode 0 only disables. Mode 1 clears name and data but leaves the type
        /// picker at its last index; a value outside 0 to 3 changes nothing.
        /// </summary>
        public void impostamod()
        {
            
            switch (modalità)
            {
                case 0: //No permission
                    {
                        reg_path.Text = "";
                        reg_key.IsEnabled = false;
                        reg_type.IsEnabled = false;
                        reg_value.IsEnabled = false;
                        reg_send.IsEnabled = false;
                        break;
                    }
                case 1: //Add a new
                    {
                        reg_path.Text = latestpath;
                        reg_key.IsEnabled = true;
                        reg_key.Text = "";
                        reg_type.IsEnabled = true;
                        reg_value.IsEnabled = true;
                        reg_value.Text = "";
                        reg_send.IsEnabled = true;
                        mainpivot.SelectedIndex = 2;
                        break;
                    }
                case 2: //Value but can't edit key
                    {
                        reg_path.Text = latestpath;
                        reg_key.IsEnabled = false;
                        reg_type.IsEnabled = false;
                        reg_value.IsEnabled = true;
                        reg_send.IsEnabled = true;
                        mainpivot.SelectedIndex = 2;
                        break;
                    }
                case 3: //Subkey
                    {
                        reg_path.Text = latestpath;
                        reg_key.IsEnabled = true;
                        reg_type.IsEnabled = false;
                        reg_value.IsEnabled = false;
                        reg_send.IsEnabled = true;
                        mainpivot.SelectedIndex = 2;
                        break;
                    }
            }
        }
        /// <summary>
        /// Deletes the entry the context menu was opened on, taken from the menu item's
        /// DataContext. Subkeys are addressed by full path, built as in val_select, and values by
        /// name within latestpath.
        /// </summary>
        private void delete_reg(object sender, RoutedEventArgs e)
        {
            bool deleted = false;
            RegTypes geturvalues = (sender as MenuItem).DataContext as RegTypes;
            if (geturvalues.type == "Main hive")
            {
                MessageBox.Show("You can't delete an hive...");
                return;
            }
            if (geturvalues.type == "Subkey")
            {
                deleted = DevProgram.DevProgramReg.DeleteKey(latesthive, latestpath == "" ? geturvalues.name : latestpath + "\\" + geturvalues.name, true);
            }
            else
            {
                deleted = DevProgram.DevProgramReg.DeleteValue(latesthive, latestpath, geturvalues.name);
            }
            if (deleted == false)
            {
                MessageBox.Show("An error has occurred during delete key/value");
            }
        }
        /// <summary>
        /// Loads any entry into the editor. Values get mode 2 with their current data, as in
        /// val_select. Subkeys get mode 3, so only the name can change, which write_reg turns into
        /// RenameKey through originalrt.
        /// </summary>
        private void rename_reg(object sender, RoutedEventArgs e)
        {
            RegTypes geturvalues = (sender as MenuItem).DataContext as RegTypes;

            originalrt = geturvalues;
            bool readok = false;
            modalità = 2;
            impostamod();
            if (geturvalues.type == "Binary")
            {
                byte[] bb;
                readok = DevProgram.DevProgramReg.ReadBinary(latesthive, latestpath, geturvalues.name, out bb);
                reg_value.Text = BitConverter.ToString(bb).Replace("-", "");
            }
            else if (geturvalues.type == "Subkey")
            {
                // Mode 2 set above is overridden for subkeys. In RPC mode the name box is disabled
                // too, matching write_reg, which attempts no subkey write in that mode.
                modalità = 3;
                impostamod();
                if (isrpc == 1)
                {
                    reg_key.IsEnabled = false;
                }
                // A subkey needs no read; the picker later gets index 0 from typeStringToInt.
                readok = true;
                reg_value.Text = "";
            }
            else if (geturvalues.type == "String" || geturvalues.type == "VariableString")
            {
                string strin;
                readok = DevProgram.DevProgramReg.ReadString(latesthive, latestpath, geturvalues.name, out strin);
                reg_value.Text = strin.ToString();
            }
            else if (geturvalues.type == "Integer")
            {
                uint valori;
                readok = DevProgram.DevProgramReg.ReadDWORD(latesthive, latestpath, geturvalues.name, out valori);
                reg_value.Text = "" + valori;
            }
            else if (geturvalues.type == "Long")
            {
                UInt64 valul;
                readok = DevProgram.DevProgramReg.ReadQWORD(latesthive, latestpath, geturvalues.name, out valul);
                reg_value.Text = "" + valul;
            }
            else if (geturvalues.type == "MultiString")
            {
                string[] mstrin;
                string joined = "";
                readok = DevProgram.DevProgramReg.ReadMultiString(latesthive, latestpath, geturvalues.name, out mstrin);
                foreach (string str in mstrin)
                {
                    joined = joined + str + "\n";
                }
                reg_value.Text = joined;
            }
            if (readok)
            {
                listreg.SelectedItem = null;
                mainpivot.SelectedIndex = 2;
                reg_path.Text =  latestpath;
                reg_key.Text = geturvalues.name;
                reg_type.SelectedIndex = typeStringToInt(geturvalues.type);
            }
            else
            {
                MessageBox.Show("There was an error while reading key...");
            }
        }
        private void goto_pfdtweaks(object sender, System.Windows.Input.GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Tweaks_PFD.xaml", UriKind.Relative));
        }
        /// <summary>
        /// Replaces two app-wide brushes with light grey at alpha 221 and 204 of 255. Each key is
        /// removed before Add, so Add does not meet an existing key.
        /// </summary>
        private void gotoSave(object sender, EventArgs e)
        {
            Application.Current.Resources.Remove("PiTitlebg");
            Application.Current.Resources.Add("PiTitlebg", new SolidColorBrush(Color.FromArgb(221, 221, 221, 221)));
            Application.Current.Resources.Remove("PiContbg");
            Application.Current.Resources.Add("PiContbg", new SolidColorBrush(Color.FromArgb(204, 204, 204, 204)));
        }
        /// <summary>
        /// Copies the name of the entry the context menu belongs to.
        /// </summary>
        private void copyname_reg(object sender, RoutedEventArgs e)
        {
            RegTypes geturvalues = (sender as MenuItem).DataContext as RegTypes;
            Clipboard.SetText(geturvalues.name);
        }
        private void goto_reorderset(object sender, System.Windows.Input.GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri("/ReorderSettings.xaml", UriKind.Relative));
        }
        /// <summary>
        /// This handler and the ones after it open a system task: the browser on a fixed page, or a
        /// Store search or detail page.
        /// </summary>
        private void user_selmetra(object sender, System.Windows.Input.GestureEventArgs e)
        {
            WebBrowserTask wb = new WebBrowserTask();
            
            wb.Uri = new Uri("http://contributor-one.example/");
            wb.Show();
        }
        private void user_dalrodor(object sender, System.Windows.Input.GestureEventArgs e)
        {
            WebBrowserTask wb = new WebBrowserTask();

            wb.Uri = new Uri("http://contributor-two.example/");
            wb.Show();
        }
        private void user_welvovia(object sender, System.Windows.Input.GestureEventArgs e)
        {
            WebBrowserTask wb = new WebBrowserTask();

            wb.Uri = new Uri("http://contributor-three.example/");
            wb.Show();
        }
        private void pp_website(object sender, System.Windows.Input.GestureEventArgs e)
        {
            WebBrowserTask wb = new WebBrowserTask();

            wb.Uri = new Uri("http://developer.example");
            wb.Show();
        }
        private void pp_facebook(object sender, System.Windows.Input.GestureEventArgs e)
        {
            WebBrowserTask wb = new WebBrowserTask();

            wb.Uri = new Uri("https://www.facebook.com/ExampleDeveloper");
            wb.Show();
        }
        private void pp_twitter(object sender, System.Windows.Input.GestureEventArgs e)
        {
            WebBrowserTask wb = new WebBrowserTask();

            wb.Uri = new Uri("https://twitter.com/ExampleDeveloper");
            wb.Show();
        }
        private void pp_othapps(object sender, System.Windows.Input.GestureEventArgs e)
        {
            MarketplaceSearchTask mk = new MarketplaceSearchTask();
            mk.SearchTerms = "Example Developer";
            mk.Show();
        }
        private void wbi_app(object sender, System.Windows.Input.GestureEventArgs e)
        {
            MarketplaceDetailTask mk = new MarketplaceDetailTask();
            mk.ContentIdentifier = "00000000-0000-0000-0000-000000000000";
            mk.Show();
        }
        private void pp_donate(object sender, System.Windows.Input.GestureEventArgs e)
        {
            WebBrowserTask wb = new WebBrowserTask();
            wb.Uri = new Uri("http://developer.example/donate-me/");
            wb.Show();
        }
        #endregion
        /// <summary>
        /// Pairs a DevProgram hive with a display name; it holds data only.
        /// </summary>
        public class RegHive
        {
            DevProgram.RegistryHive _regh;
            public DevProgram.RegistryHive regh
            {
                get { return _regh; }
                set
                {
                    _regh = value;
                }
            }
            string _name;
            public string name
            {
                get { return _name; }
                set
                {
                    _name = value;
                }
            }
            public RegHive(DevProgram.RegistryHive regh, string name)
            {
                this.name = name;
                this.regh = regh;
            }
        }
        /// <summary>
        /// One row of listreg. type is "Main hive", "Subkey" or the name of a value's DevProgram
        /// type, and the handlers dispatch on that string; reghive records the hive the row was
        /// listed from.
        /// </summary>
        public class RegTypes
        {
            string _name;
            public string name
            {
                get { return _name; }
                set
                {
                    _name = value;
                }
            }
            string _type;
            public string type
            {
                get { return _type; }
                set
                {
                    _type = value;
                }
            }
            DevProgram.RegistryHive _reghive;
            public DevProgram.RegistryHive reghive
            {
                get { return _reghive; }
                set { _reghive = value; }
            }
            public RegTypes(string name, string type, DevProgram.RegistryHive reghive)
            {
                this.name = name;
                this.type = type;
                this.reghive = reghive;
            }
        }
    }
}
