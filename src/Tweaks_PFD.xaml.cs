using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DevProgram;
using vcREG;

namespace CustomPFD_RegistryEditor
{
    public partial class Tweaks_PFD : PhoneApplicationPage
    {
        /// <summary>
        /// These type codes are passed to rset and match the Win32 REG_* values.
        /// </summary>
        private uint REG_SZ = 1;
        private uint REG_BINARY = 3;
        private uint REG_DWORD = 4;
        private uint REG_MULTI_SZ = 7;

        /// <summary>
        /// These are the hive codes passed to rset. Only HKEY_LOCAL_MACHINE is used on this page.
        /// </summary>
        private uint HKEY_CLASSES_ROOT = 0;
        private uint HKEY_LOCAL_MACHINE = 1;
        private uint HKEY_CURRENT_USER = 2;
        private uint HKEY_CURRENT_CONFIG = 5;
        
        /// <summary>
        /// These defaults name the per-resolution navigation bar subkey when
        /// software\microsoft\shell\logicalresolution lacks Width or Height.
        /// </summary>
        public uint phoneH = 800; //default values, will get new ones below
        public uint phoneW = 480;
        public uint isrpc = 0;
        
        public lumia reg = new lumia();
        // Constructor
        public Tweaks_PFD()
        {
            InitializeComponent();
            // The result of RPC_Init is checked by fs_access. Zero means those rset writes are
            // skipped.
            isrpc = reg.RPC_Init();
            Loaded += Tweaks_PFD_Loaded;
        }
        private void Tweaks_PFD_Loaded(object sender, RoutedEventArgs e)
        {
            string s;
            bool r = false;

            // Any exception here shows its message and skips the remaining reads and all handler
            // wiring below. The switches and set buttons then change nothing.
            try
            {
                //let's read if ABOUT MOZ is enabled
                r = DevProgramReg.ReadString(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Internet explorer\\Abouturls", "moz", out s);

                if (r)
                {
                    aboutmoz.IsChecked = true;
                }
                else
                {
                    aboutmoz.IsChecked = false;
                }

                // A value that cannot be read leaves its box empty. Nothing is written until the
                // matching set button is pressed.
                string friname, oname, modname, manname;
                bool a = DevProgramReg.ReadString(RegistryHive.LOCAL_MACHINE, "System\\platform\\devicetargetinginfo", "PhoneFriendlyName", out friname);
                bool b = DevProgramReg.ReadString(RegistryHive.LOCAL_MACHINE, "System\\platform\\devicetargetinginfo", "PhoneMobileOperatorName", out oname);
                bool c = DevProgramReg.ReadString(RegistryHive.LOCAL_MACHINE, "System\\platform\\devicetargetinginfo", "PhoneManufacturerModelName", out modname);
                bool d = DevProgramReg.ReadString(RegistryHive.LOCAL_MACHINE, "System\\platform\\devicetargetinginfo", "PhoneManufacturer", out manname);

                if (a)
                {
                    phfriname.Text = friname;
                }
                
                if (b)
                {
                    phOpName.Text = oname;
                }

                if (c)
                {
                    phManMod.Text = modname;
                }

                if (d)
                {
                    phManNam.Text = manname;
                }

                //let's read if BOOT IMG exists
                r = DevProgramReg.ReadString(RegistryHive.LOCAL_MACHINE, "System\\shell\\oem\\bootscreens", "wpbootscreenoverride", out s);

                if (r)
                {
                    bootimg.IsChecked = true;
                }
                else
                {
                    bootimg.IsChecked = false;
                }

                //let's read if SHUT IMG exists
                r = DevProgramReg.ReadString(RegistryHive.LOCAL_MACHINE, "System\\shell\\oem\\bootscreens", "wpshutdownscreenoverride", out s);

                if (r)
                {
                    shutimg.IsChecked = true;
                }
                else
                {
                    shutimg.IsChecked = false;
                }
                
                //let's read if DIALER BEEP is enabled, as the dialer handlers read it back
                uint dtmf;
                r = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\Microsoft\\Phone\\settings", "continuousdtmfenabled", out dtmf) && dtmf == 1;

                if (r)
                {
                    dialerbeep.IsChecked = true;
                }
                else
                {
                    dialerbeep.IsChecked = false;
                }

                //let's read if NEVER LOCK exists
                uint neverlock_n;
                r = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Settings\\Lock", "DisableNever", out neverlock_n);

                // A DisableNever value of 0 allows "never". A missing value or any other number
                // shows the switch off, and neverlock_off writes 1.
                if (r && neverlock_n == 0)
                {
                    neverlock.IsChecked = true;
                }
                else
                {
                    neverlock.IsChecked = false;
                }
                
                //let's read if MTP is enabled
                string data;
                r = DevProgramReg.ReadString(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\MTP", "DataStore", out data);

                // This is an exact string match, so only "c:\" shows the switch on. Any other
                // data, including the public folder path from fullMTP_off, shows it off.
                if (r && data == @"c:\")
                {
                    fullMTP.IsChecked = true;
                }
                else
                {
                    fullMTP.IsChecked = false;
                }
                
                //let's read if ACCENT1 is overriden
                uint acc;
                r = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\windows\\currentversion\\control panel\\theme\\themes\\1\\Accents\\20", "ComplementaryColor", out acc);

                string s1;
                if (r)
                {
                    // ComplementaryColor is stored as AARRGGBB, so X8 always gives 8 hex digits
                    // and the alpha byte is skipped. For example, 0xFF1BA1E2 gives "FF1BA1E2",
                    // which fills the boxes with R=27, G=161 and B=226.
                    s1 = acc.ToString("X8");
                    // Each Text assignment raises accent1_TextChanged. That handler returns early
                    // until all three boxes parse, so the picker is only set once the blue box is
                    // filled.
                    accent1a.Text = uint.Parse(s1.Substring(2, 2), System.Globalization.NumberStyles.HexNumber).ToString();
                    accent1b.Text = uint.Parse(s1.Substring(4, 2), System.Globalization.NumberStyles.HexNumber).ToString();
                    accent1c.Text = uint.Parse(s1.Substring(6, 2), System.Globalization.NumberStyles.HexNumber).ToString();
                    colorpicker.Color = System.Windows.Media.Color.FromArgb(255, byte.Parse(accent1a.Text), byte.Parse(accent1b.Text), byte.Parse(accent1c.Text));
                }

                //let's read if NAVIGATIONBAR OVERRIDE is enabled
                uint enav, navh, navs, backtim, starttim, searchtim, cameratim, offtim, voluptim, voldowntim, viditim, vidiinte,
                     startfli, logicw, logich;
                bool enav_d = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar", "SoftwareModeEnabled", out enav);
                bool back_d = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "BackHoldTimeout", out backtim);
                bool start_d = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "StartHoldTimeout", out starttim);
                bool search_d = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "SearchHoldTimeout", out searchtim);
                bool camera_d = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "CameraHoldTimeout", out cameratim);
                bool off_d = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "PowerHoldTimeout", out offtim);
                bool volup_d = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "VolumeUpHoldTimeout", out voluptim);
                bool voldown_d = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "VolumeDownHoldTimeout", out voldowntim);

                bool vidim_d = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "system\\touch\\buttons", "Duration", out viditim);
                bool vidin_d = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "system\\touch\\buttons", "Intensity", out vidiinte);

                bool startfli_d = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\start", "NotificationCycleTimer", out startfli);

                bool logicalres1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\logicalresolution", "Width", out logicw);
                bool logicalres2 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\logicalresolution", "Height", out logich);

                // Height and separator are kept per resolution, so both logical Width and Height
                // must be read before the subkey can be named.
                if (logicalres1 && logicalres2) //yea we got some nav stuff, but we'll need height and width
                {
                    phoneW = logicw;
                    phoneH = logich;

                    // For example, logical width 720 and height 1280 give the subkey
                    // "navigationbar\720x1280".
                    bool navh_d = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar\\" + logicw.ToString() + "x" + logich.ToString(), "Height", out navh);
                    bool navs_d = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar\\" + logicw.ToString() + "x" + logich.ToString(), "separatorheight", out navs);

                    if (navh_d)
                    {
                        navbarh.Text = navh.ToString();
                    }

                    if (navs_d)
                    {
                        navbars.Text = navs.ToString();
                    }

                    
                }
                
                if (enav_d)
                {
                    // Only 1 counts as on. If the value is missing, the switch keeps its XAML
                    // default.
                    if (enav == 1) enablenavbar.IsChecked = true; else enablenavbar.IsChecked = false;
                }

                if (back_d)
                {
                    backtiming.Text = backtim.ToString();
                }

                if (start_d)
                {
                    starttiming.Text = starttim.ToString();
                }

                if (search_d)
                {
                    searchtiming.Text = searchtim.ToString();
                }

                if (camera_d)
                {
                    cameratiming.Text = cameratim.ToString();
                }

                if (off_d)
                {
                    shoutdowntiming.Text = offtim.ToString();
                }

                if (volup_d)
                {
                    holdvolumeup.Text = voluptim.ToString();
                }

                if (voldown_d)
                {
                    holdvolumedown.Text = voldowntim.ToString();
                }

                if (vidim_d)
                {
                    vibratiming.Text = viditim.ToString();
                }

                if (vidin_d)
                {
                    vibraintensity.Value = vidiinte;
                }

                if (startfli_d)
                {
                    startfliptime.Text = startfli.ToString();
                }
                
                // Handlers are attached only after the switches and boxes show the stored state.
                // Setting IsChecked above therefore writes nothing back to the registry.
                backtiming_btn.Click += backtiming_btn_Click;
                starttiming_btn.Click += starttiming_btn_Click;
                searchtiming_btn.Click += searchtiming_btn_Click;
                cameratiming_btn.Click += cameratiming_btn_Click;
                shoutdowntiming_btn.Click += shoutdowntiming_btn_Click;
                holdvolumeup_btn.Click += holdvolumeup_btn_Click;
                holdvolumedown_btn.Click += holdvolumedown_btn_Click;
                vibratiming_btn.Click += vibratiming_btn_Click;
                vibraintensity_btn.Click += vibraintensity_btn_Click;
                startfliptime_btn.Click += startfliptime_btn_Click;
                
                navbarh_btn.Click += navbarh_btn_Click;
                navbars_btn.Click += navbars_btn_Click;

                aboutmoz.Checked += aboutmoz_on;
                aboutmoz.Unchecked += aboutmoz_off;

                enablenavbar.Checked += enablenavbar_Checked;
                enablenavbar.Unchecked += enablenavbar_Unchecked;

                dialerbeep.Checked += dialerbeep_Checked;
                dialerbeep.Unchecked += dialerbeep_Unchecked;

                bootimg.Checked += bootimg_on;
                bootimg.Unchecked += bootimg_off;

                shutimg.Checked += shutimg_on;
                shutimg.Unchecked += shutimg_off;

                phfriname_btn.Click += phfriname_set;
                phOpName_btn.Click += phOpName_set;
                phManMod_btn.Click += phManMod_set;
                phManNam_btn.Click += phManNam_set;

                neverlock.Checked += neverlock_on;
                neverlock.Unchecked += neverlock_off;
                
                fullMTP.Checked += fullMTP_on;
                fullMTP.Unchecked += fullMTP_off;

                accent1_btn.Click += accent1_btn_set;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dialerbeep_Unchecked(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                uint val2 = 0;
                // rset takes DWORD data as 8 hex digits, so 0 is sent as "00000000" and 1 as
                // "00000001".
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "software\\Microsoft\\Phone\\settings", "continuousdtmfenabled", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\Microsoft\\Phone\\settings", "continuousdtmfenabled", out val);
            if (r1)
            {
                if (val == 1) dialerbeep.IsChecked = true; else dialerbeep.IsChecked = false;
            }
        }

        private void dialerbeep_Checked(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 1;
            try
            {
                uint val2 = 1;
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "software\\Microsoft\\Phone\\settings", "continuousdtmfenabled", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\Microsoft\\Phone\\settings", "continuousdtmfenabled", out val);
            if (r1)
            {
                if (val == 1) dialerbeep.IsChecked = true; else dialerbeep.IsChecked = false;
            }
        }

        private void enablenavbar_Unchecked(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                uint val2 = 0;
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar", "SoftwareModeEnabled", REG_DWORD, value, 0);
                // This removes the settings entry key that enablenavbar_Checked creates.
                DevProgramReg.DeleteKey(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Settings\\{46FEE65F-5F6A-4D4A-B64E-D98FAC0C8674}", true);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            // The stored value is read back so the switch matches the registry. If the write did
            // not take, this flips the switch and runs the opposite handler. If the read fails,
            // the switch is left as it is.
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar", "SoftwareModeEnabled", out val);
            if (r1)
            {
                if (val == 1) enablenavbar.IsChecked = true; else enablenavbar.IsChecked = false;
            }
        }

        private void enablenavbar_Checked(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                uint val2 = 1;
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar", "SoftwareModeEnabled", REG_DWORD, value, 0);
                // val2 is still 1 here, so these three flags are turned on along with the bar. The
                // Unchecked handler resets only SoftwareModeEnabled.
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar", "IsAutoHideEnabled", REG_DWORD, value, 0);
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar", "ISSwipeUpToHideEnabled", REG_DWORD, value, 0);
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar", "IsDoubleTapOffEnabled", REG_DWORD, value, 0);
                // This counts the successful calls: CreateKey, WriteDWORD, four WriteString,
                // GetValues and the last WriteDWORD, 8 in all. Each bool adds 1 or 0, so a total
                // below 8 means at least one call failed.
                int keys_written = 0;
                keys_written += Convert.ToInt32(DevProgramReg.CreateKey(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Settings\\{46FEE65F-5F6A-4D4A-B64E-D98FAC0C8674}"));
                keys_written += Convert.ToInt32(DevProgramReg.WriteDWORD(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Settings\\{46FEE65F-5F6A-4D4A-B64E-D98FAC0C8674}", "type", 1));
                keys_written += Convert.ToInt32(DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Settings\\{46FEE65F-5F6A-4D4A-B64E-D98FAC0C8674}", "Title", "@\\windows\\system32\\Settings3Res.dll,-219"));
                keys_written += Convert.ToInt32(DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Settings\\{46FEE65F-5F6A-4D4A-B64E-D98FAC0C8674}", "Location", "app://2CD23676-8F68-4D07-8DD2-E693D4B01279/_default"));
                keys_written += Convert.ToInt32(DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Settings\\{46FEE65F-5F6A-4D4A-B64E-D98FAC0C8674}", "Plugin", "{61F12109-DAC4-4B98-B733-0217A766F914}"));
                // An empty value name writes the key's default value.
                keys_written += Convert.ToInt32(DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Settings\\{46FEE65F-5F6A-4D4A-B64E-D98FAC0C8674}", "", "navigation bar"));

                ValueInfo[] valueInfos;
                // The first value name found under this SecureItems key is used as the Settings
                // subkey in the next write, which counts as failed where there is none.
                keys_written += Convert.ToInt32(DevProgramReg.GetValues(RegistryHive.LOCAL_MACHINE, "SOFTWARE\\Microsoft\\Settings\\{01608162-D728-4009-BDA4-3DB8585E577D}\\SecureItems", out valueInfos));

                keys_written += Convert.ToInt32(valueInfos != null && valueInfos.Length > 0 && DevProgramReg.WriteDWORD(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Settings\\" + valueInfos[0].Name + "\\SecureItems", "{46FEE65F-5F6A-4D4A-B64E-D98FAC0C8674}", 1000));
                if (keys_written < 8)
                {
                    MessageBox.Show("Warning: some optional keys are missing. However, ou can continue normally.");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar", "SoftwareModeEnabled", out val);
            if (r1)
            {
                if (val == 1) enablenavbar.IsChecked = true; else enablenavbar.IsChecked = false;
            }
        }

        private void navbars_btn_Click(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                // uint.Parse throws on empty text, a sign, non-digits or anything above
                // 4294967295. The catch shows an error, and the read-back below then puts the
                // stored value back into the box.
                uint val2 = uint.Parse(navbars.Text);
                string value = val2.ToString("X8");
                // The subkey is named width x height, such as "480x800". It uses phoneW and phoneH
                // from the load, or the 800x480 defaults if the logical resolution could not be
                // read.
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar\\" + phoneW + "x" + phoneH, "separatorheight", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar\\" + phoneW + "x" + phoneH, "separatorheight", out val);
            if (r1)
            {
                navbars.Text = val.ToString();
            }
        }

        private void navbarh_btn_Click(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                uint val2 = uint.Parse(navbarh.Text);
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar\\" + phoneW + "x" + phoneH, "height", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\navigationbar\\" + phoneW + "x" + phoneH, "height", out val);
            if (r1)
            {
                navbarh.Text = val.ToString();
            }
        }

        private void startfliptime_btn_Click(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                uint val2 = uint.Parse(startfliptime.Text);
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\start", "NotificationCycleTimer", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\start", "NotificationCycleTimer", out val);
            if (r1)
            {
                startfliptime.Text = val.ToString();
            }
        }

        private void vibraintensity_btn_Click(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                // The cast drops the fractional slider position, so 42.7 is stored as 42. The XAML
                // limits the slider to 0 to 100.
                uint val2 = (uint)vibraintensity.Value;
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "system\\touch\\buttons", "Intensity", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "system\\touch\\buttons", "Intensity", out val);
            if (r1)
            {
                vibraintensity.Value = val;
            }
        }

        private void vibratiming_btn_Click(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                uint val2 = uint.Parse(vibratiming.Text);
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "system\\touch\\buttons", "Duration", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "system\\touch\\buttons", "Duration", out val);
            if (r1)
            {
                vibratiming.Text = val.ToString();
            }
        }

        private void holdvolumedown_btn_Click(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                uint val2 = uint.Parse(holdvolumedown.Text);
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "VolumeDownHoldTimeout", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "VolumeDownHoldTimeout", out val);
            if (r1)
            {
                holdvolumedown.Text = val.ToString();
            }
        }

        private void holdvolumeup_btn_Click(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                uint val2 = uint.Parse(holdvolumeup.Text);
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "VolumeUpHoldTimeout", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "VolumeUpHoldTimeout", out val);
            if (r1)
            {
                holdvolumeup.Text = val.ToString();
            }
        }

        private void shoutdowntiming_btn_Click(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                uint val2 = uint.Parse(shoutdowntiming.Text);
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "PowerHoldTimeout", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "PowerHoldTimeout", out val);
            if (r1)
            {
                shoutdowntiming.Text = val.ToString();
            }
        }

        private void cameratiming_btn_Click(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                uint val2 = uint.Parse(cameratiming.Text);
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "CameraHoldTimeout", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "CameraHoldTimeout", out val);
            if (r1)
            {
                cameratiming.Text = val.ToString();
            }
        }

        private void searchtiming_btn_Click(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                uint val2 = uint.Parse(searchtiming.Text);
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "SearchHoldTimeout", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "SearchHoldTimeout", out val);
            if (r1)
            {
                searchtiming.Text = val.ToString();
            }
        }

        private void starttiming_btn_Click(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                uint val2 = uint.Parse(starttiming.Text);
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "StartHoldTimeout", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "StartHoldTimeout", out val);
            if (r1)
            {
                starttiming.Text = val.ToString();
            }
        }

        private void backtiming_btn_Click(object sender, RoutedEventArgs e)
        {
            bool r1 = false;
            uint val = 0;
            try
            {
                uint val2 = uint.Parse(backtiming.Text);
                string value = val2.ToString("X8");
                reg.rset(HKEY_LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "BackHoldTimeout", REG_DWORD, value, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error :(");
            }
            r1 = DevProgramReg.ReadDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\shell\\customholddelays", "BackHoldTimeout", out val);
            if (r1)
            {
                backtiming.Text = val.ToString();
            }
        }


        /// <summary>
        /// This is the shared message for write calls that return false.
        /// </summary>
        public void se() //standar error message
        {
            MessageBox.Show("An error has occurred while editing this key/value");
        }

        private void aboutmoz_on(object sender, RoutedEventArgs e)
        {
            bool r = DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Internet explorer\\Abouturls", "moz", @"res://mshtml.dll/about.moz");

            if (!r) { se(); }
        }
        private void aboutmoz_off(object sender, RoutedEventArgs e)
        {
            bool r = DevProgramReg.DeleteValue(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Internet explorer\\Abouturls", "moz");

            if (!r) { se(); }
        }

        void pfd_on(object sender, RoutedEventArgs e)
        {
            bool r = DevProgramReg.WriteDWORD(RegistryHive.LOCAL_MACHINE, "System\\platform\\devicetargetinginfo", "devospreviewenable", 1);

            if (!r) { se(); }
        }
        void pfd_off(object sender, RoutedEventArgs e)
        {
            bool r = DevProgramReg.WriteDWORD(RegistryHive.LOCAL_MACHINE, "System\\platform\\devicetargetinginfo", "devospreviewenable", 0);

            if (!r) { se(); }
        }

        private void phfriname_set(object sender, RoutedEventArgs e)
        {
            string name = phfriname.Text;
            // Empty text is ignored, so these names cannot be cleared to an empty string from this
            // page.
            if (name == "") { }
            else
            {
                bool r = DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "System\\platform\\devicetargetinginfo", "PhoneFriendlyName", name);

                if (!r) { se(); }
            }
        }

        private void phManMod_set(object sender, RoutedEventArgs e)
        {
            string name = phManMod.Text;
            if (name == "") { }
            else
            {
                bool r = DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "System\\platform\\devicetargetinginfo", "PhoneManufacturerModelName", name);

                if (!r) { se(); }
            }
        }

        private void phManNam_set(object sender, RoutedEventArgs e)
        {
            string name = phManNam.Text;
            if (name == "") { }
            else
            {
                bool r = DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "System\\platform\\devicetargetinginfo", "PhoneManufacturer", name);

                if (!r) { se(); }
            }
        }

        private void phOpName_set(object sender, RoutedEventArgs e)
        {
            string name = phOpName.Text;
            if (name == "") { }
            else
            {
                bool r = DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "System\\platform\\devicetargetinginfo", "PhoneMobileOperatorName", name);
                if (!r) { se(); }
            }
        }

        private void bootimg_on(object sender, RoutedEventArgs e)
        {

            bool r = false;

            try
            {
                // A failure to create the key is ignored here. The WriteString below reports it
                // through se().
                r = DevProgramReg.CreateKey(RegistryHive.LOCAL_MACHINE, "System\\shell\\oem\\bootscreens");
                
                if (!r) { }
                
            }
            catch (Exception ex)
            {

            }

            // The path is fixed. The presence of the image file is not checked.
            r = DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "System\\shell\\oem\\bootscreens", "wpbootscreenoverride", @"C:\Data\Users\Public\Pictures\CustomPFD\startupboot.png");

            if (!r) { se(); }
        }

        private void bootimg_off(object sender, RoutedEventArgs e)
        {
            bool r = DevProgramReg.DeleteValue(RegistryHive.LOCAL_MACHINE, "System\\shell\\oem\\bootscreens", "wpbootscreenoverride");

            if (!r) { se(); }
        }

        private void shutimg_on(object sender, RoutedEventArgs e)
        {
            bool r = false;

            try
            {
                r = DevProgramReg.CreateKey(RegistryHive.LOCAL_MACHINE, "System\\shell\\oem\\bootscreens");
                
                if (!r) { }
                
            }
            catch (Exception ex)
            {

            }

            r = DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "System\\shell\\oem\\bootscreens", "wpshutdownscreenoverride", @"C:\Data\Users\Public\Pictures\CustomPFD\shutboot.png");

            if (!r) { se(); }
        }

        private void shutimg_off(object sender, RoutedEventArgs e)
        {
            bool r = DevProgramReg.DeleteValue(RegistryHive.LOCAL_MACHINE, "System\\shell\\oem\\bootscreens", "wpshutdownscreenoverride");

            if (!r) { se(); }
        }

        private void neverlock_on(object sender, RoutedEventArgs e)
        {
            bool r = DevProgramReg.WriteDWORD(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Settings\\Lock", "DisableNever", 0);

            if (!r) { se(); }
        }

        private void neverlock_off(object sender, RoutedEventArgs e)
        {
            bool r = DevProgramReg.WriteDWORD(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\Settings\\Lock", "DisableNever", 1);

            if (!r) { se(); }
        }

        private void accent1_btn_set(object sender, RoutedEventArgs e)
        {
            uint a, b, c;

            try
            {
                // uint.Parse rejects empty text, signs and non-digits. The range check below
                // catches values of 256 and above.
                a = uint.Parse(accent1a.Text);
                b = uint.Parse(accent1b.Text);
                c = uint.Parse(accent1c.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Invalid values!");
                return;
            }

            if (a < 0 || a >= 256 || b < 0 || b >= 256 || c < 0 || c >= 256)
            {
                MessageBox.Show("Invalid values!");
            }
            else
            {
                // Each channel must be below 256 so that X2 stays two digits. For example, a=27,
                // b=161, c=226 gives "FF1BA1E2", which is 0xFF1BA1E2. Alpha is always FF.
                string colorStr = "FF" + a.ToString("X2") + b.ToString("X2") + c.ToString("X2");
                uint hexVal = uint.Parse(colorStr, System.Globalization.NumberStyles.HexNumber);

                // The display name for accent slot 20 is written first. The first failed write
                // below shows se() and stops, so any writes before it stay in place.
                bool r = DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\windows\\currentversion\\control panel\\theme\\accentdisplaynames", "20", "@UIXMobileRes.dll,-10057");
                if (!r) { se(); return; }

                // These CreateKey results are overwritten. A key that could not be created shows
                // up as a failed WriteDWORD just below.
                r = DevProgramReg.CreateKey(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\windows\\currentversion\\control panel\\theme\\themes\\0\\Accents\\20");
                r = DevProgramReg.CreateKey(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\windows\\currentversion\\control panel\\theme\\themes\\1\\Accents\\20");

                // The same value goes into Color and ComplementaryColor under themes 0 and 1. The
                // load code reads only theme 1 ComplementaryColor, so all four must stay in step
                // for the page to show what the theme uses.
                r = DevProgramReg.WriteDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\windows\\currentversion\\control panel\\theme\\themes\\0\\Accents\\20", "Color", hexVal);
                if (!r) { se(); return; }
                r = DevProgramReg.WriteDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\windows\\currentversion\\control panel\\theme\\themes\\0\\Accents\\20", "ComplementaryColor", hexVal);
                if (!r) { se(); return; }
                r = DevProgramReg.WriteDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\windows\\currentversion\\control panel\\theme\\themes\\1\\Accents\\20", "Color", hexVal);
                if (!r) { se(); return; }
                r = DevProgramReg.WriteDWORD(RegistryHive.LOCAL_MACHINE, "software\\microsoft\\windows\\currentversion\\control panel\\theme\\themes\\1\\Accents\\20", "ComplementaryColor", hexVal);
                if (!r) { se(); return; }
            }
            
        }

        private void fullMTP_on(object sender, RoutedEventArgs e)
        {
            bool r = DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\MTP", "DataStore", @"c:\");

            if (!r) { se(); }

            // fs_access runs even if the DataStore write above failed. It writes datastore again
            // through rset.
            fs_access();
        }

        private void fullMTP_off(object sender, RoutedEventArgs e)
        {
            // Turning the switch off points DataStore back at the public user folder. The service
            // values written by fs_access are not touched.
            bool r = DevProgramReg.WriteString(RegistryHive.LOCAL_MACHINE, "Software\\Microsoft\\MTP", "DataStore", @"c:\data\users\public");

            if (!r) { se(); }
        }

        /// <summary>
        /// These writes go through rset, which needs the RPC session opened in the constructor.
        /// </summary>
        private void fs_access()
        {
            // isrpc is the result of RPC_Init from the constructor. If it is zero, only the
            // DataStore write in fullMTP_on has been made.
            if (isrpc == 0)
            {
                MessageBox.Show("Failed");
            }
            else
            {
                string path;
                string key;
                string value;

                path = "Software\\microsoft\\mtp";
                key = "datastore";
                value = @"c:\";
                // rset takes REG_DWORD data as 8 hex digits and REG_BINARY data as hex byte pairs.
                reg.rset(HKEY_LOCAL_MACHINE, path, key, REG_SZ, value, 0);

                path = "System\\ControlSet001\\services\\Mtp";
                key = "ObjectName";
                value = "LocalSystem";
                reg.rset(HKEY_LOCAL_MACHINE, path, key, REG_SZ, value, 0);

                path = "System\\ControlSet001\\services\\Mtp";
                key = "Type";
                value = "00000010";
                reg.rset(HKEY_LOCAL_MACHINE, path, key, REG_DWORD, value, 0);

                path = "System\\ControlSet001\\services\\Mtp";
                key = "ServiceSidType";
                value = "00000001";
                reg.rset(HKEY_LOCAL_MACHINE, path, key, REG_DWORD, value, 0);

                path = "System\\ControlSet001\\services\\Mtp\\TriggerInfo\\0";
                key = "Data0";
                value = "7508bca3290b900c";
                reg.rset(HKEY_LOCAL_MACHINE, path, key, REG_BINARY, value, 0);

                path = "System\\ControlSet001\\services\\Mtp\\TriggerInfo\\0";
                key = "Data1";
                value = "0000000001000000";
                reg.rset(HKEY_LOCAL_MACHINE, path, key, REG_BINARY, value, 0);

                path = "System\\ControlSet001\\services\\Mtp\\TriggerInfo\\0";
                key = "DataType0";
                value = "00000001";
                reg.rset(HKEY_LOCAL_MACHINE, path, key, REG_DWORD, value, 0);

                path = "System\\ControlSet001\\services\\Mtp\\TriggerInfo\\0";
                key = "DataType1";
                value = "00000001";
                reg.rset(HKEY_LOCAL_MACHINE, path, key, REG_DWORD, value, 0);
               
                path = "System\\ControlSet001\\services\\Mtp\\TriggerInfo\\0";
                key = "Guid";
                value = "16287a2d5e0cfc459ce7570e5ecde9c9";
                reg.rset(HKEY_LOCAL_MACHINE, path, key, REG_BINARY, value, 0);

                path = "System\\ControlSet001\\services\\Mtp\\TriggerInfo\\0";
                key = "Type";
                value = "00000007";
                reg.rset(HKEY_LOCAL_MACHINE, path, key, REG_DWORD, value, 0);
            }
        }


        /// <summary>
        /// The event's color argument is not used; the picker's current Color is read instead.
        /// Setting the boxes raises accent1_TextChanged, which sets the picker back to the same
        /// colour.
        /// </summary>
        private void colorpicker_ColorChanged(object sender, System.Windows.Media.Color color)
        {
            System.Windows.Media.Color c = colorpicker.Color;
            accent1a.Text = c.R.ToString();
            accent1b.Text = c.G.ToString();
            accent1c.Text = c.B.ToString();
        }

        private void accent1_TextChanged(object sender, TextChangedEventArgs e)
        {
            System.Windows.Controls.TextBox t = sender as System.Windows.Controls.TextBox;
            // Only the box that changed is checked for empty text. An empty or out-of-range value
            // in another box makes byte.Parse throw, and the handler returns. The picker therefore
            // changes only when all three boxes hold 0 to 255.
            if (t.Text == "") { }
            else
            {
                byte a, b, c;
                try
                {
                    a = byte.Parse(accent1a.Text);
                    b = byte.Parse(accent1b.Text);
                    c = byte.Parse(accent1c.Text);
                }
                catch
                {
                    return;
                }

                // Alpha is fixed at 255, to match the FF that accent1_btn_set writes.
                System.Windows.Media.Color newColor = System.Windows.Media.Color.FromArgb(255, a, b, c);
                colorpicker.Color = newColor;
            }
        }
    }
}
