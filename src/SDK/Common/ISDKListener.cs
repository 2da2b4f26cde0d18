namespace SDK.Common
{
    /// <summary>
    /// Receives the general SDK's callbacks.
    /// </summary>
    public interface ISDKListener
    {
        void onFinish(int intfinish, string str);

        void onError(string str);
    }
}
