using DarkTonic.MasterAudio;
using Xunit;

// The engine stand-in is one static scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UtilStringsTests
{
    [Fact]
    public void TrimsAndEscapesEachUnsafeCharacterOnce()
    {
        Assert.Equal("", UtilStrings.TrimSpace(null));
        Assert.Equal("", UtilStrings.TrimSpace(""));
        Assert.Equal("a b", UtilStrings.TrimSpace("  a b "));
        Assert.Equal("it&apos;s &quot;a&quot; &amp; b", UtilStrings.ReplaceUnsafeChars("it's \"a\" & b"));
    }
}
