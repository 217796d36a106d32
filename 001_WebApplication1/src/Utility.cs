using System;

public static class Utility
{
    /// <summary>
    /// The catch only covers configuration read failures.
    /// </summary>
    public static string GetAppSetting(string key)
    {
        string value = "";
        try
        {
            // A missing key yields null, not an exception, so callers must check for null.
            value = System.Configuration.ConfigurationManager.AppSettings[key];
        }
        catch
        {
            throw new Exception("配置文件中 appSettings 没有配置 " + key + " 的值！");
        }
        return value;
    }
}
