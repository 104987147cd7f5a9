using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Coding4Fun.Toolkit.Controls;
using DevProgram;
using Microsoft.Phone.Controls;
using Xunit;

namespace CustomPFD_RegistryEditor.Tests
{
    public class TweaksTests : PhoneTest
    {
        const string HoldDelays = @"software\microsoft\shell\customholddelays";
        const string Settings = @"Software\Microsoft\Settings\";
        const string NavigationEntry = "{46FEE65F-5F6A-4D4A-B64E-D98FAC0C8674}";
        const string Mtp = @"System\ControlSet001\services\Mtp";
        const string Accents = @"software\microsoft\windows\currentversion\control panel\theme\";
        /// <summary>
        /// SwitchStates reports the switches in this order, so every expected bool array is matched
        /// by position.
        /// </summary>
        static readonly string[] Switches = { "aboutmoz", "bootimg", "shutimg", "neverlock", "fullMTP", "dialerbeep", "enablenavbar" };
        /// <summary>
        /// Each entry holds the box name, the registry key and the value name. The expected array
        /// on load follows this order, and the write test derives each value from the index as 700
        /// + i.
        /// </summary>
        static readonly (string Box, string Path, string Name)[] Numbers = {
            ("navbarh", @"software\microsoft\shell\navigationbar\480x853", "Height"),
            ("navbars", @"software\microsoft\shell\navigationbar\480x853", "separatorheight"),
            ("startfliptime", @"software\microsoft\shell\start", "NotificationCycleTimer"),
            ("vibratiming", @"system\touch\buttons", "Duration"),
            ("backtiming", HoldDelays, "BackHoldTimeout"),
            ("starttiming", HoldDelays, "StartHoldTimeout"),
            ("searchtiming", HoldDelays, "SearchHoldTimeout"),
            ("cameratiming", HoldDelays, "CameraHoldTimeout"),
            ("shoutdowntiming", HoldDelays, "PowerHoldTimeout"),
            ("holdvolumeup", HoldDelays, "VolumeUpHoldTimeout"),
            ("holdvolumedown", HoldDelays, "VolumeDownHoldTimeout") };

        /// <summary>
        /// Returns null when the string value cannot be read, so a missing value can be asserted
        /// with Assert.Null.
        /// </summary>
        static string Text(string path, string name)
        {
            return DevProgramReg.ReadString(RegistryHive.HKEY_LOCAL_MACHINE, path, name, out string value) ? value : null;
        }

        /// <summary>
        /// Returns null when the DWORD cannot be read.
        /// </summary>
        static uint? Number(string path, string name)
        {
            return DevProgramReg.ReadDWORD(RegistryHive.HKEY_LOCAL_MACHINE, path, name, out uint value) ? value : null;
        }

        bool[] SwitchStates()
        {
            // IsChecked is a bool?, and comparing with true counts null as off.
            return Switches.Select(name => Find<ToggleSwitch>(name).IsChecked == true).ToArray();
        }

        string[] Boxes(params string[] names)
        {
            return names.Select(name => Find<TextBox>(name).Text).ToArray();
        }

        [Fact]
        public void LoadShowsWhatTheRegistryHolds()
        {
            Start();
            Do("tap tweaks");
            Assert.IsType<Tweaks_PFD>(PhoneHost.Phone.Page);
            Assert.Equal(new[] { false, true, false, false, false, false, false }, SwitchStates());
            Assert.Equal(new[] { "My Phone", "Example Mobile", "EX-100", "Example Maker" }, Boxes("phfriname", "phOpName", "phManMod", "phManNam"));
            Assert.Equal(new[] { "48", "2", "6", "20", "1000", "1000", "1000", "500", "3000", "500", "500" }, Boxes(Numbers.Select(n => n.Box).ToArray()));
            Assert.Equal(50, Find<Slider>("vibraintensity").Value);
            Assert.Equal(new[] { "27", "161", "226" }, Boxes("accent1a", "accent1b", "accent1c"));
            Assert.Equal(Color.FromArgb(255, 27, 161, 226), Find<ColorPicker>("colorpicker").Color);
        }

