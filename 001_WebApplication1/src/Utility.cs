using System;

public static class Utility
{
    /// <summary>
    /// A missing key, like a configuration read failure, throws the exception that names the key.
    /// </summary>
    public static string GetAppSetting(string key)
    {
        string value = "";
        try
        {
            value = System.Configuration.ConfigurationManager.AppSettings[key];
            if (value == null) throw new System.Configuration.ConfigurationErrorsException();
        }
        catch
        {
            throw new Exception("配置文件中 appSettings 没有配置 " + key + " 的值！");
        }
        return value;
    }
}
