using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevProgram;
using Microsoft.Phone.Controls;
using PhoneHost;
using Xunit;

namespace CustomPFD_RegistryEditor.Tests
{
    public class MainPageTests : PhoneTest
    {
        const RegistryHive HKLM = RegistryHive.HKEY_LOCAL_MACHINE;
        /// <summary>
        /// Hives, then HKLM, then SOFTWARE (row 0), then Sample (row 1); and hives, then HKLM, then
        /// SYSTEM (row 1), then Protected (row 3), the key that PFD mode cannot write.
        /// </summary>
        static readonly string[] ToSample = { "tap registry", "tap listreg 0", "tap listreg 0", "tap listreg 1" };
        static readonly string[] ToProtected = { "tap registry", "tap listreg 0", "tap listreg 1", "tap listreg 3" };

        [Fact]
        public void StartShowsTheHomePivotTheLockedEditorAndTheHives()
        {
            Start();
            Assert.IsType<InformationPage>(Phone.Page);
            Assert.Equal(0, Find<Pivot>("mainpivot").SelectedIndex);
            Assert.Equal("RPC Mode", Find<TextBlock>("write_mode").Text);
            // The editor's fields stay disabled until a row or add opens the editor.
            Assert.All(new[] { "reg_key", "reg_type", "reg_value", "reg_send" }, name => Assert.False(Find<Control>(name).IsEnabled));
            Assert.Equal(new[] { "HKLM", "HKCU", "HKU", "HKCR", "HKCC", "HKCULS", "HKDD", "HKPD" }.Select(hive => hive + " Main hive"), Rows());
        }

        /// <summary>listreg's rows as "name type".</summary>
        string[] Rows()
        {
            return Find<LongListSelector>("listreg").ItemsSource.Cast<InformationPage.RegTypes>().Select(r => r.name + " " + r.type).ToArray();
        }