        [Fact]
        public void EachSwitchWritesItsStateAndThePageOpenedAgainShowsIt()
        {
            string[] taps = Switches.Select(name => "tap " + name).ToArray();
            Start();
            Do("tap tweaks");
            // Do returns an empty string when no message is shown.
            Assert.Equal("", Do(taps));
            // Reopening the page makes the switches reflect what was read back from the registry,
            // not their in-memory state.
            Do("back", "tap tweaks");
            Assert.Equal(new[] { true, false, true, true, true, true, true }, SwitchStates());
            Assert.Equal("res://mshtml.dll/about.moz", Text(@"Software\Microsoft\Internet explorer\Abouturls", "moz"));
            Assert.Null(Text(@"System\shell\oem\bootscreens", "wpbootscreenoverride"));
            Assert.Equal(@"C:\Data\Users\Public\Pictures\CustomPFD\shutboot.png", Text(@"System\shell\oem\bootscreens", "wpshutdownscreenoverride"));
            Assert.Equal(0u, Number(Settings + "Lock", "DisableNever"));
            Assert.Equal(@"c:\", Text(@"Software\Microsoft\MTP", "DataStore"));
            Assert.Equal(1u, Number(@"software\Microsoft\Phone\settings", "continuousdtmfenabled"));
            Assert.Equal(1u, Number(@"software\microsoft\shell\navigationbar", "SoftwareModeEnabled"));
            // An empty value name reads the key's default value.
            Assert.Equal("navigation bar", Text(Settings + NavigationEntry, ""));
            Assert.Equal(1000u, Number(Settings + @"{975F6BBA-7D9D-4E3A-A651-4A63F0B8C4FE}\SecureItems", NavigationEntry));

            // Tapping every switch a second time must restore the state shown on load.
            Do(taps);
            Do("back", "tap tweaks");
            Assert.Equal(new[] { false, true, false, false, false, false, false }, SwitchStates());
            Assert.Null(Text(@"Software\Microsoft\Internet explorer\Abouturls", "moz"));
            Assert.Equal(@"C:\Data\Users\Public\Pictures\CustomPFD\startupboot.png", Text(@"System\shell\oem\bootscreens", "wpbootscreenoverride"));
            Assert.Null(Text(@"System\shell\oem\bootscreens", "wpshutdownscreenoverride"));
            Assert.Equal(1u, Number(Settings + "Lock", "DisableNever"));
            Assert.Equal(@"c:\data\users\public", Text(@"Software\Microsoft\MTP", "DataStore"));
            Assert.Equal(0u, Number(@"software\Microsoft\Phone\settings", "continuousdtmfenabled"));
            Assert.Equal(0u, Number(@"software\microsoft\shell\navigationbar", "SoftwareModeEnabled"));
            // Turning the switch off removes the whole navigation entry key, not just its values.
            Assert.False(DevProgramReg.GetValues(RegistryHive.HKEY_LOCAL_MACHINE, Settings + NavigationEntry, out _));
        }

        [Fact]
        public void FullAccessWritesTheMtpServiceWithTheRpcServiceAndFailsWithoutIt()
        {
            Start();
            Assert.Equal("", Do("tap tweaks", "tap fullMTP"));
            Assert.Equal("LocalSystem", Text(Mtp, "ObjectName"));
            Assert.Equal(new uint?[] { 0x10, 1 }, new[] { Number(Mtp, "Type"), Number(Mtp, "ServiceSidType") });
            Assert.Equal(7u, Number(Mtp + @"\TriggerInfo\0", "Type"));
            Assert.True(DevProgramReg.ReadBinary(RegistryHive.HKEY_LOCAL_MACHINE, Mtp + @"\TriggerInfo\0", "Data0", out byte[] data));
            Assert.Equal(new byte[] { 0x75, 0x08, 0xbc, 0xa3, 0x29, 0x0b, 0x90, 0x0c }, data);

            // Start appears to reset the registry, since ObjectName written above is absent again.
            // Without the RPC service, DataStore is still set to c:\ while the service keys stay
            // unwritten, so a failed tap leaves a partial change.
            Start(rpc: false);
            Assert.Contains("[message] Failed", Do("tap tweaks", "tap fullMTP"));
            Assert.Equal(@"c:\", Text(@"Software\Microsoft\MTP", "DataStore"));
            Assert.Null(Text(Mtp, "ObjectName"));
        }

        [Fact]
        public void EachDeviceNameIsWrittenUnlessItsBoxIsEmpty()
        {
            Start();
            Do("tap tweaks", "set phfriname Friendly", "tap phfriname_btn", "set phOpName Operator", "tap phOpName_btn",
                "set phManMod Model", "tap phManMod_btn", "set phManNam", "tap phManNam_btn");
            Assert.Equal(new[] { "Friendly", "Operator", "Model", "Example Maker" },
                new[] { "PhoneFriendlyName", "PhoneMobileOperatorName", "PhoneManufacturerModelName", "PhoneManufacturer" }
                    .Select(name => Text(@"System\platform\devicetargetinginfo", name)));
        }

        [Fact]
        public void EachNumberIsWrittenThroughTheRpcServiceAndTheBoxShowsTheStoredValue()
        {
            Start();
            Do("tap tweaks");
            for (int i = 0; i < Numbers.Length; i++)
            {
                // The typed text has a leading zero, for example "0700" for i = 0. It must be
                // stored as decimal 700, and the box must then show "700", which proves the box is
                // reloaded from the registry rather than left with the typed text.
                Assert.Equal("", Do("set " + Numbers[i].Box + " 0" + (700 + i), "tap " + Numbers[i].Box + "_btn"));
                Assert.Equal((uint)(700 + i), Number(Numbers[i].Path, Numbers[i].Name));
                Assert.Equal((700 + i).ToString(), Find<TextBox>(Numbers[i].Box).Text);
            }
            // The fraction is dropped rather than rounded: 73.6 is stored as 73, and the slider
            // then shows 73.
            Do("set vibraintensity 73.6", "tap vibraintensity_btn");
            Assert.Equal(73u, Number(@"system\touch\buttons", "Intensity"));
            Assert.Equal(73, Find<Slider>("vibraintensity").Value);
        }

        [Fact]
        public void ANumberIsNotStoredWhenItIsNoNumberOrThereIsNoRpcService()
        {
            Start();
            // Non-numeric input shows an error and the box falls back to the stored 1000.
            Assert.Contains("[message] Unexpected error :(", Do("tap tweaks", "set backtiming soon", "tap backtiming_btn"));
            Assert.Equal("1000", Find<TextBox>("backtiming").Text);

            Start(rpc: false);
            // Without the RPC service nothing is written, no message is asserted, and both
            // controls keep their loaded values.
            Do("tap tweaks", "set backtiming 5", "tap backtiming_btn", "set vibraintensity 10", "tap vibraintensity_btn");
            Assert.Equal(1000u, Number(HoldDelays, "BackHoldTimeout"));
            Assert.Equal("1000", Find<TextBox>("backtiming").Text);
            Assert.Equal(50, Find<Slider>("vibraintensity").Value);
        }

        [Fact]
        public void TheAccentBoxesAndPickerFollowEachOtherAndSetWritesAccent20()
        {
            Start();
            Do("tap tweaks", "set accent1a 255");
            // Changing one channel box updates only that channel of the picker, with alpha kept at
            // 255.
            Assert.Equal(Color.FromArgb(255, 255, 161, 226), Find<ColorPicker>("colorpicker").Color);
            // #102030 splits into the decimal channels 16, 32 and 48.
            Do("set colorpicker #102030");
            Assert.Equal(new[] { "16", "32", "48" }, Boxes("accent1a", "accent1b", "accent1c"));
            Assert.Equal("", Do("tap accent1_btn"));
            Assert.Equal("@UIXMobileRes.dll,-10057", Text(Accents + "accentdisplaynames", "20"));
            // The accent is stored as an ARGB DWORD with alpha 0xFF, as both Color and
            // ComplementaryColor, in theme 0 and theme 1.
            Assert.All(new[] { @"themes\0\Accents\20", @"themes\1\Accents\20" }, key =>
                Assert.Equal(new uint?[] { 0xFF102030, 0xFF102030 }, new[] { Number(Accents + key, "Color"), Number(Accents + key, "ComplementaryColor") }));
        }

        [Fact]
        public void AnAccentChannelOver255OrNotANumberIsRefused()
        {
            Start();
            Assert.Contains("[message] Invalid values!", Do("tap tweaks", "set accent1b 300", "tap accent1_btn"));
            Assert.Contains("[message] Invalid values!", Do("set accent1b x", "tap accent1_btn"));
            Assert.Null(Text(Accents + "accentdisplaynames", "20"));
            // 0xFF1BA1E2 is 255, 27, 161, 226, the value shown on load, so a refused set leaves
            // accent 20 untouched.
            Assert.Equal(0xFF1BA1E2, Number(Accents + @"themes\1\Accents\20", "Color"));
        }
    }
}
