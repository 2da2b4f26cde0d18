using System.Collections.Generic;
using SDK.Api;

/// <summary>
/// Holds the one SDKControl and the more-games entries for the scripts to share.
/// </summary>
public class ConstantSdk
{
    public static SDKControl sdkControl = new SDKControl();

    /// <summary>
    /// Empty until the more-games data is given.
    /// </summary>
    public static List<MoreApp> listMoreApp = new List<MoreApp>();

    public class MoreApp
    {
        public string icon;
        public string url;
    }
}
