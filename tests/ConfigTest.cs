using System.Configuration;
using System.Reflection;

/// <summary>
/// Base of the tests that read Tests.dll.config. Outside a web host, Mono's System.Web puts its own
/// configuration system in place as soon as HttpRuntime loads, and that one reads the test host's
/// config instead; the client one is put back once, so that the code under test reads this
/// project's settings as it does in the programs.
/// </summary>
public abstract class ConfigTest
{
    static ConfigTest()
    {
        FieldInfo system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
        object client = system.GetValue(null);
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(System.Web.HttpRuntime).TypeHandle);
        system.SetValue(null, client);
    }
}