        [Fact]
        public void BrowsingListsAKeysValuesBeforeItsSubkeys()
        {
            Start();
            Do("tap registry", "tap listreg 0");
            Assert.Equal(@"HKEY_LOCAL_MACHINE\", Find<TextBlock>("regpath_now").Text);
            Do("tap listreg 0", "tap listreg 1");
            Assert.Equal(@"HKEY_LOCAL_MACHINE\SOFTWARE\Sample", Find<TextBlock>("regpath_now").Text);
            // The default value has an empty name, so its row starts with a space; values come
            // before subkeys.
            Assert.Equal(new[] { " String", "AllTypes Subkey" }, Rows());
        }

        [Fact]
        public void BackClimbsToTheEnteredRowThenToTheHivesThenLeaves()
        {
            Start();
            Do("tap registry");
            // Back on the hive list leaves the app.
            Ends("back");

            Start();
            Do(ToProtected);
            Do("tap editor", "back");
            Assert.Equal(1, Find<Pivot>("mainpivot").SelectedIndex);
            // Back returns to the parent with the row it was entered from marked, row 3 here.
            Assert.Contains("> 3 Protected | Subkey", Do("back", "show"));
            Assert.Equal(@"HKEY_LOCAL_MACHINE\SYSTEM", Find<TextBlock>("regpath_now").Text);
            // In RPC mode writability is not known, so the status is orange.
            Assert.Equal("Unknown status", Find<TextBlock>("can_write").Text);
            Assert.Equal(Colors.Orange, ((SolidColorBrush)Find<Border>("can_writebg").Background).Color);
            Assert.Contains("> 1 SYSTEM | Subkey", Do("back", "show"));
            Do("back");
            Assert.Equal("HKLM Main hive", Rows()[0]);
            Ends("back");
        }

        [Fact]
        public void BackTellsWhetherTheKeyIsWritableInPfdMode()
        {
            Start(rpc: false);
            Do(ToProtected);
            // Inner is entered only to come back to Protected, where PFD mode tells whether the
            // key can be written.
            Do("tap listreg 1", "back");
            Assert.Equal("You can't write here...", Find<TextBlock>("can_write").Text);
            Assert.Equal(Colors.Red, ((SolidColorBrush)Find<Border>("can_writebg").Background).Color);
            Do("back");
            Assert.Equal("You can write here!", Find<TextBlock>("can_write").Text);
            Assert.Equal(Colors.Green, ((SolidColorBrush)Find<Border>("can_writebg").Background).Color);
        }

        [Fact]
        public void ViewingAValueOpensTheEditorWithItsTypeAndValue()
        {
            Start();
            Do(ToSample);
            Do("tap listreg 1");
            // Type index: 1 Integer (DWORD), 2 String, 3 Long (QWORD), 4 Binary, 5 MultiString, 6
            // Expandable; binary shows as upper-case hex, and each string of a MultiString ends in
            // a newline.
            var expected = new[] { ("Text", 2, "hello phone"), ("Expandable", 6, @"%TEMP%\log"), ("Number", 1, "42"),
                ("BigNumber", 3, "4294967296"), ("Bytes", 4, "0AFF"), ("Lines", 5, "one\ntwo\n") };
            for (int row = 0; row < expected.Length; row++)
            {
                // "tap registry" leaves the editor pivot for the list before the next row is
                // opened.
                Do("tap registry", "tap listreg " + row);
                Assert.Equal(2, Find<Pivot>("mainpivot").SelectedIndex);
                Assert.Equal(@"SOFTWARE\Sample\AllTypes", Find<TextBlock>("reg_path").Text);
                Assert.Equal(expected[row], (Find<TextBox>("reg_key").Text, Find<ListPicker>("reg_type").SelectedIndex, Find<TextBox>("reg_value").Text));
                // Viewing a value lets only the value be changed, not its name or type.
                Assert.False(Find<TextBox>("reg_key").IsEnabled);
                Assert.False(Find<ListPicker>("reg_type").IsEnabled);
                Assert.True(Find<TextBox>("reg_value").IsEnabled);
            }
        }

        [Fact]
        public void AddIsRefusedOnTheHivesAndForEmptyOrUnsupportedEntries()
        {
            Start();
            Assert.Contains("[message] You can't add a value here... ", Do("tap registry", "tap add"));
            // The HKLM root refuses adds too; SOFTWARE, one level down, accepts them.
            Assert.Contains("[message] You can't add a value here... ", Do("tap listreg 0", "tap add"));
            Do("tap listreg 0", "tap add");
            Assert.Equal(2, Find<Pivot>("mainpivot").SelectedIndex);
            Assert.Contains("[message] Key cannot be empty...", Do("tap reg_type 0", "tap send"));
            Assert.Contains("[message] Value cannot be empty (only for subkeys)...", Do("tap reg_type 1", "set reg_key N", "tap send"));
            Assert.Contains("[message] That format isn't supported for editing / adding", Do("tap reg_type 6", "set reg_value 1", "tap send"));
            // 4294967296 is 2^32, one past the DWORD maximum; "x" is not a number; "0a0" has an
            // odd count of hex digits.
            Assert.Equal(3, Regex.Matches(Do("tap reg_type 1", "set reg_value 4294967296", "tap send", "tap reg_type 3", "set reg_value x", "tap send",
                "tap reg_type 4", "set reg_value 0a0", "tap send"), @"\[message\] That value isn't valid for that format\.\.\.").Count);
            // None of the refused adds wrote anything.
            Assert.Equal(new[] { "Microsoft Subkey", "Sample Subkey" }, Rows());
        }

        [Fact]
        public void AddWritesEachValueTypeAndListsIt()
        {
            Start();
            Do(ToSample);
            // An empty output means no message was shown, so every add succeeded.
            Assert.Equal("", Do(
                "tap add", "tap reg_type 1", "set reg_key Dw", "set reg_value 77", "tap send",
                "tap add", "tap reg_type 2", "set reg_key Str", "set reg_value some text", "tap send",
                "tap add", "tap reg_type 3", "set reg_key Qw", "set reg_value 123456789012", "tap send",
                "tap add", "tap reg_type 4", "set reg_key Bin", "set reg_value 01ab", "tap send",
                "tap add", "tap reg_type 5", "set reg_key Multi", "set reg_value 0a0b", "tap send"));
            // New values follow the default value in the order they were added and still come
            // before the subkey.
            Assert.Equal(new[] { " String", "Dw Integer", "Str String", "Qw Long", "Bin Binary", "Multi MultiString", "AllTypes Subkey" }, Rows());
            Assert.True(DevProgramReg.ReadDWORD(HKLM, @"SOFTWARE\Sample", "Dw", out uint dw) && dw == 77);
            Assert.True(DevProgramReg.ReadString(HKLM, @"SOFTWARE\Sample", "Str", out string str) && str == "some text");
            Assert.True(DevProgramReg.ReadQWORD(HKLM, @"SOFTWARE\Sample", "Qw", out ulong qw) && qw == 123456789012);
            Assert.True(DevProgramReg.ReadBinary(HKLM, @"SOFTWARE\Sample", "Bin", out byte[] bin));
            Assert.Equal(new byte[] { 0x01, 0xAB }, bin);
            Assert.True(DevProgramReg.ReadMultiString(HKLM, @"SOFTWARE\Sample", "Multi", out string[] multi));
            // With no typed backslash-n, the whole text is one string.
            Assert.Equal(new[] { "0a0b" }, multi);
        }

        [Fact]
        public void AddWritesASubkeyInPfdModeOnly()
        {
            // Type 0 is a subkey, which needs a name and no value.
            string[] adds = { "tap add", "tap reg_type 0", "set reg_key NewKey", "tap send" };
            Start(rpc: false);
            Do(ToSample);
            Assert.Equal("", Do(adds));
            Assert.Equal("", Do("tap add", "tap reg_type 4", "set reg_key Bin", "set reg_value 0aff", "tap send",
                "tap add", "tap reg_type 5", "set reg_key Multi", "set reg_value a\\nb", "tap send"));
            Assert.Equal(new[] { " String", "Bin Binary", "Multi MultiString", "AllTypes Subkey", "NewKey Subkey" }, Rows());

            Start();
            Do(ToSample);
            // RPC mode refuses the subkey, and none is created.
            Assert.Contains("[message] Access denied while writing the key/value", Do(adds));
            Assert.False(DevProgramReg.GetSubKeyNames(HKLM, @"SOFTWARE\Sample\NewKey", out _));
        }

        [Fact]
        public void AWriteToAReadOnlyKeyIsDeniedInPfdModeAndGoesThroughTheRpcService()
        {
            string[] writes = {
                "tap add", "tap reg_type 2", "set reg_key S", "set reg_value text", "tap send",
                "tap add", "tap reg_type 1", "set reg_key D", "set reg_value 255", "tap send",
                "tap add", "tap reg_type 3", "set reg_key Q", "set reg_value 256", "tap send",
                "tap add", "tap reg_type 4", "set reg_key B", "set reg_value 0aff", "tap send",
                "tap add", "tap reg_type 5", "set reg_key M", "set reg_value a\\nb", "tap send" };
            Start(rpc: false);
            Do(ToProtected);
            // PFD mode denies all five writes to Protected, and its rows stay as they were.
            Assert.Equal(5, Regex.Matches(Do(writes), @"\[message\] Access denied while writing the key/value").Count);
            Assert.Equal(new[] { "Locked String", "Inner Subkey" }, Rows());

            Start();
            Do(ToProtected);
            // Through the RPC service the same writes succeed; the typed backslash-n splits M into
            // two strings.
            Assert.Equal("", Do(writes));
            Assert.True(DevProgramReg.ReadString(HKLM, @"SYSTEM\Protected", "S", out string s) && s == "text");
            Assert.True(DevProgramReg.ReadDWORD(HKLM, @"SYSTEM\Protected", "D", out uint d) && d == 255);
            Assert.True(DevProgramReg.ReadQWORD(HKLM, @"SYSTEM\Protected", "Q", out ulong q) && q == 256);
            Assert.True(DevProgramReg.ReadBinary(HKLM, @"SYSTEM\Protected", "B", out byte[] b));
            Assert.Equal(new byte[] { 0x0A, 0xFF }, b);
            Assert.True(DevProgramReg.ReadMultiString(HKLM, @"SYSTEM\Protected", "M", out string[] m));
            Assert.Equal(new[] { "a", "b" }, m);
        }

        [Fact]
        public void EditingAValueStoresTheNewValue()
        {
            Start(rpc: false);
            Do(ToSample);
            // Row 1 of Sample is AllTypes, whose row 2 is Number (42).
            Do("tap listreg 1", "tap listreg 2", "set reg_value 43", "tap send");
            Assert.True(DevProgramReg.ReadDWORD(HKLM, @"SOFTWARE\Sample\AllTypes", "Number", out uint number) && number == 43);
            // Sending Bytes unchanged writes its shown hex 0AFF back as the same two bytes.
            Do("tap registry", "tap listreg 4", "tap send");
            Assert.True(DevProgramReg.ReadBinary(HKLM, @"SOFTWARE\Sample\AllTypes", "Bytes", out byte[] bytes));
            Assert.Equal(new byte[] { 0x0A, 0xFF }, bytes);
        }

        [Fact]
        public void RenamingASubkeyKeepsItsValuesAndSubkeysInPfdMode()
        {
            Start(rpc: false);
            // Row 1 of SOFTWARE is Sample.
            Do("tap registry", "tap listreg 0", "tap listreg 0", "hold listreg 1 rename");
            Assert.True(Find<TextBox>("reg_key").IsEnabled);
            Assert.Equal("", Do("set reg_key Renamed", "tap send"));
            Assert.Equal(new[] { "Microsoft Subkey", "Renamed Subkey" }, Rows());
            // The renamed key keeps Sample's default value and its AllTypes subkey.
            Assert.True(DevProgramReg.ReadString(HKLM, @"SOFTWARE\Renamed", "", out string text) && text == "one value of each type");
            Assert.True(DevProgramReg.GetSubKeyNames(HKLM, @"SOFTWARE\Renamed", out string[] names));
            Assert.Equal(new[] { "AllTypes" }, names);

            Start();
            Do("tap registry", "tap listreg 0", "tap listreg 0", "hold listreg 1 rename");
            // In RPC mode, rename leaves the key name locked.
            Assert.False(Find<TextBox>("reg_key").IsEnabled);
        }

        [Fact]
        public void DeleteRemovesAValueAndASubkeyButNoReadOnlyEntryOrHive()
        {
            Start(rpc: false);
            Assert.Contains("[message] You can't delete an hive...", Do("tap registry", "hold listreg 0 delete"));
            Do("tap listreg 0", "tap listreg 0", "tap listreg 1");
            Assert.Equal("", Do("hold listreg 0 delete", "hold listreg 1 delete"));
            // Both Sample's default value and its AllTypes subkey are gone.
            Assert.True(DevProgramReg.GetValues(HKLM, @"SOFTWARE\Sample", out ValueInfo[] values));
            Assert.Empty(values);
            Assert.False(DevProgramReg.GetValues(HKLM, @"SOFTWARE\Sample\AllTypes", out _));

            Start(rpc: false);
            Do(ToProtected);
            // In PFD mode both deletes under Protected fail, and both entries remain.
            Assert.Equal(2, Regex.Matches(Do("hold listreg 0 delete", "hold listreg 1 delete"), @"\[message\] An error has occurred during delete key/value").Count);
            Assert.True(DevProgramReg.ReadString(HKLM, @"SYSTEM\Protected", "Locked", out _));
            Assert.True(DevProgramReg.GetValues(HKLM, @"SYSTEM\Protected\Inner", out _));
        }

        [Fact]
        public void CopyNamePutsTheRowsNameOnTheClipboard()
        {
            Start();
            // Row 1 of the hive list is HKCU; the output holds only the clipboard line.
            Assert.Equal("[clipboard] HKCU", Do("tap registry", "hold listreg 1 copy name").Trim());
        }

        [Fact]
        public void TheTweaksReorderAndAboutPagesOpenAndBackReturnsToTheMainPageAsItWas()
        {
            Start();
            Do("tap registry", "tap listreg 0", "tap home");
            PhoneApplicationPage main = Phone.Page;
            foreach ((string tap, Type page) in new[] { ("tap tweaks", typeof(Tweaks_PFD)), ("tap reorder settings", typeof(ReorderSettings)), ("tap about", typeof(About)) })
            {
                Do(tap);
                Assert.IsType(page, Phone.Page);
                Do("back");
                // Back gives the same page instance, with its pivot and registry path as they
                // were.
                Assert.Same(main, Phone.Page);
                Assert.Equal(0, Find<Pivot>("mainpivot").SelectedIndex);
                Assert.Equal(@"HKEY_LOCAL_MACHINE\", Find<TextBlock>("regpath_now").Text);
            }
        }

        [Fact]
        public void EachCreditsTextLaunchesItsTask()
        {
            Start();
            // One output line per tap, in tap order; the credits tap itself prints nothing, so ten
            // taps give nine lines.
            Assert.Equal(new[] {
                "[browser] http://contributor-one.example/", "[browser] http://contributor-two.example/",
                "[browser] http://contributor-three.example/", "[browser] http://developer.example/",
                "[browser] https://www.facebook.com/ExampleDeveloper", "[browser] https://twitter.com/ExampleDeveloper",
                "[marketplace search] Example Developer", "[marketplace detail] 00000000-0000-0000-0000-000000000000",
                "[browser] http://developer.example/donate-me/" },
                Do("tap credits", "tap selmetra", "tap dalrodor", "tap welvovia", "tap website", "tap facebook", "tap twitter",
                    "tap other apps", "tap rate this app", "tap donate").Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void SaveReplacesTheTitleAndContentBrushesWithGreyOnes()
        {
            Start();
            // A red brush is put in first so that Save is seen to replace it.
            Application.Current.Resources.Add("PiTitlebg", new SolidColorBrush(Colors.Red));
            Do("tap save");
            // Grey 221 with alpha 221 for the title, and 204 with alpha 204 for the content.
            Assert.Equal(Color.FromArgb(221, 221, 221, 221), ((SolidColorBrush)Application.Current.Resources["PiTitlebg"]).Color);
            Assert.Equal(Color.FromArgb(204, 204, 204, 204), ((SolidColorBrush)Application.Current.Resources["PiContbg"]).Color);
        }
    }
}
