using System.Linq;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using PhoneHost;
using Xunit;

namespace CustomPFD_RegistryEditor.Tests
{
    public class MainPageTests : PhoneTest
    {
        [Fact]
        public void StartShowsTheHomePivotTheLockedEditorAndTheHives()
        {
            Start();
            Assert.IsType<InformationPage>(Phone.Page);
            Assert.Equal(0, Find<Pivot>("mainpivot").SelectedIndex);
            Assert.Equal("RPC Mode", Find<TextBlock>("write_mode").Text);
            Assert.All(new[] { "reg_key", "reg_type", "reg_value", "reg_send" }, name => Assert.False(Find<Control>(name).IsEnabled));
            Assert.Equal(new[] { "HKLM", "HKCU", "HKU", "HKCR", "HKCC", "HKCULS", "HKDD", "HKPD" },
                Find<LongListSelector>("listreg").ItemsSource.Cast<InformationPage.RegTypes>().Select(r => r.name));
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
            Assert.Equal(new[] { " String", "AllTypes Subkey" }, Rows());
        }
    }
}
