/*
 * Reads appSettings from the test configuration.
 */
using System;
using Xunit;

public class UtilityTests : ConfigTest
{
    [Fact]
    public void GetAppSettingReturnsThePresentKeyAndThrowsForAMissingOne()
    {
        Assert.Equal("考试系统", Utility.GetAppSetting("SiteName"));
        // A missing key throws a plain Exception whose message names the key.
        Exception e = Assert.Throws<Exception>(() => Utility.GetAppSetting("NoSuchKey"));
        Assert.Equal("配置文件中 appSettings 没有配置 NoSuchKey 的值！", e.Message);
    }
}
