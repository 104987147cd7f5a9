using System;
using System.IO;
using PhoneHost;
using Xunit;

// The stand-ins hold the phone's state for the whole process, as a phone does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CustomPFD_RegistryEditor.Tests
{
    /// <summary>Starts the app as the phone host does and gives it the host's commands.</summary>
    public abstract class PhoneTest
    {
        readonly StringWriter output = new StringWriter();

        /// <summary>Starts the app on a registry file; without the RPC service where rpc is false.</summary>
        protected void Start(bool rpc = true, string registry = "phone.reg")
        {
            Environment.SetEnvironmentVariable("VCREG_RPC", rpc ? null : "0");
            Phone.Out = output;
            Phone.Start(typeof(App).Assembly, registry);
        }

        /// <summary>Runs the commands and returns what they printed.</summary>
        protected string Do(params string[] commands)
        {
            output.GetStringBuilder().Clear();
            foreach (string command in commands)
            {
                Phone.Execute(command);
            }
            Assert.DoesNotContain("[crash]", output.ToString());
            return output.ToString();
        }

        /// <summary>Runs a command that must end the app without a crash.</summary>
        protected void Ends(string command)
        {
            output.GetStringBuilder().Clear();
            Assert.False(Phone.Execute(command));
            Assert.DoesNotContain("[crash]", output.ToString());
        }

        protected T Find<T>(string name)
        {
            return (T)Phone.Page.FindName(name);
        }
    }
}
