using System.IO;
using System.Linq;
using DevProgram;
using PhoneHost;
using Xunit;

namespace CustomPFD_RegistryEditor.Tests
{
    public class ReorderTests : PhoneTest
    {
        const string Settings = @"SOFTWARE\Microsoft\Settings\";
        /// <summary>
        /// Keys of the system, applications and extras groups under Settings, as the saved order
        /// below shows.
        /// </summary>
        const string System = "{975F6BBA-7D9D-4E3A-A651-4A63F0B8C4FE}";
        const string Applications = "{B6A69DE2-7E95-4B59-950D-5686F1B77FF7}";
        const string Extras = "{147DF4D2-D1B4-47AF-8E92-E7600E1D38F0}";

        string[] Rows()
        {
            return Find<ReorderListBox.ReorderListBox>("mainsettingpage").ItemsSource.Cast<SettingOption>().Select(o => o.name).ToArray();
        }

        /// <summary>A SecureItems key's values as "guid=number", in their order.</summary>
        static string[] SecureItems(string key)
        {
            DevProgramReg.GetValues(RegistryHive.HKEY_LOCAL_MACHINE, Settings + key + @"\SecureItems", out ValueInfo[] values);
            // A value that is not a readable DWORD is listed by its name alone.
            return values.Select(v => DevProgramReg.ReadDWORD(RegistryHive.HKEY_LOCAL_MACHINE, Settings + key + @"\SecureItems", v.Name, out uint n) ? v.Name + "=" + n : v.Name).ToArray();
        }

        [Fact]
        public void LoadListsTheGroupsByPositionEachFollowedByItsEntries()
        {
            Start();
            Do("tap reorder settings");
            Assert.IsType<ReorderSettings>(Phone.Page);
            // Three groups (applications, system and extras), each followed by its entries.
            Assert.Equal(new[] { "applications", "background tasks", "storage", "system", "ringtones+sounds", "theme", "extras", "extras+info", "touch" }, Rows());
        }

        [Fact]
        public void DragAndSaveWritesTheNewOrderAndThePageShowsItAgain()
        {
            Start();
            // Moves system to the top (row 3 to row 0), then touch to row 2, under applications.
            Do("tap reorder settings", "drag mainsettingpage 3 0", "drag mainsettingpage 8 2");
            Assert.Equal("[message] Reorder completed with success :D", Do("tap save").Trim());
            // Groups are numbered 1 to 3 in their new order. Entries belong to the group above
            // them and are numbered on across groups: the five under applications get 1 to 5, and
            // extras+info gets 6. System, now with no entries, gets none.
            Assert.Equal(new[] { System + "=1", Applications + "=2", Extras + "=3" }, SecureItems("{01608162-D728-4009-BDA4-3DB8585E577D}"));
            Assert.Empty(SecureItems(System));
            Assert.Equal(new[] { "{B3CCD8C0-BDA0-4C51-A5C7-D22E6DBA6C0B}=1", "{9913C935-B42C-44B0-B317-F6DE09D83A54}=2", "{DB735430-DC64-4669-9AEB-91BE9D788966}=3",
                "{F792D206-26D9-4298-933F-F57D11C66D87}=4", "{ADE79C13-BFAF-4B88-A741-4954FDC3FF21}=5" }, SecureItems(Applications));
            Assert.Equal(new[] { "{A435E0C5-B121-4E7C-9AE7-5BCED9D16E0C}=6" }, SecureItems(Extras));
            Do("back", "tap reorder settings");
            Assert.Equal(new[] { "system", "applications", "touch", "background tasks", "storage", "ringtones+sounds", "theme", "extras", "extras+info" }, Rows());
        }

        [Fact]
        public void SaveRefusesAnEntryAboveEveryGroupAndKeepsIt()
        {
            Start();
            // Moving background tasks to row 0 puts it above every group.
            Assert.Equal("[message] An entry can't stay above every group, move it under one...", Do("tap reorder settings", "drag mainsettingpage 1 0", "tap save").Trim());
            // The refused save leaves the two entries under applications as they were.
            Assert.Equal(new[] { "{9913C935-B42C-44B0-B317-F6DE09D83A54}=1", "{DB735430-DC64-4669-9AEB-91BE9D788966}=2" }, SecureItems(Applications));
        }

        [Fact]
        public void SaveSaysSoWhenAWriteFails()
        {
            string registry = Path.GetTempFileName();
            // The added section marks the SecureItems key of Extras read-only, so one of the
            // save's writes fails.
            File.WriteAllText(registry, File.ReadAllText("phone.reg") + "\n[HKEY_LOCAL_MACHINE\\" + Settings + Extras + "\\SecureItems]\n; read-only\n");
            Start(registry: registry);
            Assert.Equal("[message] Reorder is complete, but it seems that there was an error, check the settings menu.", Do("tap reorder settings", "tap save").Trim());
            File.Delete(registry);
        }
    }
}
